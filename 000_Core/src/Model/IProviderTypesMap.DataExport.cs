using System;
using System.Data;
using System.Globalization;

namespace Devart.SytaTor
{
  /// <summary>Members of the provider's type map that the data export and import call.</summary>
  public partial interface IProviderTypesMap
  {
    /// <summary>The provider's type name of a column, from its schema row or, without one, from its framework type.</summary>
    string GetColumnTypeName(DataRow schemaTableDescription, Type alternativeDataType = null);

    /// <summary>How a column's values are to be read, from its schema row.</summary>
    ReaderReturnType GetFetchType(DataRow schemaTableDescription);

    /// <summary>The format alias of a column's type, from its framework type or its schema row.</summary>
    string MapType(Type type, DataRow schemaTableDescription);

    string MapType(IDbColumnType type);

    /// <summary>Whether a column of the type can be written back with a DML statement.</summary>
    bool IsTypeUpdatable(Type type, DataRow schemaTableDescription);

    bool IsTypeUpdatable(IDbColumnType type);

    bool IsTypeSupported(IDbColumnType type);

    /// <summary>The value of a text in the provider's type.</summary>
    object StringToSpecificType(IDbColumnType destinationType, string source, CultureInfo culture);

    /// <summary>Sets a column type from a source column's ODBC or OLE DB type and its size.</summary>
    void SetType(IDbColumnType destination, System.Data.Odbc.OdbcType odbcType, int length, int precision, int scale);

    void SetType(IDbColumnType destination, System.Data.OleDb.OleDbType oleDbtype, int length, int precision, int scale);
  }
}

namespace Devart.SytaTor.Data
{
  /// <summary>Members of a data table filled from a database that the data export calls.</summary>
  public partial interface IDbDataTable
  {
    /// <summary>The command the table was filled with.</summary>
    System.Data.IDbCommand SelectCommand { get; set; }

    /// <summary>Whether the values are the provider's own types rather than framework types.</summary>
    bool ReturnProviderSpecificTypes { get; }
  }
}
