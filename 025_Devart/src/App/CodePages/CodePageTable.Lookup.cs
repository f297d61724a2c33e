namespace App.CodePages
{
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// The lookups over the code page table: the encoding of a collation's single-byte text, and a
    /// collation's name.
    /// </summary>
    internal static partial class CodePageTable
    {
        private static readonly Dictionary<int, int> codePages = BuildCodePageMap();

        // The names of the two collations a server is most often installed with; other identifiers
        // have no name here.
        private static readonly Dictionary<int, string> collationNames = new Dictionary<int, string>
        {
            {872468488, "SQL_Latin1_General_CP1_CI_AS"},
            {13632521, "Latin1_General_CI_AS"}
        };

        /// <summary>
        /// The encoding of text stored under the collation; an identifier with no entry is read as
        /// code page 1252.
        /// </summary>
        public static Encoding GetEncoding(int collationId)
        {
            int codePage;
            return Encoding.GetEncoding(codePages.TryGetValue(collationId, out codePage) ? codePage : 1252);
        }

        /// <summary>
        /// The collation's name, or null for an identifier with no name in the table.
        /// </summary>
        public static string GetCollationName(int collationId)
        {
            string name;
            return collationNames.TryGetValue(collationId, out name) ? name : null;
        }
    }
}
