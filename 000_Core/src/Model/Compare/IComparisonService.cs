namespace Devart.SytaTor.Compare
{
  public partial interface IComparisonService
  {
  }
}
