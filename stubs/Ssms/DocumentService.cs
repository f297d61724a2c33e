// Stand-in for the host (SSMS): its document service, for runs and tests here. Documents are made by the
// program's [DocumentFactory] exports; their windows are the plain forms of WindowService.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;

namespace Ssms
{
  /// <summary>
  /// Keeps the open documents by moniker, follows the active document window, and saves and closes
  /// documents with the events the program listens to.
  /// </summary>
  public sealed class DocumentService : IDocumentService
  {
    private readonly List<IDocument> documents = new List<IDocument>();
    private readonly Dictionary<Guid, IDocumentFactory> factories = new Dictionary<Guid, IDocumentFactory>();
    private IDocument activeDocument;

    public event DocumentEventHandler DocumentAdded;
    public event EventHandler ActiveDocumentChanged;
    public event DocumentEventHandler DocumentActivated;
    public event DocumentClosingEventHandler DocumentClosing;
    public event DocumentEventHandler DocumentClosed;
    public event DocumentEventHandler DocumentDeactivated;
    public event DocumentSavingEventHandler DocumentSaving;
    public event DocumentEventHandler DocumentSaved;
    public event DocumentMonikerChangedEventHandler DocumentMonikerChanged;
    public event DocumentEventHandler DocumentChanged;
    public event DocumentEventHandler DocumentReloaded;

    public IDocument this[int index] => documents[index];

    public int Count => documents.Count;

    public object SyncRoot => documents;

    public bool IsSynchronized => false;

    public IDocument ActiveDocument
    {
      get => (ServiceManager.Windows.ActiveDocumentWindow as IDocumentWindow)?.Document;
      set
      {
        if (value.Window != null)
          value.Window.Activate();
        else
          ServiceManager.Windows.CreateDocumentWindow(value);
      }
    }

    public void Load()
    {
      ServiceManager.Windows.WindowActivated += OnWindowActivated;
      ServiceManager.Windows.WindowClosed += OnWindowClosed;
    }

    public void Unload()
    {
      IWindowService windows = ServiceManager.TryGetService<IWindowService>();
      if (windows != null)
      {
        windows.WindowActivated -= OnWindowActivated;
        windows.WindowClosed -= OnWindowClosed;
      }
      documents.Clear();
    }

    public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item)
    {
      return CreateDocument(moniker, view, factoryId, createNew, encoding, hierarchy, item, false);
    }

    /// <summary>
    /// The factory is the one with the given id, or for an empty id the first that supports the view
    /// of the moniker. The document gets no window here: callers open it with CreateDocumentWindow.
    /// </summary>
    public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding, IHierarchy hierarchy, INode item, bool isModal)
    {
      IDocumentFactory factory = FindFactory(factoryId, moniker, view)
        ?? throw new InvalidOperationException($"No document factory opens '{moniker}' in the view '{view}'.");
      IDocument document = factory.CreateDocument(moniker, ref view, createNew, encoding, hierarchy, item, factory.CreateDocData(), isModal);
      documents.Add(document);
      DocumentAdded?.Invoke(document);
      return document;
    }

    public IDocument FindDocument(string moniker)
    {
      return documents.FirstOrDefault(d => string.Equals(d.Moniker, moniker, StringComparison.OrdinalIgnoreCase));
    }

    public bool SaveDocument(IDocument document, SaveOptions saveOptions, string newMoniker)
    {
      bool cancel = false;
      string target = newMoniker;
      DocumentSaving?.Invoke(document, ref saveOptions, ref target, ref cancel);
      if (cancel)
        return false;
      if (!string.IsNullOrEmpty(target) && !string.Equals(target, document.Moniker, StringComparison.OrdinalIgnoreCase))
      {
        string oldMoniker = document.Moniker;
        document.FileName = target;
        DocumentMonikerChanged?.Invoke(document, oldMoniker);
      }
      document.Save();
      document.Window?.OnDocumentStateChanged();
      DocumentSaved?.Invoke(document);
      return true;
    }

    public bool SaveDocuments(ICollection<IDocument> documents, SaveOptions saveOptions)
    {
      return documents.All(d => SaveDocument(d, saveOptions, null));
    }

    /// <summary>
    /// A modified document is saved on ForceSave, kept unsaved on NoSave, and otherwise the user is
    /// asked, as the host asks.
    /// </summary>
    public bool CloseDocument(IDocument document, SaveOptions saveOptions)
    {
      bool cancel = false;
      DocumentClosing?.Invoke(document, ref cancel);
      if (cancel)
        return false;
      document.OnClosing(ref saveOptions);
      if (document.Modified)
      {
        SaveOptions choice = saveOptions & SaveOptions.OptionMask;
        if (choice == SaveOptions.Prompt || choice == SaveOptions.ForcePrompt)
        {
          DialogResult answer = MessageBox.Show(ServiceManager.Windows.DialogOwner, $"Save changes to {document.Name}?", Application.ProductName,
            (saveOptions & SaveOptions.NoCancelButton) != 0 ? MessageBoxButtons.YesNo : MessageBoxButtons.YesNoCancel);
          if (answer == DialogResult.Cancel)
            return false;
          choice = answer == DialogResult.Yes ? SaveOptions.ForceSave : SaveOptions.NoSave;
        }
        if (choice == SaveOptions.ForceSave && !SaveDocument(document, saveOptions, null))
          return false;
      }
      Remove(document);
      document.Window?.OnDocumentClosed();
      return true;
    }

    public bool CloseDocuments(IEnumerable<IDocument> documents, SaveOptions saveOptions)
    {
      return documents.ToList().All(d => CloseDocument(d, saveOptions));
    }

    public bool IsDocumentViewSupported(Guid factoryId, string moniker, string documentView)
    {
      return FindFactory(factoryId, moniker, documentView) != null;
    }

    public void NotifyDocumentChanged(IDocument document, bool reloaded)
    {
      document.Window?.OnDocumentStateChanged();
      if (reloaded)
        DocumentReloaded?.Invoke(document);
      else
        DocumentChanged?.Invoke(document);
    }

    /// <summary>
    /// A file document is one whose moniker is a file on disk.
    /// </summary>
    public bool IsFileDocument(string moniker)
    {
      return !string.IsNullOrEmpty(moniker) && Path.IsPathRooted(moniker) && File.Exists(moniker);
    }

    public void CopyTo(Array array, int index) => ((ICollection)documents).CopyTo(array, index);

    public IEnumerator GetEnumerator() => documents.ToArray().GetEnumerator();

    private IDocumentFactory FindFactory(Guid factoryId, string moniker, string view)
    {
      foreach (IExportDefinition export in ServiceManager.GetService<IMefService>().GetExports<IDocumentFactory>())
      {
        if (!Guid.TryParse(export.GetProperty<string>("Id"), out Guid id) || !ServiceManager.Features.IsAvailable(export.GetProperty<string>("Feature")))
          continue;
        if (factoryId != Guid.Empty && id != factoryId)
          continue;
        if (!factories.TryGetValue(id, out IDocumentFactory factory))
        {
          Type type = Assembly.Load(export.Assembly).GetType(export.Type, true);
          factories[id] = factory = (IDocumentFactory)Activator.CreateInstance(type, true);
        }
        if (factoryId != Guid.Empty || factory.IsDocumentViewSupported(moniker, view))
          return factory;
      }
      return null;
    }

    private void Remove(IDocument document)
    {
      if (!documents.Remove(document))
        return;
      document.OnClose();
      DocumentClosed?.Invoke(document);
    }

    private void OnWindowActivated(IWindow window)
    {
      if (!(window is IDocumentWindow documentWindow) || documentWindow.Document == activeDocument)
        return;
      IDocument previous = activeDocument;
      activeDocument = documentWindow.Document;
      if (previous != null)
        DocumentDeactivated?.Invoke(previous);
      DocumentActivated?.Invoke(activeDocument);
      ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// A document whose window the user closed is closed with it.
    /// </summary>
    private void OnWindowClosed(IWindow window)
    {
      if (window is IDocumentWindow documentWindow && documents.Contains(documentWindow.Document))
      {
        if (activeDocument == documentWindow.Document)
          activeDocument = null;
        Remove(documentWindow.Document);
      }
    }
  }
}
