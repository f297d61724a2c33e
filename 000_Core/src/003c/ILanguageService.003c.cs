namespace Devart.SytaTor
{
  /// <summary>The language service's member that the data editor's server-mode list (003 DataTableGridWrapper) calls.</summary>
  public partial interface ILanguageService
  {
    /// <summary>The grid's filter or sort expression as SQL text for the query's WHERE and ORDER BY (the callers pass false).</summary>
    string ConvertCriteriaToString(DevExpress.Data.Filtering.CriteriaOperator criteria, bool option);
  }
}
