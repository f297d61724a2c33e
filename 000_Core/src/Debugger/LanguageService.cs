namespace Devart.SytaTor.LanguageService
{
  /// <summary>Splits SQL into tokens (a provider's container resolves it; 003 and 011 ask it).</summary>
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
}

namespace Devart.Shell.LanguageService
{
  /// <summary>A token of code: its kind and text; the last token of a text is its end.</summary>
  public partial interface ICodeToken
  {
    CodeTokenType Type { get; }

    string Text { get; }

    bool IsEof { get; }
  }

  /// <summary>Kinds of tokens of code.</summary>
  public enum CodeTokenType
  {
    Unknown,
    Identifier,
    Keyword,
    Literal,
    Operator,
    Comment,
    WhiteSpace
  }
}
