/*
 * A wizard-page control for mapping import data onto the columns of a target table. It builds a
 * DataTable with one row per target column (key flag, column object, type text, source text,
 * default value) and binds it to a grid. Row i of that table is kept in step with target index i
 * in the wizard's column mapping collection, so every add, delete and move touches both. A
 * background preview loader runs first, and its completion either auto-fills the mapping or just
 * binds the table. The toolbar, popup menu, keyboard and drag-and-drop all route to the same
 * helpers, and UpdateItemStates re-evaluates the buttons after each change.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.DbObjects;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraLayout;

namespace DataImportWizards {
	internal partial class DataImportMappingControl : ScalableControl
	{
		#region [ VS Controls ]

		private IContainer components;
		private SplitContainerWithLayoutFix splitContainer;
		private CustomGridControl targetGrid;
		private CustomGridView targetView;
		private ColumnImageComboBoxItem repositoryItemName;
		#endregion

		#region [ Required methods ]

		/// <summary>
		/// InitializeComponent must run first because localization and images write to the controls
		/// it creates. The wait caption is set after LocalizeComponent, so it replaces the caption
		/// assigned there.
		/// </summary>
		public DataImportMappingControl(DataImportWizard2 wizard) {
			InitializeComponent();
			LocalizeComponent();
			InitializeImages();
			waitControl.Caption = CommonServicesSR.PleaseWait;
			DataImportWizard = wizard;
		}

		/// <summary>
		/// Drop support on the grid is switched off before the designer container disposes its
		/// components.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if(disposing) {
				targetGrid.AllowDrop = false;
				if(components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
		#endregion

		#region [ Protected properties ]

		protected DataImportWizard2 DataImportWizard { get; }

		/// <summary>
		/// A pending object state marks a target table that does not exist yet. Adding, deleting
		/// and moving columns, and hiding the key column, all depend on this test.
		/// </summary>
		protected bool IsNewTable() {
			return GetTargetTable().ObjectState == DbObjectState.Pending;
		}

		protected IDbTable GetTargetTable() {
			return DataImportWizard.GetTargetTable();
		}

		protected ColumnMappingCollection GetColumnMappings() {
			return DataImportWizard.DataImport.GetColumnMappings();
		}

		protected System.Data.DataTable GetMappingTable() {
			return mappingTable;
		}

		protected CustomGridView GetTargetView() {
			return targetView;
		}
		#endregion

		#region [ Public methods ]
		/// <summary>
		/// Recomputes each row's key flag from the mapping collection. It does nothing before
		/// SetDataSource has built the table. AcceptChanges leaves the rows unmodified, so the
		/// flags are not treated as user edits.
		/// </summary>
		public void RefreshKeyFlags() {
			if(mappingTable == null)
				return;
			for(var i = 0; i < mappingTable.Rows.Count; i++) {
				var row = mappingTable.Rows[i];
				var column = (IDbColumn)row["column"];
				row["customKey"] = IsKeyColumn(column);
			}

			mappingTable.AcceptChanges();
		}
		#endregion

		#region [ Protected methods ]

		/// <summary>
		/// The control is disabled and every button turns off, because each one also requires
		/// Enabled. The timer shows the wait panel only if loading outlasts its 200 ms interval.
		/// Completion comes back through OnPreviewLoaderCompleted.
		/// </summary>
		protected virtual void LoadPreview() {
			PreviewLoader = CreatePreviewLoader();
			PreviewLoader.AddCompletedHandler(OnPreviewLoaderCompleted);
			Enabled = false;
			timer.Start();
			PreviewLoader.Start();
			UpdateItemStates();
		}

		/// <summary>
		/// Centers the wait panel. For a 488x344 client area and a 148x57 panel: Left = (488-148)/2
		/// = 170, Top = (344-57)/2 = 143.
		/// </summary>
		protected override void AdjustControls() {
			waitControl.Left = (ClientRectangle.Width - waitControl.Width) / 2;
			waitControl.Top = (ClientRectangle.Height - waitControl.Height) / 2;
		}

		/// <summary>
		/// A null result means the load failed or was abandoned, and the parent page is told to
		/// reload on the next visit. Otherwise the mapping is validated and then either
		/// auto-filled, which rebuilds the table itself, or simply bound.
		/// </summary>
		protected virtual void LoadPreviewCompleted(object result) {
			if(result != null) {
				Enabled = true;
				ValidateMapping();
				if(DataImportWizard.DataImport.AutoFill)
					FillMapping(false);
				else
					SetDataSource();
				UpdateControls();
				UpdatePreviewSelection();
			}
			else
				((DataImportWizardPage)Parent).NextTimeReload();
		}

		/// <summary>
		/// Column order matters: GetColumnRow returns values by position, and both FillColumnRows
		/// and UpdateColumnRow copy them into rows by index. Invariant culture keeps value
		/// formatting independent of the user's locale.
		/// </summary>
		protected virtual System.Data.DataTable CreateDataTable() {
			var dt = new System.Data.DataTable { Locale = CultureInfo.InvariantCulture };
			dt.Columns.Add("customKey", typeof(bool)).Caption = GlossaryRes.Key;
			dt.Columns.Add("column", typeof(object)).Caption = DataExportImportSR.NameColumnCaption;
			dt.Columns.Add("type", typeof(string)).Caption = DataExportImportSR.TypeColumnCaption;
			dt.Columns.Add("source", typeof(string)).Caption = DataExportImportSR.SourceColumnCaption;
			dt.Columns.Add("defaultValue", typeof(string)).Caption = DataExportImportSR.DefaultValue;
			return dt;
		}

		/// <summary>
		/// The preview is placed in the lower split panel before loading starts.
		/// </summary>
		internal protected virtual void LoadState() {
			CreatePreview(splitContainer.Panel2);
			LoadPreview();
		}

		/// <summary>
		/// Acts only while a load is still running. PreviewLoader is cleared here, so the cancelled
		/// loader's later completion takes the release-only branch of OnPreviewLoaderCompleted.
		/// </summary>
		internal protected virtual void SaveState() {
			if(PreviewLoader != null) {
				PreviewLoader.Cancel();
				PreviewLoader = null;
				timer.Stop();
				waitControl.Visible = false;
				DataImportWizard.DataImport.GetDataSource().Reset();
				((WizardPage)Parent).NextTimeReload();
			}
		}
		/// <summary>
		/// The completion handler is detached before Cancel and Dispose, so this control does not
		/// react to the worker again.
		/// </summary>
		private void ReleasePreviewLoader(BackgroundTask worker) {
			if(worker != null) {
				worker.RemoveCompletedHandler(OnPreviewLoaderCompleted);
				worker.Cancel();
				worker.Dispose();
			}
		}
		protected virtual void UpdateControls() {
			GetTargetView().LayoutChanged();
			UpdateItemStates();
		}
		/// <summary>
		/// Refreshes every mapped pair of source and target indexes, then relayouts once at the
		/// end.
		/// </summary>
		protected void UpdateMappingViews() {
			foreach(ColumnMapping cm in GetColumnMappings())
				UpdateMappingView(cm.SourceColumnIndex, cm.TargetColumnIndex);
			targetView.LayoutChanged();
		}

		/// <summary>
		/// The target index is the column's position in the table's Columns, which matches its row
		/// index in mappingTable. The default value is null when the column is unmapped, and the
		/// source cell starts as the None text.
		/// </summary>
		protected virtual object[] GetColumnRow(IDbColumn column) {
			ColumnMapping mapping = GetColumnMappings().FindByTargetIndex(((IDbObjectCollection)((IDbColumnsContainer)GetTargetTable()).Columns).IndexOf(column));
			string defaultValue = mapping == null ? null : mapping.DefaultValue;
			return new object[] {IsKeyColumn(column), column, ((DbColumnType)column.DataType).GetTypeString(column.ServerInformation), DataExportImportSR.None, defaultValue};
		}

		/// <summary>
		/// Returns false for unmapped columns; a key flag exists only on a mapping.
		/// </summary>
		protected bool IsKeyColumn(IDbColumn column) {
			var mapping = GetColumnMappings().FindByTargetIndex(((IDbObjectCollection)((IDbColumnsContainer)GetTargetTable()).Columns).IndexOf(column));
			return mapping != null && mapping.IsKey;
		}

		/// <summary>
		/// True when the focused row's target index has no mapping yet.
		/// </summary>
		protected virtual bool CanMapColumn() {
			return GetColumnMappings().FindByTargetIndex(targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle)) == null;
		}

		/// <summary>
		/// Removes the focused row. The mapping collection is then given i and -1, so its target
		/// indexes follow the removal and stay in step with the rows.
		/// </summary>
		protected virtual void DeleteColumn() {
			int i = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
			mappingTable.Rows.RemoveAt(i);
			mappingTable.AcceptChanges();
			GetColumnMappings().MoveTargetColumn(i, -1);

			targetGrid.Refresh();
			UpdateItemStates();
			UpdatePreviewSelection();
			DataImportWizard.ReloadFormatOptions();
		}

		/// <summary>
		/// Each mapping's view is cleared while the mappings still exist, and only then is the
		/// collection reset.
		/// </summary>
		protected virtual void ClearMapping() {
			GetColumnMappings().ForEach(ClearMappingView);
			GetColumnMappings().Reset();
			DataImportWizard.ReloadFormatOptions();
			UpdateControls();
			UpdatePreviewSelection();
		}

		/// <summary>
		/// Rebuilds the table from scratch on every call. The grid update is batched inside
		/// Begin/EndDataUpdate.
		/// </summary>
		protected virtual void SetDataSource() {
			mappingTable = CreateDataTable();
			FillColumnRows();
			targetView.BeginDataUpdate();
			try {
				targetGrid.DataSource = mappingTable;
				targetView.PopulateColumns();
			}
			finally {
				GetTargetView().EndDataUpdate();
			}

			targetView.BeginUpdate();
			try {
				// Column names are set to field names because lookups such as Columns["customKey"]
				// and the name checks in OnCellValueChanged rely on them.
				foreach(GridColumn column in targetView.Columns) {
					column.Name = column.FieldName;
					column.Caption = mappingTable.Columns[column.Name].Caption;
				}

				// A Russian UI culture gets a 50 px scaled key column; every other culture gets
				// 40. The width is then fixed.
				if(ServiceManager.Shell != null && string.Compare(ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.OrdinalIgnoreCase) == 0)
					targetView.Columns["customKey"].Width = WinUtils.Scale(50);
				else
					targetView.Columns["customKey"].Width = WinUtils.Scale(40);
				targetView.Columns["customKey"].OptionsColumn.AllowSize = false;
				targetView.Columns["customKey"].OptionsColumn.FixedWidth = true;
				// The key column is hidden for a new table and shown first for an existing one.
				targetView.Columns["customKey"].VisibleIndex = DataImportWizard.GetTargetTable().ObjectState == DbObjectState.Pending ? -1 : 0;
				targetView.Columns["column"].OptionsColumn.AllowEdit = false;
				targetView.Columns["column"].ColumnEdit = repositoryItemName;
				targetView.Columns["type"].OptionsColumn.AllowEdit = false;
			}
			finally {
				targetView.EndUpdate();
			}

			UpdateMappingViews();
			UpdatePreview();
		}

		/// <summary>
		/// Key edits update the row's mapping when one exists. Default-value edits go to the
		/// mapping, or otherwise to the matching unmapped-column entry. If neither exists, the
		/// edited value is not stored anywhere.
		/// </summary>
		protected virtual void OnCellValueChanged(CellValueChangedEventArgs e) {
			if(e.Column.Name == "customKey") {
				ColumnMapping mapping = GetColumnMappings().FindByTargetIndex(GetTargetView().GetDataSourceRowIndex(e.RowHandle));
				if(mapping != null)
					mapping.IsKey = (bool)e.Value;
			}
			else if(e.Column.Name == "defaultValue") {
				var sourceRowIndex = GetTargetView().GetDataSourceRowIndex(e.RowHandle);
				ColumnMapping mapping = GetColumnMappings().FindByTargetIndex(sourceRowIndex);
				if(mapping != null)
					mapping.DefaultValue = e.Value.ToString();
				else {
					var tc = GetColumnMappings().GetUnmappedColumns().FindByColumn((IDbColumn)mappingTable.Rows[sourceRowIndex]["column"]);
					if(tc != null)
						tc.DefaultValue = e.Value.ToString();
				}
			}
		}
		/// <summary>
		/// Rows are appended in the table's column order, so row i describes column i. Each row is
		/// added before its values are set.
		/// </summary>
		private void FillColumnRows() {
			var table = GetTargetTable();
			for(int i = 0; i < ((IDbColumnsContainer)table).Columns.Count; i++) {
				IDbColumn column = ((IDbColumnsContainer)table).Columns[i];
				DataRow row = mappingTable.NewRow();
				mappingTable.Rows.Add(row);
				row.ItemArray = GetColumnRow(column);
			}
		}

		/// <summary>
		/// For an existing table with a focused row, the edit button is relabeled as a view action.
		/// </summary>
		protected void UpdateItemStates() {
			btAdd.Enabled = Enabled && CanAddColumn();
			btRemove.Enabled = Enabled && CanDeleteColumn();
			btEdit.Enabled = Enabled && HasFocusedRow();
			if(HasFocusedRow() && !IsNewTable()) {
				btEdit.Caption = DataExportImportSR.ViewCaption;
				btEdit.Hint = DataExportImportSR.ViewHint;
			}
			else {
				btEdit.Caption = DataExportImportRes.DataImportMappingControl_btEdit_Caption;
				btEdit.Hint = DataExportImportRes.DataImportMappingControl_btEdit_Hint;
			}
			btMoveUp.Enabled = Enabled && CanMoveColumn(false);
			btMoveDown.Enabled = Enabled && CanMoveColumn(true);
			btFillMapping.Enabled = Enabled;
			btClear.Enabled = Enabled && GetColumnMappings().Count > 0;
		}

		#endregion

		#region [ Private methods ]

		/// <summary>
		/// Returns false when the provider's container has no editor factory, so callers change
		/// nothing. The mode depends on the column: a newly created column opens for creation, a
		/// pending column opens for editing, and any other column opens read-only. Only an OK
		/// result counts as success.
		/// </summary>
		private bool ShowColumnEditor(bool isCreated, IDbColumn column) {
			IIocContainer container = ServiceManager.GetContainer(DataImportWizard.GetProviderId());
			if(container.IsRegistered<IDbObjectEditorFactory>()) {
				IDbObjectEditorForm dialog = container.Resolve<IDbObjectEditorFactory>().CreateEditorForm(column.ObjectType,column.OwnerObject.ObjectType);
				EditorFormMode mode;
				if(isCreated)
					mode = EditorFormMode.CreatingNew;
				else if(column.ObjectState == DbObjectState.Pending)
					mode = EditorFormMode.Editing;
				else
					mode = EditorFormMode.ReadOnly;
				dialog.Initialize(mode, column, column.OwnerObject);
				return dialog.ShowDialog() == DialogResult.OK;
			}
			return false;
		}

		/// <summary>
		/// The column object is created up front, but a grid row is added only if the editor dialog
		/// is confirmed.
		/// </summary>
		private void AddColumn() {
			IDbColumn column = GetTargetTable().CreateColumn();
			if(ShowColumnEditor(true, column)) {
				AddColumnRow(column);
				UpdateItemStates();
			}
		}

		private void EditColumn() {
			DataRow row = targetView.GetDataRow(targetView.FocusedRowHandle);
			var column = (IDbColumn)row["column"];
			if(ShowColumnEditor(false, column))
				UpdateColumnRow(column, row);
		}

		/// <summary>
		/// Focuses the new last row. This relies on the view being unsorted (sorting is disabled),
		/// so the last data-source row is also the last visible row.
		/// </summary>
		private void AddColumnRow(IDbColumn column) {
			DataRow row = mappingTable.NewRow();
			mappingTable.Rows.Add(row);
			UpdateColumnRow(column, row);
			targetView.FocusedRowHandle = targetView.GetRowHandle(mappingTable.Rows.Count - 1);
			targetView.SelectRow(targetView.FocusedRowHandle);
		}

		/// <summary>
		/// Format options are reloaded before the row values are rebuilt. Values are copied by
		/// position, in the CreateDataTable column order.
		/// </summary>
		private void UpdateColumnRow(IDbColumn column, DataRow row) {
			DataImportWizard.ReloadFormatOptions();
			object[] colRow = GetColumnRow(column);
			for(int i = 0; i < colRow.Length; i++)
				row[i] = colRow[i];
			mappingTable.AcceptChanges();
		}

		/// <summary>
		/// strict true moves down. For example, a focused index of 2 becomes 3 going down and 1
		/// going up.
		/// </summary>
		private void MoveFocusedColumn(bool strict, bool moveMapping) {
			int currentIndex = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
			int newIndex = currentIndex + (strict ? 1 : -1);
			MoveColumn(currentIndex, newIndex, moveMapping);
		}

		/// <summary>
		/// The row and the mapping target index move together. Focus follows the moved row when
		/// moveMapping is true and otherwise stays at the old index.
		/// </summary>
		private void MoveColumn(int oldIndex, int newIndex, bool moveMapping) {
			MoveDataRow(oldIndex, newIndex);
			GetColumnMappings().MoveTargetColumn(oldIndex, newIndex);
			targetView.FocusedRowHandle = targetView.GetRowHandle(moveMapping ? newIndex : oldIndex);
			UpdateItemStates();
		}

		/// <summary>
		/// Copies the values into a new row and inserts it after the original is removed, so
		/// newIndex counts positions in the shortened list. For example, with rows A B C D E,
		/// moving index 1 to 3 gives A C D B E.
		/// </summary>
		private void MoveDataRow(int oldIndex, int newIndex) {
			DataRow row = mappingTable.NewRow();
			row.ItemArray = (object[])mappingTable.Rows[oldIndex].ItemArray.Clone();
			mappingTable.Rows.RemoveAt(oldIndex);
			mappingTable.Rows.InsertAt(row, newIndex);
		}

		/// <summary>
		/// int.MinValue is the grid's invalid row handle, meaning no row is focused.
		/// </summary>
		private bool HasFocusedRow() {
			return (targetView.FocusedRowHandle != int.MinValue);
		}

		private bool CanDeleteColumn() {
			return IsNewTable() && ((IDbColumnsContainer)GetTargetTable()).Columns.Count > 0;
		}

		private bool CanAddColumn() {
			return IsNewTable();
		}

		/// <summary>
		/// Moves are allowed only on a new table with a focused row. With 5 rows, index 4 cannot
		/// move down and index 0 cannot move up.
		/// </summary>
		private bool CanMoveColumn(bool down) {
			if(!IsNewTable() || targetView.FocusedRowHandle == int.MinValue)
				return false;
			int sourceRowIndex = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
			return down ? sourceRowIndex < (mappingTable.Rows.Count - 1) : sourceRowIndex > 0;
		}

		/// <summary>
		/// Does nothing when no image repository service is registered.
		/// </summary>
		private void InitializeImages() {
			if(!ServiceManager.IsServiceRegistered<IImageRepository>())
				return;
			barManager.Images = ServiceManager.Images.ImageList;
			btAdd.ImageIndex = ServiceManager.Images.GetImageIndex(1105);
			btRemove.ImageIndex = ServiceManager.Images.GetImageIndex(1106);
			btEdit.ImageIndex = ServiceManager.Images.GetImageIndex(808);
			btMoveUp.ImageIndex = ServiceManager.Images.GetImageIndex(55);
			btMoveDown.ImageIndex = ServiceManager.Images.GetImageIndex(54);
			btFillMapping.ImageIndex = ServiceManager.Images.GetImageIndex(2300);
			btClear.ImageIndex = ServiceManager.Images.GetImageIndex(51);
			repositoryItemName.SmallImages = ServiceManager.Images.ImageList;
		}

		/// <summary>
		/// Any running preview load is cancelled first, and then the mapping is filled and the
		/// table rebuilt.
		/// </summary>
		protected virtual void FillMapping(bool autoSort) {
			SaveState();
			AutoFill();
			SetDataSource();
			UpdateMappingViews();
			UpdateControls();
			UpdatePreviewSelection();
		}

		protected virtual void AutoFill() {
			DataImportWizard.DataImport.InitImportColumns(null);
		}

		// Required by the Designer
		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			repositoryItemName = new ColumnImageComboBoxItem();
			waitControl = new WaitControl();
			timer = new System.Windows.Forms.Timer(components);
			splitContainer = new Devart.Shell.Controls.SplitContainerWithLayoutFix();
			targetGrid = new CustomGridControl();
			targetView = new Devart.Shell.Controls.CustomGridView();
			popupMenu = new DevExpress.XtraBars.PopupMenu(components);
			btAdd = new DevExpress.XtraBars.BarButtonItem();
			btRemove = new DevExpress.XtraBars.BarButtonItem();
			btEdit = new DevExpress.XtraBars.BarButtonItem();
			btMoveUp = new DevExpress.XtraBars.BarButtonItem();
			btMoveDown = new DevExpress.XtraBars.BarButtonItem();
			btFillMapping = new DevExpress.XtraBars.BarButtonItem();
			btClear = new DevExpress.XtraBars.BarButtonItem();
			barManager = new DevExpress.XtraBars.BarManager(components);
			toolBar = new DevExpress.XtraBars.Bar();
			barAndDockingController = new Devart.Shell.Controls.StyledBarAndDockingController(components);
			barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			toolTipController = new DevExpress.Utils.ToolTipController(components);
			((System.ComponentModel.ISupportInitialize)(repositoryItemName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(splitContainer)).BeginInit();
			splitContainer.Panel1.SuspendLayout();
			splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(targetGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(targetView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(popupMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(barManager)).BeginInit();
            barAndDockingController.BeginInit();
			SuspendLayout();
			// 
			// repositoryItemName
			// 
			this.repositoryItemName.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
			this.repositoryItemName.Name = "repositoryItemName";
			// 
			// waitControl
			// 
			waitControl.Active = false;
			waitControl.AutoSize = true;
			waitControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			waitControl.Caption = "Please Wait";
			waitControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			waitControl.Description = "Loading data...";
			waitControl.DrawBorder = true;
			waitControl.Location = new System.Drawing.Point(0, 0);
			waitControl.Margin = new System.Windows.Forms.Padding(0);
			waitControl.Name = "waitControl";
			waitControl.Padding = new System.Windows.Forms.Padding(1);
			waitControl.Size = new System.Drawing.Size(148, 57);
			waitControl.TabIndex = 1;
			waitControl.Visible = false;
			// 
			// timer
			// 
			this.timer.Interval = 200;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// splitContainer
			// 
			splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			splitContainer.Location = new System.Drawing.Point(0, 29);
			splitContainer.Name = "splitContainer";
			splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			splitContainer.Panel1.Controls.Add(targetGrid);
			splitContainer.Size = new System.Drawing.Size(488, 315);
			splitContainer.SplitterDistance = 156;
			splitContainer.TabIndex = 0;
			// 
			// targetGrid
			// 
			targetGrid.AllowDrop = true;
			targetGrid.CurrentPageOffset = 0;
			targetGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			targetGrid.EditImmediatelly = false;
			targetGrid.Location = new System.Drawing.Point(0, 0);
			targetGrid.MainView = targetView;
			targetGrid.Name = "targetGrid";
			targetGrid.PopupMenu = popupMenu;
			targetGrid.Size = new System.Drawing.Size(488, 156);
			targetGrid.TabIndex = 0;
			targetGrid.ToolTipController = toolTipController;
			targetGrid.UseDisabledStatePainter = false;
			targetGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] { targetView });
			targetGrid.DragDrop += new System.Windows.Forms.DragEventHandler(this.targetGrid_DragDrop);
			targetGrid.DragOver += new System.Windows.Forms.DragEventHandler(this.targetGrid_DragOver);
			targetGrid.DoubleClick += new System.EventHandler(this.targetGrid_DoubleClick);
			targetGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.targetGrid_KeyDown);
			targetGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.targetGrid_MouseDown);
			targetGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.targetGrid_MouseMove);
			// 
			// targetView
			//
			targetView.AllowEditorNullInput = false;
			targetView.AllowReorderingDuringCustomization = false;
			targetView.AlwaysShowHint = true;
			targetView.BestFitMaxColumnsCount = 0;
			targetView.CustomizationHelpKeyword = "Devart.Shell.VisibleColumns";
			targetView.DoubleClickSupressesClick = false;
			targetView.GridControl = targetGrid;
			targetView.KeepSelection = false;
			targetView.Name = "targetView";
			targetView.OptionsCustomization.AllowColumnMoving = false;
			targetView.OptionsCustomization.AllowFilter = false;
			targetView.OptionsCustomization.AllowGroup = false;
			targetView.OptionsCustomization.AllowSort = false;
			targetView.OptionsNavigation.UseTabKey = false;
			targetView.OptionsSelection.EnableAppearanceFocusedCell = false;
			targetView.OptionsView.ShowGroupPanel = false;
			targetView.RowHeight = 20;
			targetView.UseGdiPlusPainter = false;
			targetView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.targetView_CustomDrawCell);
			targetView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.targetView_ShowingEditor);
			targetView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.targetView_FocusedRowChanged);
			targetView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.targetView_CellValueChanged);
			// 
			// popupMenu
			// 
			this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new LinkPersistInfo(btAdd),
				new LinkPersistInfo(btRemove),
				new LinkPersistInfo(btEdit),
				new LinkPersistInfo(btMoveUp, true),
				new LinkPersistInfo(btMoveDown),
				new LinkPersistInfo(btFillMapping, true),
				new LinkPersistInfo(btClear)});
			popupMenu.Manager = barManager;
			popupMenu.Name = "popupMenu";
			// 
			// btAdd
			// 
			this.btAdd.Caption = "&New Column...";
			this.btAdd.Hint = "New Column";
			this.btAdd.Id = 1;
			this.btAdd.Name = "btAdd";
			this.btAdd.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btAdd_ItemClick);
			// 
			// btRemove
			// 
			this.btRemove.Caption = "&Delete";
			this.btRemove.Hint = "Delete Column";
			this.btRemove.Id = 2;
			this.btRemove.Name = "btRemove";
			this.btRemove.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btRemove_ItemClick);
			// 
			// btEdit
			// 
			this.btEdit.Caption = "&Edit";
			this.btEdit.Hint = "Edit Column";
			this.btEdit.Id = 3;
			this.btEdit.Name = "btEdit";
			this.btEdit.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btEdit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btEdit_ItemClick);
			// 
			// btMoveUp
			// 
			this.btMoveUp.Caption = "Move &Up";
			this.btMoveUp.Hint = "Move Up";
			this.btMoveUp.Id = 4;
			this.btMoveUp.Name = "btMoveUp";
			this.btMoveUp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMoveUp_ItemClick);
			// 
			// btMoveDown
			// 
			this.btMoveDown.Caption = "Move Do&wn";
			this.btMoveDown.Hint = "Move Down";
			this.btMoveDown.Id = 5;
			this.btMoveDown.Name = "btMoveDown";
			this.btMoveDown.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btMoveDown_ItemClick);
			// 
			// btFillMapping
			// 
			this.btFillMapping.Caption = "&Fill Mapping";
			this.btFillMapping.Hint = "Fill Column Mappings";
			this.btFillMapping.Id = 7;
			this.btFillMapping.Name = "btFillMapping";
			this.btFillMapping.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btFillMapping.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btFillMapping_ItemClick);
			// 
			// btClear
			// 
			this.btClear.Caption = "&Clear Mappings";
			this.btClear.Hint = "Clear All Mappings";
			this.btClear.Id = 8;
			this.btClear.Name = "btClear";
			this.btClear.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			this.btClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btClear_ItemClick);
			// 
			// barManager
			// 
			barManager.AllowCustomization = false;
			barManager.AllowQuickCustomization = false;
			barManager.AllowShowToolbarsPopup = false;
			barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				toolBar});
			barManager.Controller = barAndDockingController;
			barManager.DockControls.Add(barDockControlTop);
			barManager.DockControls.Add(barDockControlBottom);
			barManager.DockControls.Add(barDockControlLeft);
			barManager.DockControls.Add(barDockControlRight);
			barManager.Form = this;
			barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				this.btAdd,
				this.btRemove,
				this.btEdit,
				this.btMoveUp,
				this.btMoveDown,
				this.btFillMapping,
				this.btClear});
			barManager.MaxItemId = 7;
			// 
			// toolBar
			// 
			toolBar.BarName = "toolBar";
			toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			toolBar.DockCol = 0;
			toolBar.DockRow = 0;
			toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			toolBar.LinksPersistInfo.AddRange(new LinkPersistInfo[] {
				new LinkPersistInfo(btAdd),
				new LinkPersistInfo(btRemove),
				new LinkPersistInfo(btEdit),
				new LinkPersistInfo(btMoveUp, true),
				new LinkPersistInfo(btMoveDown),
				new LinkPersistInfo(btFillMapping, true),
				new LinkPersistInfo(btClear)});
			toolBar.OptionsBar.AllowQuickCustomization = false;
			toolBar.OptionsBar.DisableClose = true;
			toolBar.OptionsBar.DisableCustomization = true;
			toolBar.OptionsBar.DrawDragBorder = false;
			toolBar.OptionsBar.UseWholeRow = true;
			toolBar.Text = "toolBar";
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
			this.barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
			// 
			// barDockControlTop
			// 
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			barDockControlTop.Location = new System.Drawing.Point(0, 0);
			barDockControlTop.Size = new System.Drawing.Size(488, 29);
			// 
			// barDockControlBottom
			// 
			barDockControlBottom.CausesValidation = false;
			barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			barDockControlBottom.Location = new System.Drawing.Point(0, 344);
			barDockControlBottom.Size = new System.Drawing.Size(488, 0);
			// 
			// barDockControlLeft
			// 
			barDockControlLeft.CausesValidation = false;
			barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			barDockControlLeft.Location = new System.Drawing.Point(0, 29);
			barDockControlLeft.Size = new System.Drawing.Size(0, 315);
			// 
			// barDockControlRight
			// 
			barDockControlRight.CausesValidation = false;
			barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			barDockControlRight.Location = new System.Drawing.Point(488, 29);
			barDockControlRight.Size = new System.Drawing.Size(0, 315);
			// 
			// toolTipController
			// 
			this.toolTipController.AutoPopDelay = 10000;
			this.toolTipController.Rounded = true;
			this.toolTipController.ShowBeak = true;
			this.toolTipController.ToolTipType = DevExpress.Utils.ToolTipType.SuperTip;
			this.toolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
			// 
			// DataImportMappingControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(waitControl);
			Controls.Add(splitContainer);
			Controls.Add(barDockControlLeft);
			Controls.Add(barDockControlRight);
			Controls.Add(barDockControlBottom);
			Controls.Add(barDockControlTop);
			Name = "DataImportMappingControl";
			Size = new System.Drawing.Size(488, 344);
			((System.ComponentModel.ISupportInitialize)(repositoryItemName)).EndInit();
			splitContainer.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(splitContainer)).EndInit();
			splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(targetGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(targetView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(popupMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(barManager)).EndInit();
            barAndDockingController.EndInit();
			ResumeLayout(false);
			PerformLayout();

		}
		private PopupMenu popupMenu;
		private BarButtonItem btAdd;
		private BarButtonItem btRemove;
		private BarButtonItem btEdit;
		private BarButtonItem btMoveUp;
		private BarButtonItem btMoveDown;
		private BarButtonItem btFillMapping;
		private BarButtonItem btClear;
		private BarManager barManager;
		/// <summary>
		/// Null until SetDataSource runs; row i corresponds to target column index i.
		/// </summary>
		private DataTable mappingTable;
		private StyledBarAndDockingController barAndDockingController;
		private Bar toolBar;
		private BarDockControl barDockControlTop;
		private BarDockControl barDockControlBottom;
		private BarDockControl barDockControlLeft;
		private BarDockControl barDockControlRight;
		private global::DevExpress.Utils.ToolTipController toolTipController;
		private WaitControl waitControl;
		/// <summary>
		/// Non-null only while a load is in progress. The completion handler compares the sender
		/// against it to tell the current loader from a cancelled one.
		/// </summary>
		protected BackgroundTask PreviewLoader;
		private Timer timer;
		/// <summary>
		/// The row hit by the last left-button press. It is cleared once a drag starts.
		/// </summary>
		private GridHitInfo downHitInfo;

		/// <summary>
		/// Replaces the designer's captions and hints with resource strings.
		/// </summary>
		private void LocalizeComponent() {
			btRemove.Caption = DataExportImportRes.DataImportMappingControl_btRemove_Caption;
			btRemove.Hint = DataExportImportRes.DataImportMappingControl_btRemove_Hint;
			btEdit.Caption = DataExportImportRes.DataImportMappingControl_btEdit_Caption;
			btEdit.Hint = DataExportImportRes.DataImportMappingControl_btEdit_Hint;
			btFillMapping.Caption = DataExportImportRes.DataImportMappingControl_btFillMapping_Caption;
			btFillMapping.Hint = DataExportImportRes.DataImportMappingControl_btFillMapping_Hint;
			waitControl.Description = DataExportImportRes.DataImportMappingControl_waitControl_Description;
			waitControl.Caption = DataExportImportRes.DataImportMappingControl_waitControl_Caption;
			toolBar.Text = DataExportImportRes.DataImportMappingControl_toolBar_Text;
			btAdd.Caption = DataExportImportRes.DataImportMappingControl_btAdd_Caption;
			btAdd.Hint = DataExportImportRes.DataImportMappingControl_btAdd_Hint;
			btMoveUp.Caption = DataExportImportRes.DataImportMappingControl_btMoveUp_Caption;
			btMoveUp.Hint = DataExportImportRes.DataImportMappingControl_btMoveUp_Hint;
			btMoveDown.Caption = DataExportImportRes.DataImportMappingControl_btMoveDown_Caption;
			btMoveDown.Hint = DataExportImportRes.DataImportMappingControl_btMoveDown_Hint;
			btClear.Caption = DataExportImportRes.DataImportMappingControl_btClear_Caption;
			btClear.Hint = DataExportImportRes.DataImportMappingControl_btClear_Hint;
		}
		/// <summary>
		/// Only a left double-click that lands inside a row, while a row is focused, opens the
		/// editor.
		/// </summary>
		private void targetGrid_DoubleClick(object sender, EventArgs e) {
			if(((MouseEventArgs)e).Button != MouseButtons.Left || !HasFocusedRow() || !targetView.CalcHitInfo(targetGrid.PointToClient(Control.MousePosition)).InRow)
				return;
			EditColumn();
		}

		/// <summary>
		/// Ctrl+Up/Down moves the focused row, Insert adds a column, Delete removes one and Enter
		/// edits. Each key uses the same checks that enable the matching button.
		/// </summary>
		private void targetGrid_KeyDown(object sender, KeyEventArgs e) {
			switch(e.KeyCode) {
				case Keys.Up:
				case Keys.Down: {
					bool down = e.KeyCode == Keys.Down;
					if(e.Control && CanMoveColumn(down)) {
						MoveFocusedColumn(down, false);
					}
					break;
				}
				case Keys.Insert: {
					if(!CanAddColumn())
						break;
					AddColumn();
					break;
				}
				case Keys.Delete: {
					if(!CanDeleteColumn())
						break;
					DeleteColumn();
					break;
				}
				case Keys.Return: {
					if(!HasFocusedRow())
						break;
					EditColumn();
					break;
				}
			}
		}

		private void targetGrid_MouseDown(object sender, MouseEventArgs e) {
			if(e.Button != MouseButtons.Left)
				return;
			GridHitInfo hitInfo = targetView.CalcHitInfo(e.Location);
			if(!hitInfo.InRow)
				return;
			downHitInfo = hitInfo;
		}

		/// <summary>
		/// A drag starts only once the pointer leaves a rectangle of the system drag size centered
		/// on the press point. With a 4x4 size, moves within 2 px do not start a drag. The payload
		/// is the view plus the row handle.
		/// </summary>
		private void targetGrid_MouseMove(object sender, MouseEventArgs e) {
			if((downHitInfo != null) && targetView.IsValidRowHandle(downHitInfo.RowHandle) && e.Button == MouseButtons.Left) {
				Rectangle dragRect = new Rectangle(new Point(downHitInfo.HitPoint.X - SystemInformation.DragSize.Width / 2,
				  downHitInfo.HitPoint.Y - SystemInformation.DragSize.Height / 2), SystemInformation.DragSize);
				if(!dragRect.Contains(e.Location)) {
					targetGrid.DoDragDrop(new object[] { targetView, downHitInfo.RowHandle }, DragDropEffects.All);
					downHitInfo = null;
				}
			}
		}

		/// <summary>
		/// Accepts only the payload built in MouseMove for this view. Dropping a row onto itself is
		/// ignored, and focus follows the moved row.
		/// </summary>
		private void targetGrid_DragDrop(object sender, DragEventArgs e) {
			GridHitInfo hitInfo = targetView.CalcHitInfo(targetGrid.PointToClient(new Point(e.X, e.Y)));
			if(!hitInfo.InRow)
				return;
			object[] dragRowInfo = e.Data.GetData(typeof(object[])) as object[];
			if((dragRowInfo != null) && (dragRowInfo.Length == 2) &&
			   (dragRowInfo[0] == targetView) && (dragRowInfo[1] is int)) {
				int dragRowHandle = (int)dragRowInfo[1];
				if(dragRowHandle == hitInfo.RowHandle)
					return;

				MoveColumn(targetView.GetDataSourceRowIndex(dragRowHandle), targetView.GetDataSourceRowIndex(hitInfo.RowHandle), true);
				return;
			}
		}

		/// <summary>
		/// The effect defaults to None. It becomes Move only for a new table, over a row, with this
		/// view's payload, on a different row.
		/// </summary>
		private void targetGrid_DragOver(object sender, DragEventArgs e) {
			e.Effect = DragDropEffects.None;
			if(IsNewTable()) {
				GridHitInfo hitInfo = targetView.CalcHitInfo(targetGrid.PointToClient(new Point(e.X, e.Y)));
				if(!hitInfo.InRow)
					return;
				object[] dragRowInfo = e.Data.GetData(typeof(object[])) as object[];
				if((dragRowInfo != null) && (dragRowInfo.Length == 2) &&
				   (dragRowInfo[0] == targetView) && (dragRowInfo[1] is int)) {
					if((int)dragRowInfo[1] == hitInfo.RowHandle)
						return;

					e.Effect = DragDropEffects.Move;
				}
			}
		}

		private void targetView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e) {
			UpdateControls();
			UpdatePreviewSelection();
		}

		private void btFillMapping_ItemClick(object sender, ItemClickEventArgs e) {
			FillMapping(true);
		}

		private void btClear_ItemClick(object sender, ItemClickEventArgs e) {
			ClearMapping();
		}

		private void btMoveDown_ItemClick(object sender, ItemClickEventArgs e) {
			MoveFocusedColumn(true, true);
		}

		private void btMoveUp_ItemClick(object sender, ItemClickEventArgs e) {
			MoveFocusedColumn(false, true);
		}

		private void btEdit_ItemClick(object sender, ItemClickEventArgs e) {
			EditColumn();
		}

		private void btAdd_ItemClick(object sender, ItemClickEventArgs e) {
			AddColumn();
		}

		private void btRemove_ItemClick(object sender, ItemClickEventArgs e) {
			DeleteColumn();
		}

		/// <summary>
		/// Mapped rows are drawn in bold in every cell except the default value.
		/// </summary>
		private void targetView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e) {
			int sourceRowHandle = targetView.GetDataSourceRowIndex(e.RowHandle);
			if(GetColumnMappings().FindByTargetIndex(sourceRowHandle) != null && e.Column.FieldName != "defaultValue")
				e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
		}

		private void targetView_CellValueChanged(object sender, CellValueChangedEventArgs e) {
			OnCellValueChanged(e);
		}

		/// <summary>
		/// Editing a default value is cancelled unless the row is mapped or its column is listed
		/// among the unmapped columns.
		/// </summary>
		private void targetView_ShowingEditor(object sender, CancelEventArgs e) {
			if(e.Cancel)
				return;
			if(targetView.IsValidRowHandle(targetView.FocusedRowHandle) && targetView.FocusedColumn != null && targetView.FocusedColumn.FieldName == "defaultValue") {
				var rowHandle = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
				var mapping = GetColumnMappings().FindByTargetIndex(rowHandle);
				if(mapping == null && !(GetColumnMappings().GetUnmappedColumns().Contains((IDbColumn)targetView.GetDataRow(rowHandle)["column"])))
					e.Cancel = true;
			}
		}

		/// <summary>
		/// The field is cleared and the timer stopped before the result is handled, so the state is
		/// settled before LoadPreviewCompleted runs. An error is reported and then treated like a
		/// null result. Completions from superseded loaders are only released.
		/// </summary>
		private void OnPreviewLoaderCompleted(object sender, RunWorkerCompletedEventArgs e) {
			if(sender == PreviewLoader) {
				var loader = PreviewLoader;
				PreviewLoader = null;
				waitControl.Visible = false;
				timer.Stop();
				if(e.Error != null) {
					ServiceManager.HandleException(this, e.Error);
					LoadPreviewCompleted(null);
				}
				else
					LoadPreviewCompleted(e.Result);
				ReleasePreviewLoader(loader);
			}
			else
				ReleasePreviewLoader((BackgroundTask)sender);
		}

		/// <summary>
		/// Fires once, because it stops itself, and shows the centered wait panel after the delay.
		/// </summary>
		private void timer_Tick(object sender, EventArgs e) {
			timer.Stop();
			waitControl.Visible = true;
			waitControl.BringToFront();
			AdjustControls();
		}

		/// <summary>
		/// Gives the key column an immediate tooltip with an image.
		/// </summary>
		private void toolTipController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e) {
			GridHitInfo hitInfo = targetView.CalcHitInfo(e.ControlMousePosition);
			if(hitInfo.InColumn && (hitInfo.Column == targetView.Columns["customKey"])) {
				e.Info = new DevExpress.Utils.ToolTipControlInfo(hitInfo.RowHandle, DataExportImportSR.KeyColumnToolTip);
				e.Info.ToolTipImage = ServiceManager.Images.GetImage(22);
				e.Info.ImmediateToolTip = true;
			}
		}
		/// <summary>
		/// Passes -1 as the source index for the mapping's target column.
		/// </summary>
		private void ClearMappingView(ColumnMapping cm) {
			UpdateMappingView(-1, cm.TargetColumnIndex);
		}
		#endregion
	}
}
