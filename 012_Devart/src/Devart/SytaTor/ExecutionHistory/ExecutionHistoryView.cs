/*
 * Shows query execution history: a grid of executed queries filtered by date range and search
 * text, and a read-only SQL editor with the focused query's text. The view model does the loading
 * and reports results through PropertyChanged. SetState is where the view moves between ViewState
 * values, locking filters, showing wait overlays and starting loads. A 200 ms timer drives the
 * transitions: a focused row waits one tick before its text is fetched, and a load still running
 * after one tick switches to the matching Long state with a wait overlay.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Controls;
using Devart.Shell.LanguageService;
using ExecutionHistory;

namespace Devart.SytaTor.ExecutionHistory
{
  public partial class ExecutionHistoryView : ViewBase, ICommandTarget
  {
    /// <summary>
    /// Created through the text editor service. textEditorControl is the same object cast to
    /// Control, used for docking and focus checks.
    /// </summary>
    private ICodeEditor textEditor;
    private Control textEditorControl;
    /// <summary>
    /// Current stage of the load cycle, set by SetState and read by the timer tick and the
    /// row-leave check.
    /// </summary>
    private ViewState state;

    /// <summary>
    /// Controls must exist before strings, editor and bindings touch them. The view-model handlers
    /// are attached before the first SetState. The view starts in Pending, so filters stay editable
    /// until OnLoad begins loading.
    /// </summary>
    public ExecutionHistoryView()
    {
      InitializeComponent();
      InitializeStrings();
      CreateTextEditor();
      InitializeBindings();
      InitializeImages();

      ControlsDecorator.DecorateGridView(gvExecutedItems);
      // Replaces the menu captions set by InitializeStrings.
      miEditQuery.Caption = CommonServicesSR.ScriptChangesToQueryCmdText;
      miCopyToClipboard.Caption = CommonServicesSR.ScriptChangesToClipboardCmdText;

      // Takes the default wait text from a fresh WaitControl and places one overlay on the grid
      // and one on the query text panel. SetState shows each only in its Long state.
      string waitText = new WaitControl().Text;
      queryItemsWaitForm = WaitControl.PlaceStandardWaitControl(gcExecutedItems, waitText);
      queryTextWaitForm = WaitControl.PlaceStandardWaitControl(pnQueryText, waitText);

      viewModel.PropertyChanged += viewModel_PropertyChanged;
      viewModel.Changing += viewModel_Changing;
      viewModel.Changed += viewModel_Changed;

      UpdateFoundCount();
      SetState(ViewState.Pending);
    }

    /// <summary>
    /// False for a group row or when nothing is focused, so FocusedDataItem yields null rather than
    /// a group row.
    /// </summary>
    private bool IsFocusedDataRow
    {
      get { return gvExecutedItems.IsDataRow(gvExecutedItems.FocusedRowHandle); }
    }

    private ExecutedQueryItem FocusedDataItem
    {
      get
      {
        if (!IsFocusedDataRow)
          return null;
        return gvExecutedItems.GetFocusedRow() as ExecutedQueryItem;
      }
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Setup runs once: a later load finds the data source already bound and skips column setup
      // and the initial query.
      if (gcExecutedItems.DataSource != null)
        return;

      gcExecutedItems.DataSource = viewModel.ExecutedQueries;
      gvExecutedItems.PopulateColumns(viewModel.ExecutedQueries);
      gvExecutedItems.Columns["PreviewText"].Caption = ExecutionHistorySR.QueryText;
      gvExecutedItems.Columns["ExecutedOn"].Caption = ExecutionHistorySR.ExecutedOn;
      gvExecutedItems.Columns["Duration"].Caption = GlossaryRes.Duration;
      gvExecutedItems.Columns["ExecutionStatus"].Caption = GlossaryRes.Status;
      gvExecutedItems.Columns["File"].Caption = GlossaryRes.File;
      gvExecutedItems.Columns["Server"].Caption = GlossaryRes.Server;
      gvExecutedItems.Columns["Database"].Caption = GlossaryRes.Database;
      gvExecutedItems.Columns["User"].Caption = GlossaryRes.User;
      gvExecutedItems.Columns["SizeInBytes"].Caption = ExecutionHistorySR.QuerySize;
      gvExecutedItems.Columns["ExecutionStatus"].ColumnEdit = riStatus;
      gvExecutedItems.Columns["ExecutedOn"].ColumnEdit = riDate;
      gvExecutedItems.Columns["Duration"].ColumnEdit = riDuration;

      // Fields absent from this list get IndexOf -1. That hides the column, and the loop also
      // keeps it out of the customization form so it cannot be added back.
      var visibleColumns = new List<string> { "ExecutionStatus", "PreviewText", "SizeInBytes", "ExecutedOn", "Duration", "File", "Server", "User" };
      if (ServiceManager.Features.IsAvailable("ShowDatabase"))
        visibleColumns.Add("Database");

      foreach (GridColumn column in gvExecutedItems.Columns)
      {
        column.VisibleIndex = visibleColumns.IndexOf(column.FieldName);
        GridColumnExtensions.SetBestMinSize(column);
        column.OptionsColumn.ShowInCustomizationForm = column.VisibleIndex >= 0;
      }

      // Fixes the status column's width at its minimum.
      gvExecutedItems.Columns["ExecutionStatus"].MaxWidth = gvExecutedItems.Columns["ExecutionStatus"].MinWidth;
      // Newest executions are listed first.
      gvExecutedItems.Columns["ExecutedOn"].SortOrder = DevExpress.Data.ColumnSortOrder.Descending;

      // Both date editors get one fixed width: the wider best width plus a quarter, at least 75.
      // For best widths 100 and 120 the width is 120 + 30 = 150.
      Size startSize = edStartDate.CalcBestSize();
      Size endSize = edEndDate.CalcBestSize();
      int width = Math.Max(startSize.Width, endSize.Width);
      width = Math.Max(75, width + width / 4);
      edStartDate.MinimumSize = edStartDate.MaximumSize = new Size(width, startSize.Height);
      edEndDate.MinimumSize = edEndDate.MaximumSize = new Size(width, endSize.Height);

      SetState(ViewState.GettingQueryItems);
    }

    private void CreateTextEditor()
    {
      // Without the editor service no editor is created and textEditor stays null.
      if (ServiceManager.TextEditors == null)
        return;

      textEditor = (ICodeEditor)ServiceManager.TextEditors.CreateEditor(TextEditorType.Sql);
            textEditor.SetProperty("GutterVisible", false);
            textEditor.SetProperty("AllowSplit", false);
            textEditor.SetProperty("BorderVisible", false);
      textEditor.ReadOnly = true;

      textEditorControl = (Control)textEditor;
      textEditorControl.Dock = DockStyle.Fill;
      pnQueryText.Controls.Add(textEditorControl);
    }

    private void InitializeBindings()
    {
      lcTop.UseLocalBindingContext = lcBottom.UseLocalBindingContext = true;
      // Each date change is pushed to the view model at once. The view model's StartDate/EndDate
      // notice then sends the view back to GettingQueryItems and reloads the grid.
      edStartDate.DataBindings.Add("EditValue", viewModel, "StartDate", false, DataSourceUpdateMode.OnPropertyChanged);
      edEndDate.DataBindings.Add("EditValue", viewModel, "EndDate", false, DataSourceUpdateMode.OnPropertyChanged);
    }

    private void InitializeImages()
    {
      var images = ServiceManager.GetService<IImageRepository>();
      // Without an image repository no images or status combo items are set up.
      if (images == null)
        return;

      barManager.Images = images.ImageList;
      miEditQuery.ImageIndex = images.GetImageIndex(1116);
      miCopyToClipboard.ImageIndex = images.GetImageIndex(1115);
      riStatus.SmallImages = ServiceManager.Images.ImageList;
      btExportToCsv.ImageOptions.Image = ServiceManager.Images.GetImage(4001);

      // One combo item per ExecutionStatus value maps a stored status to an icon and a
      // description, which the tooltip handler reads back. Values not in the switch keep the
      // default image, and Executing gets no description.
      foreach (ExecutionStatus status in Enum.GetValues(typeof(ExecutionStatus)))
      {
        var item = new ImageComboBoxItem(status.ToString(), status, ServiceManager.Images.GetImageIndex(28));
        switch (status)
        {
          case ExecutionStatus.Succeeded:
            item.Description = ProviderSR.DocumentStateExecutedSuccessfully;
            item.ImageIndex = ServiceManager.Images.GetImageIndex(70);
            break;
          case ExecutionStatus.Errors:
            item.Description = ProviderSR.DocumentStateExecutedWithErrors;
            item.ImageIndex = ServiceManager.Images.GetImageIndex(20);
            break;
          case ExecutionStatus.Canceled:
            item.Description = ProviderSR.DocumentStateCanceled;
            item.ImageIndex = ServiceManager.Images.GetImageIndex(44);
            break;
          case ExecutionStatus.Warnings:
            item.Description = ProviderSR.DocumentStateExecutedWithWarnings;
            item.ImageIndex = ServiceManager.Images.GetImageIndex(21);
            break;
          case ExecutionStatus.Disconnected:
            item.Description = ProviderSR.DocumentStateDisconnected;
            item.ImageIndex = ServiceManager.Images.GetImageIndex(811);
            break;
          case ExecutionStatus.Connected:
            item.Description = ProviderSR.DocumentStateConnected;
            item.ImageIndex = ServiceManager.Images.GetImageIndex(836);
            break;
          case ExecutionStatus.Executing:
            item.ImageIndex = ServiceManager.Images.GetImageIndex(824);
            break;
        }
        riStatus.Items.Add(item);
      }
    }

    private void UpdateFoundCount()
    {
      // DataRowCount counts filtered data rows, not group rows. The resource text is the format
      // holding the count placeholder.
      lciQueryExecutionsFound.Text = string.Format(ExecutionHistoryRes.ExecutionHistoryView_lciQueryExecutionsFound_Text, gvExecutedItems.DataRowCount);
    }

    /// <summary>
    /// Every transition passes through here. It records the state, restarts the timer for timed
    /// states and locks the filters outside Pending. It enables the menu, toggles the wait
    /// overlays, clears search highlights and starts the load that the new state calls for.
    /// </summary>
    private void SetState(ViewState newState)
    {
      state = newState;
      UpdateFoundCount();

      // Stop first so re-entering a timed state, such as a new row focus during GridNavigation,
      // restarts the full interval; setting Enabled alone on a running timer leaves it counting
      // from its earlier start.
      updateStateTimer.Stop();
      updateStateTimer.Enabled = newState == ViewState.GettingQueryItems
        || newState == ViewState.GettingText
        || newState == ViewState.GridNavigation;

      // Filters are editable only in Pending, so no search or date change can start while a load
      // or the row delay is running.
      edSearch.ReadOnly = edStartDate.Properties.ReadOnly = edEndDate.Properties.ReadOnly = newState != ViewState.Pending;

      // The menu needs a focused data row whose provider has a container. UpdateCommand copies the
      // Edit Query item's state to the OpenExecutedQuery command.
      IIocContainer container = IsFocusedDataRow ? ServiceManager.GetContainer(FocusedDataItem.Provider) : null;
      miEditQuery.Enabled = miCopyToClipboard.Enabled = container != null;

      queryItemsWaitForm.Visible = newState == ViewState.GettingQueryItemsLong;
      queryTextWaitForm.Visible = newState == ViewState.GettingTextLong;
      // The grid is disabled while its own wait overlay is shown.
      gcExecutedItems.Enabled = !queryItemsWaitForm.Visible;

      // Highlights are cleared on every change and re-added only on reaching Pending, once the
      // text is final.
      textEditor.Markers.RemoveAll();

      switch (newState)
      {
        case ViewState.GettingQueryItems:
          textEditor.Text = string.Empty;
          // The view model answers with an ExecutedQueries notice, which moves the view to
          // GridNavigation.
          viewModel.LoadExecutedQueries();
          break;

        case ViewState.Pending:
          textEditor.Markers.BeginUpdate();
          // EndUpdate sits in finally so the marker collection is not left in update mode if the
          // search throws.
          try
          {
            LinqExtensions.ForEach<TextSpan>(StringExtensions.Find(textEditor.Text, viewModel.SearchCondition), AddSearchMarker);
          }
          finally
          {
            textEditor.Markers.EndUpdate();
          }
          break;

        case ViewState.GettingText:
          textEditor.Text = string.Empty;
          // May be null when no data row is focused. A SQL source using the item's database is set
          // only when both the item and its provider's container exist.
          viewModel.ActiveQueryInfo = FocusedDataItem;
          if (viewModel.ActiveQueryInfo != null && container != null)
          {
            var source = (IDbSource)ServiceManager.GetService<ILanguageService>().CreateSource();
            source.StartParseRule = StartParseRule.Script;
            source.ScriptState.Database = viewModel.ActiveQueryInfo.Database;
            textEditor.Source = source;
          }
          // The view model's QueryText notice fills the editor and returns the view to Pending.
          viewModel.LoadQueryText();
          break;
      }
    }

    private void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Filter changes reload the grid, new results start row navigation at the first row, and
      // arrived text ends the cycle in Pending.
      switch (e.PropertyName)
      {
        case "StartDate":
        case "EndDate":
        case "SearchCondition":
          SetState(ViewState.GettingQueryItems);
          break;

        case "ExecutedQueries":
          gvExecutedItems.BestFitColumns();
          SetState(ViewState.GridNavigation);
          gvExecutedItems.MoveFirst();
          break;

        case "QueryText":
          textEditor.Text = viewModel.QueryText;
          SetState(ViewState.Pending);
          break;
      }
    }

    /// <summary>
    /// Changing and Changed bracket the view model's bulk updates so the grid refreshes once; each
    /// Changing needs a matching Changed.
    /// </summary>
    private void viewModel_Changing(object sender, EventArgs e)
    {
      gvExecutedItems.BeginDataUpdate();
    }

    private void viewModel_Changed(object sender, EventArgs e)
    {
      gvExecutedItems.EndDataUpdate();
    }

    private void AddSearchMarker(TextSpan span)
    {
      textEditor.Markers.Add(TextMarkerType.SearchResult, span);
    }

    private void setControl_SearchApplied(object sender, ApplyFilterEventArgs e)
    {
      // Setting SearchCondition raises its notice, which reloads the grid.
      viewModel.SearchCondition = e.Value;
    }

    private void gvExecutedItems_BeforeLeaveRow(object sender, RowAllowEventArgs e)
    {
      // Focus cannot leave a row while queries or text are loading, so loaded text always belongs
      // to the focused row.
      e.Allow = state == ViewState.Pending || state == ViewState.GridNavigation;
    }

    private void gvExecutedItems_FocusedRowChanged(object sender, FocusedRowChangedEventArgs e)
    {
      // Each focus change restarts the delay, so moving quickly through rows loads text only for
      // the row where the user pauses for one timer interval.
      SetState(ViewState.GridNavigation);
    }

    private void gvExecutedItems_MouseDown(object sender, MouseEventArgs e)
    {
      // The hit position is rechecked so a double-click on a header or empty area does not open
      // the focused row's query.
      if (e.Clicks == 2 && e.Button == MouseButtons.Left && IsFocusedDataRow)
      {
        Point point = gcExecutedItems.PointToClient(Control.MousePosition);
        if (gvExecutedItems.CalcHitInfo(point).InRow)
          viewModel.OpenQuery(FocusedDataItem, textEditor.Text);
      }
    }

    /// <summary>
    /// A settled row starts its text load, and a load still pending after one interval shows its
    /// wait overlay. The timer is disabled in the other states, which throw if reached here.
    /// </summary>
    private void updateStateTimer_Tick(object sender, EventArgs e)
    {
      switch (state)
      {
        case ViewState.GridNavigation:
          SetState(ViewState.GettingText);
          break;
        case ViewState.GettingQueryItems:
          SetState(ViewState.GettingQueryItemsLong);
          break;
        case ViewState.GettingText:
          SetState(ViewState.GettingTextLong);
          break;
        default:
          throw new InvalidOperationException(state.ToString());
      }
    }

    private void gcExecutedItems_ToolTipControllerGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
    {
      var grid = e.SelectedControl as GridControl;
      if (grid == null)
        return;

      var hitInfo = grid.MainView.CalcHitInfo(e.ControlMousePosition) as GridHitInfo;
      // Tooltips appear only over data cells; group rows, headers and empty space get none.
      if (hitInfo == null || !hitInfo.IsValid || !hitInfo.InRowCell || !hitInfo.View.IsDataRow(hitInfo.RowHandle))
        return;

      switch (hitInfo.Column.FieldName)
      {
        case "ExecutionStatus":
          var status = (ExecutionStatus)hitInfo.View.GetRowCellValue(hitInfo.RowHandle, hitInfo.Column);
          ImageComboBoxItem item = riStatus.Items.GetItem(status);
          if (item != null)
            e.Info = new ToolTipControlInfo(status, item.Description);
          break;

        case "PreviewText":
          var queryItem = hitInfo.View.GetRow(hitInfo.RowHandle) as ExecutedQueryItem;
          if (queryItem != null)
            e.Info = new ToolTipControlInfo(queryItem, queryItem.GetQueryInfo().PreviewText + (queryItem.GetQueryInfo().QueryLength > 200L ? "..." : string.Empty));
          break;
      }
    }

    private void gcExecutedItems_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
    {
      var info = e.Info as GridGroupRowInfo;
      // Group rows for ExecutedOn show the caption, the group value as a short date without its
      // time of day, and the group summary.
      if (info != null && info.Column.FieldName == "ExecutedOn")
        info.GroupText = string.Format("{0}: {1:d} {2}", info.Column.Caption, gvExecutedItems.GetGroupRowValue(e.RowHandle, info.Column), gvExecutedItems.GetGroupSummaryText(e.RowHandle));
    }

    private void gvExecutedItems_ShowCustomizationForm(object sender, EventArgs e)
    {
      // When the view is not inside a form, the customization form is made topmost; |= never
      // clears a topmost flag set elsewhere.
      gvExecutedItems.CustomizationForm.TopMost |= FindForm() == null;
    }

    private void miEditQuery_ItemClick(object sender, ItemClickEventArgs e)
    {
      viewModel.OpenQuery(FocusedDataItem, textEditor.Text);
    }

    private void miCopyToClipboard_ItemClick(object sender, ItemClickEventArgs e)
    {
      viewModel.CopyToClipboard(textEditor.Text);
    }

    private void btExportToCsv_Click(object sender, EventArgs e)
    {
      // Grouped columns come first, then visible ones, and Union drops a field listed in both.
      // Rows are read by handle 0 to DataRowCount-1, which gives the filtered data rows in grid
      // order.
      IEnumerable<string> fieldNames = gvExecutedItems.GroupedColumns.Cast<GridColumn>()
        .Union(gvExecutedItems.VisibleColumns.Cast<GridColumn>())
        .Select(column => column.FieldName);

      var items = new List<ExecutedQueryItem>();
      for (int i = 0; i < gvExecutedItems.DataRowCount; i++)
        items.Add((ExecutedQueryItem)gvExecutedItems.GetRow(i));

      try
      {
        viewModel.ExportToCsv(items, fieldNames);
      }
      catch (Exception ex)
      {
        // Export errors go to the shell handler rather than escaping the click event.
        ServiceManager.HandleException(this, ex);
      }
    }

    private void gvExecutedItems_RowCellClick(object sender, RowCellClickEventArgs e)
    {
      // The menu opens at the click point, converted from grid to screen coordinates.
      if (e.Button == MouseButtons.Right)
        popupMenuGrid.ShowPopup(barManager, gcExecutedItems.PointToScreen(e.Location));
    }

    private void gvExecutedItems_KeyDown(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Apps)
      {
        GridCellInfo cellInfo = gvExecutedItems.GetViewInfo().GetGridCellInfo(gvExecutedItems.FocusedRowHandle, gvExecutedItems.FocusedColumn);
        // There is no cell info when the focused cell is out of view or absent, and then no menu
        // is shown.
        if (cellInfo == null)
          return;
        popupMenuGrid.ShowPopup(barManager, gcExecutedItems.PointToScreen(cellInfo.Bounds.Location));
      }
    }

    /// <summary>
    /// Stages of the load cycle. The timer enters a Long state when a load outlasts one interval,
    /// and only Long states show the wait overlays.
    /// </summary>
    private enum ViewState
    {
      Pending = 0,
      GridNavigation = 1,
      GettingQueryItems = 2,
      GettingQueryItemsLong = 3,
      GettingText = 4,
      GettingTextLong = 5,
    }
  }
}
