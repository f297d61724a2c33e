using System;

namespace Devart.SqlBackupReader
{
  /// <summary>
  /// Convert string fullName into array
  /// </summary>
  public interface INameConverter
  {
    /// <summary>
    /// Convert full database name into parts
    /// </summary>
    /// <param name="fullName">Full database name</param>
    /// <returns>Array of parts. Can contain null for missing parts</returns>
    string[] SplitName(string fullName);
  }
}
