namespace Devart.SytaTor
{
  public partial interface IProviderTypesMap
  {
  }
}
