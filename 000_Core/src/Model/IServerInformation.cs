namespace Devart.SytaTor
{
  public partial interface IServerInformation
  {
  }
}
