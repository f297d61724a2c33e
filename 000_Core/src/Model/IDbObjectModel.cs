namespace Devart.SytaTor
{
  public partial interface IDbObjectModel
  {
  }
}
