namespace Devart.SytaTor.DataImport.Strategies
{
  /// <summary>
  /// The mappings that the data import hands to the strategies: a source column into a target column of its type, or a
  /// target column that no source column fills, with its default value.
  /// </summary>
  public class ColumnMappingInfo
  {
    public ColumnMappingInfo(int sourceColumnIndex, int targetColumnIndex, IDbColumnType targetColumnType)
    {
      SourceColumnIndex = sourceColumnIndex;
      TargetColumnIndex = targetColumnIndex;
      TargetColumnType = targetColumnType;
    }

    public ColumnMappingInfo(int sourceColumnIndex, int targetColumnIndex, object defaultValue)
    {
      SourceColumnIndex = sourceColumnIndex;
      TargetColumnIndex = targetColumnIndex;
      Unmapped = true;
      DefaultValue = defaultValue;
    }

    /// <summary>The source's column (its index in the reader) that fills the target's column.</summary>
    public int SourceColumnIndex { get; set; }

    public int TargetColumnIndex { get; set; }

    public IDbColumnType TargetColumnType { get; set; }

    /// <summary>The target column has no source column: it takes DefaultValue.</summary>
    public bool Unmapped { get; set; }

    public object DefaultValue { get; set; }
  }
}
