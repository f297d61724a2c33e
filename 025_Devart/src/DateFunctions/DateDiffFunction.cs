/*
 * Exposes a SQLite scalar function named DATEDIFF that compares its second and third text
 * arguments as plain strings rather than parsing them as dates.
 */
namespace DateFunctions
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    using Devart.Data.SQLite;

    internal class DateDiffFunction : SQLiteScalarFunction<string, string, string, long?>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public DateDiffFunction()
            : base("DATEDIFF")
        {
        }

        [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison", Justification = "Auto-generated code requires an exception to policy")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override long? Execute(string s1, string s2, string s3, SQLiteConnection connection)
        {
            // A null or empty second or third argument gives SQL NULL.
            if (string.IsNullOrEmpty(s2) || string.IsNullOrEmpty(s3))
            {
                return null;
            }

            // This is a culture-sensitive string comparison, so the sign of the result is positive
            // when s3 sorts after s2; for example, '2020-02-01' against '2020-01-01' gives a
            // positive value.
            return s3.CompareTo(s2);
        }
    }
}
