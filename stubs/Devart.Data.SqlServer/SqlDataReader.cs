// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): a data reader over
// System.Data.SqlClient's. Provider-specific values and types are this provider's SqlTypes, which the data
// editors (004) and the DML generator (007) test for.
using System;
using System.Data;
using System.Globalization;
using Devart.Common;
using Client = System.Data.SqlClient;

namespace Devart.Data.SqlServer
{
  public class SqlDataReader : DbDataReaderWrapper
  {
    private readonly Client.SqlDataReader inner;

    internal SqlDataReader(Client.SqlDataReader inner, CommandBehavior behavior)
      : base(inner, behavior)
    {
      this.inner = inner;
    }

    /// <summary>
    /// A NULL reads as null and a value of another type as its text, as the invalid-object search (016) reads an error
    /// number and columns that are NULL for a valid module.
    /// </summary>
    public override string GetString(int ordinal)
    {
      return IsDBNull(ordinal) ? null : Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// A value of a narrower integer type (smallint, tinyint) is widened, as 016 reads a parameter's length.
    /// </summary>
    public override int GetInt32(int ordinal)
    {
      return Convert.ToInt32(GetValue(ordinal), CultureInfo.InvariantCulture);
    }

    public override Type GetProviderSpecificFieldType(int ordinal)
    {
      return SqlTypeConverter.ToProviderType(inner.GetProviderSpecificFieldType(ordinal));
    }

    public override object GetProviderSpecificValue(int ordinal)
    {
      return SqlTypeConverter.ToProviderValue(inner.GetProviderSpecificValue(ordinal));
    }

    public override int GetProviderSpecificValues(object[] values)
    {
      int count = Math.Min(values.Length, FieldCount);
      for (int i = 0; i < count; i++)
        values[i] = GetProviderSpecificValue(i);
      return count;
    }
  }
}
