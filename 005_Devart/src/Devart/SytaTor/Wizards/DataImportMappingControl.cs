/*
 * Shows the wizard's target table as a grid of its columns, one row per column, with the key flag,
 * name, type, source and default value; the user maps, adds, edits, reorders and deletes columns
 * here, and the grid is drawn from the column map. LoadState builds the preview panel and starts
 * an asynchronous preview load that keeps the control disabled. OnPreviewLoaderCompleted hands the
 * result to LoadPreviewCompleted, which either auto-fills the map or rebuilds the grid through
 * SetDataSource. Row index in targetColumnsTable is used as the target column index in the column
 * map, so every row move or delete also calls Map.MoveColumn to keep the two aligned.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Devart.Shell.Wizards;
using DevExpress.XtraBars;
using Devart.Shell;
using System.Data;
using Devart.Shell.Controls;
using DevExpress.XtraGrid.Columns;
using Devart.SytaTor;
using Devart.SytaTor.DbObjects;
using DevExpress.XtraGrid.Views.Base;
using Devart.SytaTor.DataImport;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using System.Drawing.Text;
using Devart.Shell.Common.Utils;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.Utils;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Summary description for DataImportMappingControl.
	/// </summary>
	internal partial class DataImportMappingControl : ScalableControl
	{
		/// <summary>
		/// Field names of the backing DataTable; SetDataSource also copies each field name into the
		/// grid column's Name, so grid column lookups and the e.Column.Name comparisons use these
		/// same strings.
		/// </summary>
		protected const string colColumn = "column";

		protected const string colType = "type";

		protected const string colSource = "source";

		protected const string colCustomKey = "customKey";

		protected const string colDefaultValue = "defaultValue";

		private System.ComponentModel.IContainer components;
		private SplitContainerWithLayoutFix splitContainer;
		private CustomGridControl targetGrid;
		private CustomGridView targetView;
		private NameRepositoryItemImageComboBox repositoryItemName;
		/// <summary>
		/// Rebuilt by SetDataSource with one row per target column, in Target.Columns order; a
		/// row's index is the target index passed to Map.GetByTarget and Map.MoveColumn.
		/// </summary>
		private System.Data.DataTable targetColumnsTable;
		private BarButtonItem btEdit;
		private Bar toolBar;
		private BarButtonItem btRemove;
		private BarButtonItem btAdd;
		private BarButtonItem btMoveUp;
		private BarButtonItem btMoveDown;
		private BarButtonItem btFillMapping;
		private BarButtonItem btClear;
		private BarManager barManager;
		private StyledBarAndDockingController barAndDockingController;
		private BarDockControl barDockControlTop;
		private ToolTipController toolTipController;
		private WaitControl waitControl;
		private System.Windows.Forms.Timer timer;
		/// <summary>
		/// Hit info of a left press inside a row, kept until the pointer leaves the drag rectangle;
		/// null when no drag is pending.
		/// </summary>
		private GridHitInfo dragHitInfo;
		private DataImportWizard dataImportWizard;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
		private PopupMenu popupMenu;
		/// <summary>
		/// The loader whose completion is still wanted; it is set to null when it completes or is
		/// cancelled, so a late completion from an older loader lands in the cancelled branch of
		/// OnPreviewLoaderCompleted.
		/// </summary>
		protected PreviewLoader previewLoader;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataImportMappingControl"/> class.
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataImportMappingControl(DataImportWizard wizard)
		{
			// Controls must exist before LocalizeComponent and InitImageList set their captions
			// and images; neither uses the wizard, so it is stored last.
			InitializeComponent();
			LocalizeComponent();
			InitImageList();
			// Overrides the wait caption that LocalizeComponent has just set.
			waitControl.Caption = CommonServicesSR.PleaseWait;
			dataImportWizard = wizard;
		}


        /// <summary>
		/// Clean up any resources being used.
		/// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void Dispose(bool disposing)
		{
			if(disposing )
			{
				// Setting AllowDrop back to false unregisters the grid as a drop target before the
				// owned components are disposed.
				targetGrid.AllowDrop = false;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

        protected DataImportWizard DataImportWizard
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return dataImportWizard; }
        }

        /// <summary>
        /// Adding, deleting, moving and editing columns are allowed only while the target table is
        /// in the New state; an existing table's columns can only be viewed and keyed.
        /// </summary>
        protected bool CanEditTarget
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return Target.ObjectState == DbObjectState.New; }
		}

        protected IDbTable Target
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return dataImportWizard.Target; }
		}

        protected ColumnMap Map
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return dataImportWizard.DataImport.ColumnMap; }
		}

        protected System.Data.DataTable TargetColumnsTable
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return targetColumnsTable; }
		}

        protected CustomGridView TargetView
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            get { return targetView; }
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void UpdateKeys()
		{
			// Does nothing before SetDataSource has built the table; AcceptChanges then clears the
			// row states set by these writes.
			if (targetColumnsTable != null)
			{
				for(int i = 0; i < targetColumnsTable.Rows.Count; i++)
				{
					DataRow row = targetColumnsTable.Rows[i];
					var column = (IDbColumn)row[colColumn];
					row[colCustomKey] = GetColumnIsKeyValue(column);
				}
				targetColumnsTable.AcceptChanges();
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void LoadPreview()
		{
			// A new loader is created on every call; Enabled is false for the whole load, so
			// UpdateToolbar disables every button, each being ANDed with Enabled. The 200 ms timer
			// shows the wait control only if the load is still running when it ticks.
			this.previewLoader = this.CreatePreviewLoader();
			this.previewLoader.PreviewLoaderCompleted += OnPreviewLoaderCompleted;
			Enabled = false;
			timer.Start();
			previewLoader.LoadPreviewDataAsync();
			UpdateToolbar();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected override void AdjustControls()
		{
			// Centers the wait control; for a 488 by 344 client area and a 148 by 57 control, Left
			// is (488 - 148) / 2 = 170 and Top is (344 - 57) / 2 = 143 after integer division.
			waitControl.Left = (ClientRectangle.Width - waitControl.Width) / 2;
			waitControl.Top = (ClientRectangle.Height - waitControl.Height) / 2;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void LoadPreviewCompleted(object data)
		{
			// A null result comes from a failed load; the control then stays disabled and the
			// parent page's NextTimeReload is called. With AutoFill, FillMapping rebuilds the grid
			// itself, so SetDataSource is called only on the other branch.
			if (data != null)
			{
				Enabled = true;
				ValidateMapping();
				if (dataImportWizard.DataImport.AutoFill)
				{
					FillMapping(false);
				}
				else
				{
					this.SetDataSource();
				}
				UpdateControls();
				UpdatePreviewSelection();
			}
			else
			{
				((DataImportMappingPage)Parent).NextTimeReload();
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual DataTable CreateDataTable()
        {
            // Column order here must match the array order produced by GetColumnRow and
            // EditColumn, which write cells by position.
            DataTable table = new DataTable();
            table.Locale = System.Globalization.CultureInfo.InvariantCulture;
            table.Columns.Add(colCustomKey, typeof(bool)).Caption = GlossaryRes.Key;
            table.Columns.Add(colColumn, typeof(object)).Caption = DataExportImportSR.NameColumnCaption;
            table.Columns.Add(colType, typeof(string)).Caption = DataExportImportSR.TypeColumnCaption;
            table.Columns.Add(colSource, typeof(string)).Caption = DataExportImportSR.SourceColumnCaption;
            table.Columns.Add(colDefaultValue, typeof(string)).Caption = DataExportImportSR.DefaultValue;
            return table;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal virtual void LoadState()
		{
			// The preview is placed in the lower split panel before loading, since the load result
			// is shown there.
			this.CreatePreview(this.splitContainer.Panel2);
			this.LoadPreview();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected internal virtual void SaveState()
		{
			// Acts only while a load is pending: it cancels it, hides the wait control, resets the
			// data adapter and calls NextTimeReload on the parent page. When FillMapping is
			// reached from a finished load, previewLoader is already null and nothing here runs.
			if (previewLoader != null)
			{
				previewLoader.CancelLoadPreviewAsync();
                previewLoader = null;
				timer.Stop();
				waitControl.Visible = false;
                this.DataImportWizard.DataImport.DataAdapter.Reset();
				((WizardPage)(Control)Parent).NextTimeReload();
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void UpdateControls()
		{
			this.targetView.LayoutChanged();
			this.UpdateToolbar();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void UpdateMappingView()
		{
			// One layout refresh after the loop instead of one per mapping.
			foreach(ColumnMapping mapping in Map)
			{
				UpdateMappingView(mapping.SourceColumnIndex, mapping.TargetColumnIndex);
			}
			targetView.LayoutChanged();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual object[] GetColumnRow(IDbColumn column)
        {
            // Looks up the mapping by the column's index in Target.Columns, which matches its row
            // index; the source cell always starts as the None text and the default value comes
            // from the mapping, or null when unmapped.
            var map = Map.GetByTarget(Target.Columns.IndexOf(column));
            var defaultValue = map == null ? null : map.DefaultValue;

            return new object[] {
                GetColumnIsKeyValue(column),
                column,
                ((DbColumnType)column.DataType).GetTypeString(column.ServerInformation),
                DataExportImportSR.None,
                defaultValue
                };
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected bool GetColumnIsKeyValue(IDbColumn column)
        {
            ColumnMapping map = Map.GetByTarget(Target.Columns.IndexOf(column));
            // Unmapped columns report false, so their key checkbox is cleared.
            return (map != null) ? map.IsKey : false;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual bool CanMapColumn()
		{
			// True when the focused row has no mapping yet.
			int index = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
			return Map.GetByTarget(index) == null;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected virtual void DeleteColumn()
		{
			// Removes the focused row and calls Map.MoveColumn with -1 as the new index, so the
			// map's target indexes stay aligned with the rows that remain.
			int index = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
			targetColumnsTable.Rows.RemoveAt(index);
			targetColumnsTable.AcceptChanges();
			Map.MoveColumn(index, -1);
			targetGrid.Refresh();
			UpdateToolbar();
			UpdatePreviewSelection();
			dataImportWizard.OnMappingChanged();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void ClearMapping()
		{
			// The per-target view update runs before Map.Clear, since the loop reads the mappings
			// that Clear removes; -1 is passed as the source index for each.
			Map.ForEach(mapping => UpdateMappingView(-1, mapping.TargetColumnIndex));
			Map.Clear();
			dataImportWizard.OnMappingChanged();
			UpdateControls();
			UpdatePreviewSelection();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void FillMapping(bool manual)
		{
			// Cancels any pending preview load first, then rebuilds the map and the whole grid
			// from it.
			SaveState();
			AutoFill();
			SetDataSource();
			UpdateMappingView();
			UpdateControls();
			UpdatePreviewSelection();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void AutoFill()
		{
			dataImportWizard.DataImport.DoAutoFill(null);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void SetDataSource()
		{
			// Builds a fresh table each time; each row is added before its ItemArray is set from
			// GetColumnRow.
			targetColumnsTable = CreateDataTable();

			IDbTable target = Target;
			for (int column = 0; column < target.Columns.Count; column++)
			{
				IDbColumn dbColumn = target.Columns[column];
				DataRow dataRow = targetColumnsTable.NewRow();
				targetColumnsTable.Rows.Add(dataRow);
				dataRow.ItemArray = GetColumnRow(dbColumn);
			}

			// BeginDataUpdate and EndDataUpdate bracket the data source swap, and finally ensures
			// EndDataUpdate runs even if PopulateColumns throws.
			targetView.BeginDataUpdate();
			try
			{
				targetGrid.DataSource = targetColumnsTable;
				targetView.PopulateColumns();
			}
			finally
			{
				targetView.EndDataUpdate();
			}

			targetView.BeginUpdate();
			try
			{
				foreach (GridColumn column in targetView.Columns)
				{
					// PopulateColumns creates grid columns named by the grid; renaming them to
					// their field names lets the Columns[colCustomKey] style lookups below and in
					// other handlers work.
					column.Name = column.FieldName;
					column.Caption = targetColumnsTable.Columns[column.Name].Caption;
				}

                // The key column is 50 scaled units wide when the shell culture's two-letter
                // language is "ru", and 40 otherwise.
                if (Shell.ServiceManager.Shell != null && string.Compare(Shell.ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.OrdinalIgnoreCase) == 0)
                {
                    targetView.Columns[colCustomKey].Width = WinUtils.Scale(50);
                }
                else
                {
                    targetView.Columns[colCustomKey].Width = WinUtils.Scale(40);
                }

			    targetView.Columns[colCustomKey].OptionsColumn.AllowSize = false;
			    targetView.Columns[colCustomKey].OptionsColumn.FixedWidth = true;
				// The key column is hidden for a New target and shown first for an existing one.
				targetView.Columns[colCustomKey].VisibleIndex = dataImportWizard.Target.ObjectState == DbObjectState.New ? -1 : 0;
				targetView.Columns[colColumn].OptionsColumn.AllowEdit = false;
				targetView.Columns[colColumn].ColumnEdit = repositoryItemName;
				targetView.Columns[colType].OptionsColumn.AllowEdit = false;
			}
			finally
			{
				targetView.EndUpdate();
			}
			
			UpdateMappingView();
			UpdatePreview();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected virtual void OnCellValueChanged(CellValueChangedEventArgs e)
		{
			// Edits are written to the map only for mapped rows; a key toggle on an unmapped row
			// changes only the table cell.
			if (e.Column.Name == colCustomKey)
			{
				ColumnMapping mapping = Map.GetByTarget(TargetView.GetDataSourceRowIndex(e.RowHandle));
				if (mapping != null)
				{
					mapping.IsKey = (bool)e.Value;
				}
			}
			else if (e.Column.Name == colDefaultValue)
			{
				int index = TargetView.GetDataSourceRowIndex(e.RowHandle);
				ColumnMapping mapping = Map.GetByTarget(index);
				if (mapping != null)
				{
					mapping.DefaultValue = e.Value.ToString();
				}
				else
				{
					// An unmapped row still keeps its default value when its column is listed in
					// UnmappedNotNullTargetColumns; otherwise the edit is dropped.
					UnmappedNotNullTargetColumn unmappedColumn = Map.UnmappedNotNullTargetColumns.Get((IDbColumn)targetColumnsTable.Rows[index][colColumn]);
					if (unmappedColumn != null)
					{
						unmappedColumn.DefaultValue = e.Value.ToString();
					}
				}
			}
		}

		#region private mehods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        protected void UpdateToolbar()
		{
			// Each button requires Enabled, so every action is off while a preview is loading.
			btAdd.Enabled = Enabled && IsAddActionEnabled();
			btRemove.Enabled = Enabled && IsRemoveActionEnabled();
			btEdit.Enabled = Enabled && IsRowFocused();
			// When the focused column cannot be edited, the Edit button is relabelled as View,
			// matching the Viewing mode EditColumn opens for such columns.
			if(IsRowFocused() && !CanEditTarget)
			{
				btEdit.Caption = DataExportImportSR.ViewCaption;
				btEdit.Hint = DataExportImportSR.ViewHint;
			}else
			{
				btEdit.Caption = DataExportImportRes.DataImportMappingControl_btEdit_Caption;
				btEdit.Hint = DataExportImportRes.DataImportMappingControl_btEdit_Hint;
			}
			btMoveUp.Enabled = Enabled && IsMoveActionEnabled(false);
			btMoveDown.Enabled = Enabled && IsMoveActionEnabled(true);
			btFillMapping.Enabled = Enabled;
			btClear.Enabled = Enabled && Map.Count > 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool EditColumn(bool isNew, IDbColumn column)
		{
			// Returns false with no dialog when the provider's container has no editor factory.
			// Mode is Creating for a new column, Editing for a column still in the New state and
			// Viewing otherwise; only an OK result reports success.
			IIocContainer container = ServiceManager.GetContainer(DataImportWizard.Provider);
			if (container.IsRegistered<IDbObjectEditorFactory>())
			{
	            IDbObjectEditorForm editorForm =
		                container.Resolve<IDbObjectEditorFactory>().CreateEditorForm(column.ObjectType, column.OwnerObject.ObjectType);
	            EditorFormMode mode;
	            if (isNew)
	            {
		            mode = EditorFormMode.Creating;
	            }
	            else
	            {
		            mode = column.ObjectState == DbObjectState.New ? EditorFormMode.Editing : EditorFormMode.Viewing;
	            }
	            editorForm.Initialize(mode, column, column.OwnerObject);
	            return editorForm.ShowDialog() == DialogResult.OK;
			}
			return false;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void New()
		{
			// The created column reaches the grid only when its editor dialog closes with OK.
			var column = Target.CreateColumn();
			if (this.EditColumn(true, column))
			{
				this.AddColumn(column);
				this.UpdateToolbar();
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Edit()
		{
			// Re-reads the column from its row after OK so the name, type and key cells show the
			// edited values.
			var dataRow = targetView.GetDataRow(targetView.FocusedRowHandle);
			IDbColumn column = (IDbColumn)dataRow[colColumn];
			if (this.EditColumn(false, column))
			{
				this.EditColumn(column, dataRow);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddColumn(IDbColumn column)
		{
			// Appends a row at the end, fills it and then focuses it, at index Rows.Count - 1.
			DataRow row = targetColumnsTable.NewRow();
			targetColumnsTable.Rows.Add(row);

			this.EditColumn(column, row);

			targetView.FocusedRowHandle = targetView.GetRowHandle(targetColumnsTable.Rows.Count - 1);
			targetView.SelectRow(targetView.FocusedRowHandle);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void EditColumn(IDbColumn column, DataRow row)
		{
			// Notifies the wizard before rewriting the row; cells are written by position in the
			// CreateDataTable order, then AcceptChanges clears the row state.
			dataImportWizard.OnMappingChanged();
			var itemArray = GetColumnRow(column);
			for (int i = 0; i < itemArray.Length; i++)
			{
				row[i] = itemArray[i];
			}
			targetColumnsTable.AcceptChanges();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void Move(bool moveDown, bool moveSelection)
		{
			int currentIndex = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
			// Moves by one position; for example, focused row 3 moving down gives newIndex 4.
			int newIndex = currentIndex + (moveDown ? 1 : -1);
			MoveRow(currentIndex, newIndex, moveSelection);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MoveRow(int oldIndex, int newIndex, bool moveFocus)
		{
			// The table row and the map are moved with the same indexes so target indexes stay
			// matched; focus follows the row only when moveFocus is true, as for the buttons and
			// drag-and-drop.
			this.MoveDataRow(oldIndex, newIndex);
			Map.MoveColumn(oldIndex, newIndex);
			targetView.FocusedRowHandle = targetView.GetRowHandle(moveFocus ? newIndex : oldIndex);
			UpdateToolbar();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void MoveDataRow(int oldIndex, int newIndex)
		{
			// Copies the values into a new row, removes the old one and inserts the copy. With
			// rows A B C D E, moving index 1 to 3 removes B to give A C D E, then inserts at 3 to
			// give A C D B E, so the row ends at newIndex.
			DataRow row = targetColumnsTable.NewRow();
			row.ItemArray = (object[])targetColumnsTable.Rows[oldIndex].ItemArray.Clone();
			targetColumnsTable.Rows.RemoveAt(oldIndex);
			targetColumnsTable.Rows.InsertAt(row, newIndex);
		}

		// BarItem update

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsRowFocused()
		{
			// Int32.MinValue is the grid's invalid row handle, meaning no row has focus.
			return targetView.FocusedRowHandle != Int32.MinValue;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsRemoveActionEnabled()
		{
            // Needs an editable target with at least one column.
            return CanEditTarget && Target.Columns.Count > 0;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsAddActionEnabled()
		{
			return CanEditTarget;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private bool IsMoveActionEnabled(bool moveDown)
		{
			// With five rows, index 0 cannot move up and index 4 cannot move down, since the
			// checks are index > 0 and index < Rows.Count - 1.
			if (!CanEditTarget || targetView.FocusedRowHandle == Int32.MinValue)
			{
				return false;
			}

			int index = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
			if (!moveDown)
			{
				return index > 0;
			}
			else
			{
				return index < targetColumnsTable.Rows.Count - 1;
			}
		}
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitImageList()
		{
			// Without an image repository service, the buttons and the name editor keep no images.
			if(!ServiceManager.IsServiceRegistered<IImageRepository>()) return;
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

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void LocalizeComponent()
		{
			// Replaces the captions and hints written in InitializeComponent with localized
			// resources.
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

		#endregion

		#region Event Handlers

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetGrid_DoubleClick(object sender, EventArgs e)
		{
			// The event arguments are cast to MouseEventArgs; only a left double-click that lands
			// inside a row opens the editor.
			if(((MouseEventArgs)e).Button != MouseButtons.Left) return;
			if(IsRowFocused() && targetView.CalcHitInfo(targetGrid.PointToClient(MousePosition)).InRow) 
				Edit();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetGrid_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Enter edits, Delete removes and Insert adds, each only when its action is allowed;
			// Ctrl+Up and Ctrl+Down move the focused row, leaving focus at the old position.
			switch(e.KeyCode)
			{
				case Keys.Enter:
					if (IsRowFocused()) Edit();
					break;
				case Keys.Delete:
					if (IsRemoveActionEnabled()) DeleteColumn();
					break;
				case Keys.Insert:
					if (IsAddActionEnabled()) New();
					break;
				case Keys.Up:
				case Keys.Down:
					bool down = e.KeyCode == Keys.Down;
					if (e.Control && IsMoveActionEnabled(down)) Move(down, false);
					break;
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetGrid_MouseDown(object sender, MouseEventArgs e)
		{
			// Records a left press inside a row as the possible start of a row drag.
			if (e.Button != MouseButtons.Left) return;
			var hitInfo = targetView.CalcHitInfo(e.Location);
			if (!hitInfo.InRow) return;
			dragHitInfo = hitInfo;
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetGrid_MouseMove(object sender, MouseEventArgs e)
		{
			if (dragHitInfo != null && targetView.IsValidRowHandle(dragHitInfo.RowHandle))
			{
				if (e.Button == MouseButtons.Left)
				{
					// The drag starts once the pointer leaves a DragSize rectangle centered on the
					// press point; with a 4 by 4 size and a press at (100, 50), the rectangle
					// spans x 98 to 101, so moving to x 103 starts it.
					Rectangle dragSize = new Rectangle(new Point(dragHitInfo.HitPoint.X - SystemInformation.DragSize.Width / 2,
						dragHitInfo.HitPoint.Y - SystemInformation.DragSize.Height / 2), SystemInformation.DragSize);
					if (!dragSize.Contains(e.Location))
					{
						// The payload pairs this view with the dragged row handle; clearing
						// dragHitInfo allows one drag per press.
						targetGrid.DoDragDrop(new object[] { targetView, dragHitInfo.RowHandle }, DragDropEffects.All);
						dragHitInfo = null;
					}
				}
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetGrid_DragDrop(object sender, DragEventArgs e)
		{
			// Drops outside a row, or payloads not built by this grid's own drag, are ignored;
			// DragOver has already left the effect at None when the target is not editable, so no
			// drop arrives then.
			var hitInfo = targetView.CalcHitInfo(targetGrid.PointToClient(new Point(e.X, e.Y)));
			if (!hitInfo.InRow) return;
			var data = (object[])e.Data.GetData(typeof(object[]));
			if (data.Length == 2 && data[0] == targetView && data[1] is int) // internal drag-n-drop
			{
				int rowHandle = (int)data[1];
				// Dropping a row onto itself does nothing; otherwise the row moves to the drop
				// row's index and keeps focus.
				if (rowHandle == hitInfo.RowHandle) return;
				MoveRow(
					targetView.GetDataSourceRowIndex(rowHandle),
					targetView.GetDataSourceRowIndex(hitInfo.RowHandle),
					true);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetGrid_DragOver(object sender, DragEventArgs e)
		{
			// The effect starts as None so that every rejected case refuses the drop; only an
			// editable target, a row under the pointer and a payload from this view on another row
			// gives Move.
			e.Effect = DragDropEffects.None;

			if (CanEditTarget)
			{
				GridHitInfo hitInfo = targetView.CalcHitInfo(targetGrid.PointToClient(new Point(e.X, e.Y)));
				if (!hitInfo.InRow) return;

				object[] data = e.Data.GetData(typeof(object[])) as object[];
				if (data != null && data.Length == 2 && data[0] == targetView && data[1] is int)
				{
					if ((int)data[1] == hitInfo.RowHandle) return;
					e.Effect = DragDropEffects.Move;
				}
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetView_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
		{
			// Refreshes the toolbar state and preview selection for the newly focused row.
			this.UpdateControls();
			this.UpdatePreviewSelection();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btFillMapping_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Passes true to FillMapping, while the auto-fill after a preview load passes false.
			FillMapping(true);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btClear_ItemClick(object sender, ItemClickEventArgs e)
		{
			ClearMapping();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btMoveDown_ItemClick(object sender, ItemClickEventArgs e)
		{
			Move(true, true);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btMoveUp_ItemClick(object sender, ItemClickEventArgs e)
		{
			Move(false, true);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btEdit_ItemClick(object sender, ItemClickEventArgs e)
		{
			Edit();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btAdd_ItemClick(object sender, ItemClickEventArgs e)
		{
			New();
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void btRemove_ItemClick(object sender, ItemClickEventArgs e)
		{
			// Calls DeleteColumn without the IsRemoveActionEnabled check used by the Delete key;
			// the button's enabled state is set in UpdateToolbar.
			DeleteColumn();
		}
		
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetView_CustomDrawCell(object sender, RowCellCustomDrawEventArgs e)
		{
			// Mapped rows are drawn bold in every column except the default value column.
			int sourceRowIndex = targetView.GetDataSourceRowIndex(e.RowHandle);
			if (Map.GetByTarget(sourceRowIndex) != null && e.Column.FieldName != colDefaultValue)
			{
				e.Appearance.Font = new Font(e.Appearance.Font, FontStyle.Bold);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetView_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			OnCellValueChanged(e);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void targetView_ShowingEditor(object sender, CancelEventArgs e)
		{
			// The default value editor opens only on rows that are mapped or whose column is in
			// UnmappedNotNullTargetColumns; otherwise it is cancelled.
			if (!e.Cancel && targetView.IsValidRowHandle(targetView.FocusedRowHandle) && targetView.FocusedColumn != null && 
				targetView.FocusedColumn.FieldName == colDefaultValue)
			{
				int sourceIndex = targetView.GetDataSourceRowIndex(targetView.FocusedRowHandle);
				if (Map.GetByTarget(sourceIndex) == null && !Map.UnmappedNotNullTargetColumns.Contains((IDbColumn)targetView.GetDataRow(sourceIndex)[colColumn]))
				{
					e.Cancel = true;
				}
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void OnPreviewLoaderCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// Only the current loader's result is used; it is cleared and the timer stopped before
			// LoadPreviewCompleted runs, so a FillMapping started from there does not cancel it
			// again through SaveState. An error is passed to the shell handler and treated as a
			// null result.
			if(sender == previewLoader)
			{
				var preview = previewLoader;
				previewLoader = null;
				waitControl.Visible = false;
				timer.Stop();
				if(e.Error != null)
				{
					ServiceManager.HandleException(this, e.Error);
					this.LoadPreviewCompleted(null);
				}
				else
				{
					LoadPreviewCompleted(e.Result);
				}
				DisposePreview(preview);
			}
			else
			{
				// Cancelled Preview
				DisposePreview((PreviewLoader)sender);
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void DisposePreview(PreviewLoader preview)
		{
			// Unsubscribes before cancelling and disposing, so this loader raises no more
			// completions into the control.
			if (preview != null)
			{
				preview.PreviewLoaderCompleted -= this.OnPreviewLoaderCompleted;
				preview.CancelLoadPreviewAsync();
				preview.Dispose();
			}
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void timer_Tick(object sender, EventArgs e)
		{
			// Stops the timer so it fires only once per load, then shows the wait control on top
			// of the grid and centers it.
			timer.Stop();
			waitControl.Visible = true;
			waitControl.BringToFront();
			this.AdjustControls();
		}

		#endregion Event Handlers

        /// <summary>
        /// Builds the grid, toolbar, context menu and wait control. The toolbar and popup menu link
        /// the same button items, so UpdateToolbar sets both at once; the 200 ms timer interval is
        /// the delay before the wait control appears.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.repositoryItemName = new NameRepositoryItemImageComboBox();
			this.waitControl = new Devart.Shell.Controls.WaitControl();
			this.timer = new System.Windows.Forms.Timer(this.components);
			this.splitContainer = new Devart.Shell.Controls.SplitContainerWithLayoutFix();
			this.targetGrid = new Devart.Shell.Controls.CustomGridControl();
			this.targetView = new Devart.Shell.Controls.CustomGridView();
			this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
			this.btAdd = new DevExpress.XtraBars.BarButtonItem();
			this.btRemove = new DevExpress.XtraBars.BarButtonItem();
			this.btEdit = new DevExpress.XtraBars.BarButtonItem();
			this.btMoveUp = new DevExpress.XtraBars.BarButtonItem();
			this.btMoveDown = new DevExpress.XtraBars.BarButtonItem();
			this.btFillMapping = new DevExpress.XtraBars.BarButtonItem();
			this.btClear = new DevExpress.XtraBars.BarButtonItem();
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.toolBar = new DevExpress.XtraBars.Bar();
			this.barAndDockingController = new Devart.Shell.Controls.StyledBarAndDockingController(this.components);
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.toolTipController = new DevExpress.Utils.ToolTipController(this.components);
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.Panel1.SuspendLayout();
			this.splitContainer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.targetGrid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.targetView)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			this.SuspendLayout();
			// 
			// repositoryItemName
			// 
			this.repositoryItemName.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.repositoryItemName.Name = "repositoryItemName";
			// 
			// waitControl
			// 
			this.waitControl.Active = false;
			this.waitControl.AutoSize = true;
			this.waitControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.waitControl.Caption = "Please Wait";
			this.waitControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.waitControl.Description = "Loading data...";
			this.waitControl.DrawBorder = true;
			this.waitControl.Location = new System.Drawing.Point(0, 0);
			this.waitControl.Margin = new System.Windows.Forms.Padding(0);
			this.waitControl.Name = "waitControl";
			this.waitControl.Padding = new System.Windows.Forms.Padding(1);
			this.waitControl.Size = new System.Drawing.Size(148, 57);
			this.waitControl.TabIndex = 1;
			this.waitControl.Visible = false;
			// 
			// timer
			// 
			this.timer.Interval = 200;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Location = new System.Drawing.Point(0, 29);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			// 
			// splitContainer.Panel1
			// 
			this.splitContainer.Panel1.Controls.Add(this.targetGrid);
			this.splitContainer.Size = new System.Drawing.Size(488, 315);
			this.splitContainer.SplitterDistance = 156;
			this.splitContainer.TabIndex = 0;
			// 
			// targetGrid
			// 
			this.targetGrid.AllowDrop = true;
			this.targetGrid.CurrentPageOffset = 0;
			this.targetGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.targetGrid.EditImmediatelly = false;
			this.targetGrid.Location = new System.Drawing.Point(0, 0);
			this.targetGrid.MainView = this.targetView;
			this.targetGrid.Name = "targetGrid";
			this.targetGrid.PopupMenu = this.popupMenu;
			this.targetGrid.Size = new System.Drawing.Size(488, 156);
			this.targetGrid.TabIndex = 0;
			this.targetGrid.ToolTipController = this.toolTipController;
			this.targetGrid.UseDisabledStatePainter = false;
			this.targetGrid.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.targetView});
			this.targetGrid.DragDrop += new System.Windows.Forms.DragEventHandler(this.targetGrid_DragDrop);
			this.targetGrid.DragOver += new System.Windows.Forms.DragEventHandler(this.targetGrid_DragOver);
			this.targetGrid.DoubleClick += new System.EventHandler(this.targetGrid_DoubleClick);
			this.targetGrid.KeyDown += new System.Windows.Forms.KeyEventHandler(this.targetGrid_KeyDown);
			this.targetGrid.MouseDown += new System.Windows.Forms.MouseEventHandler(this.targetGrid_MouseDown);
			this.targetGrid.MouseMove += new System.Windows.Forms.MouseEventHandler(this.targetGrid_MouseMove);
			// 
			// targetView
			// 
			this.targetView.AllowEditorNullInput = false;
			this.targetView.AllowReorderingDuringCustomization = false;
			this.targetView.AlwaysShowHint = true;
			this.targetView.BestFitMaxColumnsCount = ((ushort)(0));
			this.targetView.CustomizationHelpKeyword = "Devart.Shell.VisibleColumns";
			this.targetView.DoubleClickSupressesClick = false;
			this.targetView.GridControl = this.targetGrid;
			this.targetView.KeepSelection = false;
			this.targetView.Name = "targetView";
			this.targetView.OptionsCustomization.AllowColumnMoving = false;
			this.targetView.OptionsCustomization.AllowFilter = false;
			this.targetView.OptionsCustomization.AllowGroup = false;
			this.targetView.OptionsCustomization.AllowSort = false;
			this.targetView.OptionsNavigation.UseTabKey = false;
			this.targetView.OptionsSelection.EnableAppearanceFocusedCell = false;
			this.targetView.OptionsView.ShowGroupPanel = false;
			this.targetView.RowHeight = 20;
			this.targetView.UseGdiPlusPainter = false;
			this.targetView.CustomDrawCell += new DevExpress.XtraGrid.Views.Base.RowCellCustomDrawEventHandler(this.targetView_CustomDrawCell);
			this.targetView.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.targetView_ShowingEditor);
			this.targetView.FocusedRowChanged += new DevExpress.XtraGrid.Views.Base.FocusedRowChangedEventHandler(this.targetView_FocusedRowChanged);
			this.targetView.CellValueChanged += new DevExpress.XtraGrid.Views.Base.CellValueChangedEventHandler(this.targetView_CellValueChanged);
			// 
			// popupMenu
			// 
			this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMoveUp, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMoveDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.btFillMapping, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btClear)});
			this.popupMenu.Manager = this.barManager;
			this.popupMenu.Name = "popupMenu";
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
			this.barManager.AllowCustomization = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.toolBar});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.btAdd,
            this.btRemove,
            this.btEdit,
            this.btMoveUp,
            this.btMoveDown,
            this.btFillMapping,
            this.btClear});
			this.barManager.MaxItemId = 7;
			// 
			// toolBar
			// 
			this.toolBar.BarName = "toolBar";
			this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
			this.toolBar.DockCol = 0;
			this.toolBar.DockRow = 0;
			this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.btAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.btRemove),
            new DevExpress.XtraBars.LinkPersistInfo(this.btEdit),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMoveUp, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btMoveDown),
            new DevExpress.XtraBars.LinkPersistInfo(this.btFillMapping, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.btClear)});
			this.toolBar.OptionsBar.AllowQuickCustomization = false;
			this.toolBar.OptionsBar.DisableClose = true;
			this.toolBar.OptionsBar.DisableCustomization = true;
			this.toolBar.OptionsBar.DrawDragBorder = false;
			this.toolBar.OptionsBar.UseWholeRow = true;
			this.toolBar.Text = "toolBar";
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PropertiesBar.DefaultGlyphSize = new System.Drawing.Size(16, 16);
			this.barAndDockingController.PropertiesBar.DefaultLargeGlyphSize = new System.Drawing.Size(32, 32);
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Size = new System.Drawing.Size(488, 29);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 344);
			this.barDockControlBottom.Size = new System.Drawing.Size(488, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 29);
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 315);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(488, 29);
			this.barDockControlRight.Size = new System.Drawing.Size(0, 315);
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
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.waitControl);
			this.Controls.Add(this.splitContainer);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.Name = "DataImportMappingControl";
			this.Size = new System.Drawing.Size(488, 344);
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemName)).EndInit();
			this.splitContainer.Panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.targetGrid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.targetView)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.popupMenu)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void toolTipController_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			// Shows an immediate tooltip with the key column text when the hit test reports
			// InColumn for the key column.
			GridHitInfo hitInfo = targetView.CalcHitInfo(e.ControlMousePosition);
			if (hitInfo.InColumn && hitInfo.Column == targetView.Columns[colCustomKey])
			{
				e.Info = new ToolTipControlInfo(hitInfo.RowHandle, DataExportImportSR.KeyColumnToolTip);
				e.Info.ToolTipImage = ServiceManager.Images.GetImage(22);
				e.Info.ImmediateToolTip = true;
			}
		}
	}
}
