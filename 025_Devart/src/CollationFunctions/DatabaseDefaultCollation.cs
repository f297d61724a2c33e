/*
 * Registers a SQLite collation named database_default that orders text with string.Compare, which
 * compares under the current culture and is case-sensitive.
 */
namespace CollationFunctions
{
    using System.Runtime.CompilerServices;

    using Devart.Data.SQLite;

    internal class DatabaseDefaultCollation : SQLiteCollationFunction
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DatabaseDefaultCollation()
            : base("database_default")
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override int Compare(string x, string y, SQLiteConnection connection)
        {
            return string.Compare(x, y);
        }
    }
}
