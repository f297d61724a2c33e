/*
 * Shows query results either as a tab set of grid editors, one tab per result table, or as a
 * single text output control, and IsTextMode switches between the two. ViewData reuses tab editors
 * by index, creates new ones as needed, gives each tab a unique caption built from base-table
 * schema info, and removes leftover tabs. While a document is attached but its window has not
 * reported ready, incoming tables and navigation requests are held and replayed from the
 * WindowReady handler. Text output flows through BeginConsume, AcceptReader and EndConsume. When
 * an attached executable document is about to run the same statement that a server-side editor
 * already holds, the handler refreshes that editor instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Devart.SytaTor;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Debugger;
using DevExpress.XtraTab;
using Wintellect.PowerCollections;
using TabControl = Devart.Shell.Controls.TabControl;

namespace Devart.SytaTor.DataEditor
{
	internal class DataViewControl : ToolWindowControl, IDataView, IConnectable, IClipboardUser, IDataConsumer, IDocumentViewControl, IDisposable, IDataAwarable, ITextSearchProvider, ICancellable
	{
		#region Private Fields

		private const int DataImageIndex = 1602;

		private TextDataControl _textDataControl;
		private TabControl _tabControl;
		private DataTableEditorControl _mainEditor;
		private bool _readOnly;
		private IDataConnectionSupport _connectionSupport;
		private IList<DataTable> _dataTables;
		/// <summary>
		/// Set by SearchTarget and advanced by NextTarget, which stops when the cycle returns to
		/// _startSearchTargetIndex.
		/// </summary>
		private int _currentSearchTargetIndex;
		private int _startSearchTargetIndex;
		/// <summary>
		/// Set to true by the Document setter when the document is not an SQL document with a code
		/// view control, and cleared by documentService_DocumentChanged; ViewData copies it to
		/// every editor it fills.
		/// </summary>
		private bool _serializationSynchronizationRequired;
		/// <summary>
		/// Tables received by ViewData while the view is disabled; Windows_WindowReady replays
		/// them.
		/// </summary>
		private IList<DataTable> _delayedDataTables;
		private string _pendingNavigationSource;
		private int? _pendingNavigateLine;
		/// <summary>
		/// Becomes false when a document is assigned and true again when that document's window
		/// reports ready.
		/// </summary>
		private bool _isViewEnabled = true;
		private bool _canManagePaginalOptions = true;
		private Guid _providerType = Guid.Empty;
		private bool _isTextMode;
		private IDisposable _dataConnectionTracker;
		private IDocument _document;
		private EventHandler _changed;
		/// <summary>
		/// Caption of the selected tab captured by Clear, so that the next ViewData can reselect
		/// the tab that gets the same caption.
		/// </summary>
		private string _selectedTabTextBeforeClear;
		#endregion Private Fields

		#region Constructors

		public DataViewControl()
		{
			this._tabControl = new TabControl();
			_tabControl.Dock = DockStyle.Fill;
			_tabControl.AllowDrop = false;
			// The handler shows the tab headers only when more than one page exists.
			_tabControl.TabPages.CollectionChanged += tabPages_CollectionChanged;
			_tabControl.GotFocus += _resultGroup_GotFocus;

			this._textDataControl = new TextDataControl();
			// The text control is visible only in text mode, and IsTextMode keeps the tab control
			// in the opposite state.
			_textDataControl.Visible = _isTextMode;
			_textDataControl.Dock = DockStyle.Fill;
			Controls.Add(_textDataControl);

			this._tabControl.PaintStyleName = CustomPaintStyles.NoBordersTabPaintStyle;
			Controls.Add(_tabControl);
            // The first editor owns tab 0 and becomes _mainEditor; passing focus=true makes it the
            // ActiveControl.
            _mainEditor = CreateTableEditor(true);
			this._mainEditor.PaginalModeChanged += _mainEditor_PaginalModeChanged;
			this._tabControl.Images = ServiceManager.Images.ImageList;

			this.HelpKeyword = DbHelpKeywords.DataEditor;
			ServiceManager.Windows.WindowReady += Windows_WindowReady;

			// The first delegate subscribes once the connection service exists and the second
			// removes the subscription; the returned tracker is kept so Dispose(true) can release
			// it.
			_dataConnectionTracker = ServiceManager.DoWhenServiceCreated<IDataConnectionService>(
				connectionService => connectionService.ConnectionRemoving += _connectionService_ConnectionRemoving,
				connectionService => connectionService.ConnectionRemoving -= _connectionService_ConnectionRemoving
			);

			Name = "DataViewControl";
		}

		#endregion Constructors

		#region Protected Methods

		/// <summary>
		/// Service unsubscriptions run whether or not disposing is true; the connection tracker is
		/// released only when disposing.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			_dataTables = null;

			var service = ServiceManager.TryGetService<IWindowService>();
			if (service != null)
				service.WindowReady -= Windows_WindowReady;

			var documentService = ServiceManager.TryGetService<IDocumentService>();
			if (documentService != null)
				documentService.DocumentChanged -= documentService_DocumentChanged;

			_connectionSupport = null;

			if (_mainEditor != null)
			{
				_mainEditor.PaginalModeChanged -= _mainEditor_PaginalModeChanged;
				_mainEditor = null;
			}

			if (disposing)
				_dataConnectionTracker.TryDispose();

			base.Dispose(disposing);
		}
		
		#endregion Protected Methods

		#region Properties

		/// <summary>
		/// Gets or sets the value indicating whether the paginal options can be changed in the underlying DataTableEditorControl. The default value is True.
		/// </summary>
		public bool CanManagePaginalOptions
		{
			get { return _canManagePaginalOptions; }
			set
			{
				_canManagePaginalOptions = value;
				// Applies the value to existing editors; CreateTableEditor copies it to editors
				// created later.
				Algorithms.ForEach(Editors, c => c.CanManagePaginalOptions = _canManagePaginalOptions);
			}
		}

		public override string ShortcutContext
		{
			get
			{
				return "DataEditor";
			}
		}

		public DataTable DataTable
		{
			get
			{
				return !_isTextMode ? CurrentEditor.DataTable : null;
			}
			set
			{
				throw new InvalidOperationException("Single Data table cannot be set. Use ViewData.");
			}
		}

		private IEnumerable<DataTableEditorControl> Editors
		{
			// Editors are produced lazily by page index, so every page must contain the named
			// editor control that Editor expects.
			get { for (int i = 0; i < _tabControl.TabPages.Count; i++) yield return Editor(i); }
		}

		private DataTableEditorControl CurrentEditor
		{
			// Null in text mode; otherwise Editor throws ArgumentException if no page is selected.
			get { return !_isTextMode ? Editor(_tabControl.SelectedTabPageIndex) : null; }
		}

		private IClipboardUser CurrentClipboardUser 
		{
			get
			{
				if (!_isTextMode)
					return CurrentEditor;
				else
					return _textDataControl;
			}
		}


		protected override ICommandTarget ActiveCommandTarget
		{
			get
			{
				// Falls back to the selected grid editor, or to the text control when in text
				// mode.
				ICommandTarget activeTarget = base.ActiveCommandTarget;

				if (activeTarget == null)
				{
					ICommandTarget editorTarget = CurrentEditor;
					activeTarget = editorTarget ?? _textDataControl;
				}

				return activeTarget;
			}
		}

		protected virtual string OptionGroupName
		{
			get
			{
				return "DataEditor";
			}
		}

		/// <summary>
		/// When false, CreateTableEditor works on a clone of the option group and turns
		/// CardViewMode off only on that copy.
		/// </summary>
		protected virtual bool CanSaveOptions
		{
			get
			{
				return false;
			}
		}
		#endregion Properties

		#region IDataView Members

		public bool IsRefreshing
		{
			get
			{
				if (_isTextMode)
					return false;

				foreach (DataTableEditorControl editor in Editors)
				{
					if (editor.IsRefreshing)
						return true;
				}

				return false;
			}
		}

		public bool ReadOnly
		{
			get
			{
				return _readOnly;
			}
			set
			{
				_readOnly = value;

				// Reaches existing editors only; CreateTableEditor applies _readOnly to new ones.
				SetEditaleStateToEditors();
			}
		}

		
		private void SetEditaleStateToEditors()
		{
			foreach (var editor in Editors)
			{
				editor.ReadOnly = _readOnly;
			}
		}

		#region Paging

		public int PageLength
		{
			get { return _isTextMode ? 0 : CurrentEditor.PageLength; }
		}

		public bool PaginalMode
		{
			get { return !_isTextMode && CurrentEditor.PaginalMode; }
		}

		private void _mainEditor_PaginalModeChanged(object sender, EventArgs e)
		{
			// Sends the page length to the document's running operation, or 0 when paging is off;
			// ViewData subscribes this handler only when there is a single result table.
			if (Document is IExecutableDocument)
			{
				var executableDocument = (IExecutableDocument) Document;
				if (executableDocument.AsyncSqlOperation != null)
				{
					executableDocument.AsyncSqlOperation.PageLength = _mainEditor.PaginalMode ? _mainEditor.PageLength : 0;
				}
			}
		}

		#endregion Paging

		public bool WaitingForExternalData
		{
			// Reports true only with exactly one tab. The setter accepts false at any time but
			// accepts true only when there is a single tab.
			get { return _mainEditor != null && _tabControl.TabPages.Count == 1 && _mainEditor.WaitingForExternalData; }
			set {
				if (_mainEditor != null)
				{
					if (_tabControl.TabPages.Count == 1 || !value)
					{
						_mainEditor.WaitingForExternalData = value;
					}
				}
			}
		}

		public bool IsModified
		{
			get { return Editors.Any(e => e.IsModified); }
		}

		public void ApplyPendingChanges()
		{
			Editors.ForEach(e => e.ApplyPendingChanges());
		}

		public void BeginEdit()
		{
			Editors.ForEach(t => t.BeginEdit());
		}
		
		public void EndEdit()
		{
			Editors.ForEach(t => t.EndEdit());
		}
		
		public virtual void ViewData(IList<DataTable> tables)
		{
			// Leaving text mode nulls _dataTables, so the same list shown again after text output
			// is not skipped by the reference check below.
			IsTextMode = false;
			if (ReferenceEquals(_dataTables, tables) || tables == null)
				return;

			// With a document attached and its window not yet ready, the tables are stored and
			// shown later from Windows_WindowReady.
			if (!_isViewEnabled)
			{
				_delayedDataTables = tables;
			}
			else
			{
				// Unsubscribes before the tables change; the handler is subscribed again further
				// down only if the new set has exactly one table.
				if (_dataTables == null || _dataTables.Count == 1)
					_mainEditor.PaginalModeChanged -= _mainEditor_PaginalModeChanged;

				_dataTables = tables;

				// Captions assigned so far in this call; GetTableName appends a counter when a
				// caption repeats.
				var forbiddenNames = new List<string>();
                XtraTabPage selectedTab = null;
				for (int i = 0; i < tables.Count; i++)
				{
					// A null entry still reserves a tab, so tab indexes stay aligned with table
					// indexes; an existing page keeps its previous contents.
					if (tables[i] == null)
					{
						if (i >= _tabControl.TabPages.Count)
							CreateTableEditor(false);
						continue;
					}

					DataTableEditorControl editor;
					if (i < _tabControl.TabPages.Count)
					{
						editor = Editor(i);
					}
					else
					{
						editor = CreateTableEditor(false);
					}

					editor.SerializationSynchronizationRequired = _serializationSynchronizationRequired;

					XtraTabPage page = _tabControl.TabPages[i];
					// The caption comes from the table's schema information (one row per column),
					// not from its data rows.
					page.Text = GetTableName(tables[i].GetInfo().Schema, forbiddenNames);
					
					if (_selectedTabTextBeforeClear == page.Text)
                    {
                        selectedTab = page;
                    }
					
					SetTable(editor, tables[i]);

					// A single result is named after the document. Otherwise the tab caption is
					// used with parentheses replaced, so numbering such as (1) becomes _1_.
					if (tables.Count == 1 && Document != null)
						editor.DataOutputToolWindowName = FileUtils.ValidateDocumentName(Document.Name);
					else
						editor.DataOutputToolWindowName = FileUtils.ValidateDocumentName(page.Text).Replace('(', '_').Replace(')', '_');
				}

				//clear extra results panel
				for (int i = _tabControl.TabPages.Count - 1; i >= tables.Count; i--)
				{
					RemoveTabPageAt(i);
				}
				
				if (tables.Count == 1)
					_mainEditor.PaginalModeChanged += _mainEditor_PaginalModeChanged;
				
				// Navigation requested while the view was disabled runs now, after the tables are
				// loaded, and is then forgotten.
				if (_pendingNavigationSource != null && _pendingNavigateLine.HasValue)
				{
					NavigateToCore(_pendingNavigationSource, _pendingNavigateLine.Value);

					_pendingNavigationSource = null;
					_pendingNavigateLine = null;
				}

				if (selectedTab != null)
				{
					_tabControl.SelectedTabPage = selectedTab;
				}
			}
		}

		public void NavigateTo(string source, int line)
		{
			// Deferred like ViewData until the document's window is ready.
			if (_isViewEnabled)
			{
				NavigateToCore(source, line);
			}
			else
			{
				_pendingNavigationSource = source;
				_pendingNavigateLine = line;
			}
		}
		
		private void NavigateToCore(string source, int line)
		{
			// Navigation works only on a single result tab; with several tabs it throws
			// NotSupportedException.
			if (_tabControl.TabPages.Count > 1)
				throw new NotSupportedException();

			// On failure, shows an information message that includes a document-specific
			// explanation when a document is attached.
			bool navigated = CurrentEditor.NavigateTo(source, line);
			if (!navigated)
			{
				ServiceManager.Messages.ShowInformation(this,
					string.Format(CultureInfo.CurrentCulture,
					DataEditorSR.DataViewControl_CannotNavigate,
					Document == null
						? string.Empty
						: string.Format(CultureInfo.CurrentCulture, DataEditorSR.DataViewControl_CannotNavigateExplanation, Document.Name)
					)
				);
			}
		}

		public void Clear(bool resetConnection = false)
		{
			// Reads SelectedTabPage.Text, so a page must be selected. Every editor is cleared and
			// every page except the selected one is removed, leaving one tab whose editor becomes
			// _mainEditor.
			_selectedTabTextBeforeClear = _tabControl.SelectedTabPage.Text;
			for (int i = _tabControl.TabPages.Count - 1; i >= 0; i--)
			{
				Editor(i).Clear(resetConnection);
				if (_tabControl.SelectedTabPage != _tabControl.TabPages[i]) 
					RemoveTabPageAt(i);

			}

			_mainEditor = Editor(0);

			_textDataControl.Clear();
		}

		public void EnsureClearConnection()
		{
			// Calls AbortFetch(false) on every editor's fetch.
			Editors.ForEach(t => t.AbortFetch(false));
		}

		#endregion IDataView Members

		#region IConnectable Members

		public bool AllowChangeConnection
		{
			get { return true; }
		}

		public bool ConnectOnActivate
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		public virtual IDataConnectionSupport ConnectionSupport
		{
			get
			{
                // The getter and setter lock the same object, so readers never see _providerType
                // and _connectionSupport half-updated.
                lock (this)
                {
                    return _connectionSupport;
                }
			}
			set
			{
                lock (this)
                {
                    if (_connectionSupport != value)
                    {
                        // Throws MessageException while any editor is refreshing, which refuses
                        // the change before any state is touched; otherwise each editor runs
                        // CheckChanges.
                        OnClosing(false);
                        if (value != null)
                            _providerType = value.Provider;
                        else
                            _providerType = Guid.Empty;

                        _connectionSupport = value;

                        // Clear leaves a single tab, and only that remaining editor receives the
                        // new connection here; editors created later read ConnectionSupport in
                        // CreateTableEditor.
                        Clear(false);

                        _mainEditor.ConnectionSupport = _connectionSupport;
                    }
                }
			}
		}

		public string DatabaseName
		{
			get
			{
				return ConnectionSupport.Database;
			}
			set
			{
				throw new InvalidOperationException();
			}
		}

		public Guid Provider
		{
			get
			{
                lock (this)
                {
                    return _providerType;
                }
			}
		}

		#endregion IConnectable Members

		#region Methods

		public void OnClosing(bool removing)
		{
			// removing selects the message: true when the connection is being deleted, false when
			// it is being changed.
			if (IsRefreshing)
			{
				if (removing)
					throw new MessageException(DataEditorSR.CannotDeleteConnection);
				else
					throw new MessageException(DataEditorSR.CannotChangeConnectionWhileOperation);
			}

			OnToolWindowClosing();
		}

		public override bool OnToolWindowClosing()
		{
			CheckChanges();

			return base.OnToolWindowClosing();
		}

		public void CheckChanges()
		{
			foreach (var editor in Editors)
			{
				editor.CheckChanges();
			}
		}

		public IDocument Document
		{
			get
			{
				return _document;
			}
			set
			{
				// Any non-null document disables the view until Windows_WindowReady sees that
				// document's window; a null document enables it at once.
				_isViewEnabled = value == null;

				var executableDocument = value as IExecutableDocument;
				if (executableDocument != null)
				{
					executableDocument.StatementExecutingSync += document_StatementExecutingSync;
				}

				executableDocument = _document as IExecutableDocument;
				if (executableDocument != null)
				{
					executableDocument.StatementExecutingSync -= document_StatementExecutingSync;
				}

				_document = value;

				var sqlDocument = _document as ISqlDocument;
				// Without an SQL document that has a live code view, editors must synchronize
				// serialization. For SQL documents the flag is cleared once the document service
				// reports this document changed.
				if (sqlDocument == null || _document.Views["Code"] == null || _document.Views["Code"].Control == null)
				{
					_serializationSynchronizationRequired = true;
					if (sqlDocument != null)
						ServiceManager.Documents.DocumentChanged += documentService_DocumentChanged;
				}

				// Editors receive the document as IDbConnectionSource, which is null when the
				// document does not implement it.
				Editors.ForEach(e => e.SetDocument(value as IDbConnectionSource));
			}
		}

		public bool HasDataToSerialize
		{
			get { return false; }
		}

		public bool Modified
		{
			get { return IsModified; }
			// The assigned value is ignored; assigning only raises Changed.
			set { OnModified(); }
		}

		public event EventHandler Changed
		{
			add { _changed += value; }
			remove { _changed -= value; }
		}

		public void LoadFromXml(XmlReader reader) { }

		public void SaveToXml(XmlWriter writer, bool embeddedData = false) { }

		private void OnModified()
		{
			_changed?.Invoke(this, EventArgs.Empty);
		}

		private void SelectNextControl()
		{
			// Moves focus into the first tab-stop control of the selected page; this is called
			// when the tab control itself gains focus.
			if (_tabControl.SelectedTabPage != null)
				_tabControl.SelectedTabPage.SelectNextControl(_tabControl.SelectedTabPage, true, false, true, true);
		}

		#endregion Methods

		private void document_StatementExecutingSync(object sender, StatementExecutingEventArgs e)
		{
			// The sender is expected to be the executing IAsyncSqlOperation. The handler skips
			// text mode, debugged documents, empty statements and statements with more than one
			// result.
			var operation = (IAsyncSqlOperation)sender;
			if (IsTextMode)
				return;

			if (Document != null && ServiceManager.IsServiceLoaded<IDebuggerService>()
				&& ServiceManager.Debugger.IsDocumentDebugging(Document.Moniker))
			{
				return;
			}

			if (string.IsNullOrEmpty(e.Text))
			{
				return;
			}

			if (e.ResultsCount > 1)
			{
				return;
			}

			if (e.ResultsetIndex < _tabControl.TabPages.Count)
			{
				var editor = Editor(e.ResultsetIndex);
				if (editor.IsServerSideActive)
				{
					string originalQuery = editor.GetOriginalQuery();
					if (string.IsNullOrEmpty(originalQuery))
					{
						return;
					}
					originalQuery = originalQuery.Trim();
					string statementQuery = e.Text.Trim();

					// Uses the database recorded on the editor's table, falling back to the
					// operation's database, so an editor without a table always matches on
					// database.
					string dataEditorDatabase = (editor.DataTable != null ? editor.DataTable.GetInfo().Database : null) ?? operation.Database;

					// Ordinal comparison after trimming means any difference in case or inner
					// whitespace is treated as a different query.
					if (originalQuery.Length > 0 && statementQuery.Length > 0
						&& string.Compare(originalQuery, statementQuery, StringComparison.Ordinal) == 0
						&& dataEditorDatabase == operation.Database)
					{
						// Clears the statement text in the event args and reruns the query through
						// the editor, using the operation's parameters.
						e.Text = null;

						// Output is suppressed only for this refresh and reset to the default
						// value after RefreshData returns.
						editor.SqlExecutor.SetProperty("OutputLevel", OutputLevel.None);
						// Invoke runs PrepareForRefresh on the thread that owns the editor's
						// handle, because this handler may be raised from another thread.
						editor.Invoke((MethodInvoker) delegate()
						{
							editor.PrepareForRefresh();
						});
						editor.SqlExecutor.ParameterCheck = true;
						editor.SqlExecutor.Parameters.Clear();
						// Each parameter is cloned, so the editor's executor does not share
						// parameter objects with the operation.
						foreach (ICloneable parameter in operation.Parameters)
							editor.SqlExecutor.Parameters.Add((IDataParameter)parameter.Clone());

						editor.RefreshData();
						editor.SqlExecutor.SetProperty("OutputLevel", default(OutputLevel));
					}
				}
			}
		}

		private DataTableEditorControl Editor(int index)
		{
			// Throws ArgumentException for an index outside the current page range.
			if (index < 0 || index >= _tabControl.TabPages.Count)
				throw new ArgumentException();
			var el = _tabControl.TabPages[index];
			return (DataTableEditorControl)el.Controls["TableEditorControl"];
		}

		private DataTableEditorControl CreateTableEditor(bool focus = true)
		{
            IOptionGroup groupOptions;
            // With CanSaveOptions false, editors get a cloned option group, so their settings do
            // not change the shared group.
            if (CanSaveOptions)
            {
                groupOptions = ServiceManager.Options.GetOptionGroup(OptionGroupName);
            }
            else
            {
                groupOptions = (IOptionGroup)((ICloneable)ServiceManager.Options.GetOptionGroup(OptionGroupName)).Clone();
                groupOptions.SetValue("CardViewMode", false);
            }

			var editorControl = (DataTableEditorControl)ServiceManager.GetService<IDataViewService>().CreateDataTableEditor(false, groupOptions, CanSaveOptions);
			editorControl.Name = "TableEditorControl";
			editorControl.Dock = DockStyle.Fill;
			editorControl.CanManagePaginalOptions = CanManagePaginalOptions;
			editorControl.ReadOnly = _readOnly;
			editorControl.SetDocument(Document as IDbConnectionSource);

			var page = new XtraTabPage();
			// Adding the page raises CollectionChanged, which updates whether the tab headers are
			// shown.
			_tabControl.TabPages.Add(page);
			page.ImageIndex = ServiceManager.Images.GetImageIndex(DataImageIndex);
			page.Controls.Add(editorControl);

			if (focus)
				ActiveControl = editorControl;
			// The connection is assigned after the editor is placed on its page.
			editorControl.ConnectionSupport = ConnectionSupport;

			return editorControl;
		}

		private void RemoveTabPageAt(int index)
		{
			var page = _tabControl.TabPages[index];
			_tabControl.TabPages.RemoveAt(index);
			// The page is disposed after it is taken out of the collection.
			page.Dispose();
		}

		private void documentService_DocumentChanged(IDocument document)
		{
			// One-shot: after the matching document reports a change, serialization sync is no
			// longer required and the handler detaches.
			if (document == Document)
			{
				_serializationSynchronizationRequired = false;
				ServiceManager.Documents.DocumentChanged -= documentService_DocumentChanged;
			}
		}

		/// <summary>
		/// Example: with "Orders" already used, a base table Orders gets "Orders(1)", then
		/// "Orders(2)". With no base table and two names used, the result is SR.Query followed by
		/// 3. A null table returns an empty string and is not recorded.
		/// </summary>
		private static string GetTableName(DataTable table, IList<string> forbiddenNames)
		{
			if (table == null)
				return string.Empty;

			string[] infos = GetBaseTableInfo(table);
			string baseTableName = infos[0];

			string name;
			if (!string.IsNullOrEmpty(baseTableName))
			{
				name = baseTableName;
				int i = 0;
				while (forbiddenNames.Contains(name))
				{
					i++;
					name = string.Format("{0}({1})", baseTableName, i);
				}
			}
			else
			{
				name = string.Format("{0}{1}", SR.Query, forbiddenNames.Count + 1);
			}


			forbiddenNames.Add(name);

			return name;
		}

		/// <summary>
		/// Walks the schema rows, one per column. A name is returned only when every column with a
		/// nonempty base table comes from one table and catalog; columns from Orders, Orders and
		/// Customers give null. Computed columns with an empty base table are ignored.
		/// </summary>
		internal static string[] GetBaseTableInfo(DataTable table)
		{
			string baseTableName = null;
			string baseTableSchema = null;
			string baseTableDatabase = null;

			bool hasBaseDatabase = true;
			foreach (DataRow row in table.Rows)
			{
				string curDatabase = null;
				if (hasBaseDatabase)
				{
					// A schema without a BaseCatalogName column throws on this lookup; catalog
					// reading then stops for the rest of the loop, and the result has two elements
					// instead of three.
					try
					{
						curDatabase = row["BaseCatalogName"] as string;
					}
					catch (Exception)
					{
						hasBaseDatabase = false;
					}
				}

				string curTable = row[SchemaTableColumn.BaseTableName] as string;
				if (baseTableName != curTable || curDatabase != baseTableDatabase)
				{
					if (!string.IsNullOrEmpty(curTable))
					{
						// A second distinct source table or catalog resets every value to null and
						// ends the scan.
						if (!string.IsNullOrEmpty(baseTableName))
						{
							baseTableDatabase = null;
							baseTableName = null;
							baseTableSchema = null;
							break;
						}

						baseTableDatabase = curDatabase;
						baseTableName = curTable;
						baseTableSchema = row[SchemaTableColumn.BaseSchemaName] as string;
					}
				}
			}

			return hasBaseDatabase ? new[] { baseTableName, baseTableSchema, baseTableDatabase } : new[] { baseTableName, baseTableSchema };
		}

		private void SetTable(DataTableEditorControl editor, DataTable table)
		{
			// A running refresh is stopped and its executor dropped, so the document naming below
			// applies only to an idle editor that still has an executor.
			if (editor.IsRefreshing)
			{
				editor.StopRefreshData();
				editor.SqlExecutor = null;
			}

			if (Document != null && editor.SqlExecutor != null)
			{
				editor.SqlExecutor.Name = Document.Name;
				editor.SqlExecutor.Moniker = Document.Moniker;
			}

			// The source is set before the editor is asked to show the table.
			editor.SetSource(table);
			editor.ViewData(table);
		}

		private void Windows_WindowReady(IWindow window)
		{
			// One-shot: after the document's own window is ready, the handler detaches, enables
			// the view and replays any stored tables.
			if (Document != null && _document.Window == window)
			{
				ServiceManager.Windows.WindowReady -= Windows_WindowReady;
				_isViewEnabled = true;

				if (_delayedDataTables != null)
				{
					ViewData(_delayedDataTables);
				}
			}
		}


		#region Event Handlers

		private void _connectionService_ConnectionRemoving(object sender, ConnectionsCancelEventArgs e)
		{
			// OnClosing(true) throws MessageException while a refresh is running, which propagates
			// out of this handler to the connection service that raised the event.
			if (!e.Cancel && ConnectionSupport != null && e.Connections.Contains(ConnectionSupport.DataConnection))
				OnClosing(true);
		}

		private void tabPages_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			_tabControl.ShowTabHeader = _tabControl.TabPages.Count > 1 ? DevExpress.Utils.DefaultBoolean.True : DevExpress.Utils.DefaultBoolean.False;
		}

		private void _resultGroup_GotFocus(object sender, EventArgs e)
		{
			SelectNextControl();
		}

		#endregion

		#region IClipboardUser Members

		bool IClipboardUser.CanCopy
		{
			get { return CurrentClipboardUser.CanCopy; }
		}

		bool IClipboardUser.CanCut
		{
			get { return CurrentClipboardUser.CanCut; }
		}

		bool IClipboardUser.CanPaste
		{
			get { return CurrentClipboardUser.CanPaste; }
		}

		void IClipboardUser.Copy()
		{
			CurrentClipboardUser.Copy();
		}

		void IClipboardUser.Cut()
		{
			CurrentClipboardUser.Cut();
		}

		void IClipboardUser.Paste()
		{
			CurrentClipboardUser.Paste();
		}

		#endregion
		
		#region ITextSearchProvider Members

		public int ItemCount
		{
			get { return _tabControl.TabPages.Count; }
		}

		public ITextSearchProvider NextTarget
		{
			get
			{
				// Cycles through the tabs with wraparound. With 3 tabs and a start at 1, it
				// returns editors 2 and then 0, and then null because the next index would be 1.
				int newIndex = _currentSearchTargetIndex < _tabControl.TabPages.Count - 1 ? _currentSearchTargetIndex + 1 : 0;
				if (newIndex == _startSearchTargetIndex)
					return null;

				_currentSearchTargetIndex = newIndex;
				_tabControl.SelectedTabPageIndex = _currentSearchTargetIndex;
				return Editor(_currentSearchTargetIndex);
			}
		}

		public ITextSearchProvider SearchTarget
		{
			get
			{
				// Resets both the start and the current index to the selected tab, so each new
				// search begins a new cycle.
				_startSearchTargetIndex = _currentSearchTargetIndex = _tabControl.SelectedTabPageIndex;
				if (_tabControl.TabPages.Count > 0)
					return Editor(_tabControl.SelectedTabPageIndex).SearchTarget;
				else return null;
			}
		}

		#endregion
		#region IDataConsumer Members

		public bool IsTextMode
		{
			get { return _isTextMode; }
			set
			{
				if (_isTextMode != value)
				{
					// Dropping _dataTables makes the next ViewData reload even the same list.
					_dataTables = null;

					_isTextMode = value;
					// The text control takes the new mode and the tab control takes its opposite.
					_tabControl.Visible = !(_textDataControl.Visible = _isTextMode);
				}
			}
		}

		public void BeginConsume()
		{
			// Marshals to the UI thread, then clears every editor and the text control before
			// switching to text mode.
			if (!IsDisposed && InvokeRequired)
			{
				Invoke(new MethodInvoker(BeginConsume));
				return;
			}
			Clear();
			IsTextMode = true;
		}

		public void EndConsume()
		{
			if (!IsDisposed && InvokeRequired)
			{
				Invoke(new MethodInvoker(EndConsume));
				return;
			}

			_textDataControl.Flush();
		}

		/// <summary>
		/// Reads each result set into the text control and returns the value given by the last
		/// ReadResultSet call. It stops on cancellation or when no result set is left, and the
		/// reader is closed in every case.
		/// </summary>
		public int AcceptReader(IAsyncSqlOperation operation, IDataReader reader)
		{
			try
			{
				int totalRecordsAffected = 0;
				do
				{
					try
					{
						totalRecordsAffected = _textDataControl.ReadResultSet((DbDataReader)reader, operation);
					}
					catch (OperationCanceledException)
					{
						// An OperationCanceledException cancels the whole operation and ends the
						// loop.
						operation.Cancel();
						break;
					}
				} while (reader.NextResult() && !operation.CancelRequested);

				return totalRecordsAffected;
			}
			finally
			{
				reader.Close();
			}
		}

		#endregion

		#region ICancellable

		public bool IsBusy
		{
			get
			{
				// Unlike IsRefreshing, this does not short-circuit in text mode.
				return Editors.Any(editor => editor.IsRefreshing);
			}
		}

		public void Cancel()
		{
			// Stops any refresh running in every grid editor.
			Editors.ForEach(editor => editor.StopRefreshData());
		}

		#endregion
	}
}
