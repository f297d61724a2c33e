namespace Devart.SytaTor
{
  /// <summary>
  /// The SQL language service of a provider (fetched with
  /// ServiceManager.GetService, or created by IDatabaseProvider.CreateObject("LanguageService")): the code source that
  /// SQL editors work on.
  /// </summary>
  [System.Runtime.InteropServices.Guid("cba01782-2b3b-4647-96ed-b07dbf55ceaa")]
  public interface ILanguageService
  {
    Devart.Shell.LanguageService.ICodeSource CreateSource();

    // The criteria writer of a provider's language service (the data editor's server-mode grid list calls it).
    /// <summary>The grid's filter or sort expression as the provider's SQL text (in parentheses when asked and compound).</summary>
    string ConvertCriteriaToString(DevExpress.Data.Filtering.CriteriaOperator criteria, bool parenthesize);
  }
}
