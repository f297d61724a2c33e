using System;

namespace Devart.SqlBackupReader
{
  /// <summary>
  /// Type of backup
  /// </summary>
  public enum BackupType
  {
    /// <summary>
    /// Full database backup
    /// </summary>
    Full,
    Database = Full,
    /// <summary>
    /// Differntial database backup
    /// </summary>
    Differential,
    /// <summary>
    /// Backup of the database transaction log
    /// </summary>
    TransactionLog,
    /// <summary>
    /// Filegroup backup
    /// </summary>
    Filegroup,
    /// <summary>
    /// Other kind of backup
    /// </summary>
    Other
  }
}
