using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// SQL Server's naming rules: a name that is no regular identifier, or is a reserved keyword, is delimited with
  /// brackets (a closing bracket doubled); names compare without regard to case; string literals double their quotes.
  /// </summary>
  public class SqlSchemaObjectNameConverter : ISchemaObjectNameConverter
  {
    private static readonly HashSet<string> ReservedKeywords = new HashSet<string>((
      "ADD ALL ALTER AND ANY AS ASC AUTHORIZATION BACKUP BEGIN BETWEEN BREAK BROWSE BULK BY CASCADE CASE CHECK CHECKPOINT " +
      "CLOSE CLUSTERED COALESCE COLLATE COLUMN COMMIT COMPUTE CONSTRAINT CONTAINS CONTAINSTABLE CONTINUE CONVERT CREATE " +
      "CROSS CURRENT CURRENT_DATE CURRENT_TIME CURRENT_TIMESTAMP CURRENT_USER CURSOR DATABASE DBCC DEALLOCATE DECLARE " +
      "DEFAULT DELETE DENY DESC DISK DISTINCT DISTRIBUTED DOUBLE DROP DUMP ELSE END ERRLVL ESCAPE EXCEPT EXEC EXECUTE " +
      "EXISTS EXIT EXTERNAL FETCH FILE FILLFACTOR FOR FOREIGN FREETEXT FREETEXTTABLE FROM FULL FUNCTION GOTO GRANT GROUP " +
      "HAVING HOLDLOCK IDENTITY IDENTITY_INSERT IDENTITYCOL IF IN INDEX INNER INSERT INTERSECT INTO IS JOIN KEY KILL LEFT " +
      "LIKE LINENO LOAD MERGE NATIONAL NOCHECK NONCLUSTERED NOT NULL NULLIF OF OFF OFFSETS ON OPEN OPENDATASOURCE " +
      "OPENQUERY OPENROWSET OPENXML OPTION OR ORDER OUTER OVER PERCENT PIVOT PLAN PRECISION PRIMARY PRINT PROC PROCEDURE " +
      "PUBLIC RAISERROR READ READTEXT RECONFIGURE REFERENCES REPLICATION RESTORE RESTRICT RETURN REVERT REVOKE RIGHT " +
      "ROLLBACK ROWCOUNT ROWGUIDCOL RULE SAVE SCHEMA SECURITYAUDIT SELECT SESSION_USER SET SETUSER SHUTDOWN SOME " +
      "STATISTICS SYSTEM_USER TABLE TABLESAMPLE TEXTSIZE THEN TO TOP TRAN TRANSACTION TRIGGER TRUNCATE TRY_CONVERT " +
      "TSEQUAL UNION UNIQUE UNPIVOT UPDATE UPDATETEXT USE USER VALUES VARYING VIEW WAITFOR WHEN WHERE WHILE WITH WRITETEXT")
      .Split(' '), StringComparer.OrdinalIgnoreCase);

    public string Validate(string name, ValidateOptions options)
    {
      if (string.IsNullOrEmpty(name))
      {
        if ((options & ValidateOptions.AllowEmpty) != 0)
          return name ?? string.Empty;
        throw new ArgumentException("The name is empty.", nameof(name));
      }
      return IsRegularIdentifier(name) ? name : "[" + name.Replace("]", "]]") + "]";
    }

    public string NormalizeObjectName(string name)
    {
      return Build(Split(name));
    }

    public string[] Split(string name)
    {
      return Split(name, true, false);
    }

    /// <summary>
    /// The dot-separated parts of a name; a dot inside brackets or double quotes belongs to the part.
    /// </summary>
    public string[] Split(string name, bool unquote, bool removeEmpty)
    {
      var parts = new List<string>();
      if (name == null)
        return parts.ToArray();
      var part = new StringBuilder();
      char closing = '\0';
      for (int i = 0; i < name.Length; i++)
      {
        char c = name[i];
        if (closing != '\0')
        {
          if (c == closing && i + 1 < name.Length && name[i + 1] == closing)
          {
            part.Append(unquote ? c.ToString() : new string(c, 2));
            i++;
            continue;
          }
          if (c == closing)
          {
            closing = '\0';
            if (!unquote)
              part.Append(c);
            continue;
          }
          part.Append(c);
        }
        else if (c == '[' || c == '"')
        {
          closing = c == '[' ? ']' : '"';
          if (!unquote)
            part.Append(c);
        }
        else if (c == '.')
        {
          parts.Add(part.ToString());
          part.Clear();
        }
        else
        {
          part.Append(c);
        }
      }
      parts.Add(part.ToString());
      return (removeEmpty ? parts.Where(p => p.Length > 0) : parts).ToArray();
    }

    public string Build(params string[] parts)
    {
      return string.Join(".", parts.Select(p => Validate(p, ValidateOptions.AllowEmpty)));
    }

    public string Build(SchemaObjectNameFormat format, string[] parts)
    {
      return Build(parts);
    }

    public int Compare(string x, string y)
    {
      return string.Compare(x, y, StringComparison.OrdinalIgnoreCase);
    }

    public int Compare(string x, string y, ValidateOptions options)
    {
      return Compare(x, y);
    }

    public string DoubleStringQuote(string text)
    {
      return text?.Replace("'", "''");
    }

    private static bool IsRegularIdentifier(string name)
    {
      if (ReservedKeywords.Contains(name))
        return false;
      if (!(char.IsLetter(name[0]) || name[0] == '_' || name[0] == '@' || name[0] == '#'))
        return false;
      return name.All(c => char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$');
    }
  }
}
