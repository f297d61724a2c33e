namespace Devart.SytaTor.DataImport.Strategies
{
  /// <summary>
  /// The mappings that 005's Import hands to the strategies: a source column into a target column of its type, or a
  /// target column that no source column fills, with its default value.
  /// </summary>
  public partial class ColumnMappingInfo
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
  }
}
