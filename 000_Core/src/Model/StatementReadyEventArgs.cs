namespace Devart.SytaTor
{
  public partial class StatementReadyEventArgs : System.EventArgs
  {
  }
}
