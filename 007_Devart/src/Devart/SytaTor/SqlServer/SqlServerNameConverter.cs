/*
 * Reads, writes and compares SQL Server object names as plain or bracketed text. Split walks a
 * dotted name one character at a time and keeps bracketed stretches whole, so a dot inside "[a.b]"
 * stays in its part. Build passes each non-empty part through Validate with AddQuotesIfNeeded and
 * joins them with dots, and NormalizeObjectName chains Split and Build. Compare unquotes both
 * sides first, and Quote, Unquote, IsQuoted and NeedsQuotes are stateless helpers that these
 * methods share with the static reserved-word set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// SQL Server's rules for object names: a name is a regular identifier (a letter, _, @ or # first, then letters,
  /// digits, _, @, # and $) or is delimited in brackets, with a closing bracket doubled inside; names of a qualified name
  /// are joined with dots; names compare without regard to case (the default collation); a string literal doubles its quotes.
  /// </summary>
  public class SqlServerNameConverter : ISchemaObjectNameConverter
  {
    /// <summary>
    /// The set ignores case, so "select" and "Select" both count as reserved and get brackets.
    /// </summary>
    private static readonly HashSet<string> ReservedWords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
      "ADD", "ALL", "ALTER", "AND", "ANY", "AS", "ASC", "AUTHORIZATION", "BACKUP", "BEGIN", "BETWEEN", "BREAK",
      "BROWSE", "BULK", "BY", "CASCADE", "CASE", "CHECK", "CHECKPOINT", "CLOSE", "CLUSTERED", "COALESCE", "COLLATE",
      "COLUMN", "COMMIT", "COMPUTE", "CONSTRAINT", "CONTAINS", "CONTAINSTABLE", "CONTINUE", "CONVERT", "CREATE",
      "CROSS", "CURRENT", "CURRENT_DATE", "CURRENT_TIME", "CURRENT_TIMESTAMP", "CURRENT_USER", "CURSOR", "DATABASE",
      "DBCC", "DEALLOCATE", "DECLARE", "DEFAULT", "DELETE", "DENY", "DESC", "DISK", "DISTINCT", "DISTRIBUTED",
      "DOUBLE", "DROP", "DUMP", "ELSE", "END", "ERRLVL", "ESCAPE", "EXCEPT", "EXEC", "EXECUTE", "EXISTS", "EXIT",
      "EXTERNAL", "FETCH", "FILE", "FILLFACTOR", "FOR", "FOREIGN", "FREETEXT", "FREETEXTTABLE", "FROM", "FULL",
      "FUNCTION", "GOTO", "GRANT", "GROUP", "HAVING", "HOLDLOCK", "IDENTITY", "IDENTITY_INSERT", "IDENTITYCOL", "IF",
      "IN", "INDEX", "INNER", "INSERT", "INTERSECT", "INTO", "IS", "JOIN", "KEY", "KILL", "LEFT", "LIKE", "LINENO",
      "LOAD", "MERGE", "NATIONAL", "NOCHECK", "NONCLUSTERED", "NOT", "NULL", "NULLIF", "OF", "OFF", "OFFSETS", "ON",
      "OPEN", "OPENDATASOURCE", "OPENQUERY", "OPENROWSET", "OPENXML", "OPTION", "OR", "ORDER", "OUTER", "OVER",
      "PERCENT", "PIVOT", "PLAN", "PRECISION", "PRIMARY", "PRINT", "PROC", "PROCEDURE", "PUBLIC", "RAISERROR", "READ",
      "READTEXT", "RECONFIGURE", "REFERENCES", "REPLICATION", "RESTORE", "RESTRICT", "RETURN", "REVERT", "REVOKE",
      "RIGHT", "ROLLBACK", "ROWCOUNT", "ROWGUIDCOL", "RULE", "SAVE", "SCHEMA", "SECURITYAUDIT", "SELECT",
      "SESSION_USER", "SET", "SETUSER", "SHUTDOWN", "SOME", "STATISTICS", "SYSTEM_USER", "TABLE", "TABLESAMPLE",
      "TEXTSIZE", "THEN", "TO", "TOP", "TRAN", "TRANSACTION", "TRIGGER", "TRUNCATE", "TRY_CONVERT", "TSEQUAL",
      "UNION", "UNIQUE", "UNPIVOT", "UPDATE", "UPDATETEXT", "USE", "USER", "VALUES", "VARYING", "VIEW", "WAITFOR",
      "WHEN", "WHERE", "WHILE", "WITH", "WRITETEXT"
    };

    /// <summary>
    /// The name always quoted (AlwaysQuote, AddBrackets), unquoted (CuttQuotes, Unquote: then quoted again only with
    /// AddQuotesIfNeeded), or else quoted where SQL Server needs it: a reserved word, or a character a regular
    /// identifier can't hold.
    /// </summary>
    public string Validate(string name, ValidateOptions options)
    {
      // Null and empty names come back unchanged; without this, NeedsQuotes would fail on name[0].
      if (string.IsNullOrEmpty(name))
        return name;
      // Unquoting first keeps a bracketed name from being wrapped twice: "[a]" stays "[a]" instead
      // of becoming "[[a]]]".
      if ((options & (ValidateOptions.AlwaysQuote | ValidateOptions.UseAlways | ValidateOptions.AddBrackets)) != 0)
        return Quote(Unquote(name));
      if ((options & (ValidateOptions.CuttQuotes | ValidateOptions.Unquote | ValidateOptions.UnquoteIdentifier)) != 0)
      {
        name = Unquote(name);
        // With no quote-if-needed flag the bare name is returned, so "[order]" gives "order" even
        // though it is reserved.
        if ((options & (ValidateOptions.AddQuotesIfNeeded | ValidateOptions.QuoteIfNeeded)) == 0)
          return name;
      }
      // A name already in brackets or double quotes is kept as is; otherwise "my table" becomes
      // "[my table]" and "abc" stays "abc".
      return IsQuoted(name) || !NeedsQuotes(name) ? name : Quote(name);
    }

    public string NormalizeObjectName(string name)
    {
      return Build(Split(name));
    }

    public string[] Split(string name)
    {
      return Split(name, false, false);
    }

    /// <summary>The parts of a dotted name (brackets keep their dots), unquoted when asked, empty parts left out when asked.</summary>
    public string[] Split(string name, bool unquote, bool removeEmpty)
    {
      List<string> parts = new List<string>();
      StringBuilder part = new StringBuilder();
      bool inBrackets = false;
      for (int i = 0; i < name.Length; i++)
      {
        char c = name[i];
        if (inBrackets)
        {
          // Inside brackets a doubled "]]" is an escaped bracket, so both characters are copied
          // and consumed; otherwise the second would be read as the closing bracket.
          if (c == ']' && i + 1 < name.Length && name[i + 1] == ']')
          {
            part.Append("]]");
            i++;
            continue;
          }
          // Only a single "]" ends the bracketed stretch, and the brackets stay in the part so
          // that Unquote can remove them later.
          if (c == ']')
            inBrackets = false;
          part.Append(c);
        }
        else if (c == '[')
        {
          inBrackets = true;
          part.Append(c);
        }
        else if (c == '.')
        {
          // A dot outside brackets ends a part, so "dbo.[a.b]" gives "dbo" and "[a.b]", and "a..b"
          // gives "a", "" and "b".
          parts.Add(part.ToString());
          part.Clear();
        }
        else
          part.Append(c);
      }
      // The last part is added after the loop, so a name with no dot gives one part and an empty
      // name gives one empty part.
      parts.Add(part.ToString());
      return parts.Select(p => unquote ? Unquote(p) : p).Where(p => !removeEmpty || p.Length > 0).ToArray();
    }

    public string Build(params string[] parts)
    {
      // Empty parts are dropped before joining, so Build("", "dbo", "my t") gives "dbo.[my t]".
      return string.Join(".", parts.Where(p => !string.IsNullOrEmpty(p)).Select(p => Validate(p, ValidateOptions.AddQuotesIfNeeded)));
    }

    public string Build(SchemaObjectNameFormat format, string[] parts)
    {
      return Build(parts);
    }

    public int Compare(string x, string y)
    {
      // Both sides are unquoted first, so "[Orders]" and "orders" compare as equal (0).
      return string.Compare(Unquote(x), Unquote(y), StringComparison.OrdinalIgnoreCase);
    }

    public int Compare(string x, string y, ValidateOptions options)
    {
      return Compare(x, y);
    }

    public string DoubleStringQuote(string text)
    {
      // Null gives null; "O'Neil" gives "O''Neil".
      return text?.Replace("'", "''");
    }

    private static bool IsQuoted(string name)
    {
      // Both ends must belong to the same style and the length must be over 1, so a lone "[" or
      // "[a\"" doesn't count as quoted.
      return name.Length > 1 && (name[0] == '[' && name[name.Length - 1] == ']' || name[0] == '"' && name[name.Length - 1] == '"');
    }

    private static string Quote(string name)
    {
      return "[" + name.Replace("]", "]]") + "]";
    }

    private static string Unquote(string name)
    {
      if (name == null || !IsQuoted(name))
        return name;
      string inner = name.Substring(1, name.Length - 2);
      // Only the escapes of the matching style are undone: "[a]]b]" gives a]b, and a double-quoted
      // "x""y" gives x"y.
      return name[0] == '[' ? inner.Replace("]]", "]") : inner.Replace("\"\"", "\"");
    }

    private static bool NeedsQuotes(string name)
    {
      if (ReservedWords.Contains(name))
        return true;
      char first = name[0];
      // A name like "1abc" needs brackets because it starts with a digit, and so does "$x",
      // because $ is allowed only after the first character.
      if (!char.IsLetter(first) && first != '_' && first != '@' && first != '#')
        return true;
      // char.IsLetterOrDigit accepts Unicode letters and digits, so "café" needs no brackets, but
      // "a-b" and "a b" do.
      return name.Any(c => !char.IsLetterOrDigit(c) && c != '_' && c != '@' && c != '#' && c != '$');
    }
  }
}
