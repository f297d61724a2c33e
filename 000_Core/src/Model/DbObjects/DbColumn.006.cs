namespace Devart.SytaTor.DbObjects
{
  /// <summary>A table's column: its type, default, nullability, key and identity, and collation.</summary>
  public abstract partial class DbColumn : DbObject, IDbColumn
  {
    protected DbColumn(string name, DbColumnType dataType)
      : base("Column", name, null, null)
    {
      DataType = dataType;
      Nullable = true;
    }

    public DbColumnType DataType { get; set; }

    IDbColumnType IDbColumn.DataType => DataType;

    public string DefaultValue { get; set; }

    public bool Nullable { get; set; }

    public bool IsPrimary { get; set; }

    public bool IsComputed { get; set; }

    public bool IsAutoIncrement { get; set; }

    public string Collation { get; set; }

    public int Length => DataType.Length;

    public int? Precision => DataType.Precision;

    public int? Scale => DataType.Scale;
  }
}
