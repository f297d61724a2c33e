namespace Devart.SytaTor
{
  /// <summary>A column of a table or view: a database object with its data type and flags.</summary>
  public interface IDbColumn : IDbObject
  {
    IDbColumnType DataType { get; }

    string DefaultValue { get; }

    bool Nullable { get; }

    bool IsPrimary { get; }

    bool IsComputed { get; }

    bool IsAutoIncrement { get; }

    /// <summary>The column's name, which the data import sets on the columns of a table it creates.</summary>
    new string Name { get; set; }
  }
}
