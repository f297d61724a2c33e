using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Devart.Shell;

namespace Devart.Shell.Common.Document
{
  /// <summary>
  /// Base class of a document displayed in one or more views
  /// </summary>
  public class Document : IDocument, IDisposable
  {
    /// <summary>
    /// A handler returns true when it has read the view data itself; false lets the view control
    /// load it.
    /// </summary>
    protected delegate bool DocumentViewLoadDataHandler(IDocumentView documentView, XmlReader reader);
    /// <summary>
    /// A handler returns true when it has written the view data itself; false lets the view control
    /// save it.
    /// </summary>
    protected delegate bool DocumentViewSaveDataHandler(IDocumentView documentView, XmlWriter writer);

    protected const string viewsTag = "Views";
    protected const string viewTag = "View";
    protected const string nameAttribute = "Name";
    protected const string viewDataTag = "Data";
    protected const string activeAttribute = "Active";
    protected const string visibleAttribute = "Visible";
    protected const string showAdditionalViewsAttribute = "ShowAdditionalViews";
    /// <summary>
    /// The stored attribute name keeps the "Attribute" suffix; changing it would stop older saved
    /// layouts from restoring this flag.
    /// </summary>
    protected const string isLayoutActiveAttribute = "IsLayoutActiveAttribute";
    protected const string mainViewAttribute = "MainViewAttribute";
    protected const string mainViewScaleAttribute = "MainViewScale";
    /// <summary>
    /// A line of this many characters or more, not counting the newline, triggers the long-line
    /// warning in CanOpenText.
    /// </summary>
    protected const int MaxLineChars = 1000;

    /// <summary>
    /// Static, so it is shared by every document: only the first activation in the process runs the
    /// license check.
    /// </summary>
    protected static bool firstActivate = true;

    protected string initialView;
    protected bool disposed;
    protected string name = string.Empty;
    private IDocumentWindow document;
    private bool readOnly;
    private Guid categoryId;
    private bool lockWindowUpdate;
    private IHierarchy hierarchy;
    private INode item;
    private string monikerForReload;
    private int imageId;
    private Guid editorFactoryId;
    private bool isNew;
    private bool isDisposing;
    private DocumentViewCollection views = new DocumentViewCollection();
    private string fileName = string.Empty;

    /// <summary>
    /// Initializes a new instance of the <see cref="Document"/> class
    /// </summary>
    /// <param name="hierarchy">The hierarchy the document belongs to</param>
    /// <param name="item">The hierarchy node of the document</param>
    /// <param name="initialView">The name of the view to be shown first</param>
    public Document(IHierarchy hierarchy, INode item, string initialView)
    {
      // -1 means no image has been assigned yet.
      ImageId = -1;
      this.hierarchy = hierarchy;
      this.item = item;
      this.initialView = initialView;
      IsNew = true;
      // Subscribed before any view is added, so views registered by the params constructor also
      // get change tracking.
      views.registered += OnViewRegistered;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Document"/> class
    /// </summary>
    /// <param name="hierarchy">The hierarchy the document belongs to</param>
    /// <param name="item">The hierarchy node of the document</param>
    /// <param name="documentViews">The views to be registered</param>
    public Document(IHierarchy hierarchy, INode item, params DocumentView[] documentViews)
      : this(hierarchy, item, string.Empty)
    {
      for (int i = 0; i < documentViews.Length; i++)
        RegisterView(documentViews[i]);
    }

    /// <summary>
    /// Releases the document views and the document window
    /// </summary>
    /// <param name="disposing">true to release managed resources</param>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Every view must be a DocumentView here; any other IDocumentView implementation makes the
        // cast give null and the next line throws.
        for (int i = 0; i < views.Count; i++)
        {
          DocumentView view = views[i] as DocumentView;
          if (view.Control != null)
          {
            view.Control.Document = null;
            view.Control.Changed -= OnViewControlChanged;
            Control control = view.Control as Control;
            // A control whose window handle exists is left for its owning window to dispose; only
            // controls that never got a handle, or are not Windows Forms controls, are disposed
            // here.
            if (control == null || !control.IsHandleCreated && !control.IsDisposed)
              view.Control.Dispose();
          }
          view.ControlCreated -= OnViewControlCreated;
        }
        views.registered -= OnViewRegistered;
        if (document != null)
        {
          document.Dispose();
          document = null;
        }
        // Views are cleared last, after every event link to this document has been removed.
        views.Clear();
      }
    }

    /// <inheritdoc/>
    public virtual string Name
    {
      get { return name; }
      set
      {
        if (name != value)
        {
          // Null is stored as an empty string, so Name never returns null.
          if (value == null)
            name = string.Empty;
          else
            name = value;

          // While updates are locked, no state notice is sent; clearing LockWindowUpdate sends one
          // afterwards.
          if (!lockWindowUpdate && document != null)
            document.OnDocumentStateChanged();
        }
      }
    }

    /// <inheritdoc/>
    public virtual string FileName
    {
      get { return fileName; }
      set
      {
        if (!string.Equals(fileName, value, StringComparison.Ordinal))
        {
          fileName = value;
          OnDocumentChanged(false);
        }
      }
    }

    /// <inheritdoc/>
    public virtual string Moniker
    {
      get
      {
        // During Reload this returns the file name from before the reload, so the document keeps
        // its identity while Load runs.
        if (!string.IsNullOrEmpty(monikerForReload))
          return monikerForReload;
        return fileName;
      }
    }

    /// <inheritdoc/>
    public virtual int ImageId
    {
      get { return imageId; }
      set { imageId = value; }
    }

    /// <inheritdoc/>
    public virtual Guid CategoryId
    {
      get { return categoryId; }
      set
      {
        if (categoryId != value)
        {
          categoryId = value;
          if (CategoryChanged != null)
            CategoryChanged(this, EventArgs.Empty);
        }
      }
    }

    /// <inheritdoc/>
    public INode Item
    {
      get { return item; }
      set
      {
        item = value;
        // Keeps Hierarchy in step with the node's parent hierarchy; a null node leaves Hierarchy
        // unchanged.
        if (item != null && Hierarchy != item.ParentHierarchy)
          Hierarchy = item.ParentHierarchy;
      }
    }

    /// <inheritdoc/>
    public virtual IHierarchy Hierarchy
    {
      get { return hierarchy; }
      set { hierarchy = value; }
    }

    /// <inheritdoc/>
    public Guid EditorFactoryId
    {
      get { return editorFactoryId; }
      set { editorFactoryId = value; }
    }

    /// <inheritdoc/>
    public IDocumentViewCollection Views
    {
      get { return views; }
    }

    /// <inheritdoc/>
    public string InitialView
    {
      get { return initialView; }
    }

    /// <inheritdoc/>
    public virtual IDocumentWindow Window
    {
      get { return document; }
      set { document = value; }
    }

    /// <inheritdoc/>
    public bool IsNew
    {
      get { return isNew; }
      set { isNew = value; }
    }

    /// <inheritdoc/>
    public bool ReadOnly
    {
      get
      {
        IProject project = Hierarchy as IProject;
        // The document is read-only when its own flag is set or when it belongs to a locked
        // project.
        return readOnly || project != null && project.IsLocked;
      }
      set
      {
        if (readOnly != value)
        {
          readOnly = value;
          if (!lockWindowUpdate && document != null)
            document.OnDocumentStateChanged();
        }
      }
    }

    /// <inheritdoc/>
    public virtual bool Modified
    {
      get
      {
        // A new document inside a project counts as modified even when no view has changed.
        if (IsNew && Hierarchy is IProject)
          return true;

        foreach (IDocumentView view in Views)
        {
          // Disposed controls are skipped, so views being torn down do not report changes.
          if (view.Control != null && !(view.Control is Control && ((Control)view.Control).IsDisposed) && view.Control.Modified)
            return true;
        }
        return false;
      }
    }

    /// <inheritdoc/>
    public virtual bool CanUndo
    {
      get { return Modified; }
    }

    /// <inheritdoc/>
    public virtual bool CanRedo
    {
      get { return false; }
    }

    /// <inheritdoc/>
    public virtual bool Virtual
    {
      get { return false; }
      set { }
    }

    /// <inheritdoc/>
    public virtual object UndoManager
    {
      get { return null; }
    }

    /// <inheritdoc/>
    public virtual IEnumerable<string> DocumentContexts
    {
      get { return Enumerable.Empty<string>(); }
    }

    /// <summary>
    /// Gets or sets whether the document window updates are suspended
    /// </summary>
    protected bool LockWindowUpdate
    {
      get { return lockWindowUpdate; }
      set
      {
        if (lockWindowUpdate != value)
        {
          lockWindowUpdate = value;
          if (!lockWindowUpdate && document != null)
            document.OnDocumentStateChanged();
        }
      }
    }

    /// <summary>
    /// Gets whether the document has been disposed
    /// </summary>
    protected bool Disposed
    {
      get { return disposed; }
    }

    /// <summary>
    /// Gets or sets whether the document is being disposed
    /// </summary>
    protected bool IsDisposing
    {
      get { return isDisposing; }
      set { isDisposing = value; }
    }

    /// <summary>
    /// Occurs when the document category has been changed
    /// </summary>
    public event EventHandler CategoryChanged;

    #region for Shell.Core

    /// <summary>
    /// Closes document resources
    /// </summary>
    public virtual void OnClose()
    {
    }

    /// <summary>
    /// Invokes before closing
    /// </summary>
    public virtual void OnClosing(ref SaveOptions saveOptions)
    {
      // A new document that was never changed closes without a save prompt.
      if (IsNew && !Modified)
        saveOptions = SaveOptions.NoSave;
    }

    /// <summary>
    /// Invokes to activate document
    /// </summary>
    public virtual void OnActivate()
    {
      if (firstActivate)
      {
        firstActivate = false;
        if (ServiceManager.GetService<IShell>().InitParameters.Settings.CheckTrialOnFirstDocumentActivation)
        {
          var licenseInfo = ServiceManager.Shell.ProductInfo as ILicenseInfo;
          if (licenseInfo != null)
            licenseInfo.ValidateLicense(true);
        }
      }

      Control control = null;
      if (Window != null && Window.ActiveView != null)
        control = Window.ActiveView.Control as Control; //NOTE: возможно null
      if (control != null)
        control.Focus();
    }

    /// <summary>
    /// Occurs when active document view is about to change
    /// </summary>
    /// <param name="view">The <see cref="IDocumentView"/> that is about to
    /// become an active view of the document</param>
    /// <param name="cancel">Whether to cancel the operation or not</param>
    public virtual void OnActiveViewChanging(IDocumentView view, ref bool cancel)
    {
    }

    /// <summary>
    /// Occurs when active document view has been changed
    /// </summary>
    /// <param name="view">The new active <see cref="IDocumentView"/> of
    /// the document</param>
    public virtual void OnActiveViewChanged(IDocumentView view)
    {
      OnActiveViewChangedInternal();
    }

    // Update document help context from the help context of the document active view control
    private void OnActiveViewChangedInternal()
    {
      // Needs both Window and Window.ActiveView to be set; either being null throws here.
      IHelpContextProvider helpContextProvider = document.ActiveView.Control as IHelpContextProvider;
      if (helpContextProvider != null)
        document.HelpContext = helpContextProvider.HelpContext;
      else
        document.HelpContext = null;
    }

    /// <summary>
    /// Invokes when view opens in document window
    /// </summary>
    /// <param name="view">The view to be opened</param>
    public virtual void OpenView(IDocumentView view)
    {
      view.Visible = true;
      if (document != null)
        document.OpenView(view);
    }

    /// <summary>
    /// Maps view logical name
    /// </summary>
    /// <param name="viewName">Logical view name</param>
    /// <returns>Returns view name</returns>
    public virtual string MapLogicalView(string viewName)
    {
      return viewName;
    }

    /// <summary>
    /// Reloads the document
    /// </summary>
    /// <param name="moniker">The moniker to load the document from</param>
    public virtual void Reload(string moniker)
    {
      // Name, file name and the IsNew flag are restored in finally, so a reload cannot rename the
      // document or change its new state, even when Load throws.
      string name = Name;
      // Holding the old file name here makes Moniker return it while Load runs.
      monikerForReload = fileName;
      bool isNew = IsNew;
      try
      {
        Load(moniker);
      }
      finally
      {
        Name = name;
        // Assigned to the field, not the property, so restoring the name does not raise
        // OnDocumentChanged.
        fileName = monikerForReload;
        monikerForReload = null;
        IsNew = isNew;
      }
    }

    /// <summary>
    /// Do not use this because it is a callback method, use DocumentView.CreateControl instead
    /// </summary>
    protected virtual void CreateViewControl(IDocumentView view)
    {
    }

    /// <summary>
    /// Notify other services of this document that the document has been changed
    /// </summary>
    /// <param name="reloaded">true if document has been changed when it reloaded from file</param>
    /// <remarks>For example when we need to reopen a project in the solution</remarks>
    protected virtual void OnDocumentChanged(bool reloaded)
    {
      ServiceManager.Documents.NotifyDocumentChanged(this, reloaded);
    }

    #endregion

    #region for Shell.Core.Win

    /// <inheritdoc/>
    public virtual void Load(string moniker)
    {
      // Derived documents that can be loaded must override this; the base class cannot load
      // anything.
      throw new NotSupportedException(ErrorsRes.DocumentLoadNotSupported);
    }

    /// <inheritdoc/>
    public virtual void Save()
    {
      // Clears IsNew before asking Modified, because a new project document always reports itself
      // as modified.
      IsNew = false;
      SetModified(false);
      if (!Modified && Window != null)
        Window.OnDocumentStateChanged();
    }

    /// <summary>
    /// Serialization document views into XML
    /// </summary>
    protected void SerializeDocumentViewsToXml(XmlWriter writer, bool saveCopy,
      DocumentViewSaveDataHandler documentViewSaveDataHandler)
    {
      // No Views element is written for a document without views.
      if (Views.Count > 0)
      {
        writer.WriteStartElement(viewsTag);
        ISupportSplittedLayout supportSplittedLayout = this as ISupportSplittedLayout;
        if (supportSplittedLayout != null)
        {
          // The attribute stores the inverse of IsMainViewProminent;
          // DeserializeDocumentViewsFromXml inverts it again on load.
          writer.WriteAttributeString(showAdditionalViewsAttribute,
            Convert.ToString(!supportSplittedLayout.IsMainViewProminent));
          writer.WriteAttributeString(isLayoutActiveAttribute,
            Convert.ToString(supportSplittedLayout.IsLayoutActive));
          // MainView must not be null here or this line throws.
          writer.WriteAttributeString(mainViewAttribute, supportSplittedLayout.MainView.Name);
          writer.WriteAttributeString(mainViewScaleAttribute,
            supportSplittedLayout.MainViewSpace.ToString(System.Globalization.CultureInfo.InvariantCulture));
        }

        foreach (IDocumentView view in Views)
        {
          writer.WriteStartElement(viewTag);
          writer.WriteAttributeString(nameAttribute, view.Name);

          // The document saved with a specific active view
          if (Window != null && (Window.ActiveView == view))
            writer.WriteAttributeString(activeAttribute, Convert.ToString(true, System.Globalization.CultureInfo.InvariantCulture));

          writer.WriteAttributeString(visibleAttribute, Convert.ToString(view.Visible, System.Globalization.CultureInfo.InvariantCulture));

          if (view.Control != null && view.Control.HasDataToSerialize)
          {
            writer.WriteStartElement(viewDataTag);
            // The Data element is written even when the handler writes nothing into it.
            if (documentViewSaveDataHandler == null || !documentViewSaveDataHandler(view, writer))
              view.Control.SaveToXml(writer, saveCopy);
            writer.WriteEndElement();
          }
          writer.WriteEndElement();
        }
        writer.WriteEndElement();
      }
    }

    /// <summary>
    /// Deserialization document views from XML
    /// </summary>
    protected Exception DeserializeDocumentViewsFromXml(XmlTextReader reader, DocumentViewLoadDataHandler documentViewLoadDataHandler)
    {
      // The reader must be positioned on the Views element; otherwise nothing is read and null is
      // returned.
      if (reader.Name != viewsTag)
        return null;

      // Only the first exception from loading view data is kept; later views are still loaded.
      Exception loadViewsException = null;
      ISupportSplittedLayout supportSplittedLayout = this as ISupportSplittedLayout;
      if (supportSplittedLayout != null &&
        reader.MoveToAttribute(showAdditionalViewsAttribute))
      {
        bool showAdditionalViewAttribute = false;
        if (bool.TryParse(reader.Value, out showAdditionalViewAttribute))
          supportSplittedLayout.IsMainViewProminent = !showAdditionalViewAttribute;
      }

      if (supportSplittedLayout != null &&
        reader.MoveToAttribute(isLayoutActiveAttribute))
      {
        bool isLayoutActive = supportSplittedLayout.IsLayoutActive;
        // An unparsable value leaves the current layout state in place.
        if (bool.TryParse(reader.Value, out isLayoutActive))
          supportSplittedLayout.IsLayoutActive = isLayoutActive;
      }

      if (supportSplittedLayout != null &&
        reader.MoveToAttribute(mainViewAttribute))
      {
        string viewName = reader.Value;
        // An exact, case-sensitive match, unlike the collection's name lookup; an unknown name
        // leaves MainView unchanged.
        foreach (IDocumentView view in Views)
        {
          if (view.Name == viewName)
          {
            supportSplittedLayout.MainView = view;
            break;
          }
        }
      }

      if (supportSplittedLayout != null &&
        reader.MoveToAttribute(mainViewScaleAttribute))
      {
        // NumberStyles.None accepts plain digits only, so a sign or spaces make the stored scale
        // get skipped.
        int mainViewScale = 50;
        if (int.TryParse(reader.Value, System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture,
            out mainViewScale))
          supportSplittedLayout.MainViewSpace = mainViewScale;
      }

      while (reader.Read())
      {
        // Stops at the closing Views tag so the outer reader stays inside the caller's document.
        if (reader.NodeType == XmlNodeType.EndElement && reader.Name == viewsTag)
          break;

        // Read all views
        if (reader.NodeType == XmlNodeType.Element && reader.Name == viewTag)
        {
          XmlReader tagSubReader = reader.ReadSubtree();
          if (tagSubReader != null)
          {
            IDocumentView currentView = null;
            while (tagSubReader.Read())
            {
              if (tagSubReader.NodeType == XmlNodeType.Element)
              {
                if (tagSubReader.Name == viewTag) // View tag
                {
                  string viewName = null;
                  if (tagSubReader.MoveToAttribute(nameAttribute))
                    viewName = tagSubReader.Value;

                  if (viewName != null && viewName != String.Empty)
                  {
                    // Views saved under a name the document no longer has are skipped, along with
                    // their data.
                    currentView = Views[viewName];
                    if (currentView != null)
                    {
                      // Check the active attribute to find the initial view
                      if (tagSubReader.MoveToAttribute(activeAttribute))
                      {
                        bool active = false;
                        // Ignore errors in the stored Active attributes and assume false
                        if (bool.TryParse(tagSubReader.Value, out active) && active)
                          this.initialView = currentView.Name;
                      }

                      // Check the visiable attribute
                      bool visible = false;
                      if (tagSubReader.MoveToAttribute(visibleAttribute))
                        // Ignore errors in the stored Visible attributes and assume false
                        bool.TryParse(tagSubReader.Value, out visible);

                      currentView.Visible = visible;

                      // Activate the view if it is visiable
                      if (visible || supportSplittedLayout != null && supportSplittedLayout.MainView == currentView)
                      {
                        CreateViewControl(currentView);
                        // Set again after CreateViewControl, because an override of it may change
                        // the flag.
                        currentView.Visible = true;
                      }
                    }
                  }
                }
                else 
                  // View data tag
                  if (tagSubReader.Name == viewDataTag)
                  {
                    if (currentView != null)
                    {
                      try
                      {
                        XmlReader viewSubReader = null;
                        // Reads through the outer reader, which is positioned on the same node as
                        // the sub-reader; an empty Data element is skipped.
                        if (!reader.IsEmptyElement)
                          if ((viewSubReader = reader.ReadSubtree()) != null)
                          {
                            // Moves off the Data start tag so the view sees the data's own
                            // content.
                            reader.Read();
                            // Data tag
                            if (documentViewLoadDataHandler == null || !documentViewLoadDataHandler(currentView, viewSubReader))
                              currentView.Control.LoadFromXml(viewSubReader);
                          }
                      }
                      catch (Exception ex)
                      {
                        // Keeps the first error and goes on, so one damaged view does not stop the
                        // others from loading.
                        if (loadViewsException == null)
                          loadViewsException = ex;
                      }
                    }
                  }
              }
            }
            // Closing the sub-reader moves the outer reader to the end of this View element.
            tagSubReader.Close();
            tagSubReader = null;
          }
        }
      }
      return loadViewsException;
    }

    /// <inheritdoc/>
    public virtual void Undo()
    {
    }

    /// <inheritdoc/>
    public virtual void Redo()
    {
    }

    /// <inheritdoc/>
    public override string ToString()
    {
      // A new document whose file name no longer matches its Name shows the name rather than the
      // file path.
      if (FileName == "" || (IsNew && Path.GetFileNameWithoutExtension(FileName) != Path.GetFileName(Name)))
        return Name;

      return FileName;
    }
    #endregion

    #region for Shell.Core.WPF

    /// <summary>
    /// Sets the Modified flag
    /// </summary>
    /// <param name="modified">Whether the document has been modified</param>
    public virtual void SetModified(bool modified)
    {
      // Notifies the window on every call, whatever the flag; only a true value also reports a
      // document change.
      if (!lockWindowUpdate && document != null)
        document.OnDocumentStateChanged();

      if (modified)
        OnDocumentChanged(false);
    }

    #endregion

    #region for Shell.Core.Win + Shell.Core.WPF

    /// <summary>
    /// Registers document view into the view collection
    /// </summary>
    /// <param name="view">the view to be registered</param>
    protected void RegisterView(IDocumentView view)
    {
      views.Add(view);
    }

    /// <summary>
    /// Removes document view from the view collection
    /// </summary>
    /// <param name="view">the view to be removed</param>
    protected void UnregisterView(IDocumentView view)
    {
      views.Remove(view);
    }

    /// <summary>
    /// Check if it is possible to load the specified text to the window
    /// </summary>
    protected bool CanOpenText(string text)
    {
      // Only checks before a window exists; afterwards it does nothing, and the method always
      // returns true, so long lines only raise a warning.
      if (Window == null)
      {
        int pos = 0;
        int endOfLine;
        bool tooLongString = false;
        while (pos < text.Length)
        {
          endOfLine = text.IndexOf('\n', pos);
          if (endOfLine == -1)
            endOfLine = text.Length;

          // Example: "abc\n" covers indexes 0 to 2, so endOfLine is 3 and the line is 3 characters
          // long. A '\r' before the newline counts toward the length.
          if ((endOfLine - pos) >= MaxLineChars)
          {
            tooLongString = true;
            break;
          }
          // Jumps past the '\n'; when the text ends with a newline, pos becomes text.Length and
          // the loop stops.
          pos = endOfLine + 1;
        }

        if (tooLongString)
        {
          Error error = new Error(this as IErrorProvider, ErrorCategory.Warning, 
            StringsRes.DocumentLoadLongStrings, Moniker, new TextSpan());
          error.EditorFactoryId = EditorFactoryId;
          if (ServiceManager.ErrorList != null)
            ServiceManager.ErrorList.Add(error);
        }
      }
      return true;
    }
    #endregion

    private void OnViewRegistered(object sender, DocumentViewEventArgs e)
    {
      // A view with no control yet is tracked once its control is created, so a control added
      // later still reports changes.
      IDocumentViewControl control = e.View.Control;
      if (control != null)
        control.Changed += OnViewControlChanged;
      else
        ((DocumentView)e.View).ControlCreated += OnViewControlCreated;
    }

    private void OnViewControlCreated(object sender, EventArgs e)
    {
      (sender as IDocumentView).Control.Changed += OnViewControlChanged;
    }

    private void OnViewControlChanged(object sender, EventArgs e)
    {
      // Passes the state computed across all views, so a document change is reported only when
      // some view is actually modified.
      SetModified(Modified);
    }

    /// <summary>
    /// Releases the resources used by the document
    /// </summary>
    public void Dispose()
    {
      if (!disposed)
      {
        Dispose(true);
        GC.SuppressFinalize(this);
        // Set after Dispose(true) returns; if Dispose(true) throws, the flag stays false and
        // disposing can be tried again.
        disposed = true;
      }
    }
  }

  /// <summary>
  /// Provides document location information
  /// </summary>
  public class DocumentLocator
  {
    private string moniker;
    private Guid id;
    private string extension;

    /// <summary>
    /// Initializes a new instance of the <see cref="DocumentLocator"/> class
    /// </summary>
    /// <param name="moniker">Document's file name</param>
    /// <param name="id">Editor factory GUID</param>
    /// <param name="extension">Document's file extension</param>
    public DocumentLocator(string moniker, Guid id, string extension)
    {
      this.moniker = moniker;
      this.id = id;
      this.extension = extension;
    }

    /// <summary>
    /// Gets the document moniker
    /// </summary>
    public string Document
    {
      get { return moniker; }
      set { moniker = value; }
    }

    /// <summary>
    /// Gets the unique identifier of the corresponded <see cref="IEditorFactory"/>
    /// handling the document type
    /// </summary>
    public Guid Guid
    {
      get { return id; }
    }

    /// <summary>
    /// Gets the extension of the document
    /// </summary>
    public string Extension
    {
      get { return extension; }
    }
  }
}
