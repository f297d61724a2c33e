/*
 * Callback signature that receives a list of file names together with a backup set.
 */
using System.Collections.Generic;

namespace Devart.SqlBackupReader
{
  public delegate void BackupSetAdded(List<string> fileNames, SqlBackupSet backupSet);
}
