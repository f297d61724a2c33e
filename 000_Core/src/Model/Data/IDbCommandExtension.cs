namespace Devart.SytaTor.Data
{
  /// <summary>A command of a connection support (parts 005-007, 011, 017, 020): an ADO.NET command.</summary>
  public partial interface IDbCommandExtension : System.Data.IDbCommand
  {
  }
}
