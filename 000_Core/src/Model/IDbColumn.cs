namespace Devart.SytaTor
{
  /// <summary>A column of a table or view (parts 005-007, 020, 021): a database object with its data type and flags.</summary>
  public partial interface IDbColumn : IDbObject
  {
    IDbColumnType DataType { get; }

    string DefaultValue { get; }

    bool Nullable { get; }

    bool IsPrimary { get; }

    bool IsComputed { get; }

    bool IsAutoIncrement { get; }

    /// <summary>The column's name, which the data import (005) sets on the columns of a table it creates.</summary>
    new string Name { get; set; }
  }
}
