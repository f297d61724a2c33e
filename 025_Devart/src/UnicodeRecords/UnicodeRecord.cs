/*
 * Mirrors a fixed binary record byte for byte. Pack = 1 removes all padding, so each field sits
 * right after the previous one. The inline arrays and the 128-character title have fixed sizes,
 * which gives the struct one constant marshaled size.
 */
using System;
using System.Runtime.InteropServices;
using PageAddresses;

namespace UnicodeRecords
{
    [StructLayout(LayoutKind.Sequential, Pack = 1, CharSet = CharSet.Unicode)]
    internal struct UnicodeRecord
    {
        public ushort Format;
        public ushort Version;
        public ushort Flags;
        public ushort Count;
        /// <summary>
        /// Marshaled as exactly ten inline bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
        public byte[] Code;
        public ushort Width;
        public uint Size;
        public uint Offset;
        public ulong Marker;
        public uint Stride;
        public uint Height;
        public ulong Handle;
        /// <summary>
        /// CharSet.Unicode makes this title UTF-16, so its 128 characters take 256 inline bytes.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
        public string Title;
        public uint Pages;
        public ushort Depth;
        public byte Kind;
        public byte Mode;
        public ulong Expires;
        public GuidTypes.GuidValue Region;
        public ushort Left;
        public GuidTypes.GuidValue Bounds;
        public ushort Top;
        public GuidTypes.GuidValue Frame;
        public ushort Right;
        public GuidTypes.GuidValue Clip;
        public ushort Bottom;
        public GuidTypes.GuidValue Scope;
        public ushort Padding;
        public PageAddress Origin;
        public byte Alpha;
        public byte Opacity;
        public int Rotation;
        public uint Color;
        public uint Tint;
        public uint Shade;
        public Guid Uid;
        public ulong Digest;
        public PageAddress Anchor;
        public ushort Index;
        public Interop.Headers.BackupHeader Options;
        public Guid Link;
        public PageAddress Start;
        public ushort Spacing;
        public GuidTypes.GuidValue Window;
        public ushort Zoom;
        public GuidTypes.GuidValue Extent;
        public ushort Tail;
        public uint Stamp;
        /// <summary>
        /// The private reserved fields from here on are never set in this struct. They only hold
        /// 64, 8 and 72 bytes so that Owner and Status keep their offsets.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 64)]
        private byte[] Reserved1;


        private ulong Reserved2;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 72)]
        private byte[] Reserved3;
        public Guid Owner;
        public byte Status;
    }
}
