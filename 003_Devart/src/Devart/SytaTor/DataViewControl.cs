/*
 * Shows query results either as a set of tabbed grid editors, one tab per result table, or as a
 * single text view, and IsTextMode switches between the two. ViewData reuses, adds or removes tab
 * pages to match the incoming list of tables and names each tab from the base table in its schema;
 * calls that arrive before the owning document's window is ready are stored and replayed from
 * Windows_WindowReady, and so are navigation requests. Settings such as read-only, editing,
 * applying changes and cancelling go to every tab's editor, while clipboard, command and
 * data-table requests go to the selected tab's editor or to the text view. When the document runs
 * a statement that matches the query a server-side editor already holds, the handler refreshes
 * that editor in place. For text output, BeginConsume clears the control and enters text mode,
 * AcceptReader writes each result set into the text view, and EndConsume flushes it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Data.SqlTypes;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraTab;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Debugger;
using Devart.Shell.UI;
using Devart.SytaTor.DataExportImport;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Data;
using Devart.SytaTor.Data.Interfaces;
using System.Linq.Expressions;
using System.Diagnostics.CodeAnalysis;
using System.Collections;

namespace Devart.SytaTor
{
  internal class DataViewControl : ToolWindowControl, IDataView, IConnectable, IClipboardUser, IDataConsumer, IDocumentViewControl, IDataAwarable, ITextSearchProvider, ICancellable
  {
    /// <summary>
    /// Shown instead of the tab control while IsTextMode is true; it is created once in the
    /// constructor and never replaced.
    /// </summary>
    private readonly TextDataControl textDataControl;

    #region MultiRS layout

    private Devart.Shell.Controls.TabControl fTabControl;

    /// <summary>
    /// Editor of the first tab, set by the constructor and reset to tab 0 by Clear. It is the only
    /// editor wired to PaginalModeChanged, and only while a single table is shown.
    /// </summary>
    private DataTableEditorControl dataEditor;

    /// <summary>
    /// Null in text mode; otherwise the selected tab's editor. With no tab selected the index is -1
    /// and TableEditors(int) throws ArgumentException.
    /// </summary>
    private DataTableEditorControl currentDataEditor
    {
      get
      {
        if (IsTextMode)
          return null;
        else
          return TableEditors(fTabControl.SelectedTabPageIndex);
      }
    }

    private IClipboardUser clipboardUser
    {
      get
      {
        return IsTextMode ? textDataControl : currentDataEditor;
      }
    }

    #endregion

    private bool isReadOnly;
    #region Connection Support

    private IDataConnectionSupport connectionSupport;

    #endregion

    /// <summary>
    /// The setter pushes the value to every existing editor, and AddDataEditor copies it into
    /// editors created later.
    /// </summary>
    public bool CanManagePaginalOptions
    {
      get { return canManagePaginalOptions; }
      set
      {
        canManagePaginalOptions = value;
        TableEditors().ForEach(c => c.CanManagePaginalOptions = canManagePaginalOptions);
      }
    }

    public override string ShortcutContext
    {
      get { return "DataEditor"; }
    }

    public DataTable DataTable
    {
      get
      {
        if (IsTextMode)
          return null;
        else
          return currentDataEditor.DataTable;
      }
      set
      {
        throw new InvalidOperationException("Single Data table cannot be set. Use ViewData.");
      }
    }

    /// <summary>
    /// Yields each tab's editor lazily by looking up the child named "TableEditorControl", the name
    /// AddDataEditor gives every editor it creates.
    /// </summary>
    private IEnumerable<DataTableEditorControl> TableEditors()
    {
      foreach (XtraTabPage page in fTabControl.TabPages)
      {
        yield return (DataTableEditorControl)page.Controls["TableEditorControl"];
      }
    }

    protected override Devart.Shell.ICommandTarget ActiveCommandTarget
    {
      get
      {
        // In text mode currentDataEditor is null, so the text control becomes the target whenever
        // the base class has none.
        return base.ActiveCommandTarget ?? (ICommandTarget)currentDataEditor ?? textDataControl;
      }
    }

    /// <summary>
    /// Out-of-range indexes, including -1 when no tab is selected, raise ArgumentException.
    /// </summary>
    private DataTableEditorControl TableEditors(int index)
    {
      if (index < 0 || index >= fTabControl.TabPages.Count)
        throw new ArgumentException();

      XtraTabPage page = fTabControl.TabPages[index];
      return (DataTableEditorControl)page.Controls["TableEditorControl"];
    }

    private const string DataViewOptions = "DataEditor";

    protected virtual string OptionGroupName
    {
      get { return DataViewOptions; }
    }

    /// <summary>
    /// With the default false, AddDataEditor passes editors a clone of the option group with
    /// CardViewMode set to false, rather than the shared group itself.
    /// </summary>
    protected virtual bool CanSaveOptions
    {
      get { return false; }
    }

    /// <summary>
    /// Creates an editor through IDataViewService, names it so TableEditors can find it, and copies
    /// this control's current paging, read-only and connection-source settings into it. ViewData
    /// passes false so it can add tabs without moving focus.
    /// </summary>
    private DataTableEditorControl AddDataEditor(bool selectPage = true)
    {
      IOptionGroup options;
      if (CanSaveOptions)
        options = ServiceManager.Options.GetOptionGroup(OptionGroupName);
      else
      {
        options = (IOptionGroup)ServiceManager.Options.GetOptionGroup(OptionGroupName).Clone();
        options.SetValue("CardViewMode", false);
      }

      DataTableEditorControl dataEditor = (DataTableEditorControl)ServiceManager.GetService<IDataViewService>().CreateDataTableEditor(false, options, CanSaveOptions);
      dataEditor.Name = "TableEditorControl";
      dataEditor.Dock = DockStyle.Fill;
      dataEditor.CanManagePaginalOptions = CanManagePaginalOptions;
      dataEditor.ReadOnly = isReadOnly;
      dataEditor.ConnectionSource = Document as IDbConnectionSource;
      XtraTabPage page = new XtraTabPage();
      fTabControl.TabPages.Add(page);
      page.ImageIndex = ServiceManager.Images.GetImageIndex(1602);
      page.Controls.Add(dataEditor);

      if (selectPage)
        ActiveControl = dataEditor;

      dataEditor.ConnectionSupport = ConnectionSupport;
      return dataEditor;
    }

    /// <summary>
    /// The page is taken out of the collection before it is disposed, and disposing it also
    /// disposes the editor it hosts as a child control.
    /// </summary>
    private void RemoveTableEditor(int index)
    {
      XtraTabPage page = fTabControl.TabPages[index];
      fTabControl.TabPages.RemoveAt(index);
      page.Dispose();
    }

    public bool IsRefreshing
    {
      get
      {
        // Text mode reports false even if a grid editor is still refreshing.
        if (IsTextMode)
          return false;

        foreach (var e in TableEditors())
        {
          if (e.IsRefreshing)
            return true;
        }
        return false;
      }
    }

    public bool ReadOnly
    {
      get
      {
        return isReadOnly;
      }
      set
      {
        isReadOnly = value;
        TableEditors().ForEach(c => c.ReadOnly = isReadOnly);
      }
    }

    public int PageLength
    {
      get
      {
        return IsTextMode ? 0 : currentDataEditor.PageLength;
      }
    }

    public bool PaginalMode
    {
      get
      {
        return IsTextMode ? false : currentDataEditor.PaginalMode;
      }
    }

    public bool WaitingForExternalData
    {
      get
      {
        // Reflects only the first tab's editor, and only while exactly one tab exists. The setter
        // always lets false through to that editor, but sets true only when there is a single tab.
        return dataEditor != null && fTabControl.TabPages.Count == 1 && dataEditor.WaitingForExternalData;
      }
      set
      {
        if (dataEditor != null && (fTabControl.TabPages.Count == 1 || value == false))
          dataEditor.WaitingForExternalData = value;
      }
    }

    public bool IsModified
    {
      // True as soon as any tab's editor reports unsaved changes.
      get { return TableEditors().Any(e => e.IsModified); }
    }

    public void ApplyPendingChanges()
    {
      TableEditors().ForEach(e => e.ApplyPendingChanges());
    }

    public void BeginEdit()
    {
      TableEditors().ForEach(t => t.BeginEdit());
    }

    public void EndEdit()
    {
      TableEditors().ForEach(t => t.EndEdit());
    }

    /// <summary>
    /// Ignores null and the same list instance already shown. A document with no ready window gets
    /// the list parked in delayedDataTables. Example: with three tabs and two new tables, tabs 0
    /// and 1 are reused and tab 2 is removed.
    /// </summary>
    public virtual void ViewData(IList<DataTable> newDataTables)
    {
      // Leaving text mode clears fDataTables through the IsTextMode setter, so a list shown before
      // text mode is not skipped by the identity check below.
      IsTextMode = false;
      if (fDataTables == newDataTables || newDataTables == null)
        return;

      if (!innerInitializationComplete)
      {
        delayedDataTables = newDataTables;
        return;
      }

      // Detaches the handler before rebuilding, and it is attached again at the end only for a
      // single table. Removing a delegate that is not attached has no effect, so this is harmless
      // after text mode reset fDataTables.
      if (fDataTables == null || fDataTables.Count == 1)
        dataEditor.PaginalModeChanged -= dataEditor_PaginalModeChanged;

      fDataTables = newDataTables;

      IList<DataTable> oldTables = new List<DataTable>(fTabControl.TabPages.Count);
      foreach (var e in TableEditors())
        if (e.DataTable != null)
          oldTables.Add(e.DataTable);

      // Collects the captions already used so CreateTabName can add a numeric suffix to
      // duplicates.
      IList<string> tableNames = new List<string>();

      XtraTabPage activeTab = null;
      for (int i = 0; i < newDataTables.Count; i++)
      {
        if (newDataTables[i] == null)
          continue;

        DataTableEditorControl tableEditor;
        if (i < fTabControl.TabPages.Count)
          tableEditor = TableEditors(i);
        else
        {
          // Null entries are skipped, so when a later table arrives, filler tabs are added first
          // to keep tab index equal to table index. Example: one tab and tables [A, null, B] give
          // one filler tab at 1, then B's tab at 2.
          while (fTabControl.TabPages.Count < i)
            AddDataEditor(false);
          tableEditor = AddDataEditor(false);
        }

        tableEditor.SuppressTechnicalColumns = suppressTechnicalColumns;
        XtraTabPage page = fTabControl.TabPages[i];
        page.Text = CreateTabName(newDataTables[i].GetInfo().Schema, tableNames);
        // Clear stores the previously selected caption, so the tab whose new caption matches it is
        // selected again after the rebuild.
        if (initialActiveTabCaption == page.Text)
          activeTab = page;

        PrepareEditor(tableEditor, newDataTables[i]);

        // A single result is named after the document. Otherwise the tab caption is used with
        // parentheses replaced, so a caption such as Orders(1) yields Orders_1_, apart from any
        // changes ValidateDocumentName makes.
        if (newDataTables.Count == 1 && Document != null)
        {
          tableEditor.QueryName = FileUtils.ValidateDocumentName(Document.Name);
        }
        else
        {
          tableEditor.QueryName = FileUtils.ValidateDocumentName(page.Text).Replace('(', '_').Replace(')', '_');
        }
      }

      // Removes surplus tabs from the end so the indexes still to be visited stay valid.
      for (int i = fTabControl.TabPages.Count - 1; i >= newDataTables.Count; i--)
      {
        RemoveTableEditor(i);
      }

      if (newDataTables.Count == 1)
        dataEditor.PaginalModeChanged += dataEditor_PaginalModeChanged;
      // Replays the last navigation request stored by NavigateTo before initialization finished.
      if (pendingNavigateColumn != null && pendingNavigateRow != null)
      {
        DoNavigateTo(pendingNavigateColumn, pendingNavigateRow.Value);
        pendingNavigateColumn = null;
        pendingNavigateRow = null;
      }
      if (activeTab != null)
        fTabControl.SelectedTabPage = activeTab;
    }

    public void NavigateTo(string column, int row)
    {
      // Only the most recent deferred request is kept; earlier ones are overwritten.
      if (!innerInitializationComplete)
      {
        pendingNavigateColumn = column;
        pendingNavigateRow = row;
      }
      else
        DoNavigateTo(column, row);
    }

    private void DoNavigateTo(string column, int row)
    {
      // Navigation works only with a single tab. If the editor cannot locate the column and row,
      // an information message is shown, and it explains further only when a document is attached.
      if (fTabControl.TabPages.Count > 1)
        throw new NotSupportedException();
      if (!currentDataEditor.NavigateTo(column, row))
        ServiceManager.Messages.ShowInformation(this, string.Format(CultureInfo.CurrentCulture, DataEditorSR.DataViewControl_CannotNavigate,
          (Document == null ? string.Empty : String.Format(CultureInfo.CurrentCulture, DataEditorSR.DataViewControl_CannotNavigateExplanation, Document.Name))));
    }

    public void Clear(bool silent = false)
    {
      // Every editor is cleared, but only the tabs that are not selected are removed. The selected
      // tab survives as index 0, and dataEditor is re-pointed to it.
      initialActiveTabCaption = fTabControl.SelectedTabPage.Text;
      for (int i = fTabControl.TabPages.Count - 1; i >= 0; i--)
      {
        TableEditors(i).Clear(silent);
        if (fTabControl.SelectedTabPage != fTabControl.TabPages[i])
          RemoveTableEditor(i);
      }
      dataEditor = TableEditors(0);
      textDataControl.Clear();
    }

    public void EnsureClearConnection()
    {
      // Passes false to AbortFetch on every tab's editor.
      TableEditors().ForEach(t => t.AbortFetch(false));
    }

    #region IDataView Members

    public bool AllowChangeConnection
    {
      get { return true; }
    }

    public bool ConnectOnActivate
    {
      get { return false; }
      set { }
    }

    public virtual IDataConnectionSupport ConnectionSupport
    {
      get
      {
        lock (this)
        {
          return connectionSupport;
        }
      }
      set
      {
        lock (this)
        {
          // On a real change, OnConnectionChanging may throw MessageException while any editor is
          // refreshing, and otherwise runs CheckChanges. The provider Guid is then recorded
          // (Guid.Empty for null). Clear leaves one tab, so only dataEditor receives the new
          // connection.
          if (connectionSupport != value)
          {
            OnConnectionChanging(false);

            var isNewG = value != null && oldConnectionSupportProvider != value.Provider;
            if (value != null)
              oldConnectionSupportProvider = value.Provider;
            else
              oldConnectionSupportProvider = Guid.Empty;
            connectionSupport = value;
            Clear(false);
            dataEditor.ConnectionSupport = connectionSupport;
          }
        }
      }
    }

    public string DatabaseName
    {
      get
      {
        // Reads from ConnectionSupport, so it needs a connection to be set.
        return ConnectionSupport.Database;
      }

      set
      {
        throw new InvalidOperationException();
      }
    }

    public Guid Provider
    {
      // Returns the provider recorded at the last ConnectionSupport change rather than reading the
      // current object.
      get
      {
        lock (this)
        {
          return oldConnectionSupportProvider;
        }
      }
    }

    private Guid oldConnectionSupportProvider = Guid.Empty;

    public void OnConnectionChanging(bool deleting)
    {
      // Refuses a change or deletion while any editor is refreshing; the flag only selects which
      // message is thrown.
      if (IsRefreshing)
        if (deleting)
          throw new MessageException(DataEditorSR.CannotDeleteConnection);
        else
          throw new MessageException(DataEditorSR.CannotChangeConnectionWhileOperation);
      OnToolWindowClosing();
    }

    public override bool OnToolWindowClosing()
    {
      // Editors check their pending changes before the base closing logic runs.
      CheckChanges();
      return base.OnToolWindowClosing();
    }
    public void CheckChanges()
    {
      foreach (var editor in TableEditors())
        editor.CheckChanges();
    }
    #endregion

    #region Document

    private IDocument fDocument;

    public IDocument Document
    {
      get { return fDocument; }
      // The setter moves the StatementExecutingSync subscription from the old executable document
      // to the new one. Technical columns are suppressed unless the document is an ISqlDocument
      // with a Code view that has a control. A SQL document without one re-enables them on its
      // first DocumentChanged.
      set
      {
        innerInitializationComplete = value == null;//Otherwise we are waiting for document load completion to call ViewData internally
        IExecutableDocument execDoc = fDocument as IExecutableDocument;
        if (execDoc != null)
          execDoc.StatementExecutingSync -= Document_StatementExecuting;
        execDoc = value as IExecutableDocument;
        if (execDoc != null)
          execDoc.StatementExecutingSync += Document_StatementExecuting;
        fDocument = value;
        ISqlDocument sqlDocument = fDocument as ISqlDocument;
        if (sqlDocument == null || fDocument.Views["Code"] == null || fDocument.Views["Code"].Control == null)
        {
          suppressTechnicalColumns = true;
          if (sqlDocument != null)
            ServiceManager.Documents.DocumentChanged += Documents_DocumentChanged;
        }
        TableEditors().ForEach(e => e.ConnectionSource = fDocument as IDbConnectionSource);
      }
    }

    #endregion

    #region Modification handling

    /// <summary>
    /// Nothing is persisted, so LoadFromXml and SaveToXml below do nothing.
    /// </summary>
    public bool HasDataToSerialize { get { return false; } }

    public bool Modified
    {
      get
      {
        return IsModified;
      }
      // The assigned value is ignored; setting Modified only raises Changed, and the getter still
      // reports the editors' state.
      set
      {
        OnChanged();
      }
    }

    public event EventHandler Changed;

    #region Design-time serialization

    public void LoadFromXml(XmlReader reader)
    {
    }

    public void SaveToXml(XmlWriter writer, bool saveCopy = false)
    {
    }

    #endregion

    protected void OnChanged()
    {
      Changed?.Invoke(this, EventArgs.Empty);
    }
    #endregion 

    #region Editing

    private void NextTab()
    {
      // When the tab control itself gets focus, this passes focus on to the first selectable
      // control inside the selected page.
      if (fTabControl.SelectedTabPage != null)
        fTabControl.SelectedTabPage.SelectNextControl(fTabControl.SelectedTabPage, true, false, true, true);
    }

    private void TablesEditors_GotFocus(object sender, EventArgs e)
    {
      NextTab();
    }

    #endregion

    private bool suppressTechnicalColumns;
    private string initialActiveTabCaption;
    private IList<DataTable> fDataTables;
    private IList<DataTable> delayedDataTables;
    private string pendingNavigateColumn;
    private int? pendingNavigateRow;
    private IDisposable dcServiceSubscription;
    /// <summary>
    /// Scans a schema table and returns the base table name, schema and catalog only when every row
    /// that names a base table names the same one; rows with an empty name are ignored. Example:
    /// rows Orders, Orders, Customers return all nulls. The same name in a different catalog counts
    /// as a different table.
    /// </summary>
    internal static string[] ExtractTableName(DataTable schemaTable)
    {
      string name = null;
      string schema = null;
      string catalog = null;
      bool hasSchemaCol = true;

      foreach (DataRow row in schemaTable.Rows)
      {
        string rowCatalog = null;
        if (hasSchemaCol)
        {
          try
          {
            rowCatalog = row["BaseCatalogName"] as string;
          }
          catch
          {
            hasSchemaCol = false;
          }
        }

        String rowName = row[SchemaTableColumn.BaseTableName] as String;
        if (name != rowName || rowCatalog != catalog)
        {
          if (!String.IsNullOrEmpty(rowName))
          {
            if (!String.IsNullOrEmpty(name))
            {
              name = null;
              schema = null;
              catalog = null;
              break;
            }
            catalog = rowCatalog;
            name = rowName;
            schema = row[SchemaTableColumn.BaseSchemaName] as String;
          }
        }
      }
      if (hasSchemaCol)
      {
        return new string[] { name, schema, catalog };
      }
      else
      {
        return new string[] { name, schema };
      }
    }

    private bool innerInitializationComplete = true;//True when we can accept ViewData call

    #region Initialization

    private bool viewMode;
    private bool canManagePaginalOptions = true;
    #endregion

    #region Preparation

    /// <summary>
    /// A running refresh is stopped and its executor detached before the new table is loaded.
    /// Paginal settings are read from the table before ViewData shows it.
    /// </summary>
    private void PrepareEditor(DataTableEditorControl editor, DataTable tableToExecute)
    {
      if (editor.IsRefreshing)
      {
        editor.StopRefreshData();
        editor.SqlExecutor = null;
      }
      // Gives an existing executor the document's name and moniker.
      if (Document != null && editor.SqlExecutor != null)
      {
        editor.SqlExecutor.Name = this.Document.Name;
        editor.SqlExecutor.Moniker = this.Document.Moniker;
      }
      editor.RetrievePaginalSettings(tableToExecute);
      editor.ViewData(tableToExecute);
    }

    #endregion

    #region Fetch managing

    /// <summary>
    /// Pushes the first editor's page length to the document's running operation, or 0 when that
    /// editor is not in paginal mode.
    /// </summary>
    void dataEditor_PaginalModeChanged(object sender, EventArgs e)
    {
      IExecutableDocument execDoc = Document as IExecutableDocument;
      if (execDoc != null && execDoc.AsyncSqlOperation != null)
        execDoc.AsyncSqlOperation.PageLength = dataEditor.PaginalMode ? dataEditor.PageLength : 0;
    }

    #endregion

    #region Suppress technical columns

    /// <summary>
    /// The first change to this control's document turns technical columns back on for editors
    /// prepared afterwards, then unsubscribes so it runs once.
    /// </summary>
    void Documents_DocumentChanged(IDocument document)
    {
      if (document == Document)
      {
        suppressTechnicalColumns = false;
        ServiceManager.Documents.DocumentChanged -= Documents_DocumentChanged;
      }
    }

    #endregion

    /// <summary>
    /// Example: with tableNames holding Orders and Orders(1), another Orders becomes Orders(2).
    /// Without a base table name the caption is SR.Query followed by the count of names so far plus
    /// one. A null schema returns an empty string and records nothing.
    /// </summary>
    private static string CreateTabName(DataTable scheme, IList<string> tableNames)
    {
      if (scheme == null)
        return string.Empty;

      var baseTableNames = ExtractTableName(scheme);
      string tableName = baseTableNames[0];

      if (!String.IsNullOrEmpty(tableName))
      {
        String newName = tableName;
        int n = 0;
        while (tableNames.Contains(newName))
        {
          n++;
          newName = String.Format("{0}({1})", tableName, n);
        }
        tableName = newName;
      }
      else
      {
        tableName = String.Format("{0}{1}", SR.Query, tableNames.Count + 1);
      }

      tableNames.Add(tableName);

      return tableName;
    }

    /// <summary>
    /// Raised synchronously while the document executes; the sender is cast to IAsyncSqlOperation.
    /// Text mode, a document being debugged, empty text and statements with more than one result
    /// are all left alone.
    /// </summary>
    private void Document_StatementExecuting(object sender, StatementExecutingEventArgs e)
    {
        IAsyncSqlOperation asyncDocument = (IAsyncSqlOperation)sender;
        if (IsTextMode)
          return;
        if (Document != null && ServiceManager.IsServiceLoaded<IDebuggerService>() && ServiceManager.Debugger.IsDocumentDebugging(Document.Moniker))
          return;
        if (String.IsNullOrEmpty(e.Text))
          return;
        if (e.ResultsCount > 1)
          return;

        if (e.ResultsetIndex < fTabControl.TabPages.Count)
        {
          DataTableEditorControl editor = TableEditors(e.ResultsetIndex);
          // Only an editor with server-side data active is refreshed in place, and only when its
          // trimmed original query matches the new text ordinally on the same database.
          if (editor.IsServerSideActive)
          {
            string oldQuery = editor.GetOriginalQuery();
            if (string.IsNullOrEmpty(oldQuery))
              return;

            oldQuery = oldQuery.Trim();
            string newQuery = e.Text.Trim();
            // A table without database info falls back to the operation's database, so it compares
            // as the same database.
            string oldDatabase = (editor.DataTable == null ? null : editor.DataTable.GetInfo().Database) ?? asyncDocument.Database;
            string newDatabase = asyncDocument.Database;
            if (oldQuery.Length > 0 && newQuery.Length > 0 &&
              String.Compare(oldQuery, newQuery, StringComparison.Ordinal) == 0 &&
              oldDatabase == newDatabase)
            {
              // Clears e.Text and performs the refresh through the editor's own executor, with
              // output turned off until the refresh call returns.
              e.Text = null;
              editor.SqlExecutor.SetProperty("OutputLevel", OutputLevel.None);
              // Invoke runs PrepareForRefresh on the thread that owns the editor's handle, since
              // this handler runs on the executing side.
              editor.Invoke(new MethodInvoker(editor.PrepareForRefresh));
              editor.SqlExecutor.ParameterCheck = true;
              editor.SqlExecutor.Parameters.Clear();
              // Each parameter is cloned so the editor's list does not hold the document's own
              // parameter objects.
              foreach (ICloneable parameter in asyncDocument.Parameters)
              {
                editor.SqlExecutor.Parameters.Add(parameter.Clone());
              }
              editor.RefreshData();
              editor.SqlExecutor.SetProperty("OutputLevel", OutputLevel.Normal);
            }
          }
        }
      }

    /// <summary>
    /// The text view is added before the tab control, and both fill the control. The first editor
    /// is created with focus and wired to paginal-mode changes.
    /// </summary>
    public DataViewControl()
    {
      #region MultiRS Layout

      fTabControl = new Devart.Shell.Controls.TabControl();
      fTabControl.Dock = DockStyle.Fill;
      fTabControl.AllowDrop = false;
      // The tab header is shown only when there is more than one tab.
      fTabControl.TabPages.CollectionChanged += TabPages_CollectionChanged;
      fTabControl.GotFocus += TablesEditors_GotFocus;

      #endregion

      textDataControl = new TextDataControl();
      textDataControl.Visible = viewMode;
      textDataControl.Dock = DockStyle.Fill;
      Controls.Add(textDataControl);

      fTabControl.PaintStyleName = CustomPaintStyles.NoBordersTabPaintStyle;
      Controls.Add(fTabControl);

      dataEditor = AddDataEditor();
      dataEditor.PaginalModeChanged += dataEditor_PaginalModeChanged;

      fTabControl.Images = ServiceManager.Images.ImageList;

      HelpKeyword = DbHelpKeywords.DataEditor;

      // This subscription ends the deferral that a non-null Document starts; Windows_WindowReady
      // removes it.
      ServiceManager.Windows.WindowReady += Windows_WindowReady;

      Action<IDataConnectionService> subscribeChanges = delegate (IDataConnectionService obj) { obj.ConnectionRemoving += new EventHandler<ConnectionsCancelEventArgs>(dataConnectionService_ConnectionRemoving); };
      Action<IDataConnectionService> unsubscribeChanges = delegate (IDataConnectionService obj) { obj.ConnectionRemoving -= new EventHandler<ConnectionsCancelEventArgs>(dataConnectionService_ConnectionRemoving); };
      // Subscribes to connection removal once the connection service exists. The returned handle
      // is disposed in Dispose to undo that.
      dcServiceSubscription = ServiceManager.DoWhenServiceCreated(subscribeChanges, unsubscribeChanges);

      Name = "DataViewControl";
    }

    void TabPages_CollectionChanged(object sender, CollectionChangeEventArgs e)
    {
      fTabControl.ShowTabHeader = fTabControl.TabPages.Count > 1 ? DefaultBoolean.True : DefaultBoolean.False;
    }

    protected override void Dispose(bool disposing)
    {
      fDataTables = null;

      // Unhooks only from services that are still loaded.
      IWindowService windowsService = ServiceManager.TryGetService<IWindowService>();
      if (windowsService != null)
        windowsService.WindowReady -= Windows_WindowReady;

      IDocumentService documentService = ServiceManager.TryGetService<IDocumentService>();
      if (documentService != null)
        documentService.DocumentChanged -= Documents_DocumentChanged;

      connectionSupport = null;

      if (dataEditor != null)
      {
        dataEditor.PaginalModeChanged -= dataEditor_PaginalModeChanged;
        dataEditor = null;
      }

      if (disposing)
        dcServiceSubscription.TryDispose();
      base.Dispose(disposing);
    }

    private void dataConnectionService_ConnectionRemoving(object sender, ConnectionsCancelEventArgs e)
    {
      // Acts only when the removal is not already cancelled and includes this control's
      // connection; while a refresh runs, OnConnectionChanging(true) throws MessageException.
      if (!e.Cancel && ConnectionSupport != null && e.Connections.Contains(ConnectionSupport.DataConnection))
        OnConnectionChanging(true);
    }

    #region Window readiness

    private void Windows_WindowReady(IWindow window)
    {
      // Waits for this document's own window, unsubscribes on the first match, and replays any
      // tables deferred by ViewData.
      if (Document != null && fDocument.Window == window)
      {
        ServiceManager.Windows.WindowReady -= Windows_WindowReady;
        innerInitializationComplete = true;
        if (delayedDataTables != null)
          ViewData(delayedDataTables);
      }
    }
    #endregion

    #region IClipboardUser Members

    bool IClipboardUser.CanCopy
    {
      get { return clipboardUser.CanCopy; }
    }

    bool IClipboardUser.CanCut
    {
      get { return clipboardUser.CanCut; }
    }

    bool IClipboardUser.CanPaste
    {
      get { return clipboardUser.CanPaste; }
    }

    void IClipboardUser.Copy()
    {
      clipboardUser.Copy();
    }

    void IClipboardUser.Cut()
    {
      clipboardUser.Cut();
    }

    void IClipboardUser.Paste()
    {
      clipboardUser.Paste();
    }

    #endregion

    #region ITextSearchProvider Members

    /// <summary>
    /// Search cursor: SearchTarget sets both fields to the selected tab, and NextTarget advances
    /// cyclically until it returns to the start.
    /// </summary>
    private int currentComponentIndex = 0;
    private int endComponentIndex = 0;

    public int ItemCount
    {
      get
      {
        return fTabControl.TabPages.Count;
      }
    }

    public ITextSearchProvider NextTarget
    {
      get
      {
        // Example: with three tabs and tab 1 selected, successive calls give editors 2 and 0, then
        // null when the index wraps back to 1. Each step also selects that tab.
        int tabIndex = (currentComponentIndex < fTabControl.TabPages.Count - 1) ? currentComponentIndex + 1 : 0;
        if (tabIndex == endComponentIndex)
          return null;
        currentComponentIndex = tabIndex;
        fTabControl.SelectedTabPageIndex = currentComponentIndex;
        return TableEditors(currentComponentIndex);
      }
    }

    public ITextSearchProvider SearchTarget
    {
      get
      {
        endComponentIndex = currentComponentIndex = fTabControl.SelectedTabPageIndex;
        if (fTabControl.TabPages.Count > 0)
          return TableEditors(fTabControl.SelectedTabPageIndex).SearchTarget;
        return null;
      }
    }
    #endregion

    #region Single/multiRS layout management

    public bool IsTextMode
    {
      get { return viewMode; }
      set
      {
        // A real mode change forgets fDataTables so a later ViewData with the same list is not
        // skipped. It also shows one view and hides the other.
        if (viewMode != value)
        {
          fDataTables = null;
          viewMode = value;
          fTabControl.Visible = !(textDataControl.Visible = viewMode);
        }
      }
    }

    #endregion

    #region IDataConsumer Members

    public void BeginConsume()
    {
      // Called from another thread, it re-runs itself on the UI thread through Invoke.
      if (!IsDisposed && InvokeRequired)
      {
        this.Invoke(new MethodInvoker(BeginConsume));
        return;
      }

      Clear();
      IsTextMode = true;
    }

    public void EndConsume()
    {
      if (!IsDisposed && InvokeRequired)
      {
        this.Invoke(new MethodInvoker(EndConsume));
        return;
      }

      textDataControl.Flush();
    }

    /// <summary>
    /// Reads each result set into the text view until there are no more results or a cancel is
    /// requested. Cancellation by the text view cancels the operation and stops the loop. The
    /// returned count is that of the last result set read, and the reader is closed in every case.
    /// </summary>
    public int AcceptReader(IAsyncSqlOperation sender, IDataReader reader)
    {
      try
      {
        int rows = 0;
        do
        {
          try
          {
            // The cast requires the reader to be a DbDataReader.
            rows = textDataControl.ReadResultSet((DbDataReader)reader, sender);
          }
          catch (OperationCanceledException)
          {
            sender.Cancel();
            break;
          }
        } while (reader.NextResult() && !sender.CancelRequested);
        return rows;
      }
      finally
      {
        reader.Close();
      }
    }

    public bool IsBusy
    {
      get
      {
        // Unlike IsRefreshing, this also counts editors that are refreshing while text mode is on.
        return TableEditors().Any(editor => editor.IsRefreshing);
      }
    }

    public void Cancel()
    {
      // Stops refreshing in every tab's editor; text-mode reading is not affected here.
      TableEditors().ForEach(editor => editor.StopRefreshData());
    }
    #endregion
  }
}
