using System.Data;

namespace Devart.SytaTor
{
  /// <summary>Members of the provider's type map that the data editor (003) calls.</summary>
  public partial interface IProviderTypesMap
  {
    /// <summary>The column type of a column of a query, from its schema row.</summary>
    IDbColumnType TypeToColumnType(DataRow schemaTableRow);
  }
}
