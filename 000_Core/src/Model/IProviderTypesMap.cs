using System;
using System.Data;

namespace Devart.SytaTor
{
  public partial interface IProviderTypesMap
  {
    /// <summary>Gives <paramref name="destination"/> the provider's type for values of <paramref name="type"/>.</summary>
    void SetType(IDbColumnType destination, Type type, int length, int precision, int scale);

    /// <summary>The provider's column type for values of <paramref name="type"/>.</summary>
    IDbColumnType TypeToColumnType(Type type);

    // Members of the provider's type map that the data editor calls.
    /// <summary>The column type of a column of a query, from its schema row.</summary>
    IDbColumnType TypeToColumnType(DataRow schemaTableRow);
  }
}
