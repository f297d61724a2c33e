/*
 * Describes one named byte range by offset and size; IsEmpty is true only when the name is null or
 * empty and both numbers are zero.
 */
namespace BackupFiles
{
    using System.Runtime.CompilerServices;

    internal struct BackupFileEntry
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool IsEmpty() => string.IsNullOrEmpty(FileName) && Offset == 0 && Size == 0;

        public static BackupFileEntry Empty = new BackupFileEntry { FileName = null, Offset = 0, Size = 0 };

        public string FileName;

        public long Offset;

        public long Size;
    }
}
