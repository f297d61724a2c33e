namespace FileRegions
{
    /// <summary>
    /// Where a run of pages lies in the backup: the backup file's name and the byte offset in it.
    /// </summary>
    internal struct FileRegion
    {
        public string FileName;

        public long Offset;
    }
}
