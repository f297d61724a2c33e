// Stand-in for Microsoft.SqlServer.Management.SqlParser (not served): the parser entry point, its result
// and tokens, as the execution-warning rules (014) call them. The parsing is handed on to the served
// Microsoft.SqlServer.TransactSql.ScriptDom.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.Management.SqlParser.SqlCodeDom;
using Dom = Microsoft.SqlServer.TransactSql.ScriptDom;

namespace Microsoft.SqlServer.Management.SqlParser
{
  /// <summary>
  /// Thrown when the parser itself fails on a script (not for syntax errors, which leave the parsed part).
  /// </summary>
  public class SqlParserInternalParserError : Exception
  {
    public SqlParserInternalParserError(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}

namespace Microsoft.SqlServer.Management.SqlParser.Parser
{
  /// <summary>
  /// A place in the script: line and column count from 1, Offset from 0; places order by offset.
  /// </summary>
  public sealed class Location : IComparable<Location>
  {
    public Location(int lineNumber, int columnNumber, int offset)
    {
      LineNumber = lineNumber;
      ColumnNumber = columnNumber;
      Offset = offset;
    }

    public int LineNumber { get; }

    public int ColumnNumber { get; }

    public int Offset { get; }

    public int CompareTo(Location other)
    {
      return Offset.CompareTo(other.Offset);
    }
  }

  /// <summary>
  /// A token of the script. Type is the parser's token name: "TOKEN_ID" for a name, "." for a dot,
  /// "TOKEN_VARIABLE", "LEX_END_OF_LINE_COMMENT", "LEX_MULTILINE_COMMENT", "TOKEN_" and the keyword otherwise.
  /// </summary>
  public sealed class Token
  {
    internal Token(Dom.TSqlParserToken token)
    {
      Text = token.Text;
      Type = TypeName(token.TokenType);
      StartLocation = new Location(token.Line, token.Column, token.Offset);
    }

    public string Type { get; }

    public string Text { get; }

    public Location StartLocation { get; }

    private static string TypeName(Dom.TSqlTokenType type)
    {
      switch (type)
      {
        case Dom.TSqlTokenType.Identifier:
        case Dom.TSqlTokenType.QuotedIdentifier:
          return "TOKEN_ID";
        case Dom.TSqlTokenType.Dot:
          return ".";
        case Dom.TSqlTokenType.Variable:
          return "TOKEN_VARIABLE";
        case Dom.TSqlTokenType.SingleLineComment:
          return "LEX_END_OF_LINE_COMMENT";
        case Dom.TSqlTokenType.MultilineComment:
          return "LEX_MULTILINE_COMMENT";
        default:
          return "TOKEN_" + type.ToString().ToUpperInvariant();
      }
    }
  }

  public sealed class ParseResult
  {
    internal ParseResult(SqlScript script)
    {
      Script = script;
    }

    public SqlScript Script { get; }
  }

  public static class Parser
  {
    /// <summary>
    /// Parses a T-SQL script. A script with syntax errors gives the statements ScriptDom could read,
    /// and the tokens of the whole text.
    /// </summary>
    public static ParseResult Parse(string text)
    {
      try
      {
        var parser = new Dom.TSql160Parser(true);
        Dom.TSqlFragment fragment = parser.Parse(new StringReader(text ?? string.Empty), out IList<Dom.ParseError> errors);
        IList<Dom.TSqlParserToken> stream = fragment?.ScriptTokenStream
          ?? parser.GetTokenStream(new StringReader(text ?? string.Empty), out errors);
        List<Token> tokens = stream.Where(t => t.TokenType != Dom.TSqlTokenType.EndOfFile).Select(t => new Token(t)).ToList();
        return new ParseResult(SqlCodeObjectBuilder.BuildScript(fragment as Dom.TSqlScript, tokens));
      }
      catch (Exception ex) when (!(ex is OutOfMemoryException))
      {
        throw new SqlParserInternalParserError(ex.Message, ex);
      }
    }
  }
}
