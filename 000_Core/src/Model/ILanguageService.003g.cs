namespace Devart.SytaTor
{
  /// <summary>The criteria writer of a provider's language service (part 003's server-mode grid list calls it).</summary>
  public partial interface ILanguageService
  {
    /// <summary>The grid's filter or sort expression as the provider's SQL text (in parentheses when asked and compound).</summary>
    string ConvertCriteriaToString(DevExpress.Data.Filtering.CriteriaOperator criteria, bool parenthesize);
  }
}
