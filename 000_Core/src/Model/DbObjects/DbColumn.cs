namespace Devart.SytaTor.DbObjects
{
  public abstract class DbColumn : DbObject, IDbColumn
  {
    /// <summary>
    /// An insert must give the column a value: it takes no null and the server fills it neither by a default, nor as
    /// computed or auto-increment (the data import lists such target columns that no source column fills).
    /// </summary>
    public bool DataRequired => !Nullable && string.IsNullOrEmpty(DefaultValue) && !IsComputed && !IsAutoIncrement;

    // A table's column: its type, default, nullability, key and identity, and collation.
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

    /// <summary>The column is in a unique key of its table (the export's column list marks it).</summary>
    public bool IsUnique { get; set; }
  }
}
