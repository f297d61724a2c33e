using System;
using System.Threading.Tasks;

namespace Devart.SytaTor.Shell
{
  /// <summary>
  /// Opens documents in the host (resolved from a provider's container; the host's packages implement it).
  /// </summary>
  public partial interface IOpenDocumentProvider
  {
    /// <summary>
    /// Opens the file in a SQL document connected with the connection string to the database.
    /// </summary>
    Task OpenDocumentFromFileAsync(string fileName, string connectionString, Guid providerId, string database);
  }
}
