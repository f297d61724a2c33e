using Devart.Shell;

namespace Devart.SytaTor
{
  public static partial class DocumentUtils
  {
    /// <summary>Opens the script in a new SQL document of the connection's provider, on its connection and database.</summary>
    public static void OpenNewSqlDocument(string script, IDataConnectionSupport connectionSupport)
    {
      IOpenDocumentProvider provider = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<IOpenDocumentProvider>();
      provider.OpenSqlDocumentAsync(script, connectionSupport.ConnectionString, connectionSupport.Provider, connectionSupport.Database);
    }
  }
}
