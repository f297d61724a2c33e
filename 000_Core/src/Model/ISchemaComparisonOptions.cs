namespace Devart.SytaTor
{
  public partial interface ISchemaComparisonOptions
  {
  }
}
