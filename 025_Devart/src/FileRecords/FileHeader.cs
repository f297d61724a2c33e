/*
 * Describes a file header record as packed fields: the BlockHeader magic first, then sizes and
 * four-part version numbers, four schema references, flags, a packed date-time and a closing kind
 * byte.
 */
using System.Runtime.InteropServices;
using BackupFormat;

namespace FileRecords
{
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    internal struct FileHeader
    {
        public BlockHeader Magic;
        public uint Version;
        public uint Size;
        public ushort Major;
        public ushort Minor;
        public ushort Build;
        public ushort Revision;
        public Interop.Layouts.SchemaVersion Name;
        public Interop.Layouts.SchemaVersion Description;
        public Interop.Layouts.SchemaVersion Comment;
        public Interop.Layouts.SchemaVersion Author;
        public ushort Flags;
        public ushort Options;
        public PackedDates.PackedDateTime Hash;
        public byte Kind;
    }
}
