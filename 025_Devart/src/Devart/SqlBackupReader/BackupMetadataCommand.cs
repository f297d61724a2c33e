/*
 * Rewrites SQL text so it can run on the SQLite metadata store. Every value assigned to
 * CommandText passes through PreprocessSql. That method drops a leading USE line, strips N
 * prefixes from string literals, deletes or renames several T-SQL tokens and turns
 * SQL_VARIANT_PROPERTY calls into plain column references. The other members only expose or reset
 * the prepared state inherited from SQLiteCommand.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Devart.Data.SQLite;

namespace Devart.SqlBackupReader
{
    public class BackupMetadataCommand : SQLiteCommand
    {
        #region Private Fields

        /// <summary>
        /// Captures the alias and the property name, so SQL_VARIANT_PROPERTY(p.value, 'BaseType')
        /// becomes p.BaseType.
        /// </summary>
        private static Regex REGEX_SQL_VARIANT_PROPERTY = new Regex(@"SQL_VARIANT_PROPERTY\(([a-z,A-Z][a-z,A-Z,0-9]*)\.value\, '([^']+)'\)");

        #endregion

        #region Constructors

        public BackupMetadataCommand()
            : this(null, null)
        {
        }

        public BackupMetadataCommand(string commandText)
            : this(commandText, null, null)
        {
        }

        public BackupMetadataCommand(string commandText, SQLiteConnection connection)
            : this(commandText, connection, null)
        {
        }

        public BackupMetadataCommand(SQLiteConnection connection)
            : this(null, connection, null)
        {
        }

        public BackupMetadataCommand(string commandText, SQLiteConnection connection, SQLiteTransaction transaction)
            : base(commandText, connection, transaction)
        {
        }

        #endregion

        #region Properties

        public override string CommandText
        {
            get { return base.CommandText; }
            // The setter stores the rewritten text, so the getter returns the preprocessed SQL
            // rather than what the caller assigned.
            set { base.CommandText = PreprocessSql(value); }
        }

        #endregion

        #region Public Methods

        public bool GetIsPrepared()
        {
            return base.IsPrepared;
        }

        public void ResetIsPrepared()
        {
            this.Unprepare();
        }

        public static string PreprocessSql(string sql)
        {
            if (string.IsNullOrEmpty(sql))
                return sql;

            StringBuilder sb = new StringBuilder(sql);
            int index = 0;
            // Skips leading whitespace; sb still equals sql at this point, so the same index is
            // valid in both.
            for (; index < sql.Length; ++index)
            {
                if (!char.IsWhiteSpace(sb[index]))
                    break;
            }
            if (index < sql.Length && (sql[index] == 'U' || sql[index] == 'u'))
            {
                // USE must be followed by at least one more character, and everything up to and
                // including the first CRLF after it is removed. For "  USE db\r\nSELECT 1", index
                // is 2, the CRLF is found at 8 and Remove(0, 10) leaves "SELECT 1"; with no CRLF,
                // IndexOf returns -1 and the text is kept.
                if (sql.Length - index > 3 && sql.IndexOf("USE", index, 3, StringComparison.OrdinalIgnoreCase) == index)
                {
                    index = sql.IndexOf("\r\n", index + 3);
                    if (index > 0)
                        sb.Remove(0, index + 2);
                }
            }

            // Each quote toggles the literal flag, so an N or n right before an opening quote is
            // dropped (N'abc' becomes 'abc') while one inside a literal stays. After a removal the
            // index is not advanced, because the next character has shifted into place.
            bool inStaticString = false;
            index = 0;
            while (index < sb.Length)
            {
                if (sb[index] == '\'')
                    inStaticString = !inStaticString;
                if (!inStaticString && ((sb[index] == 'N' || sb[index] == 'n') && (index < sb.Length - 1 && sb[index+1] == '\'')))
                {
                    sb.Remove(index, 1);
                    continue;
                }
                index++;
            }
            

            // These replacements are plain and case-sensitive, so only the exact spellings listed
            // are rewritten; IsNull( or Top 1 pass through unchanged.
            sb.Replace(" WITH", "");
            sb.Replace("(NOLOCK)", "");
            sb.Replace("sys.", "");
            sb.Replace("[sys].", "");
            sb.Replace("isnull(", "ifnull(");
            sb.Replace("ISNULL(", "ifnull(");
            sb.Replace("TOP 1", "");
            sb.Replace("top 1", "");
            return REGEX_SQL_VARIANT_PROPERTY.Replace(sb.ToString(), "$1.$2");
        }

        #endregion
    }
}
