// Stand-in for Devart.Common (the maker's common core of its data providers, not served): the providers' data
// table, written from its caller: the SQL Server table adapter of the data editor (004) reads the schema table of
// the query that filled it.
using System.Data;

namespace Devart.Common
{
  /// <summary>A data table filled by a provider's query; SchemaTable is the query's schema (GetSchemaTable).</summary>
  public partial class DbDataTable : DataTable
  {
    public DataTable SchemaTable { get; set; }
  }
}
