namespace Devart.SytaTor
{
  public partial class DbObjectType
  {
  }
}
