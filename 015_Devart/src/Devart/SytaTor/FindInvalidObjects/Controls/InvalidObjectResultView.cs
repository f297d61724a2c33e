/*
 * A WinForms control that shows a view model's invalid-object items in a DevExpress grid with a
 * check column and a right-click menu for clearing, navigating to an explorer and exporting to
 * CSV. Reload binds the items, builds the columns from them and then passes the grid to the view
 * model for its own setup. Grid events push state back into the same view model: the checked count
 * on each check change, and the selected items on each selection change. Reload must run before
 * these events fire, so the view model is set. The isProtectedEvent flag stops per-row check
 * events from recounting while a header check toggle runs, and the count is taken once when the
 * toggle ends.
 */
using System;
using System.IO;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Data;
using Devart.SytaTor.FindInvalidObjects.Interfaces;
using Devart.SytaTor.FindInvalidObjects.ViewModel;

namespace Devart.SytaTor.FindInvalidObjects.Controls
{
  internal class InvalidObjectResultView : ScalableControl
  {
    private const string ColumnName_Database = "Database";
    private const string ColumnName_Type = "Type";
    private const string ColumnName_Checked = "Checked";
    private const string ColumnName_ViewModel = "SqlViewerViewModel";

    /// <summary>
    /// Used as the prefix of the default CSV file name offered by Save.
    /// </summary>
    private static string ViewName = "InvalidObjects";

    /// <summary>
    /// Starts at the application documents directory and moves to the folder of each accepted save,
    /// so the next dialog opens in that folder.
    /// </summary>
    private string saveDir;
    private IInvalidObjectResultViewModel viewModel;
    /// <summary>
    /// True between BeforeHeaderCheckToggle and HeaderCheckToggled, so the many row check events
    /// raised by a header toggle do not each recount.
    /// </summary>
    private bool isProtectedEvent;

    private IContainer components;
    private BorderControl border;
    private CustomGridControl gridControl;
    private CheckColumnGridView gridView;
    private RepositoryItemImageComboBox repositoryItemColumnType;
    private RepositoryItemImageComboBox repositoryItemColumnDatabase;
    private DevExpress.XtraBars.BarManager barManager1;
    private DevExpress.XtraBars.BarDockControl barDockControl1;
    private DevExpress.XtraBars.BarDockControl barDockControl4;
    private DevExpress.XtraBars.BarDockControl barDockControl2;
    private DevExpress.XtraBars.BarDockControl barDockControl3;
    private DevExpress.XtraBars.PopupMenu popupMenu;
    private DevExpress.XtraBars.BarButtonItem barButtonItemClearAll;
    private DevExpress.XtraBars.BarButtonItem barButtonItemNavigateTo;
    private DevExpress.XtraBars.BarButtonItem barButtonItemExportToCsv;

    /// <summary>Initializes a new instance of the <see cref="T:Devart.SytaTor.FindInvalidObjects.Controls.InvalidObjectResultView" /> class.</summary>
    public InvalidObjectResultView()
    {
      this.InitializeComponent();
      this.InitResources();
      // In the designer, the grid decoration and the ServiceManager-based setup in InitUI are
      // skipped.
      if (this.IsDesignerHosted)
        return;

      ControlsDecorator.DecorateGridView(gridView);
      this.InitUI();

      this.saveDir = RegUtils.GetApplicationDocumentsDirectory(true);
    }

    /// <summary>
    /// Reloads the view from the given view model
    /// </summary>
    /// <param name="dViewModel">The view model.</param>
    public void Reload(IInvalidObjectResultViewModel dViewModel)
    {
      this.viewModel = dViewModel;
      this.repositoryItemColumnType.Items.Clear();
      this.repositoryItemColumnDatabase.Items.Clear();

      // Batches the column and data changes. The finally block ends both batches even if a step
      // throws.
      gridView.BeginInit();
      gridView.BeginUpdate();
      try
      {
        // Columns are generated from the item properties, so the four ColumnName constants must
        // match generated column names for the indexer lookups below.
        gridView.PopulateColumns(viewModel.Items);
        gridView.ClearColumnsFilter();
        gridControl.DataSource = viewModel.Items;

        // Database and Type cells are drawn with image combo editors and are filtered by their
        // shown text rather than their raw value.
        gridView.Columns[InvalidObjectResultView.ColumnName_Database].ColumnEdit = repositoryItemColumnDatabase;
        gridView.Columns[InvalidObjectResultView.ColumnName_Database].FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;
        gridView.Columns[InvalidObjectResultView.ColumnName_Type].ColumnEdit = repositoryItemColumnType;
        gridView.Columns[InvalidObjectResultView.ColumnName_Type].FilterMode = DevExpress.XtraGrid.ColumnFilterMode.DisplayText;

        DevExpress.XtraGrid.Columns.GridColumn colChecked = gridView.Columns[InvalidObjectResultView.ColumnName_Checked];
        gridView.AddCheckColumn(colChecked);
        colChecked.OptionsColumn.AllowSize = false;
        colChecked.OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
        colChecked.OptionsColumn.FixedWidth = true;
        colChecked.MaxWidth = WinUtils.Scale(30);
        // The hidden column still carries each row's item, which gridView_SelectionChanged reads
        // back by column name.
        gridView.Columns[InvalidObjectResultView.ColumnName_ViewModel].Visible = false;
        // Only the check column stays editable. Every other cell is read-only.
        foreach (DevExpress.XtraGrid.Columns.GridColumn column in gridView.Columns)
        {
          if (!gridView.IsCheckColumn(column))
            column.OptionsColumn.AllowEdit = false;
        }
        // Runs after the defaults above, so the view model's own settings win.
        dViewModel.SetupGridView(gridView);
        gridView.ExpandAllGroups();
        gridView.ClearSelection();

        if (viewModel.Items.Count > 0)
          gridView.SelectRow(0);
      }
      finally
      {
        gridView.EndInit();
        gridView.EndUpdate();
      }
    }

    /// <summary>Clears all. Used for exit from 'Find in Selection' mode</summary>
    public void ClearAll()
    {
      // The null check lets ClearAll run before any Reload. The grid is unbound either way.
      if (viewModel != null)
        viewModel.ClearAll();

      // Bind grid
      gridControl.DataSource = null;
    }

    private bool Save(out string fileName)
    {
      fileName = null;
      // Builds ViewName, a space, the date as yyyyMMdd, a space and HHmm. The invariant culture
      // keeps the digits independent of the user's locale. The result is then passed through
      // ValidateDocumentName before ".csv" is appended.
      string initialFileName = string.Format("{0} {1}", ViewName, DateTime.Now.ToString("yyyyMMdd' 'HHmm", System.Globalization.CultureInfo.InvariantCulture));
      initialFileName = string.Concat(FileUtils.ValidateDocumentName(initialFileName), ".csv");
      using (SaveFileDialog saveFileDialog = new SaveFileDialog())
      {
        saveFileDialog.InitialDirectory = this.saveDir;
        saveFileDialog.FileName = initialFileName;
        saveFileDialog.Filter = GlossaryRes.CsvFileFilter;
        saveFileDialog.FilterIndex = 0;
        saveFileDialog.OverwritePrompt = true;
        // Only OK returns true. On cancel, fileName stays null and saveDir keeps its old value.
        if (saveFileDialog.ShowDialog() == DialogResult.OK)
        {
          fileName = saveFileDialog.FileName;
          this.saveDir = Path.GetDirectoryName(saveFileDialog.FileName);
          return true;
        }
      }
      return false;
    }

    private void InitUI()
    {
      // The image service may be null, so each image assignment below is guarded separately.
      if (ServiceManager.Images != null)
        barManager1.Images = ServiceManager.Images.ImageList;

      // Setup ClearAll button
      barButtonItemClearAll.Caption = ShellSR.ClearAllCmdText;
      barButtonItemClearAll.Hint = ShellSR.ClearAllCmdTooltip;
      if (ServiceManager.Images != null)
        barButtonItemClearAll.ImageIndex = ServiceManager.Images.GetImageIndex(51);

      //setup NavigateTo button
      popupMenu.AddItem(barButtonItemClearAll);
      // Registering the buttons in components makes Dispose release them with the control.
      components.Add(barButtonItemClearAll);
      // The NavigateTo caption and hint depend on the host IDE type, choosing between the object
      // explorer and database explorer texts.
      if (ServiceManager.Shell.IdeType == IdeType.VS)
      {
        barButtonItemNavigateTo.Caption = DbStringsRes.FindInObjectExplorerCmdText;
        barButtonItemNavigateTo.Hint = DbStringsRes.FindInObjectExplorerCmdTooltip;
      }
      else
      {
        barButtonItemNavigateTo.Caption = DbStringsRes.FindInDbExplorerCmdText;
        barButtonItemNavigateTo.Hint = DbStringsRes.FindInDbExplorerCmdTooltip;
      }

      if (ServiceManager.Images != null)
        barButtonItemNavigateTo.ImageIndex = ServiceManager.Images.GetImageIndex(900);

      popupMenu.AddItem(barButtonItemNavigateTo);
      components.Add(barButtonItemNavigateTo);

      //setup Export button
      barButtonItemExportToCsv.Caption = FindInvalidObjectsSR.InvalidObjectSqlViewerExportCaption;
      barButtonItemExportToCsv.Hint = FindInvalidObjectsSR.InvalidObjectSqlViewerExportCaption;
      if (ServiceManager.Images != null)
        barButtonItemExportToCsv.ImageIndex = ServiceManager.Images.GetImageIndex(2201);

      popupMenu.AddItem(barButtonItemExportToCsv);
      components.Add(barButtonItemExportToCsv);
    }

    private void InitResources()
    {
      components.Add(repositoryItemColumnType);
      components.Add(repositoryItemColumnDatabase);

      // Setup image lists of the Type and Database column editors
      if (ServiceManager.Images != null)
      {
        repositoryItemColumnType.SmallImages = ServiceManager.Images.ImageList;
        repositoryItemColumnDatabase.SmallImages = ServiceManager.Images.ImageList;
      }
    }

    private void barButtonItemClearAll_ItemClick(object sender, ItemClickEventArgs e)
    {
      viewModel.ClearAll();
    }

    private void barButtonItemNavigateTo_ItemClick(object sender, ItemClickEventArgs e)
    {
      // The index is -1 when the focused row does not map to a data-source row. In that case
      // nothing is navigated.
      int rowIndex = this.gridView.GetFocusedDataSourceRowIndex();
      if (rowIndex != -1)
        viewModel.NavigateToExplorer(rowIndex);
    }

    private void barButtonItemExportToCsv_ItemClick(object sender, ItemClickEventArgs e)
    {
      // Export is offered only when the grid shows at least one row. Cancelling the dialog skips
      // the export.
      if (gridView.RowCount > 0)
      {
        string fileName = null;
        if (this.Save(out fileName))
          viewModel.ExportDataToCsv(fileName);
      }
    }

    private void repositoryItemCheckEdit_CheckChanged(object sender, CheckChangedEventArgs e)
    {
      if (isProtectedEvent)
        return;

      // Recounts all checked rows in the check column rather than adjusting by one, so the count
      // stays right after any mix of changes.
      viewModel.CheckedCount = gridView.GetCheckedCount(gridView.Columns[ColumnName_Checked], true);
    }

    private void gridView_BeforeHeaderCheckToggle(object sender, HeaderCheckToggledEventArgs e)
    {
      isProtectedEvent = true;
    }

    private void gridView_HeaderCheckToggled(object sender, HeaderCheckToggledEventArgs e)
    {
      isProtectedEvent = false;
      // With the flag now cleared, one recount covers every row the header toggle changed.
      long checkedCounted = this.gridView.GetCheckedCount(this.gridView.Columns[ColumnName_Checked], true);
      this.viewModel.CheckedCount = checkedCounted;
    }

    private void gridView_DoubleClick(object sender, System.EventArgs e)
    {
      // Control.MousePosition is in screen coordinates. It is converted to grid client coordinates
      // before the hit test.
      var mousePos = gridControl.PointToClient(Control.MousePosition);
      var info = gridView.CalcHitInfo(mousePos);
      if ((info.InRow || info.InRowCell) && !info.InGroupRow && viewModel != null)
      {
        int rowIndex = gridView.GetDataSourceRowIndex(info.RowHandle);
        // A double-click on the check column is left to toggle the check and does not navigate.
        if (rowIndex != -1 && info.Column != gridView.Columns[InvalidObjectResultView.ColumnName_Checked])
          viewModel.NavigateToExplorer(rowIndex);
      }
    }

    private void gridView_MouseUp(object sender, MouseEventArgs e)
    {
      // The menu opens only for a right-click on a data row while it is not already open. All
      // three items are enabled only when the view model has items.
      if ((e.Button == MouseButtons.Right) && (viewModel != null) && !popupMenu.Opened && gridView.CalcHitInfo(e.Location).InDataRow)
      {
        // Chained assignment sets the same Enabled value on all three buttons.
        barButtonItemClearAll.Enabled = barButtonItemNavigateTo.Enabled = barButtonItemExportToCsv.Enabled = viewModel.Items.Count > 0;
        popupMenu.ShowPopup(Control.MousePosition);
      }
    }

    private void gridView_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Negative row handles (group rows) are skipped. Each remaining row's item is read from the
      // hidden view-model column.
      var foundIndexes = gridView.GetSelectedRows();
      var items = new List<SqlViewerViewModelItem>(foundIndexes.Length);
      for (int i = 0; i < foundIndexes.Length; i++)
      {
        if (foundIndexes[i] >= 0)
          items.Add((SqlViewerViewModelItem)gridView.GetRowCellValue(foundIndexes[i], ColumnName_ViewModel));
      }
      viewModel.SelectedItems = items;
    }

    private void gridView_KeyDown(object sender, KeyEventArgs e)
    {
      // Alt combinations and the left and right arrows are marked handled so the grid ignores
      // them, which fits with focus being pinned to the check column.
      if (e.Alt || ((e.KeyData == Keys.Left) || (e.KeyData == Keys.Right)))
        e.Handled = true;
    }

    private void gridView_FocusedColumnChanged(object sender, DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventArgs e)
    {
      // Forces focus back to the check column whichever cell was clicked. Setting it raises this
      // event again, but the condition is then false, so it stops. Columns may be empty before the
      // first Reload.
      if (gridView.Columns != null && gridView.Columns.Count > 0 && gridView.FocusedColumn != gridView.Columns[ColumnName_Checked])
        gridView.FocusedColumn = gridView.Columns[ColumnName_Checked];
    }

    /// <summary>Releases unmanaged and - optionally - managed resources.</summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing)
    {
      // components owns the bar manager, the popup menu, the repository items and the menu buttons
      // added in InitResources and InitUI.
      if (disposing && components != null)
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new Container();
      this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
      this.barDockControl1 = new DevExpress.XtraBars.BarDockControl();
      this.barDockControl4 = new DevExpress.XtraBars.BarDockControl();
      this.barDockControl2 = new DevExpress.XtraBars.BarDockControl();
      this.barDockControl3 = new DevExpress.XtraBars.BarDockControl();
      this.gridControl = new CustomGridControl();
      this.gridView = new CheckColumnGridView();
      this.repositoryItemColumnType = new RepositoryItemImageComboBox();
      this.repositoryItemColumnDatabase = new RepositoryItemImageComboBox();
      this.border = new BorderControl();
      this.popupMenu = new DevExpress.XtraBars.PopupMenu(this.components);
      this.barButtonItemClearAll = new DevExpress.XtraBars.BarButtonItem();
      this.barButtonItemNavigateTo = new DevExpress.XtraBars.BarButtonItem();
      this.barButtonItemExportToCsv = new DevExpress.XtraBars.BarButtonItem();
      ((ISupportInitialize) this.barManager1).BeginInit();
      ((ISupportInitialize) this.gridControl).BeginInit();
      ((ISupportInitialize) this.gridView).BeginInit();
      ((ISupportInitialize) this.repositoryItemColumnType).BeginInit();
      ((ISupportInitialize) this.repositoryItemColumnDatabase).BeginInit();
      this.border.SuspendLayout();
      ((ISupportInitialize) this.popupMenu).BeginInit();
      this.SuspendLayout();
      // 
      // barManager1
      // 
      this.barManager1.AllowCustomization = false;
      this.barManager1.AllowQuickCustomization = false;
      this.barManager1.AllowShowToolbarsPopup = false;
      this.barManager1.DockControls.Add(this.barDockControl1);
      this.barManager1.DockControls.Add(this.barDockControl4);
      this.barManager1.DockControls.Add(this.barDockControl2);
      this.barManager1.DockControls.Add(this.barDockControl3);
      this.barManager1.Form = this;
      this.barManager1.MaxItemId = 0;
      // 
      // barDockControl1
      // 
      this.barDockControl1.CausesValidation = false;
      this.barDockControl1.Dock = DockStyle.Top;
      this.barDockControl1.Location = new Point(0, 0);
      this.barDockControl1.Manager = this.barManager1;
      this.barDockControl1.Size = new Size(661, 0);
      // 
      // barDockControl4
      // 
      this.barDockControl4.CausesValidation = false;
      this.barDockControl4.Dock = DockStyle.Bottom;
      this.barDockControl4.Location = new Point(0, 234);
      this.barDockControl4.Manager = this.barManager1;
      this.barDockControl4.Size = new Size(661, 0);
      // 
      // barDockControl2
      // 
      this.barDockControl2.CausesValidation = false;
      this.barDockControl2.Dock = DockStyle.Left;
      this.barDockControl2.Location = new Point(0, 0);
      this.barDockControl2.Manager = this.barManager1;
      this.barDockControl2.Size = new Size(0, 234);
      // 
      // barDockControl3
      // 
      this.barDockControl3.CausesValidation = false;
      this.barDockControl3.Dock = DockStyle.Right;
      this.barDockControl3.Location = new Point(661, 0);
      this.barDockControl3.Manager = this.barManager1;
      this.barDockControl3.Size = new Size(0, 234);
      // 
      // gridControl
      // 
      this.gridControl.CurrentPageOffset = 0;
      this.gridControl.Dock = DockStyle.Fill;
      this.gridControl.EditImmediatelly = false;
      this.gridControl.EmbeddedNavigator.Margin = new Padding(2);
      this.gridControl.Location = new Point(1, 0);
      this.gridControl.MainView = this.gridView;
      this.gridControl.Margin = new Padding(0);
      this.gridControl.Name = "gridControl";
      this.gridControl.PopupMenu = null;
      this.gridControl.Size = new Size(660, 233);
      this.gridControl.TabIndex = 0;
      this.gridControl.UseDisabledStatePainter = false;
      this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
      // 
      // gridView
      // 
      this.gridView.AllowEditorNullInput = false;
      this.gridView.AllowReorderingDuringCustomization = false;
      this.gridView.AlwaysShowHint = true;
      this.gridView.BestFitMaxColumnsCount = 0;
      this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.gridView.CustomizationHelpKeyword = "Devart.Shell.VisibleColumns";
      this.gridView.DoubleClickSupressesClick = false;
      this.gridView.FocusRectStyle = DrawFocusRectStyle.None;
      this.gridView.GridControl = this.gridControl;
      this.gridView.GroupFormat = "[#image]{1} {2}";
      this.gridView.KeepSelection = false;
      this.gridView.Name = "gridView";
      this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
      this.gridView.OptionsBehavior.FocusLeaveOnTab = true;
      this.gridView.OptionsCustomization.AllowColumnMoving = false;
      this.gridView.OptionsCustomization.AllowFilter = false;
      this.gridView.OptionsCustomization.AllowGroup = false;
      this.gridView.OptionsFind.AllowFindPanel = false;
      this.gridView.OptionsMenu.EnableColumnMenu = false;
      this.gridView.OptionsMenu.EnableFooterMenu = false;
      this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
      this.gridView.OptionsNavigation.UseTabKey = false;
      this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
      this.gridView.OptionsSelection.MultiSelect = true;
      this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
      this.gridView.OptionsView.ShowGroupPanel = false;
      this.gridView.OptionsView.ShowIndicator = false;
      this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
      this.gridView.SimulateMultiCheck = true;
      this.gridView.UseGdiPlusPainter = false;
      this.gridView.CheckChanged += new EventHandler<CheckChangedEventArgs>(this.repositoryItemCheckEdit_CheckChanged);
      this.gridView.BeforeHeaderCheckToggle += new EventHandler<HeaderCheckToggledEventArgs>(this.gridView_BeforeHeaderCheckToggle);
      this.gridView.HeaderCheckToggled += new EventHandler<HeaderCheckToggledEventArgs>(this.gridView_HeaderCheckToggled);
      this.gridView.SelectionChanged += new SelectionChangedEventHandler(this.gridView_SelectionChanged);
      this.gridView.MouseUp += new MouseEventHandler(this.gridView_MouseUp);
      this.gridView.DoubleClick += new System.EventHandler(this.gridView_DoubleClick);
      this.gridView.KeyDown += new KeyEventHandler(this.gridView_KeyDown);
      this.gridView.FocusedColumnChanged += new DevExpress.XtraGrid.Views.Base.FocusedColumnChangedEventHandler(this.gridView_FocusedColumnChanged);
      // 
      // repositoryItemColumnType
      // 
      this.repositoryItemColumnType.Name = "repositoryItemColumnType";
      // 
      // repositoryItemColumnDatabase
      // 
      this.repositoryItemColumnDatabase.Name = "repositoryItemColumnDatabase";
      // 
      // border
      // 
      this.border.Controls.Add(this.gridControl);
      this.border.Dock = DockStyle.Fill;
      this.border.Location = new Point(0, 0);
      this.border.Margin = new Padding(0);
      this.border.Name = "border";
      this.border.Padding = new Padding(1, 0, 0, 1);
      this.border.Size = new Size(661, 234);
      this.border.TabIndex = 0;
      // 
      // popupMenu
      // 
      this.popupMenu.Manager = this.barManager1;
      this.popupMenu.Name = "popupMenu";
      // 
      // barButtonItemClearAll
      // 
      this.barButtonItemClearAll.Id = 1;
      this.barButtonItemClearAll.Name = "btnItemClearAll";
      this.barButtonItemClearAll.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemClearAll_ItemClick);
      // 
      // barButtonItemNavigateTo
      // 
      this.barButtonItemNavigateTo.Id = 2;
      this.barButtonItemNavigateTo.Name = "btnItemNavigateTo";
      this.barButtonItemNavigateTo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemNavigateTo_ItemClick);
      // 
      // barButtonItemExportToCsv
      // 
      this.barButtonItemExportToCsv.Id = 3;
      this.barButtonItemExportToCsv.Name = "btnItemExportToCsv";
      this.barButtonItemExportToCsv.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barButtonItemExportToCsv_ItemClick);
      // 
      // InvalidObjectResultView
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(border);
      this.Controls.Add(barDockControl2);
      this.Controls.Add(barDockControl3);
      this.Controls.Add(barDockControl4);
      this.Controls.Add(barDockControl1);
      this.Margin = new Padding(0);
      this.Name = nameof (InvalidObjectResultView);
      this.Size = new Size(661, 234);
      ((ISupportInitialize) this.barManager1).EndInit();
      ((ISupportInitialize) this.gridControl).EndInit();
      ((ISupportInitialize) this.gridView).EndInit();
      ((ISupportInitialize) this.repositoryItemColumnType).EndInit();
      ((ISupportInitialize) this.repositoryItemColumnDatabase).EndInit();
      this.border.ResumeLayout(false);
      ((ISupportInitialize) this.popupMenu).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
