// Stand-in for the host (SSMS): a query document (a text buffer with a file name) as the document history
// stores it, made by the host's document factory below.
using System;
using System.IO;
using System.Text;
using Devart.Shell;
using Devart.Shell.Common.Document;
using Devart.Shell.DocumentHistory;

namespace Ssms
{
  public sealed partial class QueryDocument : Devart.Shell.Common.Document.Document, IStorableDocument
  {
    private string text = string.Empty;
    private bool modified;
    private bool active;

    public QueryDocument(string moniker) : base(null, null, string.Empty)
    {
      FileName = moniker;
      Name = Path.GetFileName(moniker);
    }

    /// <summary>Editing the text marks the document modified until it is saved.</summary>
    public string Text
    {
      get => text;
      set
      {
        text = value ?? string.Empty;
        modified = true;
      }
    }

    public override bool Modified => modified;

    public string Title => FileName;

    public string ShortTitle => Name;

    public bool IsActive
    {
      get => active;
      set
      {
        active = value;
        if (value)
          Window?.Activate();
      }
    }

    public bool SavedToFileSystem => !IsNew && File.Exists(FileName);

    public bool IsReady => true;

    public void SaveContent(IStoreContent content)
    {
      byte[] bytes = Encoding.UTF8.GetBytes(text);
      content.GetWriteStream().Write(bytes, 0, bytes.Length);
    }

    public override void Load(string moniker)
    {
      text = File.ReadAllText(moniker);
      modified = false;
      IsNew = false;
    }

    public override void Save()
    {
      File.WriteAllText(FileName, text);
      modified = false;
      base.Save();
    }
  }

  /// <summary>
  /// The host's factory of query documents: any moniker; an existing document is read from its file.
  /// </summary>
  [DocumentFactory(Id)]
  public sealed class QueryDocumentFactory : IDocumentFactory
  {
    public const string Id = "5C5E0F8D-3D0E-4E7A-9A8B-2E2B0C7F5A11";

    public IPropertyProvider CreateDocData() => null;

    public bool IsDocumentViewSupported(string moniker, string view) => true;

    public Type GetDocumentType(string moniker) => typeof(QueryDocument);

    public IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, IPropertyProvider docData)
    {
      return CreateDocument(moniker, ref view, createNew, encoding, hierarchy, item, docData, false);
    }

    public IDocument CreateDocument(string moniker, ref string view, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, IPropertyProvider docData, bool isModal)
    {
      QueryDocument document = new QueryDocument(moniker);
      if (!createNew)
        document.Load(moniker);
      return document;
    }
  }
}
