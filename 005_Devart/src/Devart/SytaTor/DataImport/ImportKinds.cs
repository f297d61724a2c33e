namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// The kind of value an import record item holds.
	/// </summary>
	internal enum ValueKind
	{
		Nothing,
		String,
		Boolean,
		Byte,
		Int16,
		Int32,
		Int64,
		Single,
		Double,
		Decimal,
		DateTime,
		Binary
	}
}
