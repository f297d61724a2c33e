// Stand-in for Devart.Common (the maker's common core of its data providers, not served): the SQL lexer, written
// from its callers (020's Restore and 021's SqlRestore read the first words of a script's statement to find the
// database it creates, alters, drops or uses). It splits SQL text into words, quoted and bracketed names, strings,
// numbers and symbols, skipping white space and comments.
using System;
using System.Collections.Generic;
using System.Text;

namespace Devart.Common
{
  [Flags]
  public enum LexerBehavior
  {
    None = 0,
    SkipWhiteSpaces = 1,
    ParseNestedBrackets = 2,
    AllowToken = 4,
    Sql2005Identifiers = 8,
    Unicode = 16
  }

  /// <summary>The symbols and keywords of SQL that the lexer is given.</summary>
  public static class SqlLexem
  {
    public static readonly string[] Symbols = { "<>", "<=", ">=", "!=", "::", ".", ",", ";", "(", ")", "=", "<", ">", "+", "-", "*", "/", "%" };

    public static readonly string[] Keywords = { "CREATE", "ALTER", "DROP", "USE", "DATABASE", "SCHEMA", "GO" };
  }

  /// <summary>SQL Server's lexer rules: the same symbols and keywords.</summary>
  public static class SqlLexerRules
  {
    public static readonly string[] Symbols = SqlLexem.Symbols;

    public static readonly string[] Keywords = SqlLexem.Keywords;
  }

  public class Token
  {
    public Token(string text)
    {
      Text = text;
    }

    public string Text { get; private set; }

    public override string ToString()
    {
      return Text;
    }
  }

  public class Lexer
  {
    private readonly string text;
    private readonly List<string> symbols = new List<string>();
    private int position;

    /// <summary>The two lists are the symbols and keywords; only the symbols (entries that are no words) split the text.</summary>
    public Lexer(string text, string[] first, string[] second, LexerBehavior behavior)
    {
      this.text = text ?? string.Empty;
      foreach (string item in first)
        AddSymbol(item);
      foreach (string item in second)
        AddSymbol(item);
      symbols.Sort((a, b) => b.Length.CompareTo(a.Length));
    }

    private void AddSymbol(string item)
    {
      if (!string.IsNullOrEmpty(item) && !IsWordChar(item[0]))
        symbols.Add(item);
    }

    /// <summary>The next token; an empty one at the end of the text.</summary>
    public Token GetNextToken()
    {
      SkipSpacesAndComments();
      if (position >= text.Length)
        return new Token(string.Empty);

      int start = position;
      char c = text[position];
      if (c == '[')
        ReadQuoted(']');
      else if (c == '"' || c == '\'')
        ReadQuoted(c);
      else if ((c == 'N' || c == 'n') && position + 1 < text.Length && text[position + 1] == '\'')
      {
        position++;
        ReadQuoted('\'');
      }
      else if (IsWordChar(c))
      {
        while (position < text.Length && IsWordChar(text[position]))
          position++;
      }
      else
      {
        string symbol = symbols.Find(s => string.CompareOrdinal(text, position, s, 0, s.Length) == 0);
        position += symbol != null ? symbol.Length : 1;
      }
      return new Token(text.Substring(start, position - start));
    }

    /// <summary>Reads up to the closing quote; a doubled closing quote stands for one inside the name or string.</summary>
    private void ReadQuoted(char closing)
    {
      position++;
      while (position < text.Length)
      {
        if (text[position] == closing)
        {
          if (position + 1 < text.Length && text[position + 1] == closing)
          {
            position += 2;
            continue;
          }
          position++;
          return;
        }
        position++;
      }
    }

    private void SkipSpacesAndComments()
    {
      while (position < text.Length)
      {
        if (char.IsWhiteSpace(text[position]))
          position++;
        else if (string.CompareOrdinal(text, position, "--", 0, 2) == 0)
        {
          int end = text.IndexOf('\n', position);
          position = end < 0 ? text.Length : end + 1;
        }
        else if (string.CompareOrdinal(text, position, "/*", 0, 2) == 0)
        {
          int end = text.IndexOf("*/", position + 2, StringComparison.Ordinal);
          position = end < 0 ? text.Length : end + 2;
        }
        else
          return;
      }
    }

    private static bool IsWordChar(char c)
    {
      return char.IsLetterOrDigit(c) || c == '_' || c == '@' || c == '#' || c == '$';
    }
  }
}
