namespace Devart.SytaTor.DbObjects
{
  public partial class DbColumn
  {
    /// <summary>The column is in a unique key of its table (the export's column list marks it, 005).</summary>
    public bool IsUnique { get; set; }
  }
}
