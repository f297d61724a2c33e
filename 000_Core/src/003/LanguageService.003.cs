using System.Collections.Generic;
using Devart.SytaTor.LanguageService.Lexer;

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

namespace Devart.Shell.LanguageService
{
  public partial interface ICodeToken : IToken
  {
  }
}

namespace Devart.SytaTor.LanguageService
{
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
