namespace Devart.SytaTor
{
  public partial interface IDmlGenerator
  {
  }
}
