namespace Devart.SytaTor
{
  public partial class QueryExecutedEventArgs : System.EventArgs
  {
  }
}
