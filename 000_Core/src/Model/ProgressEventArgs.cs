namespace Devart.SytaTor
{
  public partial class ProgressEventArgs : System.EventArgs
  {
  }
}
