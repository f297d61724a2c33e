using System;
using System.Threading.Tasks;
using Devart.Shell;

namespace Devart.SytaTor
{
  public partial interface IOpenDocumentProvider
  {
    /// <summary>
    /// Opens the file in a SQL document connected with the connection string to the database (013's notes bring back a
    /// document that was closed this way).
    /// </summary>
    Task<IDocument> OpenDocumentFromFileAsync(string fileName, string connectionString, Guid providerId, string database);
  }
}
