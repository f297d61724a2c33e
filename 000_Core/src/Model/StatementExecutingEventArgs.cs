namespace Devart.SytaTor
{
  public partial class StatementExecutingEventArgs : System.EventArgs
  {
  }
}
