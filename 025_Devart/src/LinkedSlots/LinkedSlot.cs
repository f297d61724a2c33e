/*
 * Holds a position and the BackupFileEntry that comes next.
 */
using BackupFiles;

namespace LinkedSlots
{
    internal struct LinkedSlot
    {
        public long Position;
        public BackupFileEntry Next;
    }
}
