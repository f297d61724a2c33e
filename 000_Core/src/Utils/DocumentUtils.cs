using Devart.Shell;
using System.Globalization;
using System.Threading;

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

    private static int sqlDocumentNumber;

    /// <summary>The text editor of a document: its Text view's, else its Code view's; null where it has neither.</summary>
    public static ITextEditor GetTextEditor(IDocument document)
    {
      IDocumentView view = document.Views["Text"] ?? document.Views["Code"];
      return view?.Control as ITextEditor;
    }

    /// <summary>
    /// The moniker of a new SQL document: "name.sql", or a numbered "SQLQueryN.sql" for an empty name; the view
    /// the document opens in does not change it.
    /// </summary>
    public static string GenerateSqlMoniker(string name, string viewName)
    {
      if (string.IsNullOrEmpty(name))
        name = "SQLQuery" + Interlocked.Increment(ref sqlDocumentNumber).ToString(CultureInfo.InvariantCulture);
      return name + ".sql";
    }
  }
}
