using Devart.Shell.Common.FindReplace.Engines;

namespace Devart.Shell.Common.PatternMatching
{
  /// <summary>
  /// Base of the pattern matchers used by the find engines (plain text and regular expression).
  /// </summary>
  abstract class PmBase
  {
    /// <summary>
    /// Finds the next match in text, starting at its beginning (or its end for a backward search).
    /// </summary>
    public abstract TextFindResult Find(string text);

    public abstract TextFindResult Find(string text, int startat);

    /// <summary>
    /// The text of the last match, or null when there was none.
    /// </summary>
    public abstract string GetMatchedString();

    public abstract string GetReplaceString();
  }
}
