namespace Devart.SytaTor.DataImport.Strategies
{
  public partial class ColumnMappingInfo
  {
  }
}
