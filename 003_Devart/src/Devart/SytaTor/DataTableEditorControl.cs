/*
 * Hosts a DataTable in a DevExpress grid inside a tool window, showing it either as a list view
 * (LVDataGridView) or as a card view (CVDataGridView), with paging, filtering and optional
 * extended editing features. The constructor builds the designer components, reads persisted
 * settings through the property setters and attaches the same handler delegates to both views.
 * Page length, paging mode, card mode and the connection are held in fields read under lock(this);
 * their setters run side effects only when the value actually changes. Changing the connection
 * clears the grid and resolves a provider-specific table adapter. ApplyPagingInfo copies paging
 * state from a loaded table, and Dispose unhooks services before releasing the table.
 */
using Devart.SytaTor.Data.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using Devart.SytaTor.Data;
using Devart.SytaTor.DataEditor;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

namespace Devart.SytaTor
{
	public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
	{
		#region Constants
		/// <summary>
		/// Fallback for PageLength when no "PageLength" setting has been stored.
		/// </summary>
		private const int DefaultPageSize = 1000;
		#endregion

		#region Fields

		private System.ComponentModel.IContainer components;

		private BarButtonItem showFunctionsListBarButtonItem1;

		private BarButtonItem miAllowMultiLine;

		private BarCheckItem miIncrementalSearch;

		private BarCheckItem miShowFilterRow;

		private BarButtonItem exportToolBarButtonItem;

		private BarCheckItem miFilterEditor;

		private BarButtonItem miAllowMultiSelect;

		private BarButtonItem miCopySelectedRecords;

		private BarEditItem miExecuteQueryPageLength;

		private RepositoryItemComboBox lblPageLength;

		private BarButtonItem miExportTo;

		private BarButtonItem miShowPdf;

		private BarButtonItem gridViewModeBarButtonItem;

		private BarButtonItem miCardViewMode;

		private BarDockControl barDockControl3;

		private BarDockControl barDockControl4;

		private BarDockControl barDockControl1;

		private LabelControl infoLabel;

		private GridColumn editorColumn;

		private ToolTipController notificatorTooltipController;

		private DataGridControl gridControl;

		private ToolTipController toolTipController1;

		private UserControl editorHost;

		private DataGridView LVDataGridView;

		private DataCardView CVDataGridView;

		private WaitControl fetchingProgressIndicator;

		private System.Windows.Forms.Timer LostFocusTimer;

		private int pageLength;

		/// <summary>
		/// When true, IsAllDataFetched judges completeness from the page offset and row count
		/// instead of the table's fetch-finished flag.
		/// </summary>
		private bool paginalMode;

		private bool readOnly;

		private bool editingLocked;

		private bool pendingLayoutUpdate;

		private DataEditorState editorState;

		/// <summary>
		/// Deactivated while the CardViewMode setter swaps views and reactivated in a finally
		/// block; IsServerMode reads its Active flag.
		/// </summary>
		private DataTableGridWrapper gridWrapper;

		private bool refreshRequested;

		private DataTable sourceTable;

		private Point tipLocation;

		private bool columnsInitialized;

		private bool filterChanged;

		private bool sortChanged;

		private bool isRefreshingData;

		private string statusText;

		private object _LobDataProviderContext;

		private bool isLobEditing;

		private bool hasPendingChanges;

		private bool showNumbersInIndicator;

		private bool cardViewMode;

		private List<ColumnInfo> columnInfos;

		private ColumnInfo[] savedColumnInfos;

		private bool cardViewModeWasSetManually;

		private int savedFocusedRowHandle;

		private bool layoutChanged;

		public event EventHandler FetchFinished;

		/// <summary>
		/// Kept in fields so that one delegate instance serves both the list and card views, which
		/// the constructor subscribes to the same focus handlers.
		/// </summary>
		private FocusedColumnChangedEventHandler focusedColumnChangedHandler;

		private FocusedRowChangedEventHandler focusedRowChangedHandler;

		private CustomColumnDisplayTextEventHandler customColumnDisplayTextHandler;

		private EventHandler columnFilterChangedHandler;

		private DbRowUpdatingEventHandler rowUpdatingHandler;

		private EventHandler dataSourceChangedHandler;

		private EventHandler dataLoadedHandler;

		private CardCaptionCustomDrawEventHandler cardCaptionCustomDrawHandler;

		private bool disposed;

		/// <summary>
		/// Top-level form whose Deactivate event is subscribed; remembered so the handler can be
		/// removed on re-creation or in Dispose.
		/// </summary>
		private Form deactivateForm;

		private System.Drawing.Image _standardImage;

		private System.Drawing.Image _hotImage;

		private bool autoHintsShown;

		private bool hintPending;

		private bool warningShown;

		private bool filterCommandsEnabled;

		private bool externalRefresh;

		private IOptionGroup optionGroup;

		private bool canSaveOptions;

		private bool initializing;

		private BarEditItem filterConditionsBarEditItem;

		private RepositoryItemComboBox filterConditionsComboBox;

		private Color highlightColor;

		private IDictionary<string, ICollection<int>> columnIndexesByName;

		private IList<AltFilterCondition> altFilterConditions;

		private bool rowsDeleted;

		private DataEditorTableAdapter tableAdapter;

		private bool queryModified;

		private string lastQueryText;

		private bool isExecuting;

		private bool isFetching;

		private bool fetchCancelled;

		private bool hasExecutionErrors;

		private IDataConnectionSupport connectionSupport;

		private IProviderTypesMap providerTypesMap;

		private DataTable dataTable;

		private ISqlExecutor sqlExecutor;

		private List<IError> errors;

		private IDbConnectionSource connectionSource;

		private EventHandler paginalModeChanged;

		private string lastFilterText;

		private int lastRowHandle = -1;

		private int lastColumnIndex = -1;

		private bool autoBestFit = true;

		/// <summary>
		/// Stays true until the constructor has wired the navigator and LastRowRequested handlers.
		/// </summary>
		private bool constructing = true;

		private int lastTopRowIndex = int.MinValue;

		private string filterText = string.Empty;

		private bool showHints = true;

		private bool allowFilterUpdate = true;

		private List<string> hiddenColumnNames = new List<string>(1);

		private bool updateColumnsOnFetch = true;

		private List<RepositoryItem> repositoryItems = new List<RepositoryItem>(5);

		private Dictionary<PatternKind, IList<GridColumn>> patternColumns = new Dictionary<PatternKind, IList<GridColumn>>();

		#endregion

		#region ctor

		/// <summary>
		/// externalRefresh becomes the Embedded value; options and canSaveOptions are only stored
		/// here.
		/// </summary>
		public DataTableEditorControl(bool externalRefresh, IOptionGroup options, bool canSaveOptions)
		{
			this.externalRefresh = externalRefresh;
			optionGroup = options;
			this.canSaveOptions = canSaveOptions;
			// The constructor never resets this, so it stays true until a caller changes
			// Initializing.
			Initializing = true;

			// Must run first, because everything below touches the bar items, views and controls
			// it creates.
			InitializeComponent();
			RegisterHandlers();

			InitSaveDialog();
			if (WinUtils.SystemHasLargeFonts)
			{
				// Widens the page-length editor by 10 percent, e.g. 100 pixels becomes 110.
				miExecuteQueryPageLength.Width = Convert.ToInt32(miExecuteQueryPageLength.Width * 1.1);
			}

			barManager.Form = this;
			ServiceManager.Options.OptionsChanged += OptionsChanged;

			// Adding the timer to components lets components.Dispose in Dispose dispose it too.
			components.Add(LostFocusTimer);

			_standardImage = ServiceManager.Images.GetImage(21);
			_hotImage = ServiceManager.Images.GetImage(22);

			((DataGridNavigator) gridControl.EmbeddedNavigator).ShowWarningImageHint += ShowWarningImageHint;

			// Without the "DataExport" feature the export button is never added to the bar manager
			// or the toolbar.
			if (ServiceManager.Features.IsAvailable("DataExport"))
			{
				//Add export barbutton
				barManager.Items.Add(exportToolBarButtonItem);
				toolBar.LinksPersistInfo.Add(new LinkPersistInfo(exportToolBarButtonItem));
			}

			if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
			{
				InitExtendedFeatures();
			}

			// These go through the property setters, so side effects run only when the stored
			// value differs from the field default: paginalMode starts false, so reading true
			// calls SetEditMode and raises paginalModeChanged, while reading false does nothing;
			// pageLength starts at 0, so any non-zero value reaches TrySetPageLength.
			PaginalMode = ReadSetting<bool>("PaginalMode", true);
			AutoSearchMode = ReadSetting<bool>("AutoSearchMode", false);
			PageLength = ReadSetting<int>("PageLength", DefaultPageSize);

			// Assigned to the field, not CardViewMode, so no CheckChanges or view swap happens
			// during construction; only the two toolbar buttons are synced.
			cardViewMode = ReadSetting<bool>("CardViewMode", false);
			gridViewModeBarButtonItem.Down = !cardViewMode;
			miCardViewMode.Down = cardViewMode;

			UpdateFiltersVisibility(false);

			#region bind event handlers
			focusedColumnChangedHandler = OnFocusedColumnChanged;
			focusedRowChangedHandler = OnFocusedRowChanged;
			customColumnDisplayTextHandler = dataGridView_CustomColumnDisplayText;
			columnFilterChangedHandler = dataGridView_ColumnFilterChanged;
			rowUpdatingHandler = DataTableRowUpdating;
			dataSourceChangedHandler = OnDataSourceChanged;
			dataLoadedHandler = OnDataLoaded;
			#endregion

			// Both views share the control's bar manager.
			LVDataGridView.Helper.BarManager = barManager;
			CVDataGridView.Helper.BarManager = barManager;
			UpdateControls();

			LVDataGridView.CustomColumnDisplayText += customColumnDisplayTextHandler;
			LVDataGridView.CustomDrawColumnHeader += tablesDataGridView_CustomDrawColumnHeader;
			LVDataGridView.ShowFilterPopupListBox += dataGridView_ShowFilterPopupListBox;
			LVDataGridView.FocusedColumnChanged += focusedColumnChangedHandler;
			LVDataGridView.FocusedRowChanged += focusedRowChangedHandler;
			LVDataGridView.EnableBestFitColumns = true;
			// Both views start non-editable; the card view gets the same setting below.
			LVDataGridView.OptionsBehavior.Editable = false;
			LVDataGridView.OptionsDetail.AllowExpandEmptyDetails = true;
			LVDataGridView.ColumnPopulated += dataGridView_ColumnPopulated;
			LVDataGridView.PopupMenuShowing += OnPopupMenuShowing;
			((INotifyPropertyChanged) LVDataGridView.OptionsView).PropertyChanged += OnGridViewPropertyChanged;
			LVDataGridView.MasterRowGetLevelDefaultView += dataGridView_MasterRowGetLevelDefaultView;
			LVDataGridView.MasterRowExpanded += new CustomMasterRowEventHandler(dataGridView_CustomMasterRowBound);

			CVDataGridView.FocusedColumnChanged += focusedColumnChangedHandler;
			CVDataGridView.FocusedRowChanged += focusedRowChangedHandler;
			CVDataGridView.OptionsBehavior.Editable = false;
			GridView_FilterBoxean();

			((DataGridNavigator) gridControl.EmbeddedNavigator).ButtonClick += NavigatorButtonsClick;
			gridControl.LastRowRequested += GridControl_LastRowRequested;

			constructing = false;

			cardCaptionCustomDrawHandler = viewDataGridView_CustomDrawCardCaption;
			CVDataGridView.CustomDrawCardCaption += cardCaptionCustomDrawHandler;

			showNumbersInIndicator = ReadSetting<bool>("ShowNumbersInIndicator", false);

			((DataGridNavigator) GridControl.EmbeddedNavigator).WarningImageControl.MouseLeave += OnHideHint;

			// Clicking a hyperlink in the notification tooltip turns off the "AutoShowHints"
			// option of the DataEditor group.
			notificatorTooltipController.HyperlinkClick += (s, e) =>
			{
				ServiceManager.Options.SetValue("DataEditor", "AutoShowHints", false);
			};

			HandleCreated += DataTableEditorControl_HandleCreated;
			ActiveControl = gridControl;
			UpdateHintsState();
			gridControl.GotFocus += GridControl_GotFocus;
		}

		/// <summary>
		/// Walks up the Parent chain to the topmost control and, if it is a Form, moves the
		/// Deactivate subscription from any previously tracked form to it, so re-creation neither
		/// subscribes twice nor leaves a handler on an old form.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
			Control c = this;
			while (c.Parent != null)
				c = c.Parent;
			Form form = c as Form;
			if (form != null)
			{
				if (deactivateForm != null)
					deactivateForm.Deactivate -= ParentForm_Deactivate;
				form.Deactivate += ParentForm_Deactivate;
				deactivateForm = form;
			}
		}

		protected virtual void dataGridView_ColumnPopulated(GridColumn gridColumn, DataColumnInfo columnInfo, int columnIndex)
		{
			// A null column is ignored; columns whose type the view helper rejects cannot be
			// filtered.
			if (gridColumn != null && !GetGridViewHelper().CheckIfColumnCanBeFiltered(gridColumn.ColumnType))
			{
				gridColumn.OptionsFilter.AllowFilter = false;
			}
		}

		#endregion

		#region Disposing
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				DetachDataTableEvents();

				if (deactivateForm != null)
				{
					deactivateForm.Deactivate -= ParentForm_Deactivate;
					deactivateForm = null;
				}

				ServiceManager.GetService<IDataViewService>()
					.CloseLobProvider(this);

				IOptionService os = ServiceManager.TryGetService<IOptionService>();
				if (os != null)
				{
					os.OptionsChanged -= OptionsChanged;
				}

				// Pending changes are cancelled only if nothing is still refreshing after the stop
				// request.
				StopRefreshData();
				if (!IsRefreshing)
				{
					CancelChanges();
				}

				IErrorListService els = ServiceManager.TryGetService<IErrorListService>();
				if (els != null)
				{
					els.RemoveErrors(this);
				}
				// The grid is unbound before the table is released.
				gridControl.DataSource = null;

				if (dataTable != null)
				{
					ReleaseDataTable(dataTable);
					dataTable = null;
				}

				if (lblPageLength != null)
				{
					lblPageLength.Dispose();
					lblPageLength = null;
				}
				if (components != null)
				{
					components.Dispose();
					components = null;
				}
				if (LostFocusTimer != null)
				{
					LostFocusTimer.Tick -= refreshTimer_Tick;
					LostFocusTimer = null;
				}
				ClearCaches();

				#region Soft cleaning

				gridWrapper = null;

				// Assigning through the property runs its setter: Clear(false), filter conditions
				// cleared, the Closing handler removed, and the types map and table adapter
				// dropped.
				ConnectionSupport = null;

				#endregion

				disposed = true;
			}

			base.Dispose(disposing);

			if (disposing)
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
			}
		}
		#endregion

		#region Interface properties

		//it is only safely thread method
		internal int PageLength
		{
			get
			{
				lock (this)
				{
					return pageLength;
				}
			}
			set
			{
				lock (this)
				{
					// Only a differing value reaches TrySetPageLength; setting 1000 when the
					// length is already 1000 does nothing.
					if (pageLength != value)
					{
						TrySetPageLength(value, true);
					}
				}
			}
		}

		internal bool PaginalMode
		{
			get
			{
				lock (this)
				{
					return paginalMode;
				}
			}
			set
			{
				lock (this)
				{
					if (paginalMode != value)
					{
						// The analytics call, SetEditMode and the paginalModeChanged handlers all
						// run while the lock is held.
						ServiceManager.Analytics?.Track($"{nameof(DataTableEditorControl)}.{nameof(PaginalMode)}", new { State = value });
						SetEditMode(value, false, true);
						EventHandler handler = paginalModeChanged;
						if (handler != null)
						{
							handler(this, EventArgs.Empty);
						}
					}
				}
			}
		}

		internal IDataConnectionSupport ConnectionSupport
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
				// The getter locks but this setter does not. Only a change of instance does any
				// work.
				if (connectionSupport != value)
				{
					if (connectionSupport != null)
					{
						Clear(false);

						if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
						{
							//Clears old filter conditions list
							filterConditionsBarEditItem.EditValue = string.Empty;
							filterConditionsComboBox.Items.Clear();
						}

						connectionSupport.Closing -= CloseConnectionEventHandler;

						// The SQL executor is dropped only when switching to a different provider;
						// clearing to null keeps it.
						if (value != null &&
							connectionSupport.Provider != value.Provider)
						{
							sqlExecutor = null;
						}
					}

					connectionSupport = value;
					providerTypesMap = null;
					tableAdapter = null;

					if (connectionSupport != null)
					{
						connectionSupport.Closing += CloseConnectionEventHandler;

						// Each new connection gets its own DataEditorTableAdapter resolved from
						// the container registered for its provider.
						tableAdapter = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<DataEditorTableAdapter>();
					}
				}
			}
		}

		internal bool Initializing
		{
			get { return initializing; }
			set { initializing = value; }
		}
		#endregion

		#region IDataTableEditor Members

		public DataTable DataTable
		{
			get { return dataTable; }
			// The table cannot be assigned through this property; any assignment throws.
			set { throw new InvalidOperationException(); }
		}

		public bool Embedded
		{
			get { return externalRefresh; }
			set
			{
				externalRefresh = value;
				UpdateControls();
			}
		}

		public bool IsServerMode
		{
			get
			{
				DataTableGridWrapper wrapper = gridControl.DataSource as DataTableGridWrapper;
				// False when the source is not a wrapper or while the wrapper is deactivated, as
				// during a view swap.
				return wrapper != null && wrapper.Active;
			}
		}

		public bool AutoSearchMode
		{
			get
			{
				// Stored only in the list view's incremental search option; the setter also syncs
				// the menu check and persists it.
				return LVDataGridView.OptionsBehavior.AllowIncrementalSearch;
			}
			set
			{
				LVDataGridView.OptionsBehavior.AllowIncrementalSearch = value;
				miIncrementalSearch.Checked = value;
				WriteSetting("AutoSearchMode", value);
			}
		}

		public bool CardViewMode
		{
			get
			{
				lock (this)
				{
					return cardViewMode;
				}
			}
			set
			{
				lock (this)
				{
					if (cardViewMode != value)
					{
						ColumnView oldView = (ColumnView) GridControl.MainView;

						// A failing CheckChanges leaves the mode unchanged: the buttons are reset
						// to the current mode, cancellation is rethrown as is, and any other
						// exception is wrapped in MessageException.
						try
						{
							// terminates cell editing
							CheckChanges();
						}
						catch (Exception exception)
						{
							gridViewModeBarButtonItem.Down = !cardViewMode;
							miCardViewMode.Down = cardViewMode;

							if (!(exception is OperationCanceledException))
							{
								throw new MessageException(exception.Message, exception);
							}
							throw;
						}

						cardViewMode = value;
						cardViewModeWasSetManually = false;
						WriteSetting("CardViewMode", cardViewMode);

						miCardViewMode.Down = cardViewMode;

						ColumnView newView = cardViewMode ? CVDataGridView : LVDataGridView;

						// With a table loaded, the new view is cleared, made the MainView and
						// given the old view's layout while the wrapper is inactive; pattern
						// editors are then reapplied to editable columns, read-only unless all
						// data has been fetched.
						if (DataTable != null)
						{
							if (gridWrapper != null)
							{
								gridWrapper.Active = false;
							}
							try
							{
								newView.Columns.Clear();
								GridControl.MainView = newView;
								ClearPatterOptions();

								CloneViewColumns(oldView, newView);
							}
							finally
							{
								if (gridWrapper != null)
								{
									gridWrapper.Active = true;
								}
							}

							IList<int> editableColumnsHandles = GetEditableColumns();
							if (editableColumnsHandles.Count > 0)
							{
								bool readOnly = !IsAllDataFetched;
								if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
								{
									PopulatePatterOptions(editableColumnsHandles, readOnly, false);
								}
							}
						}
						else
						{
							UpdateFiltersVisibility(true);
						}

						TryHideFilterPopup();

						if (ServiceManager.Features.IsAvailable("ExtendedDataEditor"))
						{
							AltFilterUpdateInternal();
						}

						EnableDisableExecuteButton();
					}
				}
			}
		}

		/// <summary>
		/// Copies layout between views inside one BeginUpdate/EndUpdate pair. Columns are matched
		/// on both Name and FieldName; unmatched source columns are skipped.
		/// </summary>
		private void CloneViewColumns(ColumnView source, ColumnView destination)
		{
			destination.BeginUpdate();

			try
			{
				foreach (GridColumn gridColumn in source.Columns)
				{
					GridColumn dstColumn =
						destination.Columns.FirstOrDefault(column => column.Name == gridColumn.Name && column.FieldName == gridColumn.FieldName);
					if (dstColumn != null)
					{
						dstColumn.VisibleIndex = gridColumn.VisibleIndex;

						PatternEditColumn gridColumn2 = gridColumn.ColumnEdit as PatternEditColumn;
						if (gridColumn2 != null)
						{
							dstColumn.ColumnEdit = gridColumn2;
						}

						// Sort order is copied only for columns that are sorted but not grouped.
						if (gridColumn.GroupIndex < 0 && gridColumn.SortIndex >= 0)
						{
							dstColumn.SortIndex = gridColumn.SortIndex;
							dstColumn.SortOrder = gridColumn.SortOrder;
						}
					}
				}

				// Filter criteria and their enabled state are copied after all columns have been
				// processed.
				destination.ActiveFilterCriteria = source.ActiveFilterCriteria;
				destination.ActiveFilterEnabled = source.ActiveFilterEnabled;
			}
			finally
			{
				destination.EndUpdate();
			}
		}

		public GridControl GridControl
		{
			get { return gridControl; }
		}

		public ColumnView ActiveView
		{
			get { return GridControl.MainView as ColumnView; }
		}

		public bool ReadOnly
		{
			get { return readOnly; }
			set
			{
				readOnly = value;
				UpdateReadOnlyState();
			}
		}

		public bool IsRefreshing
		{
			get
			{
				lock (this)
				{
					// A null executor counts as idle; any running refresh, execution or fetch
					// makes this true.
					return isRefreshingData || isExecuting || isFetching ||
						(sqlExecutor != null && !SqlExecutor.IsDone);
				}
			}
		}
		#endregion

		#region Grid actions

		#region selectionActions

		internal bool HasSortedColumns
		{
			get
			{
				ColumnView gview = GridControl.MainView as ColumnView;
				return gview != null && gview.SortedColumns != null && gview.SortedColumns.Count > 0;
			}
		}

		internal bool IsExternalProgressShown
		{
			get
			{
				// A non-null Tag marks an activation made through this property, as distinct from
				// other uses of the indicator.
				return fetchingProgressIndicator.Active && fetchingProgressIndicator.Tag != null;
			}
			set
			{
				if (value)
				{
					fetchingProgressIndicator.Active = true;
					fetchingProgressIndicator.Tag = "External";
					OnExternalFetchStarted();
					return;
				}

				// we need this to check that we've already activated
				// the progress indicator. otherwise it will end up being
				// active forever
				if (fetchingProgressIndicator.Active && fetchingProgressIndicator.Tag != null)
				{
					fetchingProgressIndicator.Active = false;
					OnExternalFetchFinished();
				}
				// The tag is cleared even when the indicator was not active.
				fetchingProgressIndicator.Tag = null;
			}
		}
		#endregion selectionActions

		private bool IsEditingLocked
		{
			get
			{
				// With the "ExtendedDataEditor" feature, IsTableNotEditable is not consulted; only
				// ReadOnly and editingLocked lock editing.
				return ReadOnly ||
					editingLocked ||
					(!ServiceManager.Features.IsAvailable("ExtendedDataEditor") && IsTableNotEditable());
			}
		}

		#endregion

		#region ICommandTarget Members

		public override string ShortcutContext
		{
			get { return "DataEditor"; }
		}

		#endregion

		#region Filter control methods

		private bool HasActiveFilter
		{
			get
			{
				ColumnView view = GridControl.FocusedView as ColumnView;
				// Reads the focused view, so a detail view's filter counts when it has focus.
				return view != null && view.ActiveFilter != null &&
					view.ActiveFilter.Criteria != null && view.ActiveFilterEnabled;
			}
		}

		private bool CanClearFilter
		{
			get { return filterCommandsEnabled && HasActiveFilter; }
		}

		private bool HasSorting
		{
			get
			{
				ColumnView view = GridControl.FocusedView as ColumnView;
				return view != null && view.SortInfo.Count != 0;
			}
		}

		private bool CanClearSorting
		{
			get { return filterCommandsEnabled && HasSorting; }
		}

		private Image HotImage
		{
			get { return _hotImage; }
		}
		#endregion

		#region Check what exactly we have edited in DataGridView
		private bool IsAllDataFetched
		{
			get
			{
				// No table counts as fully fetched.
				if (dataTable == null)
					return true;

				if (PaginalMode)
				{
					// Only the first page with fewer rows than a page counts: with pageLength 1000
					// and offset 0, 850 rows gives true and 1000 rows gives false; any later page
					// gives false.
					return gridControl.CurrentPageOffset == 0 &&
						dataTable.Rows.Count < pageLength;
				}

				// Outside paging mode the table must implement IDbDataTable, or the cast throws.
				return ((IDbDataTable) dataTable).IsFetchFinished;
			}
		}

		private bool IsIndicatorNumbersVisible
		{
			get
			{
				// Card view hides numbers even when the ShowNumbersInIndicator setting is on.
				if (CardViewMode)
					return false;

				if (showNumbersInIndicator)
					return true;

				// A view without columns, or with the single placeholder column,
				// is shown in pseudo view mode.
				if (DataTable != null && DataTable.Columns.Count > 0)
				{
					if (LVDataGridView.Columns.Count == 0)
						return true;
					if (LVDataGridView.Columns.Count == 1 && LVDataGridView.Columns[0].Name == "{17ECA200-FCD7-4e61-8082-C85F16EDCB60}")
						return true;
				}
				return false;
			}
		}
		#endregion

		#region EventHandler

		public event EventHandler<EventArgs> Dismiss;

		#endregion

		#region IDataAwarable Members

		public event EventHandler<LobDataChangedEventArgs> LobDataChanged;

		#endregion

		#region IDataTableEditor Members

		public void BeginEdit()
		{
		}

		public void EndEdit()
		{
			// Posting the active editor commits its value to the focused view; BeginEdit has no
			// counterpart work.
			ColumnView view = GridControl.FocusedView as ColumnView;
			if (view != null)
				view.PostEditor();
		}

		public string GetOriginalQuery()
		{
			// Prefers the wrapper's query, then the edit table's select text, else null.
			if (gridWrapper != null)
			{
				return gridWrapper.OriginalQuery;
			}
			if (EditTable != null)
			{
				return EditTable.SelectCommand.CommandText;
			}
			return null;
		}

		#endregion

		/// <summary>
		/// Writes pageLength and paginalMode directly, skipping the property setters, so there is
		/// no lock, TrySetPageLength, SetEditMode, event or settings write; UpdateControls
		/// refreshes the UI afterwards.
		/// </summary>
		internal void ApplyPagingInfo(DataTable datatable)
		{
			if (datatable.GetInfo().PaginalModeUsed)
			{
				int tmpPageLength = datatable.GetInfo().PageLength;
				// Only a positive length replaces pageLength, and paging mode is on exactly when
				// it is positive: a stored length of 0 turns paging off but keeps the old
				// pageLength.
				if (tmpPageLength > 0)
				{
					pageLength = tmpPageLength;
				}
				paginalMode = tmpPageLength > 0;

				// The offset reaches the executor only when it is not negative and an executor
				// exists.
				if (datatable.GetInfo().PageOffset >= 0 && sqlExecutor != null)
				{
					sqlExecutor.PageOffset = datatable.GetInfo().PageOffset;
				}
			}
			else
			{
				paginalMode = false;
			}
			UpdateControls();
		}
	}
}
