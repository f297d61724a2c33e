namespace BackupFormat
{
    using System.Runtime.InteropServices;
	/// <summary>
	/// Pack=1 lays the fields out back to back with no padding, so field order and sizes fix each
	/// byte position. The fields before CreatedAt take 4+4+2+1+1+8+8+8+4 = 40 bytes. Reordering or
	/// resizing any field shifts every field after it.
	/// </summary>
	[StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct BlockHeader
	{
        public uint Signature;
        public uint Checksum;
        public ushort Version;
        public byte Kind;
        public byte Level;
        public ulong Offset;
        public ulong Length;
        public ulong NextOffset;
        public uint Crc;
        public Interop.Layouts.SchemaVersion CreatedAt;
        public Interop.Layouts.SchemaVersion ModifiedAt;
        public byte Attributes;
        public byte Extension;
        public ushort Tag;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString() => string.Format("Block header: \"{0}\"", BlockTags.BlockFormatter.FormatFourCc(this.Signature));
	}
}
namespace PackedDates
{
    using System.Runtime.InteropServices;
	[StructLayout(LayoutKind.Sequential, Pack=1)]
    internal struct PackedDateTime
    {
		/// <summary>
		/// This is marshalled as exactly five inline bytes. A managed instance must hold at least
		/// five elements before ToDateTime runs, or indexing throws.
		/// </summary>
		[MarshalAs(UnmanagedType.ByValArray, SizeConst=5)]
        public byte[] Bytes;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public System.DateTime ToDateTime()
        {
            // The five bytes hold 40 bits, most significant first: year 14, month 4, day 5, hour
            // 5, minute 6, second 6. For example, bytes 31,160,222,167,173 decode to 2024-03-15
            // 10:30:45, since 31<<6 | 160>>2 gives 1984 | 40 = 2024.
            int year = Bytes[0] << 6 | Bytes[1] >> 2;
            // The month spans bytes: the low 2 bits of byte 1 are its high part, and the top 2
            // bits of byte 2 are its low part. For example, (160&3)<<2 | (222&192)>>6 = 0 | 3 = 3.
            int month = (Bytes[1] & 3) << 2 | (Bytes[2] & 192) >> 6;
            // Bits 5..1 of byte 2 hold the day, so (222&62)>>1 = 15.
            int day = (Bytes[2] & 62) >> 1;
            // The hour's top bit is the lowest bit of byte 2, and its other four bits are the high
            // nibble of byte 3. For example, 0<<4 | 167>>4 = 10.
            int hour = (Bytes[2] & 1) << 4 | (Bytes[3] & 240) >> 4;
            // The minute's high 4 bits are the low nibble of byte 3, and its low 2 bits are the
            // top 2 bits of byte 4. For example, (167&15)<<2 | 173>>6 = 28 | 2 = 30.
            int minute = (Bytes[3] & 15) << 2 | (Bytes[4] & 192) >> 6;
            // The low 6 bits of byte 4 hold the second, so 173&63 = 45.
            int second = Bytes[4] & 63;
            // A field outside the DateTime range makes the whole stamp read as DateTime.MinValue
            // instead of throwing. All-zero bytes give year 0 and so also yield MinValue.
            if (year < 1 || month < 1 || day < 1 || hour < 0 || minute < 0 || second < 0 || year > 9999 || month > 12 || day > 31 || hour > 23 || minute > 59 || second > 59)
            {
                return System.DateTime.MinValue;
            }
            return new System.DateTime(year, month, day, hour, minute, second);
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override string ToString() => ToDateTime().ToString();
    }
}
