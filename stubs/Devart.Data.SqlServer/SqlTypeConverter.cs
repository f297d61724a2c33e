// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): turns the values and types
// that System.Data.SqlClient reads into this provider's SqlTypes, and this provider's values back into plain
// ones for SqlClient's parameters.
using System;
using System.Collections.Generic;
using Devart.Data.SqlServer.SqlTypes;
using Std = System.Data.SqlTypes;

namespace Devart.Data.SqlServer
{
  internal static class SqlTypeConverter
  {
    private static readonly Dictionary<Type, Type> ProviderTypes = new Dictionary<Type, Type>
    {
      { typeof(Std.SqlBinary), typeof(SqlBinary) },
      { typeof(Std.SqlBoolean), typeof(SqlBoolean) },
      { typeof(Std.SqlString), typeof(SqlString) },
      { typeof(Std.SqlXml), typeof(SqlXml) },
      { typeof(Std.SqlDateTime), typeof(SqlDateTime) },
      { typeof(Std.SqlDecimal), typeof(SqlDecimal) },
      { typeof(Std.SqlSingle), typeof(SqlSingle) },
      { typeof(Std.SqlDouble), typeof(SqlDouble) },
      { typeof(Std.SqlGuid), typeof(SqlGuid) },
      { typeof(Std.SqlMoney), typeof(SqlMoney) },
      { typeof(Std.SqlByte), typeof(SqlByte) },
      { typeof(Std.SqlInt16), typeof(SqlInt16) },
      { typeof(Std.SqlInt32), typeof(SqlInt32) },
      { typeof(Std.SqlInt64), typeof(SqlInt64) },
    };

    public static Type ToProviderType(Type clientType)
    {
      return ProviderTypes.TryGetValue(clientType, out Type result) ? result : clientType;
    }

    public static object ToProviderValue(object value)
    {
      switch (value)
      {
        case Std.SqlBinary v: return v.IsNull ? SqlBinary.Null : new SqlBinary(v.Value);
        case Std.SqlBoolean v: return v.IsNull ? SqlBoolean.Null : new SqlBoolean(v.Value);
        case Std.SqlString v: return v.IsNull ? new SqlString(null) : new SqlString(v.Value, v.LCID);
        case Std.SqlXml v: return new SqlXml(v.IsNull ? null : v.Value);
        case Std.SqlDateTime v: return v.IsNull ? new SqlDateTime() : new SqlDateTime(v.Value);
        case Std.SqlDecimal v: return new SqlDecimal(v);
        case Std.SqlSingle v: return v.IsNull ? new SqlSingle() : new SqlSingle(v.Value);
        case Std.SqlDouble v: return v.IsNull ? new SqlDouble() : new SqlDouble(v.Value);
        case Std.SqlGuid v: return v.IsNull ? new SqlGuid() : new SqlGuid(v.Value);
        case Std.SqlMoney v: return v.IsNull ? new SqlMoney() : new SqlMoney(v.Value);
        case Std.SqlByte v: return v.IsNull ? new SqlByte() : new SqlByte(v.Value);
        case Std.SqlInt16 v: return v.IsNull ? new SqlInt16() : new SqlInt16(v.Value);
        case Std.SqlInt32 v: return v.IsNull ? new SqlInt32() : new SqlInt32(v.Value);
        case Std.SqlInt64 v: return v.IsNull ? new SqlInt64() : new SqlInt64(v.Value);
        default: return value;
      }
    }

    /// <summary>A null value of this provider's types becomes DBNull, any other its plain value.</summary>
    public static object ToClientValue(object value)
    {
      if (value is Std.INullable nullable && nullable.IsNull && value.GetType().Namespace == typeof(SqlBinary).Namespace)
        return DBNull.Value;
      switch (value)
      {
        case SqlBinary v: return v.Value;
        case SqlBoolean v: return v.Value;
        case SqlString v: return v.Value;
        case SqlXml v: return new Std.SqlXml(v.CreateReader());
        case SqlDateTime v: return v.Value;
        case SqlDecimal v: return v.Value;
        case SqlSingle v: return v.Value;
        case SqlDouble v: return v.Value;
        case SqlGuid v: return v.Value;
        case SqlMoney v: return v.Value;
        case SqlByte v: return v.Value;
        case SqlInt16 v: return v.Value;
        case SqlInt32 v: return v.Value;
        case SqlInt64 v: return v.Value;
        case SqlBytes v: return v.Value;
        default: return value;
      }
    }
  }
}
