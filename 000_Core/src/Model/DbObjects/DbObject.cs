namespace Devart.SytaTor.DbObjects
{
  public partial class DbObject
  {
  }
}
