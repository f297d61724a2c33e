using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Devart.Shell;
using Devart.SytaTor.Integration.Services;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.SytaTor.Integration.Ssms
{
  /// <summary>
  /// The host's own documents (feature AddinNativeDocuments): the documents the program opens, made by its
  /// document factories (the [DocumentFactory] exports) and shown in the host's document frames through the
  /// add-in's window service (PackageWindowService's VsDocumentWindow). It follows the windows' activation and
  /// closing, and saves and closes its documents with the events the program listens to.
  /// </summary>
  internal class Dev10DocumentService : IDocumentService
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

    private static PackageWindowService Windows => (PackageWindowService)ServiceManager.Windows;

    public IDocument this[int index] => documents[index];

    public int Count => documents.Count;

    public object SyncRoot => documents;

    public bool IsSynchronized => false;

    /// <summary>The document of the host's active document frame; setting it shows that document's frame.</summary>
    public IDocument ActiveDocument
    {
      get => (Windows.ActiveDocumentWindow as IDocumentWindow)?.Document;
      set
      {
        if (value.Window == null)
          Windows.CreateDocumentWindow(value);
        else
          value.Window.Activate();
      }
    }

    public void Load()
    {
      Windows.WindowActivated += OnWindowActivated;
      Windows.WindowClosed += OnWindowClosed;
    }

    public void Unload()
    {
      if (ServiceManager.TryGetService<IWindowService>() is PackageWindowService windows)
      {
        windows.WindowActivated -= OnWindowActivated;
        windows.WindowClosed -= OnWindowClosed;
      }
      documents.Clear();
    }

    public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding,
      IHierarchy hierarchy, INode item) => CreateDocument(moniker, view, factoryId, createNew, encoding, hierarchy, item, false);

    /// <summary>
    /// Made by the factory of that id, or with an empty id by the first that opens the moniker in the view; its
    /// frame is made when it is shown (CreateDocumentWindow, or ActiveDocument).
    /// </summary>
    public IDocument CreateDocument(string moniker, string view, Guid factoryId, bool createNew, Encoding encoding,
      IHierarchy hierarchy, INode item, bool isModal)
    {
      IDocumentFactory factory = GetFactory(factoryId, moniker, view)
        ?? throw new InvalidOperationException($"No document factory opens '{moniker}' in the view '{view}'.");
      IDocument document = factory.CreateDocument(moniker, ref view, createNew, encoding, hierarchy, item, factory.CreateDocData(), isModal);
      documents.Add(document);
      DocumentAdded?.Invoke(document);
      return document;
    }

    public IDocument FindDocument(string moniker) =>
      documents.FirstOrDefault(d => string.Equals(d.Moniker, moniker, StringComparison.OrdinalIgnoreCase));

    public bool SaveDocument(IDocument document, SaveOptions saveOptions, string newMoniker)
    {
      bool cancel = false;
      DocumentSaving?.Invoke(document, ref saveOptions, ref newMoniker, ref cancel);
      if (cancel)
        return false;
      string oldMoniker = document.Moniker;
      if (!string.IsNullOrEmpty(newMoniker) && !string.Equals(newMoniker, oldMoniker, StringComparison.OrdinalIgnoreCase))
      {
        document.FileName = newMoniker;
        DocumentMonikerChanged?.Invoke(document, oldMoniker);
      }
      document.Save();
      document.Window?.OnDocumentStateChanged();
      DocumentSaved?.Invoke(document);
      return true;
    }

    public bool SaveDocuments(ICollection<IDocument> documents, SaveOptions saveOptions) =>
      documents.All(d => SaveDocument(d, saveOptions, null));

    /// <summary>
    /// A modified document is saved on ForceSave, left unsaved on NoSave, else the host's message box asks; the
    /// document's frame closes with it.
    /// </summary>
    public bool CloseDocument(IDocument document, SaveOptions saveOptions)
    {
      bool cancel = false;
      DocumentClosing?.Invoke(document, ref cancel);
      if (cancel)
        return false;
      document.OnClosing(ref saveOptions);
      SaveOptions choice = saveOptions & SaveOptions.OptionMask;
      if (document.Modified && (choice == SaveOptions.Prompt || choice == SaveOptions.ForcePrompt))
      {
        bool noCancel = (saveOptions & SaveOptions.NoCancelButton) != 0;
        Guid empty = Guid.Empty;
        ErrorHandler.ThrowOnFailure(Windows.UIShell.ShowMessageBox(0, ref empty, null, $"Save changes to {document.Name}?", null, 0,
          noCancel ? OLEMSGBUTTON.OLEMSGBUTTON_YESNO : OLEMSGBUTTON.OLEMSGBUTTON_YESNOCANCEL, OLEMSGDEFBUTTON.OLEMSGDEFBUTTON_FIRST,
          OLEMSGICON.OLEMSGICON_QUERY, 0, out int answer));
        if (answer == (int)VSConstants.MessageBoxResult.IDCANCEL)
          return false;
        choice = answer == (int)VSConstants.MessageBoxResult.IDYES ? SaveOptions.ForceSave : SaveOptions.NoSave;
      }
      if (document.Modified && choice == SaveOptions.ForceSave && !SaveDocument(document, saveOptions, null))
        return false;
      Remove(document);
      document.Window?.OnDocumentClosed();
      return true;
    }

    public bool CloseDocuments(IEnumerable<IDocument> documents, SaveOptions saveOptions) =>
      documents.ToList().All(d => CloseDocument(d, saveOptions));

    public bool IsDocumentViewSupported(Guid factoryId, string moniker, string documentView) =>
      GetFactory(factoryId, moniker, documentView)?.IsDocumentViewSupported(moniker, documentView) == true;

    public void NotifyDocumentChanged(IDocument document, bool reloaded)
    {
      document.Window?.OnDocumentStateChanged();
      (reloaded ? DocumentReloaded : DocumentChanged)?.Invoke(document);
    }

    /// <summary>A file document's moniker is a file on disk.</summary>
    public bool IsFileDocument(string moniker) => !string.IsNullOrEmpty(moniker) && Path.IsPathRooted(moniker) && File.Exists(moniker);

    public void CopyTo(Array array, int index) => ((ICollection)documents).CopyTo(array, index);

    public IEnumerator GetEnumerator() => documents.ToArray().GetEnumerator();

    /// <summary>The factory of that id, or with an empty id the first that opens the moniker in the view.</summary>
    private IDocumentFactory GetFactory(Guid factoryId, string moniker, string view)
    {
      IDocumentFactory factory = null;
      IExportDefinition found = PackageWindowService.FindExport<IDocumentFactory>((id, export) =>
        (factoryId == Guid.Empty || id == factoryId) && (factory = Factory(id, export)) != null
        && (factoryId != Guid.Empty || factory.IsDocumentViewSupported(moniker, view)));
      return found == null ? null : factory;
    }

    /// <summary>One factory an id, made the first time it is asked.</summary>
    private IDocumentFactory Factory(Guid id, IExportDefinition export)
    {
      if (!factories.TryGetValue(id, out IDocumentFactory factory))
        factories[id] = factory = PackageWindowService.CreateExport<IDocumentFactory>(export);
      return factory;
    }

    private void Remove(IDocument document)
    {
      if (documents.Remove(document))
      {
        document.OnClose();
        DocumentClosed?.Invoke(document);
      }
    }

    /// <summary>The document of the frame that the host activated, or none when the active one's frame closed.</summary>
    private void SetActive(IDocument document)
    {
      if (document == activeDocument)
        return;
      IDocument previous = activeDocument;
      activeDocument = document;
      if (previous != null)
        DocumentDeactivated?.Invoke(previous);
      if (document != null)
        DocumentActivated?.Invoke(document);
      ActiveDocumentChanged?.Invoke(this, EventArgs.Empty);
    }

    private void OnWindowActivated(IWindow window)
    {
      if (window is IDocumentWindow documentWindow && documents.Contains(documentWindow.Document))
        SetActive(documentWindow.Document);
    }

    /// <summary>A document whose frame the user closed is closed with it.</summary>
    private void OnWindowClosed(IWindow window)
    {
      IDocument document = (window as IDocumentWindow)?.Document;
      if (document == null || !documents.Contains(document))
        return;
      if (document == activeDocument)
        SetActive(null);
      Remove(document);
    }
  }
}
