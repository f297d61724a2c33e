namespace PackedRecords
{
    internal partial struct PackedEnvelope
    {
        /// <summary>
        /// Kind of an envelope in a page-file data stream (one byte of the record): file data, which the
        /// index records, and the end of the stream. The values are those of the backup format; its
        /// callers name only these two.
        /// </summary>
        internal enum PackedFlags : byte
        {
            FileData = 1,
            End = 2,
        }
    }
}
