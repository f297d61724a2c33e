namespace Devart.SytaTor.DataImport.Strategies
{
  public partial class ColumnMappingInfo
  {
    /// <summary>The source's column (its index in the reader) that fills the target's column.</summary>
    public int SourceColumnIndex { get; set; }

    public int TargetColumnIndex { get; set; }

    public IDbColumnType TargetColumnType { get; set; }

    /// <summary>The target column has no source column: it takes DefaultValue.</summary>
    public bool Unmapped { get; set; }

    public object DefaultValue { get; set; }
  }
}
