/*
 * General shell texts as fixed English literals from get-only static properties. The *Format
 * entries, FindStatus and IncrementalSearchStatus are composite format strings that each need
 * string.Format with exactly one argument.
 */
namespace Devart.Shell
{
  /// <summary>
  /// General texts of the shell (missing resource data, written as plain English text).
  /// </summary>
  public static class StringsRes
  {
    public static string DocumentLoadLongStrings { get { return "The document contains very long lines; they may be shown cut."; } }
    public static string FindAllNoMatches { get { return "No matches found."; } }
    /// <summary>
    /// Formatting FindAllFooterFormat with 12 yields "Total matches: 12"; FindAllNoMatches carries
    /// no placeholder and is used as it stands.
    /// </summary>
    public static string FindAllFooterFormat { get { return "Total matches: {0}"; } }
    public static string FindAllMatchingItemsFormat { get { return "Matching items: {0}"; } }
    public static string FindAllTotalItemsFormat { get { return "Total items searched: {0}"; } }
    public static string DevartCopyrightFormat { get { return "Copyright © {0}. All rights reserved."; } }
    // Keys the shell controls (024) use.
    public static string CardCaptionFormat { get { return "Record {0}"; } }
    public static string FindStatus { get { return "Find: {0}"; } }
    public static string IncrementalSearchStatus { get { return "Incremental search: {0}"; } }
    /// <summary>
    /// NotFoundStatus and PassedEnd already include their parentheses and hold no placeholder, so
    /// they need no formatting.
    /// </summary>
    public static string NotFoundStatus { get { return "(not found)"; } }
    public static string PassedEnd { get { return "(passed the end of the document)"; } }
    public static string TreeNodeLoading { get { return "Loading"; } }
    // Keys the parts (003, 005, 020) use.
    public static string DoNotShowMessageAgain { get { return "Do not show message again"; } }
    public static string Log_AppNameFormat { get { return "App name format: {0}"; } }
  }
}
