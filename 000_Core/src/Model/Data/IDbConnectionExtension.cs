namespace Devart.SytaTor.Data
{
  /// <summary>
  /// A connection of a connection support (parts 005, 017, 020, 025): an ADO.NET connection. 025's SqlBackupConnection
  /// implements it; its Error and ConnectionLost events use delegates of the maker's provider library (stubs).
  /// </summary>
  public partial interface IDbConnectionExtension : System.Data.IDbConnection
  {
    bool LocalFailover { get; set; }
  }
}
