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
