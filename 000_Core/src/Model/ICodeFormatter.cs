namespace Devart.SytaTor
{
  public partial interface ICodeFormatter
  {
  }
}
