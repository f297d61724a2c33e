namespace Devart.SytaTor
{
  public partial interface IDbObjectSourceConnection
  {
  }
}
