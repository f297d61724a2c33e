// Stand-in for the product's SQL language service (an engine that none of the parts holds): the grid's filter and sort
// expressions as query text, for the data editor's server-mode list (003); the stand-in writes them in the grid's own
// criteria syntax, which is SQL for plain comparisons of columns with values joined by And and Or.
using DevExpress.Data.Filtering;

namespace SqlLanguageService
{
  public sealed partial class SqlLanguageService
  {
    public string ConvertCriteriaToString(CriteriaOperator criteria, bool option) => ReferenceEquals(criteria, null) ? string.Empty : criteria.ToString();
  }
}
