namespace Devart.SytaTor
{
  public partial interface ISchemaObjectNameConverter
  {
  }
}
