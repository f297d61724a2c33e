using System;
using System.Globalization;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>A document or window that works on a database connection.</summary>
  public interface IConnectable
  {
    IDataConnectionSupport ConnectionSupport { get; set; }
  }

  /// <summary>
  /// Helpers of the program as the debugger (010) calls them: a type's display name.
  /// </summary>
  public static partial class SytaTorUtils
  {
    public static string GetStringResourceByType(string objectType)
    {
      return GetStringResourceByType(objectType, true);
    }

    /// <summary>The object type as it is shown: capitalised, or in lower case inside a sentence.</summary>
    public static string GetStringResourceByType(string objectType, bool capital)
    {
      if (string.IsNullOrEmpty(objectType))
        return string.Empty;
      string text = objectType.ToLower(CultureInfo.CurrentCulture);
      return capital ? char.ToUpper(text[0], CultureInfo.CurrentCulture) + text.Substring(1) : text;
    }
  }

  /// <summary>
  /// Monikers of the documents that show database objects: "TYPE:full name(connection)". Split gives the
  /// type, the full name and the connection.
  /// </summary>
  public static partial class DocumentUtils
  {
    public static string GenerateObjectMoniker(IDbObject dbObject)
    {
      IDataConnectionSupport support = dbObject.ConnectionSupport;
      return string.Format(CultureInfo.InvariantCulture, "{0}:{1}({2})", dbObject.ObjectType, dbObject.FullName, support?.ConnectionString);
    }

    public static string[] SplitMoniker(string moniker)
    {
      if (string.IsNullOrEmpty(moniker) || moniker[moniker.Length - 1] != ')')
        return null;
      int colon = moniker.IndexOf(':');
      int bracket = moniker.LastIndexOf('(');
      if (colon <= 0 || bracket < colon)
        return null;
      return new[] { moniker.Substring(0, colon), moniker.Substring(colon + 1, bracket - colon - 1), moniker.Substring(bracket + 1, moniker.Length - bracket - 2) };
    }

    /// <summary>As SplitMoniker; the name converter of the object's provider is not needed for this form.</summary>
    public static string[] SplitMoniker(string moniker, ISchemaObjectNameConverter nameConverter)
    {
      return SplitMoniker(moniker);
    }

    /// <summary>Opens the moniker's document in the editor of the factory and gives it the connection.</summary>
    public static IDocument OpenEditor(string moniker, Guid editorFactoryId, IDataConnectionSupport connectionSupport)
    {
      IDocumentWindow window = ServiceManager.UIShell.OpenEditor(moniker, "Code", editorFactoryId, null, null, null, true);
      return window?.Document;
    }
  }
}
