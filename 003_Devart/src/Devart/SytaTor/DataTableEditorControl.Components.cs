/*
 * Builds the editor's toolbar and its grid control, which holds a list view (LVDataGridView) and a
 * card view (CVDataGridView), and handles the editing, keyboard, mouse and paging events that come
 * from them. InitializeComponent creates the bar items and both views and hooks the handlers.
 * dataGrid_ViewRegistered then attaches focus, selection and drawing handlers to every column view
 * the grid registers, and dataGrid_ViewRemoved detaches most of them again. Cell edits set the
 * shared hasPendingChanges flag, which dataGrid_MouseUp later reads to commit the current row.
 * Focus and cell changes are passed on to LOB consumers through RaiseDataValueChanged. SetValue
 * writes one value into every selected cell.
 */
using Devart.SytaTor.Data;
using Devart.SytaTor.Data.Interfaces;
namespace Devart.SytaTor
{
    using Devart.SytaTor.DataEditor;
    using Devart.SytaTor.DataExportImport;
    using Devart.SytaTor.Resources;
    using Devart.Shell.Common.Utils;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraGrid;
    using DevExpress.XtraGrid.Columns;
    using DevExpress.XtraGrid.Views.Base;
    using DevExpress.XtraGrid.Views.Base.ViewInfo;
    using DevExpress.XtraGrid.Views.Card;
    using DevExpress.XtraGrid.Views.Card.ViewInfo;
    using DevExpress.XtraGrid.Views.Grid;
    using DevExpress.XtraGrid.Views.Grid.ViewInfo;
    using Devart.Shell;
    using Devart.Shell.Controls;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Common;
    using System.Drawing;
    using System.Globalization;
    using System.Windows.Forms;

    public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, Devart.Shell.IErrorProvider, ICommandTarget, IClipboardUser
    {
        /// <summary>
        /// SetValue sets this to false before it starts writing, and stops handling further rows as
        /// soon as it is true after a row has been processed.
        /// </summary>
        private bool isShowErrorMessage;
        /// <summary>
        /// SetValue clears this before each run; nothing else in this part of the class reads it.
        /// </summary>
        private bool isProcessNavigationButton;
        // The toolbar's refresh, paging and group-box buttons (InitializeComponent creates them).
        private DevExpress.XtraBars.BarButtonItem refreshCommand, refreshCancelCommand, firstPageCommand, prevPageCommand, nextPageCommand, lastPageCommand;
        /// <summary>
        /// showFilterRowCommand is the toolbar item named btShowGroupBox, and its Checked state
        /// drives the list view's group panel.
        /// </summary>
        private DevExpress.XtraBars.BarCheckItem showFilterRowCommand, paginalModeCommand;

        private DataEditorTableAdapter TableAdapter
        {
            get { return this.tableAdapter; }
        }

        /// <summary>
        /// Creates and configures every toolbar item, the grid control and its two views. The
        /// BeginInit/EndInit pairs and SuspendLayout/ResumeLayout let all property changes apply in
        /// one batch. The page-length combo offers 10, 100 and 1000 and checks typed text in
        /// cbPageLength_Validating. The grid and card view buttons share GroupIndex 1, so they act
        /// as a pair of check buttons. LostFocusTimer fires after 200 ms, and sequential fetching
        /// is switched on for the list view's data controller.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.refreshCommand = new DevExpress.XtraBars.BarButtonItem();
            this.refreshCancelCommand = new DevExpress.XtraBars.BarButtonItem();
            this.miIncrementalSearch = new DevExpress.XtraBars.BarCheckItem();
            this.showFilterRowCommand = new DevExpress.XtraBars.BarCheckItem();
            this.exportToolBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.paginalModeCommand = new DevExpress.XtraBars.BarCheckItem();
            this.firstPageCommand = new DevExpress.XtraBars.BarButtonItem();
            this.prevPageCommand = new DevExpress.XtraBars.BarButtonItem();
            this.miExecuteQueryPageLength = new DevExpress.XtraBars.BarEditItem();
            this.lblPageLength = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
            this.nextPageCommand = new DevExpress.XtraBars.BarButtonItem();
            this.lastPageCommand = new DevExpress.XtraBars.BarButtonItem();
            this.gridViewModeBarButtonItem = new DevExpress.XtraBars.BarButtonItem();
            this.miCardViewMode = new DevExpress.XtraBars.BarButtonItem();

            this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
            this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();

            this.gridControl = new DataGridControl();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController();
            this.LVDataGridView = new DataGridView();
            this.CVDataGridView = new Devart.SytaTor.DataCardView();

            this.fetchingProgressIndicator = new Devart.Shell.Controls.WaitControl();

            this.infoLabel = new DevExpress.XtraEditors.LabelControl();
            this.notificatorTooltipController = new DevExpress.Utils.ToolTipController();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.LVDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CVDataGridView)).BeginInit();
            this.SuspendLayout();
            // 
            // btStartRefresh
            // 
            this.refreshCommand.Id = 0;
            this.refreshCommand.Name = "btStartRefresh";
            // 
            // btStopRefresh
            // 
            this.refreshCancelCommand.Id = 1;
            this.refreshCancelCommand.Name = "btStopRefresh";
            // 
            // btExportData
            // 
            this.exportToolBarButtonItem.Id = 6;
            this.exportToolBarButtonItem.Name = "btExportData";
            // 
            // btPaginalMode
            // 
            this.paginalModeCommand.Id = 7;
            this.paginalModeCommand.Name = "btPaginalMode";
            // 
            // btFirstPage
            // 
            this.firstPageCommand.Id = 8;
            this.firstPageCommand.Name = "btFirstPage";
            // 
            // btPrevPage
            // 
            this.prevPageCommand.Id = 9;
            this.prevPageCommand.Name = "btPrevPage";
            // 
            // edPageLength
            // 
            this.miExecuteQueryPageLength.Id = 10;
            this.miExecuteQueryPageLength.Name = "edPageLength";
            this.miExecuteQueryPageLength.Edit = this.lblPageLength;
            this.miExecuteQueryPageLength.EditWidth = 64;
            // 
            // cbPageLength
            // 
            this.lblPageLength.AutoComplete = false;
            this.lblPageLength.AllowFocused = true;
            this.lblPageLength.Items.AddRange(new object[] {
            "10",
            "100",
            "1000"});
            this.lblPageLength.AllowNullInput = DefaultBoolean.False;
            this.lblPageLength.Validating += new System.ComponentModel.CancelEventHandler(cbPageLength_Validating);
            // 
            // btNextPage
            // 
            this.nextPageCommand.Id = 11;
            this.nextPageCommand.Name = "btNextPage";
            // 
            // btLastPage
            // 
            this.lastPageCommand.Id = 12;
            this.lastPageCommand.Name = "btLastPage";
            // 
            // btAutoSearchMode
            // 
            this.miIncrementalSearch.Id = 14;
            this.miIncrementalSearch.Name = "btAutoSearchMode";
            // 
            // btShowGroupBox
            // 
            this.showFilterRowCommand.Id = 15;
            this.showFilterRowCommand.Name = "btShowGroupBox";
            this.showFilterRowCommand.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.btShowGroupBox_ItemClick);
            // 
            // btGridView
            // 
            this.gridViewModeBarButtonItem.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.gridViewModeBarButtonItem.GroupIndex = 1;
            this.gridViewModeBarButtonItem.Id = 13;
            this.gridViewModeBarButtonItem.Name = "btGridView";
            // 
            // btCardView
            // 
            this.miCardViewMode.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.Check;
            this.miCardViewMode.GroupIndex = 1;
            this.miCardViewMode.Id = 13;
            this.miCardViewMode.Name = "btCardView";
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControl3);
            this.barManager.DockControls.Add(this.barDockControl4);
            this.barManager.DockControls.Add(this.barDockControl1);

            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.refreshCommand,
            this.refreshCancelCommand,
            this.paginalModeCommand,
            this.firstPageCommand,
            this.prevPageCommand,
            this.miExecuteQueryPageLength,
            this.nextPageCommand,
            this.lastPageCommand,
            this.gridViewModeBarButtonItem,
            this.miCardViewMode,
            this.miIncrementalSearch,
            this.showFilterRowCommand});
            this.barManager.MaxItemId = 15;
            this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
            this.barManager.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.BarManager_ItemClick);
            // 
            // toolBar
            // 
            this.toolBar.Text = "Tool Bar";
            this.toolBar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.refreshCommand),
            new DevExpress.XtraBars.LinkPersistInfo(this.refreshCancelCommand),
            new DevExpress.XtraBars.LinkPersistInfo(this.paginalModeCommand, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.firstPageCommand),
            new DevExpress.XtraBars.LinkPersistInfo(this.prevPageCommand),
            new DevExpress.XtraBars.LinkPersistInfo(this.miExecuteQueryPageLength),
            new DevExpress.XtraBars.LinkPersistInfo(this.nextPageCommand),
            new DevExpress.XtraBars.LinkPersistInfo(this.lastPageCommand),
            new DevExpress.XtraBars.LinkPersistInfo(this.gridViewModeBarButtonItem, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.miCardViewMode),
            new DevExpress.XtraBars.LinkPersistInfo(this.showFilterRowCommand, true),
            new DevExpress.XtraBars.LinkPersistInfo(this.miIncrementalSearch)});
            // 
            // tipController
            // 
            this.notificatorTooltipController.AutoPopDelay = 2000;
            this.notificatorTooltipController.ToolTipLocation = DevExpress.Utils.ToolTipLocation.TopCenter;
            this.notificatorTooltipController.ToolTipType = DevExpress.Utils.ToolTipType.Default;
            // 
            // emptyPageLabel
            // 
            this.infoLabel.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            this.infoLabel.Appearance.TextOptions.HAlignment = HorzAlignment.Center;
            this.infoLabel.Visible = false;
            this.infoLabel.AutoSize = true;
            this.infoLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.infoLabel.Text = "This page has no records matching the filter criterion";
            this.infoLabel.Name = "emptyPageLabel";
            this.infoLabel.Font = this.LVDataGridView.Appearance.Row.Font;
            this.toolTipController1.BeforeShow += new DevExpress.Utils.ToolTipControllerBeforeShowEventHandler(this.toolTipController_BeforeShow);
            // 
            // dataGrid
            // 
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.Name = "dataGrid";
            this.gridControl.Size = new System.Drawing.Size(150, 127);
            this.gridControl.TabIndex = 4;
            this.gridControl.ToolTipController = this.toolTipController1;
            this.gridControl.UseEmbeddedNavigator = true;
            this.gridControl.Controls.Add(this.infoLabel);
            this.gridControl.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGrid_MouseUp);
            this.gridControl.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGrid_MouseDown);
            this.gridControl.KeyDown += new System.Windows.Forms.KeyEventHandler(this.dataGrid_KeyDown);
            this.gridControl.KeyUp += new System.Windows.Forms.KeyEventHandler(this.dataGrid_KeyUp);
            this.gridControl.ViewRegistered += new DevExpress.XtraGrid.ViewOperationEventHandler(this.dataGrid_ViewRegistered);
            this.gridControl.ViewRemoved += new DevExpress.XtraGrid.ViewOperationEventHandler(this.dataGrid_ViewRemoved);
            // 
            // dataGridView
            // 
            this.LVDataGridView.GridControl = this.gridControl;
            this.LVDataGridView.Name = "dataGridView";
            ((ISequentialFetchController)(object)this.LVDataGridView.DataController).IsSequentialFetchUsed = true;
            this.LVDataGridView.CellValueChanged += new CellValueChangedEventHandler(this.DataView_CellValueChanged);
            this.LVDataGridView.ColumnFilterChanged += new System.EventHandler(this.dataGridView_ColumnFilterChanged);
            this.LVDataGridView.CustomColumnDisplayText += new DevExpress.XtraGrid.Views.Base.CustomColumnDisplayTextEventHandler(this.dataGridView_CustomColumnDisplayText);
            this.LVDataGridView.SimulateMultiCheck = false;
            this.LVDataGridView.ShowFilterPopupListBox += new DevExpress.XtraGrid.Views.Grid.FilterPopupListBoxEventHandler(this.dataGridView_ShowFilterPopupListBox);
            this.LVDataGridView.OptionsFind.AllowFindPanel = false;
            // 
            // dataCardView
            // 
            this.CVDataGridView.GridControl = this.gridControl;
            this.CVDataGridView.Name = "dataCardView";
            this.CVDataGridView.CellValueChanged += new CellValueChangedEventHandler(this.DataView_CellValueChanged);
            this.CVDataGridView.ColumnFilterChanged += new System.EventHandler(this.dataGridView_ColumnFilterChanged);
            this.CVDataGridView.OptionsFind.AllowFindPanel = false;
            // 
            // waitControl
            // 
            this.fetchingProgressIndicator.Name = "waitControl";
            this.fetchingProgressIndicator.Visible = false;
            this.fetchingProgressIndicator.Text = "Fetching data...";
            // 
            // refreshTimer
            // 
            this.LostFocusTimer = new System.Windows.Forms.Timer();
            this.LostFocusTimer.Interval = 200;
            this.LostFocusTimer.Tick += new System.EventHandler(this.refreshTimer_Tick);
            // 
            // DataViewControl
            // 
            this.BackColor = System.Drawing.SystemColors.ControlDark;
            this.Controls.Add(this.fetchingProgressIndicator);
            this.Controls.Add(this.gridControl);
            this.Controls.Add(this.barDockControl4);
            this.Controls.Add(this.barDockControl1);
            this.Controls.Add(this.barDockControl3);
            this.Name = "DataViewControl";
            this.components.Add(this.notificatorTooltipController);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.LVDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CVDataGridView)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Overwrites the hard-coded English texts set in InitializeComponent with resource
        /// strings, so it must run after InitializeComponent has created these objects.
        /// </summary>
        private void InitializeComponentText()
        {
            this.fetchingProgressIndicator.Text = DataEditorRes.DataTableEditorControl_waitControl_Text;
            this.infoLabel.Text = DataEditorRes.DataTableEditorControl_emptyPageLabel_Text;
            this.toolBar.Text = DataEditorRes.DataTableEditorControl_toolBar_Text;
        }
        #region IDataEditor Members

        /// <summary>
        /// Returns true when the focused view is a ColumnView that has any selected rows or a valid
        /// focused row; for example, a grid with nothing selected but row 0 focused still counts as
        /// a selection.
        /// </summary>
        public bool HasSelection()
        {
            ColumnView grid = this.GridControl.FocusedView as ColumnView;
            return grid != null && (grid.SelectedRowsCount > 0 || this.GridControl.FocusedView.IsValidRowHandle(grid.FocusedRowHandle));
        }

        /// <summary>
        /// Clears the selected cells by writing DBNull through SetValue.
        /// </summary>
        private void SetToNull()
        {
            SetValue(System.DBNull.Value);
        }

        /// <summary>
        /// Writes value into the focused cell in card mode, or into every selected cell in list
        /// mode, one row at a time. It restores the originally focused row afterwards, even when a
        /// row fails.
        /// </summary>
        public void SetValue(object value)
        {
            // With no focused view there is nothing to write to.
            if (this.GridControl.FocusedView == null)
            {
                return;
            }

            // Closes any open in-place editor before cells are written programmatically.
            if (this.GridControl.FocusedView.ActiveEditor != null)
            {
                this.GridControl.FocusedView.HideEditor();
            }

            // The cast throws if the focused view is not a ColumnView.
            ColumnView baseView = (ColumnView)this.GridControl.FocusedView;

            // Maps each row handle to the columns to write in that row, so each row is focused and
            // committed only once.
            Dictionary<int, IList<GridColumn>> selection = new Dictionary<int, IList<GridColumn>>();
            bool sort = false;

            // Card mode writes only the focused cell of the focused card.
            if (CardViewMode)
            {
                sort |= this.CVDataGridView.FocusedColumn.SortOrder != DevExpress.Data.ColumnSortOrder.None;
                IList<GridColumn> cols = new List<GridColumn>();
                cols.Add(this.CVDataGridView.FocusedColumn);
                selection.Add(this.CVDataGridView.FocusedRowHandle, cols);
            }
            else
            {
                // Groups the selected cells by row; for example, cells (r1,A), (r1,B) and (r2,A)
                // become {r1: [A, B], r2: [A]}.
                foreach (GridCell cell in this.LVDataGridView.GetSelectedCells())
                {
                    sort |= cell.Column.SortOrder != DevExpress.Data.ColumnSortOrder.None;
                    IList<GridColumn> cols = null;
                    if (selection.ContainsKey(cell.RowHandle))
                    {
                        cols = selection[cell.RowHandle];
                    }
                    else
                    {
                        cols = new List<GridColumn>();
                        selection.Add(cell.RowHandle, cols);
                    }
                    cols.Add(cell.Column);
                }
            }

            int savedRowHandle = baseView.FocusedRowHandle;
            // If any target column is sorted, sorting is suspended so that edited rows are not
            // reordered while the loop still uses their handles; EndSort in the finally block
            // resumes it.
            if (sort)
            {
                baseView.BeginSort();
            }

            this.isShowErrorMessage = false;
            this.isProcessNavigationButton = false;

            // The delegate is kept in a variable so that exactly the same instance can be
            // unsubscribed in the finally block.
            InvalidRowExceptionEventHandler onInvalidRowException = new InvalidRowExceptionEventHandler(OnInvalidRowException);
            try
            {
                baseView.InvalidRowException += onInvalidRowException;
                foreach (KeyValuePair<int, IList<GridColumn>> sel in selection)
                {
                    // Focuses the row so that the EndEdit navigator action below applies to this
                    // row.
                    baseView.FocusedRowHandle = sel.Key;
                    foreach (GridColumn col in sel.Value)
                    {
                        // Skips writing null into a cell that is already null, so unchanged cells
                        // do not raise CellValueChanged and set hasPendingChanges.
                        if (!MiscUtils.IsNull(value) || !MiscUtils.IsNull(baseView.GetRowCellValue(sel.Key, col)))
                        {
                            baseView.SetRowCellValue(sel.Key, col, value);
                        }
                    }

                    try
                    {
                        // When several rows are touched, each row is committed before focus moves
                        // to the next one; a single-row edit stays pending for the user.
                        if (selection.Count > 1)
                        {
                            // if there are several rows, we must commit changes
                            DoButtonClick(DevExpress.XtraEditors.NavigatorButtonType.EndEdit);
                        }
                    }
                    finally
                    {
                        // Refreshes the navigator buttons even if the commit throws.
                        this.GridControl.EmbeddedNavigator.Buttons.UpdateButtonsState();
                    }

                    // After a failed row the remaining rows are left unwritten, while the finally
                    // block still resumes sorting and restores focus.
                    if (this.isShowErrorMessage)
                    {
                        return;
                    }
                }
            }
            finally
            {
                baseView.InvalidRowException -= onInvalidRowException;
                if (sort)
                {
                    baseView.EndSort();
                }
                baseView.FocusedRowHandle = savedRowHandle;
            }
        }
        #endregion
        /// <summary>
        /// For Single columns with no active filter, trims the filter popup list down to its first
        /// item. The loop runs from the end down to index 1 so that removing an item never shifts
        /// one that has not been visited yet; with 5 items it removes 4, 3, 2 and 1.
        /// </summary>
        private void dataGridView_ShowFilterPopupListBox(object sender,
            DevExpress.XtraGrid.Views.Grid.FilterPopupListBoxEventArgs e)
        {
            if (e.Column.ColumnType == typeof(System.Single))
            {
                if (e.Column.FilterInfo == null || e.Column.FilterInfo.FilterCriteria == null)
                {
                    for (int i = e.ComboBox.Items.Count - 1; i >= 1; i--)
                    {
                        e.ComboBox.Items.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Shows row numbers in editorColumn. The number is the row handle plus a start value,
        /// which is 1 or, in paginal mode, the page offset plus 1; for example, offset 200 and
        /// handle 4 display 205. The new-item row displays start plus dataTable.Rows.Count, so with
        /// 10 rows and no paging it shows 11.
        /// </summary>
        private void dataGridView_CustomColumnDisplayText(object sender,
          CustomColumnDisplayTextEventArgs e)
        {
            if (e.Column == this.editorColumn && e.ListSourceRowIndex >= 0)
            {
                int startRowNum = 1;
                if (this.PaginalMode)
                    startRowNum = this.gridControl.CurrentPageOffset + 1;

                int rowHandle = this.LVDataGridView.GetRowHandle(e.ListSourceRowIndex);
                if (this.LVDataGridView.IsNewItemRow(rowHandle) || e.ListSourceRowIndex < 0)
                {
                    e.DisplayText = (startRowNum + dataTable.Rows.Count).ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
                else
                {
                    e.DisplayText = (startRowNum + rowHandle).ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
        }

        /// <summary>
        /// Every tooltip raised through toolTipController1 is shown with a warning icon.
        /// </summary>
        private void toolTipController_BeforeShow(object sender, DevExpress.Utils.ToolTipControllerShowEventArgs e)
        {
            e.IconType = DevExpress.Utils.ToolTipIconType.Warning;
        }

        /// <summary>
        /// Stores where a non-right button was pressed; MouseUp compares this with the release
        /// point to detect a click without dragging.
        /// </summary>
        private void dataGrid_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Right)
            {
                this.tipLocation = e.Location;
            }
        }

        /// <summary>
        /// A right-button release opens the context menu at the cursor when the grid allows it. Any
        /// other release commits pending edits, by posting the editor and updating the current row,
        /// when it lands on the empty row indicator of a grid, or on a card caption without the
        /// mouse having moved since MouseDown.
        /// </summary>
        private void dataGrid_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                if (this.gridControl.CanShowMenu)
                    OnShowContextMenu(Cursor.Position);
            }
            else
            {
                BaseHitInfo bhi = this.gridControl.FocusedView.CalcHitInfo(e.Location);
                if (hasPendingChanges && bhi != null)
                {
                    GridHitInfo ghi = bhi as GridHitInfo;
                    CardHitInfo chi = bhi as CardHitInfo;
                    if ((ghi != null && ghi.HitTest == GridHitTest.EmptyRowIndicator)
                        || (chi != null && chi.HitTest == CardHitTest.CardCaption && this.tipLocation == e.Location))
                    {
                        this.gridControl.FocusedView.PostEditor();
                        this.gridControl.FocusedView.UpdateCurrentRow();
                    }
                }
            }
        }

        /// <summary>
        /// Insert alone appends a row, Ctrl+Insert copies and Shift+Insert pastes, each only when
        /// the matching Can* property allows it. Ctrl+Delete removes rows through the navigator,
        /// and plain Delete deletes fully selected rows, but only when the list view is the main
        /// view.
        /// </summary>
        private void dataGrid_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Insert:
                    if (e.Control == false && e.Alt == false && e.Shift == false && this.CanAddNewRow)
                    {
                        this.DoButtonClick(DevExpress.XtraEditors.NavigatorButtonType.Append);
                    }
                    else if (e.Control && e.Alt == false && CanCopy)
                    {
                        this.Copy();
                    }
                    else if (e.Shift && e.Alt == false && CanPaste)
                    {
                        this.Paste();
                    }
                    break;
                case Keys.Delete:
                    if (e.Control == true && e.Alt == false && e.Shift == false && this.CanDeleteRow)
                    {
                        this.DoButtonClick(DevExpress.XtraEditors.NavigatorButtonType.Remove);
                    }
                    else if (e.Control == false && e.Alt == false && e.Shift == false && this.CanDeleteRow && this.GridControl.MainView == this.LVDataGridView)
                    {
                        ((DataGridView)this.GridControl.FocusedView).DeleteFullySelectedRows(true);
                    }
                    break;
            }
        }

        /// <summary>
        /// The Apps key opens the context menu at the top edge of the grid, above the focused
        /// column. The x position is the sum of the widths of the visible columns to its left; with
        /// the focus at visible index 2 and widths 100 and 80, x is 180.
        /// </summary>
        private void dataGrid_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Apps)
            {
                int screenX = 0;
                ColumnView grid = (ColumnView)this.gridControl.FocusedView;
                if (grid.FocusedColumn != null)
                {
                    for (int i = 0; i < grid.FocusedColumn.VisibleIndex; i++)
                    {
                        screenX += grid.GetVisibleColumn(i).VisibleWidth;
                    }
                }
                OnShowContextMenu(this.gridControl.PointToScreen(new Point(screenX, 0)));
            }
        }

        /// <summary>
        /// Shows or hides the list view's group panel from the check item's state by setting both
        /// ShowGroupPanel and GroupPanelHidden, then refreshes the controls.
        /// </summary>
        private void btShowGroupBox_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            this.LVDataGridView.OptionsView.ShowGroupPanel = showFilterRowCommand.Checked;
            this.LVDataGridView.GroupPanelHidden = !showFilterRowCommand.Checked;
            UpdateControls();
        }

        /// <summary>
        /// Cancelling keeps focus in the page-length editor while its text is rejected. The
        /// showingPageLengthError flag keeps a nested Validating call, raised while the error
        /// message is open, from showing a second message.
        /// </summary>
        private void cbPageLength_Validating(object sender, CancelEventArgs e)
        {
            e.Cancel = !TrySetPageLength((sender as DevExpress.XtraEditors.BaseEdit).Text, true);

            if (e.Cancel && !this.showingPageLengthError)
            {
                this.showingPageLengthError = true;
                Devart.Shell.ServiceManager.Messages.ShowError(sender as Control, DataEditorSR.DataViewControl_InvalidPageLength);
                this.showingPageLengthError = false;
            }
        }

        /// <summary>
        /// Raises the Dismiss event, if it has subscribers.
        /// </summary>
        private void RaiseUnderlyingDataComparisonStatusChanged()
        {
            if (this.Dismiss != null)
                this.Dismiss(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Notifies LOB consumers through LobDataChanged, passing false, whenever the focused cell
        /// or its value changes.
        /// </summary>
        private void RaiseDataValueChanged()
        {
            if (this.LobDataChanged != null)
                this.LobDataChanged(this, new LobDataChangedEventArgs(false));
        }

        #region ILobDataSource Members

        /// <summary>
        /// Returns null when there is no grid control, the focused view is not a ColumnView, or no
        /// column is focused; otherwise it returns the grid's CurrentLobValue.
        /// </summary>
        ILobData ILobDataProvider.CurrentLobData
        {
            get
            {
                if (this.gridControl == null)
                    return null;

                ColumnView grid = this.gridControl.FocusedView as ColumnView;
                if (grid == null || grid.FocusedColumn == null)
                    return null;

                return this.gridControl.CurrentLobValue;
            }
        }

        #endregion

        #region EventHandlers
        /// <summary>
        /// Focus changes on the row and the column both go to the same LOB notification.
        /// </summary>
        private void OnFocusedColumnChanged(object sender, FocusedColumnChangedEventArgs e)
        {
            RaiseDataValueChanged();
        }

        private void OnFocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
        {
            RaiseDataValueChanged();
        }

        private T ReadSetting<T>(string name, T @default)
        {
            if (this.optionGroup == null || !this.optionGroup.IsOptionSupported(name))
                return @default;

            object value = this.optionGroup.GetValue(name);
            return (T)value;
        }

        private void WriteSetting(string name, object value)
        {
            // Settings are written only when canSaveOptions is set and the option is supported, so
            // unsupported names are ignored silently.
            if (this.canSaveOptions && this.optionGroup != null && this.optionGroup.IsOptionSupported(name))
            {
                this.optionGroup.SetValue(name, value);
            }
        }

        /// <summary>
        /// Marks that the grid holds uncommitted edits, which dataGrid_MouseUp uses to decide
        /// whether to post them.
        /// </summary>
        private void DataView_CellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            this.hasPendingChanges = true;
            RaiseDataValueChanged();
        }

        /// <summary>
        /// Wires every registered ColumnView. Grid views get the bar manager and the row-number
        /// text handler, card views get the bar manager and caption drawing, and all of them get
        /// the focus and selection handlers and follow ReadOnly. The focus, display-text and
        /// caption handlers are stored in fields so that dataGrid_ViewRemoved can detach exactly
        /// the same delegate instances.
        /// </summary>
        private void dataGrid_ViewRegistered(object sender, DevExpress.XtraGrid.ViewOperationEventArgs e)
        {
            if (!(e.View is ColumnView))
                return;

            ColumnView view = (ColumnView)e.View;

            DataGridView grid = view as DataGridView;
            DataCardView card = view as DataCardView;
            if (grid != null)
            {
                grid.Helper.BarManager = this.barManager;
                grid.CustomColumnDisplayText += this.customColumnDisplayTextHandler;
            }
            else
            {
                if (card != null)
                    card.Helper.BarManager = this.barManager;
            }

            view.FocusedColumnChanged += this.focusedColumnChangedHandler;
            view.FocusedRowChanged += this.focusedRowChangedHandler;
            view.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(DataView_SelectionChanged);
            view.OptionsBehavior.Editable = !ReadOnly;

            if (card != null)
                card.CustomDrawCardCaption += cardCaptionCustomDrawHandler;
        }

        /// <summary>
        /// Detaches the focus, caption and display-text handlers that dataGrid_ViewRegistered
        /// attached.
        /// </summary>
        private void dataGrid_ViewRemoved(object sender, DevExpress.XtraGrid.ViewOperationEventArgs e)
        {
            if (!(e.View is ColumnView))
                return;
            ColumnView view = (ColumnView)e.View;

            view.FocusedColumnChanged -= this.focusedColumnChangedHandler;
            view.FocusedRowChanged -= this.focusedRowChangedHandler;

            CardView card = view as CardView;
            if (card != null)
                card.CustomDrawCardCaption -= cardCaptionCustomDrawHandler;

            GridView grid = view as GridView;
            if (grid != null)
                grid.CustomColumnDisplayText -= this.customColumnDisplayTextHandler;
        }

        /// <summary>
        /// Shows the "no matching records" label only in paginal mode, with a non-empty filter and
        /// nothing left to show; for example, a filter that leaves 0 rows and 0 groups on the
        /// current page shows the label.
        /// </summary>
        private void dataGridView_ColumnFilterChanged(object sender, EventArgs e)
        {
            ColumnView grid = (ColumnView)this.gridControl.MainView;
            this.infoLabel.Visible = this.PaginalMode && !grid.ActiveFilter.IsEmpty && (((BaseView)grid).RowCount + grid.GroupCount == 0);
        }

        /// <summary>
        /// Best-fits the columns of a newly bound detail grid when the DataEditor/BestFitColumns
        /// option is set.
        /// </summary>
        private void dataGridView_CustomMasterRowBound(object sender, CustomMasterRowEventArgs e)
        {
            DataGridView grid = this.gridControl.FocusedView as DataGridView;
            if (grid == null)
                return;
            DataGridView detail = grid.GetDetailView(e.RowHandle, e.RelationIndex) as DataGridView;
            if (detail != null && (bool)Devart.Shell.ServiceManager.Options.GetValue("DataEditor", "BestFitColumns"))
            {
                detail.BestFitColumns();
            }
        }

        /// <summary>
        /// Detail levels open in the card view when cardViewIsMain is set, and in the list view
        /// otherwise.
        /// </summary>
        private void dataGridView_MasterRowGetLevelDefaultView(object sender, MasterRowGetLevelDefaultViewEventArgs e)
        {
            if (this.cardViewIsMain)
            {
                e.DefaultView = this.CVDataGridView;
            }
            else
            {
                e.DefaultView = this.LVDataGridView;
            }
        }

        /// <summary>
        /// Any toolbar click refreshes the enabled and checked states of the controls.
        /// </summary>
        private void BarManager_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
        {
            UpdateControls();
        }

        /// <summary>
        /// Changes in selection can change whether copying is possible, so copy availability is
        /// recalculated.
        /// </summary>
        private void DataView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            OnCanCopyChanged();
        }

        /// <summary>
        /// Runs only once per start: the timer turns itself off and then shows the fetching
        /// indicator one 200 ms interval after it was enabled.
        /// </summary>
        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            this.LostFocusTimer.Enabled = false;
            this.fetchingProgressIndicator.Visible = true;
        }
        #endregion
    }
}
