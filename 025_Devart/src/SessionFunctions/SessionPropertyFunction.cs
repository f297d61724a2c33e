/*
 * Implements a SQLite scalar function named SESSIONPROPERTY that reports a SET option by reading
 * the matching is_*_on column from the databases table. The option name is matched
 * case-insensitively against seven known names, and any other name gives NULL without touching the
 * database.
 */
namespace SessionFunctions
{
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;

    using Devart.Data.SQLite;

    internal class SessionPropertyFunction : SQLiteScalarFunction<string, long?>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SessionPropertyFunction()
            : base("SESSIONPROPERTY")
        {
        }

        [SuppressMessage("Microsoft.Globalization", "CA1303:DoNotPassLiteralsAsLocalizedParameters", Justification = "Auto-generated code requires an exception to policy")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override long? Execute(string value, SQLiteConnection cnn)
        {
            string command = null;
            // ToUpper uses the current culture. A null option falls through the switch and leaves
            // command null.
            switch (value == null ? null : value.ToUpper())
            {
                case "ANSI_PADDING":
                    command = "is_ansi_padding_on";
                    break;
                case "ANSI_NULLS":
                    command = "is_ansi_nulls_on";
                    break;
                case "ANSI_WARNINGS":
                    command = "is_ansi_warnings_on";
                    break;
                case "ARITHABORT":
                    command = "is_arithabort_on";
                    break;
                case "CONCAT_NULL_YIELDS_NULL":
                    command = "is_concat_null_yields_null_on";
                    break;
                case "NUMERIC_ROUNDABORT":
                    command = "is_numeric_roundabort_on";
                    break;
                case "QUOTED_IDENTIFIER":
                    command = "is_quoted_identifier_on";
                    break;
            }

            if (command == null)
            {
                return null;
            }

            using (SQLiteCommand s = cnn.CreateCommand())
            {
                // Only column names from the switch above reach the query text, never the caller's
                // string. ExecuteScalar reads the first column of the first row.
                s.CommandText = string.Format("SELECT {0} FROM databases", command);
                object first = s.ExecuteScalar();
                // Only a short value is returned, widened to long; a missing row, a NULL or a
                // value of any other type gives null.
                if (first is short)
                {
                    return (short)first;
                }
            }

            return null;
        }
    }
}
