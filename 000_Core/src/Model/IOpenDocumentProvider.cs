using System;
using System.Threading.Tasks;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// Opens a SQL document in the host's editor, connected to the given connection and database; the host's
  /// integration (017) gives it. Written with the form 016's fix script calls; further forms go in partial files.
  /// </summary>
  public partial interface IOpenDocumentProvider
  {
    Task<IDocument> OpenSqlDocumentAsync(string script, string connectionString, Guid provider, string database = null);
  }
}
