namespace Devart.SytaTor.DbObjects
{
  public partial class DbObjectErrorEventArgs : System.EventArgs
  {
  }
}
