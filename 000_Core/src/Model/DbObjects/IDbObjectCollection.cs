namespace Devart.SytaTor.DbObjects
{
  public partial interface IDbObjectCollection
  {
  }
}
