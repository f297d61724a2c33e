using System.Globalization;
using System.Threading;
using Devart.Shell;

namespace Devart.SytaTor
{
  public static partial class DocumentUtils
  {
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
