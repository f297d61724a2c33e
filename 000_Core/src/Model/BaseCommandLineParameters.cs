namespace Devart.SytaTor
{
  public partial class BaseCommandLineParameters
  {
  }
}
