// Stand-in for the host (SSMS): reopens a stored query document in the host's document service, with the
// content the history stored, or from its file when none is stored.
using System;
using System.IO;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.Shell.DocumentHistory;

namespace Ssms
{
  public sealed class DocumentRestoreProvider : IDocumentRestoreProvider
  {
    public Task<IStorableDocument> LoadAsync(IRestoreInfo info)
    {
      using (Stream stream = info.GetReadStream())
      {
        if (stream == null && !File.Exists(info.Moniker))
          return Task.FromResult<IStorableDocument>(null);
        QueryDocument document = (QueryDocument)ServiceManager.Documents.CreateDocument(info.Moniker, null,
          new Guid(QueryDocumentFactory.Id), stream != null, null, null, null);
        if (stream != null)
          document.Text = new StreamReader(stream).ReadToEnd();
        return Task.FromResult<IStorableDocument>(document);
      }
    }

    /// <summary>
    /// The host keeps no further values with a query document here (inside SSMS it keeps the query's connection).
    /// </summary>
    public void SaveProperties(IStorableDocument document, IStoreInfo info)
    {
    }

    /// <summary>Query documents here have no category.</summary>
    public ICategory GetCategory(IRestoreInfo info) => null;
  }

  public static class QueryDocumentHost
  {
    /// <summary>Registers the host's restore provider, as 017 registers its own inside SSMS.</summary>
    public static void Register()
    {
      ServiceManager.RegisterService<IDocumentRestoreProvider, DocumentRestoreProvider>();
    }
  }
}
