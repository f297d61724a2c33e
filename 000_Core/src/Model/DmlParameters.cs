namespace Devart.SytaTor
{
  public partial class DmlParameters
  {
  }
}
