using System.Collections.Generic;
using Devart.SytaTor.LanguageService.Lexer;

namespace Devart.SytaTor.LanguageService
{
  /// <summary>Splits SQL into tokens (a provider's container resolves it; the data editor and the debugger ask it).</summary>
  public partial interface ITokenSourceProvider
  {
    ISqlTokenSource GetTokens(string text, bool skipComments);
  }

  /// <summary>The tokens of a text, read one after another.</summary>
  public partial interface ISqlTokenSource
  {
    bool NextToken();

    Devart.Shell.LanguageService.ICodeToken CurrentToken { get; }
  }

  public static class SqlTokenSourceExtensions
  {
    /// <summary>The tokens of the source one after another, up to its end.</summary>
    public static IEnumerable<IToken> AsEnumerable(this ISqlTokenSource source)
    {
      while (source.NextToken() && !source.CurrentToken.IsEof)
        yield return source.CurrentToken;
    }
  }
}

namespace Devart.Shell.LanguageService
{
  /// <summary>A token of code: its kind and text; the last token of a text is its end.</summary>
  public interface ICodeToken : IToken
  {
    int Type { get; }

    string Text { get; }

    bool IsEof { get; }

  }

  /// <summary>Kinds of tokens of code: a token's Type is a number, which a provider's syntax schema also gives for its words.</summary>
  public static class CodeTokenType
  {
    public const int Unknown = 0;
    public const int Identifier = 1;
    public const int Keyword = 2;
    public const int Literal = 3;
    public const int Operator = 4;
    public const int Comment = 5;
    public const int WhiteSpace = 6;
  }
}

namespace Devart.SytaTor.LanguageService.Lexer
{
  /// <summary>A token of a provider's lexer (the code tokens of a token source are such tokens).</summary>
  public interface IToken
  {
  }

  /// <summary>
  /// A provider's SQL syntax: the token number of a word and which token numbers are keywords (the data editor's
  /// server-mode wrapper asks it whether a keyword follows FROM; a provider's container resolves it).
  /// </summary>
  public interface ISyntaxSchema
  {
    int GetTokenNumber(string word, int defaultNumber);

    bool IsKeyword(int tokenNumber);
  }
}
