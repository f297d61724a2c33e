namespace EntryKinds
{
	/// <summary>
	/// The kind of an entry of a compressed backup's block (the first byte of its 4-byte descriptor).
	/// The values are chosen: the code names the kinds only.
	/// </summary>
	internal enum EntryKind : byte
	{
		// An entry with no data of its own.
		Gam = 0,
		// The entry holding the block's header and the data that follows it.
		Boot = 1,
		// A compressed data entry.
		DataIndex = 2
	}
}
