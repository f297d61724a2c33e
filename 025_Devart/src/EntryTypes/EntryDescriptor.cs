/*
 * Fixed, byte-packed layout of an entry header that is marshalled straight from raw bytes. It
 * gives the data size in 512-byte sectors, which is zero for Gam entries. It gives the header size
 * as headerLength plus 8 for DataIndex entries, or plus 4 otherwise. A Boot entry instead gets its
 * data size plus 8.
 */
using System.Runtime.InteropServices;

namespace EntryTypes
{
	[StructLayout(LayoutKind.Sequential, Pack = 1)]
	struct EntryDescriptor
	{
		readonly EntryKinds.EntryKind kind;
		readonly byte sectorCount;
		readonly ushort headerLength;

		public EntryKinds.EntryKind Kind()
		{
			return kind;
		}

		public uint DataSize()
		{
			if (Kind() == EntryKinds.EntryKind.Gam)
				return 0;
			return sectorCount * 512u;
		}

		public uint HeaderSize()
		{
			if (kind == EntryKinds.EntryKind.Boot)
				return DataSize() + 8u;
			return (uint) (headerLength + (Kind() == EntryKinds.EntryKind.DataIndex ? 8 : 4));
		}

		internal bool IsSpecial()
		{
			return kind == EntryKinds.EntryKind.Gam || IsLong();
		}

		/// <summary>
		/// IsLong holds for a DataIndex entry with a header over 260 bytes, or a Boot entry with
		/// sectors.
		/// </summary>
		internal bool IsLong()
		{
			return (kind == EntryKinds.EntryKind.DataIndex && headerLength > 260 ||
			        kind == EntryKinds.EntryKind.Boot && sectorCount > 0);
		}
	}
}
