using System;
using System.Threading.Tasks;

namespace Devart.SytaTor
{
  public partial interface IOpenDocumentProvider
  {
    /// <summary>
    /// Opens the file in a SQL document connected with the connection string to the database (013's notes bring back a
    /// document that was closed this way).
    /// </summary>
    Task OpenDocumentFromFileAsync(string fileName, string connectionString, Guid providerId, string database);
  }
}
