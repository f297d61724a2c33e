namespace Devart.SytaTor
{
  public partial interface ILocation
  {
  }
}
