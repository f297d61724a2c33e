// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): a script, written from the
// callers in 011 (the debugger's target session reads its statements). The text is split into statements on
// the separator GO (a line of its own); Execute runs them in order on the connection through its commands,
// which hand on to System.Data.SqlClient.
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using Devart.SytaTor.Data;

namespace Devart.Data.SqlServer
{
  public class SqlScript : IDbScript
  {
    private static readonly Regex Separator = new Regex(@"^[ \t]*GO[ \t]*(\r?\n|$)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
    private string scriptText = string.Empty;
    private ArrayList statements;

    public string ScriptText
    {
      get { return scriptText; }
      set
      {
        scriptText = value ?? string.Empty;
        statements = null;
      }
    }

    public IDbConnection Connection { get; set; }

    /// <summary>The time each statement may run, in seconds; 0 means no limit.</summary>
    public int CommandTimeout { get; set; } = 30;

    /// <summary>The statements of the text, each with its place (line and column from 0) in it.</summary>
    public IList Statements
    {
      get { return statements ?? (statements = Split(scriptText)); }
    }

    public void Open(TextReader reader)
    {
      ScriptText = reader.ReadToEnd();
    }

    public void Reset()
    {
      statements = null;
    }

    public void Execute()
    {
      foreach (SqlStatement statement in Statements)
      {
        using (IDbCommand command = Connection.CreateCommand())
        {
          command.CommandText = statement.Text;
          command.CommandTimeout = CommandTimeout;
          command.ExecuteNonQuery();
        }
      }
    }

    private static ArrayList Split(string text)
    {
      ArrayList result = new ArrayList();
      int start = 0;
      foreach (Match separator in Separator.Matches(text))
      {
        Add(result, text, start, separator.Index);
        start = separator.Index + separator.Length;
      }
      Add(result, text, start, text.Length);
      return result;
    }

    /// <summary>Adds the text between two separators, without the blank space around it, unless it is empty.</summary>
    private static void Add(ArrayList result, string text, int start, int end)
    {
      while (start < end && char.IsWhiteSpace(text[start]))
        start++;
      while (end > start && char.IsWhiteSpace(text[end - 1]))
        end--;
      if (start == end)
        return;
      int line = 0, lineStart = 0;
      for (int i = 0; i < start; i++)
      {
        if (text[i] == '\n')
        {
          line++;
          lineStart = i + 1;
        }
      }
      result.Add(new SqlStatement(text.Substring(start, end - start), start, line, start - lineStart));
    }

    private sealed class SqlStatement : ISqlStatement
    {
      public SqlStatement(string text, int offset, int lineNumber, int linePosition)
      {
        Text = text;
        Offset = offset;
        LineNumber = lineNumber;
        LinePosition = linePosition;
      }

      public string Text { get; }
      public int Offset { get; }
      public int Length => Text.Length;
      public int LineNumber { get; }
      public int LinePosition { get; }
    }
  }
}
