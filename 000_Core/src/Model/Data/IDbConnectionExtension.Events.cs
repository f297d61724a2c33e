using Devart.Common;

namespace Devart.SytaTor.Data
{
  /// <summary>
  /// The connection's error and connection-lost events, with the delegates of the maker's provider library (stubs/Devart.Common),
  /// as 025's SqlBackupConnection implements them.
  /// </summary>
  public partial interface IDbConnectionExtension
  {
    event DbConnectionErrorEventHandler Error;

    event ConnectionLostEventHandler ConnectionLost;
  }
}
