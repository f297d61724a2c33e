using BlockTags;

namespace StreamKinds
{
    /// <summary>
    /// Identifiers of the streams inside a tape-format block, compared with StreamHeader.Signature: the pad
    /// stream that ends a block, and SQL Server's streams of catalog information, database data and the
    /// media (multiplex) information of the tape block.
    /// </summary>
    internal static class StreamKind
    {
        public static readonly uint Pad = BlockFormatter.ParseFourCc("SPAD");

        public static readonly uint CatalogInfo = BlockFormatter.ParseFourCc("MQCI");

        public static readonly uint Data = BlockFormatter.ParseFourCc("MQDA");

        public static readonly uint MediaInfo = BlockFormatter.ParseFourCc("MQTA");
    }
}
