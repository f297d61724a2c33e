/*
 * Fills a grid lookup editor's dropdown from the table that a lookup constraint references, by
 * running an asynchronous SQL query page by page. Initialize stores the connection and constraint
 * and binds a lazily built table wrapper as the data source. Query changes on the wrapper restart
 * the executor. Each ShowData result either replaces the wrapper's table or, while the shared
 * state says a lookup is running, prepends one row. When a run finishes, a query that changed
 * mid-run is started again; otherwise the wrapper is activated. A small accessor class turns
 * values that MiscUtils.IsNull recognises into plain null.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Serializing;
using DevExpress.XtraEditors.Drawing;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Data;
using System.Windows.Forms;
using System.Data.Common;
using System.Globalization;
using Devart.SytaTor.Data;
using Devart.SytaTor.Utils;
using DevExpress.XtraGrid;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using DevExpress.Data.Helpers;
using DevExpress.XtraGrid.Registrator;
using Devart.Shell;
using Devart.SytaTor;
using Devart.Shell.Common.Utils;
using DevExpress.Data.Extensions;

namespace Devart.SytaTor {
	internal class RepositoryItemDataGridLookup : RepositoryItemGridLookUpEdit {
		private DataTableGridWrapper tableWrapper;
		private IAsyncSqlOperation sqlExecutor;
		private LookupConstraintInfo constraint;
		private ISchemaObjectNameConverter nameConverter;
		private int columnInComplexKey;
		private IDataConnectionSupport connectionSupport;
		private object[] keyDataRow;
		/// <summary>
		/// Set when the wrapper's query changes while the executor is still busy; OnOperationDone
		/// clears it and reruns with the latest query instead of activating the wrapper.
		/// </summary>
		private bool queryChangedDuringExecution;
		private bool workingStandalone;
		/// <summary>
		/// Assign passes this object by reference, so copied items share one Lookingup flag;
		/// Initialize creates a new one.
		/// </summary>
		private SharedStateObject stateObject;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public RepositoryItemDataGridLookup() {
			this.PopupBorderStyle = PopupBorderStyles.Simple;
			TextEditStyle = TextEditStyles.Standard;
		}
		internal static EditorClassInfo ClassInfo { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return new EditorClassInfo("DataGridLookUp", typeof(DataGridLookup), typeof(RepositoryItemDataGridLookup), typeof(GridLookUpEditBaseViewInfo), new ButtonEditPainter(), false);
		} }
		public bool WorkingStandalone { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return this.workingStandalone;
		} }
		public override bool RequireDisplayTextSorting { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return false;
		} }
		public override HorzAlignment DefaultAlignment { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return Appearance.TextOptions.HAlignment;
		} }
		internal SharedStateObject StateObject { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return stateObject;
		} [MethodImpl(MethodImplOptions.NoInlining)] private set {
			stateObject = value;
		} }
		internal object[] KeyDataRow { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return keyDataRow;
		} [MethodImpl(MethodImplOptions.NoInlining)] set {
			keyDataRow = value;
		} }
		internal DataTableGridWrapper TableWrapper { [MethodImpl(MethodImplOptions.NoInlining)] get {
			// Needs ConnectionSupport, which Initialize sets. Reading SqlExecutor here also builds
			// the executor, so the command starts as OriginalQuery. The wrapper stays inactive
			// until a run completes.
			if(tableWrapper == null) {
				IDbDataTable table = ConnectionSupport.CreateDataTable();
				table.SelectCommand = ConnectionSupport.CreateCommand(SqlExecutor.Sql);
				tableWrapper = new DataTableGridWrapper(table);
				tableWrapper.Active = false;
				tableWrapper.ConnectionSupport = ConnectionSupport;
				tableWrapper.QueryChanged += OnTableWrapperQueryChanged;
			}
			return tableWrapper;
		} }
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override BaseGridController CreateDataControllerInstance() {
			return new CustomServerDataController();
		}
		protected override EditorClassInfo EditorClassInfo { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return ClassInfo;
		} }
		public int ColumnInComplexKey { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return columnInComplexKey;
		} [MethodImpl(MethodImplOptions.NoInlining)] set {
			columnInComplexKey = value;
			// Needs a non-null constraint and an index within ColumnInfo. The value and display
			// members both become the referenced column, so the shown text is the key value
			// itself.
			ValueMember = DisplayMember = constraint.ColumnInfo[columnInComplexKey].RefColumnName;
		} }
		public LookupConstraintInfo Constraint { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return constraint;
		} }
		internal DataRow CurrentRow { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return View.GetFocusedDataRow();
		} }
		internal ISchemaObjectNameConverter NameConverter { [MethodImpl(MethodImplOptions.NoInlining)] get {
			if(nameConverter == null) {
				nameConverter = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();
			}
			return nameConverter;
		} }
		internal String OriginalQuery { [MethodImpl(MethodImplOptions.NoInlining)] get {
			// The text comes from RefTableInfo's string form, so the query is only as valid as
			// that formatting.
			return string.Format(CultureInfo.InvariantCulture, "SELECT * FROM {0}", this.constraint.RefTableInfo);
		} }
		internal IAsyncSqlOperation SqlExecutor { [MethodImpl(MethodImplOptions.NoInlining)] get {
			// Resolved once from the provider's container, so the handlers are attached only once.
			// Each run fetches pages of 1000 rows starting at offset 0.
			if(sqlExecutor == null) {
				sqlExecutor = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<ISqlExecutor>();
				sqlExecutor.ConnectionSupport = ConnectionSupport;
				sqlExecutor.PageLength = 1000;
				sqlExecutor.PageOffset = 0;
				sqlExecutor.ShowData += OnExecutorShowData;
				sqlExecutor.Done += OnOperationDone;
				sqlExecutor.Sql = OriginalQuery;
			}
			return sqlExecutor;
		} }
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnOperationDone(object sender, AsyncOperationEventArgs e) {
			if(queryChangedDuringExecution) {
				queryChangedDuringExecution = false;
				SqlExecutor.Sql = tableWrapper.Query;
				SqlExecutor.SetProperty("ReadonlyResult", true);
				SqlExecutor.PageLength = 1000;
				SqlExecutor.Start(false);
			}
			else {
				// No query change is pending, so the rows that arrived are final and the grid may
				// show them.
				TableWrapper.Active = true;
			}
		}
		internal IDataConnectionSupport ConnectionSupport { [MethodImpl(MethodImplOptions.NoInlining)] get {
			return connectionSupport;
		} }
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Initialize(IDataConnectionSupport connectionSupport, LookupConstraintInfo constraintInfo) {
			this.connectionSupport = connectionSupport;
			this.constraint = constraintInfo;
			// Dropping the executor makes the next access resolve a new one for the new
			// connection. The table wrapper is not reset, so an existing wrapper keeps its old
			// table and command.
			sqlExecutor = null;
			DataSource = TableWrapper;
			View.Images = ServiceManager.Images.ImageList;
			View.DoubleClick += OnDoubleClick;
			StateObject = new SharedStateObject();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string GetDisplayText(DevExpress.Utils.FormatInfo format, object editValue) {
			// Null values use the base formatting. Other values go through a registered string
			// converter, then fall back to ToString.
			if(this.IsNullValue(editValue)) {
				return base.GetDisplayText(format, editValue);
			}
			TypeConverter converter = TypeConvertersTable.GetConverter(editValue.GetType(), typeof(string));
			if(converter != null) {
				return (string)converter.ConvertTo(editValue, typeof(string));
			}
			return editValue.ToString();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void Assign(RepositoryItem item) {
			// Throws InvalidCastException for any other item type. Constraint and state are copied
			// before base.Assign. The remaining fields are set directly afterwards, bypassing the
			// ColumnInComplexKey setter, so the members stay as base.Assign left them. The wrapper
			// and executor are shared, not duplicated, so their events still go to the source
			// item's handlers.
			RepositoryItemDataGridLookup data = (RepositoryItemDataGridLookup)item;
			data.TableWrapper.Active = false;
			this.constraint = data.Constraint;
			this.workingStandalone = data.workingStandalone;
			this.StateObject = data.StateObject;
			base.Assign(item);
			this.columnInComplexKey = data.ColumnInComplexKey;
			this.tableWrapper = data.tableWrapper;
			this.KeyDataRow = data.KeyDataRow;
			this.sqlExecutor = data.sqlExecutor;
			this.nameConverter = data.nameConverter;
			this.connectionSupport = data.connectionSupport;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetInitialRow(object[] keyDataRow) {
			KeyDataRow = keyDataRow;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ReorganizeForStandaloneWork(string fieldName) {
			// The setter runs first so the members point at the chosen column. The constraint is
			// then narrowed to that single column, so the index is reset to 0 without the setter.
			// A fieldName absent from the constraint gives -1, and the setter's lookup fails.
			ColumnInComplexKey = Constraint.ColumnInfo.FindIndex(ci => ci.ColumnName == fieldName);
			LookupColumnInfo targetColumn = Constraint.ColumnInfo[ColumnInComplexKey];
			this.constraint = new LookupConstraintInfo(Constraint.TableInfo, new[] { targetColumn }, Constraint.RefTableInfo);
			columnInComplexKey = 0;
			workingStandalone = true;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal int CustomFindItem(string text, bool partial) {
			// Linear, case-insensitive scan of the visible rows that returns the first matching
			// row handle, or -1. Example: with partial set, text "ab" matches "Abc" because "abc"
			// is cut to "ab". An empty text matches the first row whose display text is empty.
			Controller.RePopulateColumns();
			int n = Controller.VisibleListSourceRowCount;
			text = text.ToLower(CultureInfo.CurrentCulture);
			for(int rowHandle = 0; rowHandle < n; rowHandle++) {
				var valueItem = Controller.GetValueEx(rowHandle, ValueMember);
				var displayItem = Controller.GetValueEx(rowHandle, DisplayMember);
				string value = GetDisplayTextCore(valueItem, displayItem);
				if(value == null) {
					value = string.Empty;
				}
				else {
					value = value.ToLower();
				}
				if(text.Length == 0) {
					if(value.Length == 0) {
						return rowHandle;
					}
				}
				else {
					if(partial)
						value = value.Substring(0, Math.Min(text.Length, value.Length));
					if(value == text) {
						return rowHandle;
					}
				}
			}
			return -1;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override GridControl CreateGrid() {
			return new DataGridControl();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override DevExpress.XtraGrid.Views.Base.ColumnView CreateViewInstance() {
			DataGridView view = new DataGridView();
			// The popup view is read-only and never switches into lookup mode itself.
			view.NeverWorkAsLookUp = true;
			view.OptionsBehavior.Editable = false;
			view.ColumnPopulated += OnColumnPopulated;
			return view;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnExecutorShowData(Object sender, ShowDataEventArgs e) {
			// During a lookup only the first result row is inserted at the top of the existing
			// table, and an empty result changes nothing. Otherwise the whole result table
			// replaces the current one.
			if(StateObject.Lookingup) {
				if(e.Tables[0].Rows.Count > 0) {
					DataTable dataTable = (DataTable)TableWrapper.DataTable;
					DataRow dr = null;
					try {
						dr = dataTable.NewRow();
						dr.ItemArray = e.Tables[0].Rows[0].ItemArray;
					}
					catch {
						throw new MessageException(string.Format(DataEditorSR.ErrorSchemaChanged, CombineSchemaDescription(dataTable.GetInfo().Schema), CombineSchemaDescription(e.Tables[0].GetInfo().Schema)));
					}
					TableWrapper.DataTable.Rows.InsertAt(dr, 0);
					TableWrapper.RefreshList();
				}
			}
			else {
				TableWrapper.DataTable = (IDbDataTable)e.Tables[0];
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private string CombineSchemaDescription(DataTable schema) {
			StringBuilder result = new StringBuilder();
			// Writes one line per schema row, using the column name or "null" when it is missing.
			foreach(DataRow dr in schema.Rows) {
				result.AppendLine(DataViewEditorHelper.AddTypeStringToFieldName("{0} {1}", dr, ConnectionSupport.Provider, dr[SchemaTableColumn.ColumnName] as string ?? "null"));
			}
			return result.ToString();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnTableWrapperQueryChanged(Object sender, QueryChangedEventArgs e) {
			// The wrapper stays off while the new query runs. An idle executor restarts at once
			// with read-only results. A busy one is cancelled and awaited, and the flag makes
			// OnOperationDone start the new query.
			TableWrapper.Active = false;
			if(SqlExecutor.IsDone) {
				SqlExecutor.Sql = tableWrapper.Query;
				SqlExecutor.SetProperty("ReadonlyResult", true);
				SqlExecutor.PageLength = 1000;
				SqlExecutor.Start(false);
			}
			else {
				SqlExecutor.CancelAndWait();
				queryChangedDuringExecution = true;
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnDoubleClick(Object sender, EventArgs e) {
			DataGridView view = (DataGridView)sender;
			var mouseLocation = Control.MousePosition;
			// The screen position is mapped into grid client coordinates. Only a double-click on a
			// data row closes the popup, and the grid's form must be a SimplePopupBaseForm.
			GridHitInfo info = view.CalcHitInfo(view.GridControl.PointToClient(mouseLocation));
			if(info.InRow) {
				var popupWindow = (SimplePopupBaseForm)view.GridControl.FindForm();
				popupWindow.ClosePopup();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void OnColumnPopulated(GridColumn column, DataColumnInfo info, int columnIndex) {
			// A column whose field name matches any referenced column in the constraint gets the
			// key image, and the loop stops at the first match. Other columns keep their image.
			foreach(LookupColumnInfo keyColumn in constraint.ColumnInfo) {
				if(column.FieldName == keyColumn.RefColumnName) {
					column.ImageIndex = ServiceManager.Images.GetImageIndex(1014);
					return;
				}
			}
		}
		/// <summary>
		/// Holds a mutable flag that items share by reference through Assign. OnExecutorShowData
		/// reads it to choose between prepending a row and replacing the table.
		/// </summary>
		internal class SharedStateObject {
			[MethodImpl(MethodImplOptions.NoInlining)]
			public SharedStateObject() {
			}
			bool lookingup;
			public bool Lookingup { [MethodImpl(MethodImplOptions.NoInlining)] get {
				return lookingup;
			} [MethodImpl(MethodImplOptions.NoInlining)] set {
				lookingup = value;
			} }
		}
	}
	/// <summary>
	/// Passes each read through to the wrapped accessor, but returns null for any result that
	/// MiscUtils.IsNull treats as null. Filter evaluation therefore sees one form of null.
	/// </summary>
	internal class NullableEvaluatorDataAccessor : IEvaluatorDataAccess {
		private IEvaluatorDataAccess wrapped;
		[MethodImpl(MethodImplOptions.NoInlining)]
		public NullableEvaluatorDataAccessor(IEvaluatorDataAccess wrapped) {
			this.wrapped = wrapped;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		object IEvaluatorDataAccess.GetValue(PropertyDescriptor descriptor, object theObject) {
			object res = wrapped.GetValue(descriptor, theObject);
			if(!MiscUtils.IsNull(res)) {
				return res;
			}
			return null;
		}
	}
}
