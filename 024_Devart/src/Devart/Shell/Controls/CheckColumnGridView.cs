using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Devart.Shell.Common.Utils;
using DevExpress.Data;
using DevExpress.Utils;
using Wintellect.PowerCollections;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.Utils.Drawing;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;


namespace Devart.Shell.Controls {

  // CheckColumnGridView
  //
  public class CheckColumnGridView : CustomGridView {

    /// <summary>
    /// Creates a new instance of CheckColumnGridView class.
    /// </summary>
    public CheckColumnGridView() {
      this.MouseDown += CheckColumnGridView_MouseDown;
      this.MouseUp += CheckColumnGridView_MouseUp;
      this.EndGrouping += CheckColumnGridView_EndGrouping;
      this.CustomDrawColumnHeader += CheckColumnGridView_CustomDrawColumnHeader;
      this.CustomDrawGroupRow += CheckColumnGridView_CustomDrawGroupRow;
      this.DoubleClick += CheckColumnGridView_DoubleClick;
      this.KeyDown += new KeyEventHandler(CheckColumnGridView_KeyDown);
      this.MouseMove += new MouseEventHandler(CheckColumnGridView_MouseMove);
      this.SimulateMultiCheck = true;
    }

    #region Fields

    private const int WM_MOUSEACTIVATE = 0x0021;
    private const int WM_MOUSEHOVER = 0x02A1;
    private const int WM_MOUSELEAVE = 0x02A3;

    /// <summary>
    /// Determines whether to modify selected rows on check change.
    /// If <see cref="SimulateMultiCheck"/> is true and selection contains data rows then values of all selected rows in 
    /// checkbox column will be modified.
    /// <note>
    ///   Set to False to get better performance if you need e.g checkbox column's OnCheckChanged behavior.
    /// </note>
    /// </summary>
    private bool _SimulateMultiCheck;

    /// <summary>
    /// True, if header check column button was clicked.
    /// </summary>
    private bool mouseHandled = false;

    /// <summary>
    /// Cached column of the last header mouse down.
    /// </summary>
    private GridColumn lastClickedCheckColumn;

    /// <summary>
    /// True, if <see cref="UpdateAllCheckStates"/> was called while the view update was locked. 
    /// </summary>
    private bool checkUpdateLocked = false;
    /// <summary>
    /// Cache used for faster info lookup.
    /// </summary>
    private GridColumn _checkEditCol;

    private int updateLock = 0;

    /// <summary>
    /// Models that are responsible for header checkbox states
    /// </summary>
    private Dictionary<GridColumn, BaseCheckController> _CheckColumns;

    /// <summary>
    /// Models for group rows checkboxes
    /// </summary>
    private Dictionary<GridColumn, Dictionary<int, BaseCheckController>> _GroupCheckColumns;

    #endregion // Fields

    #region Public Methods


    protected override void Dispose(bool disposing) {
      base.Dispose(disposing);
    }

    /// <summary>
    /// Gets the repository check edit for the given column.
    /// </summary>
    /// <param name="column">The column to get the check edit for.</param>
    /// <returns>The repository check edit if column's editor is RepositoryItemCheckEdit, otherwise null.</returns>
    public static RepositoryItemCheckEdit GetRepositoryCheckEdit(GridColumn column) {
      return (column.ColumnEdit ?? column.RealColumnEdit) as RepositoryItemCheckEdit;
    }

    /// <summary>
    /// Gets the check edit for the given column.
    /// </summary>
    /// <param name="column">The column to get the check edit for.</param>
    /// <returns>The check edit if column's editor is RepositoryItemCheckEdit, otherwise null.</returns>
    public static CheckEdit GetCheckEdit(GridColumn column) {
      var repItem = GetRepositoryCheckEdit(column);
      if (repItem == null) return null;
      // A fresh editor is created and given the repository settings so the toggle and value
      // mapping match the column without touching the grid's active editor; callers own it and
      // must dispose it.
      var edit = repItem.CreateEditor();
      edit.Properties.Assign(repItem);
      return edit as CheckEdit;
    }

    /// <summary>
    /// Returns the toggled value of the cell in checkCol.
    /// </summary>
    /// <param name="row"></param>
    /// <param name="checkCol"></param>
    /// <returns></returns>
    private object ToggleRowCellValue(int row, GridColumn checkCol) {
      object cellValue = GetRowCellValue(row, checkCol);
      CheckEdit edit = GetCheckEdit(checkCol);
      if (edit != null) {
        edit.EditValue = cellValue;
        edit.Toggle();
        cellValue = edit.EditValue;
      }
      return cellValue;
    }

    public override int CalcColumnBestWidth(GridColumn column) {
      int res = base.CalcColumnBestWidth(column);
      if (CheckColumns.ContainsKey(column)) {
        res += 15; // Blank space is needed in header for a checkbox near column caption
      }
      return res;
    }

    #endregion // Public Methods

    #region Properties
    /// <summary>
    /// Responsible for simulating active edit of all selected rows in one column.
    /// </summary>
    public virtual bool SimulateMultiCheck {
      get { return _SimulateMultiCheck; }
      set { _SimulateMultiCheck= value; }
    }

    /// <summary>
    /// Storage for created models for <see cref="CheckColumns"/>
    /// </summary>
    internal protected Dictionary<GridColumn, BaseCheckController> CheckColumns {
      get {
        if (_CheckColumns == null) {
          _CheckColumns = new Dictionary<GridColumn, BaseCheckController>();
        }
        return _CheckColumns;
      }
      set { _CheckColumns = value; }
    }

    /// <summary>
    /// Storage for created models for <see cref="GroupCheckColumns"/>
    /// </summary>
    internal protected Dictionary<GridColumn, Dictionary<int, BaseCheckController>> GroupCheckColumns {
      get {
        if (_GroupCheckColumns == null) {
          _GroupCheckColumns = new Dictionary<GridColumn, Dictionary<int, BaseCheckController>>();
        }
        return _GroupCheckColumns;
      }
      set { _GroupCheckColumns = value; }
    }

    /// <summary>
    /// Returns the first repository check edit column, or null if not available.
    /// </summary>
    private GridColumn CheckEditFirstCol {
      get {
        if (_checkEditCol == null) {
          foreach (GridColumn col in this.Columns) {
            if (GetRepositoryCheckEdit(col) != null) {
              _checkEditCol = col;
              break;
            }
          }
        }
        return _checkEditCol;
      }
      set { _checkEditCol = value; }
    }

    /// <summary>
    /// True, if at least one header column check is present.
    /// </summary>
    private bool HasHeaderCheck {
      get {
        return _CheckColumns != null && _CheckColumns.Count > 0;
      }
    }

    /// <summary>
    /// True, if at least one group check is present.
    /// </summary>
    private bool HasGroupCheck {
      get {
        return _GroupCheckColumns != null && _GroupCheckColumns.Count > 0;
      }
    }
    #endregion // Properties

    #region Data manipulation methods

    /// <summary>
    /// Adds the header check column.
    /// </summary>
    /// <param name="checkColumn">The check column to add.</param>
    public void AddCheckColumn(GridColumn checkColumn) {
      if (checkColumn == null) {
        throw new ArgumentException("column cannot be null");
      }

      CheckColumns[checkColumn] = new HeaderCheckController(checkColumn);
      checkColumn.OptionsColumn.ShowCaption = false;
      checkColumn.OptionsFilter.AllowFilter = false;
      UpdateCheckStates(checkColumn);
    }

    /// <summary>
    /// Checks if provided column is a registered check column.
    /// </summary>
    /// <param name="column">The column to check.</param>
    /// <returns>True, if column is a check column.</returns>
    public bool IsCheckColumn(GridColumn column) {
      return HasHeaderCheck && CheckColumns.ContainsKey(column);
    }

    /// <summary>
    /// Clears all header check columns.
    /// </summary>
    public void ClearCheckColumns() {
      if (HasHeaderCheck) {
        CheckColumns.Clear();
      }
    }

    /// <summary>
    /// Clears all group check columns.
    /// </summary>
    public void ClearGroupCheckColumns() {
      if (HasGroupCheck) {
        GroupCheckColumns.Clear();
      }
    }

    /// <summary>
    /// Returns count of checked or unchecked values in checkColumn.
    /// </summary>
    /// <param name="column"></param>
    /// <param name="checkedCount"></param>
    /// <returns></returns>
    public long GetCheckedCount(GridColumn column, bool checkedCount) {
      BaseCheckController ctrl;
      if (HasHeaderCheck && CheckColumns.TryGetValue(column, out ctrl)) {
        return checkedCount ? ctrl.CheckedCount : ctrl.UncheckedCount;
      }
      return 0;
    }

    /// <summary>
    /// Returns count of checked or unchecked values in group in checkColumn.
    /// </summary>
    /// <param name="column"></param>
    /// <param name="groupRow"></param>
    /// <param name="checkedCount"></param>
    /// <returns></returns>
    public long GetCheckedCount(GridColumn column, int groupRow, bool checkedCount) {
      Dictionary<int, BaseCheckController> columnInfo;
      BaseCheckController ctrl;
      if (HasGroupCheck && GroupCheckColumns.TryGetValue(column, out columnInfo)
        && columnInfo.TryGetValue(groupRow, out ctrl)) {
        return checkedCount ? ctrl.CheckedCount : ctrl.UncheckedCount;
      }
      return 0;
    }

    /// <summary>
    /// Adds the group check column. The column will display a checkbox at the beginning of the group row for the given column.
    /// </summary>
    /// <param name="checkColumn">The check column to add.</param>
    public void AddGroupCheckColumn(GridColumn checkColumn) {
      if (checkColumn == null) {
        throw new ArgumentException("column cannot be null");
      }

      GroupCheckColumns[checkColumn] = new Dictionary<int, BaseCheckController>();
      UpdateCheckStates(checkColumn);
    }

    /// <summary>
    /// Recalculates checks state of all check columns.
    /// </summary>
    public void UpdateAllCheckStates() {
      // During a locked update the recount is deferred by setting a flag that EndUpdateCore
      // checks, so a batch of edits causes one recount instead of one per change.
      if (IsLockUpdate) {
        checkUpdateLocked = true;
        return;
      }

      // A set is used so a column that is both a header and a group check column is recounted
      // once.
      Set<GridColumn> columnSet = new Set<GridColumn>();
      columnSet.AddMany(CheckColumns.Keys);
      columnSet.AddMany(GroupCheckColumns.Keys);
      columnSet.ForEach(UpdateCheckStates);
    }

    /// <summary>
    /// Updates header check states in checkColumn.
    /// </summary>
    /// <param name="checkColumn"></param>
    public virtual void UpdateCheckStates(GridColumn checkColumn) {
      if (isDisposing) {
        return;
      }
      BaseCheckController headerCheck = null;
      if (CheckColumns.TryGetValue(checkColumn, out headerCheck)) {
        // Counts are zeroed first because both branches below only add to them; without Reset a
        // second call would double every total.
        headerCheck.Reset();
        headerCheck.UpdateState();
      }
      CheckEdit edit = GetCheckEdit(checkColumn);
      if (edit == null) return;
      try {
        Dictionary<int, BaseCheckController> groupInfo = null;
        // With grouping on, header counts are the sum of each registered group's counts, so rows
        // outside registered groups are not counted and the per-row loop below is skipped.
        if (DataController.GroupInfo.Count > 0 && GroupCheckColumns.TryGetValue(checkColumn, out groupInfo)) {
          foreach (int row in groupInfo.Keys) {
            UpdateCheckStates(checkColumn, row);
            GroupCheckController info = GetGroupCheckController(checkColumn, row);
            if (headerCheck != null) {
              headerCheck.CheckedCount += info.CheckedCount;
              headerCheck.UncheckedCount += info.UncheckedCount;
              headerCheck.DisabledCount += info.DisabledCount;
              headerCheck.TotalCount += info.TotalCount;
            }
          }
          if (headerCheck != null) {
            headerCheck.UpdateState();
          }
          return;
        }

        if (headerCheck == null) {
          return;
        }

        // Handles 0 to count-1 are taken as data row handles; IsValidRowHandle skips any that are
        // not valid.
        int count = DataController.VisibleListSourceRowCount;
        headerCheck.TotalCount = count;
        for (int i = 0; i < count; i++) {
          if (IsValidRowHandle(i)) {
            object v = GetRowCellValue(i, checkColumn);
            CheckState state = edit.Properties.GetStateByValue(v);
            // A disabled ICheckable counts as disabled whatever its state; indeterminate values
            // fall into none of the three counts but still add to TotalCount.
            var item = v as ICheckable;
            if (item != null && !item.Enabled)
              headerCheck.DisabledCount++;
            else if (state == CheckState.Checked)
              headerCheck.CheckedCount++;
            else if (state == CheckState.Unchecked)
              headerCheck.UncheckedCount++;
          }
        }
        headerCheck.UpdateState();
      } finally {
        // GetCheckEdit creates a new editor on every call, so each caller disposes it when done.
        edit.Dispose();
      }
    }

    /// <summary>
    /// Updates group check stated for a provided check column and group row.
    /// </summary>
    /// <param name="checkColumn">The check column to perform the update in.</param>
    /// <param name="rowHandle">The rowHandle of the group row to update.</param>
    public void UpdateCheckStates(GridColumn checkColumn, int rowHandle) {
      if (isDisposing || !IsGroupRow(rowHandle)) {
        return;
      }
      CheckEdit edit = GetCheckEdit(checkColumn);
      if (edit == null) return;
      GroupCheckController groupInfo = GetGroupCheckController(checkColumn, rowHandle);
      if (groupInfo == null) {
        return;
      }
      try {
        groupInfo.Reset();
        // All group infos are scanned for the one with this handle; when none matches, the counts
        // stay zeroed after Reset.
        foreach (GroupRowInfo row in DataController.GroupInfo) {
          if (row.Handle == rowHandle) {
            int count = GetChildRowCount(row.Handle);
            groupInfo.TotalCount = count;
            for (int i = 0; i < count; i++) {
              object v = GetRowCellValue(GetChildRowHandle(row.Handle, i), checkColumn);
              CheckState state = edit.Properties.GetStateByValue(v);
              var item = v as ICheckable;
              if (item != null && !item.Enabled)
                groupInfo.DisabledCount++;
              else if (state == CheckState.Checked)
                groupInfo.CheckedCount++;
              else if (state == CheckState.Unchecked)
                groupInfo.UncheckedCount++;
            }
            groupInfo.UpdateState();
          }
        }
      } finally {
        edit.Dispose();
      }
    }

    /// <summary>
    /// Sets the cell check state for the given column and row handle.
    /// </summary>
    /// <param name="column">The column of the check box.</param>
    /// <param name="rowHandle">The row handle of the check box.</param>
    /// <param name="state">The CheckState.</param>
    public void SetCellCheckState(GridColumn column, int rowHandle, CheckState state) {
      SetCellCheckState(column, rowHandle, state, GetCheckEdit(column));
    }

    #endregion

    # region Events

    /// <summary>
    /// Fires when a check state of a cell is changed.
    /// </summary>
    public event EventHandler<CheckChangedEventArgs> CheckChanged;
    /// Fires at the start of handling header check toggling.
    public event EventHandler<HeaderCheckToggledEventArgs> BeforeHeaderCheckToggle;

    /// Fires when a header check is toggled.
    public event EventHandler<HeaderCheckToggledEventArgs> HeaderCheckToggled;
    #endregion Events

    #region Check state manipulation methods

    /// <summary>
    /// Changes check state for a cell with given rowhandle.
    /// </summary>
    /// <param name="column">Column where cell is located.</param>
    /// <param name="rowHandle">Target rowhandle.</param>
    /// <param name="state">New state.</param>
    /// <param name="checkEdit">Check edit for <paramref name="column"/>. Note: it will be modified as a result of the call to this function,
    /// so it should not be used for calculations after this function is called.</param>
    internal protected virtual void SetCellCheckState(GridColumn column, int rowHandle, CheckState state, CheckEdit checkEdit) {
      // Skips handles that have no row object, such as group rows, so nothing is written to them.
      if (GetRow(rowHandle) == null) return;
      object row = GetRowCellValue(rowHandle, column);
      // ICheckable cells change state in place and raise CheckChanged only when the state really
      // differs; a plain value is written back through SetRowCellValue and always raises it.
      var checkable = row as ICheckable;
      if (checkable != null) {
        if (checkable.CheckState != state) {
          checkable.CheckState = state;
          OnCheckChanged(new CheckChangedEventArgs(column, rowHandle, DataController.GetListSourceRowIndex(rowHandle), state));
        }
        return;
      }
      if (checkEdit != null) {
        // For a DBNull cell the editor keeps its previous value, which is then written to the row.
        if (!(DBNull.Value == row)) {
          checkEdit.EditValue = row;
          checkEdit.CheckState = state;
        }
        SetRowCellValue(rowHandle, column, checkEdit.EditValue);
      } else {
        // Without a check editor the cell is cleared to null instead of toggled.
        SetRowCellValue(rowHandle, column, null);
      }
      OnCheckChanged(new CheckChangedEventArgs(column, rowHandle, DataController.GetListSourceRowIndex(rowHandle), state));
    }

    #endregion // Check state manipulation methods

    /// <summary> Increments the layout suspend counter </summary>   
    internal void BeginEventDisable() {
      updateLock++;
    }

    /// <summary> Decrements the layout suspend counter </summary>
    internal void EndEventDisable() {
      // Layout is refreshed once when the last nested EndEventDisable brings the counter back to
      // zero; calls must be paired or layout stays suspended.
      updateLock--;
      if (updateLock == 0)
        LayoutChanged();
    }

    /// <summary>
    /// Initiate the GridView.LayoutChanged method
    /// </summary>
    public override void LayoutChanged() {
      // While BeginEventDisable is in effect layout changes are dropped, not queued;
      // EndEventDisable replays one at the end.
      if (updateLock > 0) return;
      base.LayoutChanged();
    }

    #region Protected Methods

    protected internal void OnHeaderCheckToggled(GridColumn column, bool isChecked) {
      if (HeaderCheckToggled != null) {
        HeaderCheckToggled(this, new HeaderCheckToggledEventArgs(column, isChecked));
      }
    }

    protected internal void OnBeforeHeaderCheckToggle(GridColumn column, bool isChecked) {
      if (BeforeHeaderCheckToggle != null) {
        BeforeHeaderCheckToggle(this, new HeaderCheckToggledEventArgs(column, isChecked));
      }
    }

    /// <summary>
    /// Validates the selection of the focused cell when cell selection is enabled.
    /// </summary>
    /// <param name="e"></param>
    protected override void SelectFocusedCellCore(KeyEventArgs e) {
      // The base selection runs unless this is a plain left click on an already selected cell of a
      // check column data row; in that case only the focused cell is selected, which keeps a
      // multi-cell selection for the toggle that follows.
      if (!this.IsCellSelect || (ModifierKeys != Keys.None) || (this.FocusedColumn != null && !IsCheckColumn(FocusedColumn)) || IsGroupRow(FocusedRowHandle) || ((MouseButtons != MouseButtons.Left) || !IsCellSelected(FocusedRowHandle, FocusedColumn))) {
        base.SelectFocusedCellCore(e);
      } else {
        SelectFocusedCell();
      }
    }

    protected override void OnActiveEditor_ValueChanged(object sender, EventArgs e) {
      base.OnActiveEditor_ValueChanged(sender, e);
      CheckEdit editor = sender as CheckEdit;
      if (editor == null) return;
      bool checkColFocused = CheckColumns.ContainsKey(FocusedColumn) || GroupCheckColumns.ContainsKey(FocusedColumn);
      CheckChangedEventArgs changedArg = null;
      // Event arguments are captured before PostEditor, since posting may end editing and clear
      // EditingCell.
      if (checkColFocused && EditingCell != null) {
        changedArg = new CheckChangedEventArgs(EditingCell.Column, EditingCell.RowHandle, DataController.GetListSourceRowIndex(EditingCell.RowHandle), editor.CheckState);
      }
      this.PostEditor();
      CheckEdit checkEdit = GetCheckEdit(FocusedColumn);
      // With an active filter on a check column a data update is used instead, so rows are
      // re-filtered once after all values change.
      if (ActiveFilterEnabled && !string.IsNullOrEmpty(ActiveFilterString) && checkColFocused) {
        this.BeginDataUpdate();
      } else {
        this.BeginUpdate();
      }
      try {
        if (SimulateMultiCheck && SelectedRowsCount > 0) {
          int[] selRows = this.DataControllerCore.Selection.GetSelectedRows();
          GridColumn col = FocusedColumn;
          List<int> dataRows = new List<int>();
          List<int> groupRows = new List<int>();
          foreach (int rowhandle in selRows) {
            if (IsDataRow(rowhandle)) {
              dataRows.Add(rowhandle);
            } else if (IsGroupRow(rowhandle) && GroupCheckColumns.ContainsKey(col)) {
              groupRows.Add(rowhandle);
            }
          }
          // Group rows are toggled as a whole, and data rows whose parent group is also selected
          // are skipped below so they are not toggled twice.
          foreach (int row in groupRows) {
            GroupCheckColumns[col][row].ProcessMouseEvent(WM_MOUSEACTIVATE);
          }
          foreach (int row in dataRows) {
            if (!groupRows.Contains(this.GetParentRowHandle(row)))
              setValueToRow(col, row, editor.EditValue, checkEdit);
          }
        }
      } finally {
        if (ActiveFilterEnabled && !string.IsNullOrEmpty(ActiveFilterString) && checkColFocused) {
          this.EndDataUpdate();
        } else {
          this.EndUpdate();
        }
        // checkEdit is disposed here without a null check, so the focused column is expected to
        // have a check editor by now.
        checkEdit.Dispose();
      }

      // Refresh check boxes of the focused column after a check box was changed,
      // also when rows are filtered.
      if (checkColFocused) {
        UpdateCheckStates(this.FocusedColumn);
      }

      if (changedArg != null) {
        OnCheckChanged(changedArg);
      }
    }

    protected override void OnDataController_VisibleRowCountChanged(object sender, EventArgs e) {
      // The recount runs before the base handler, so listeners of the base notification see
      // updated counts.
      UpdateAllCheckStates();
      base.OnDataController_VisibleRowCountChanged(sender, e);
    }

    protected override void OnDataController_ListChanged(object sender, ListChangedEventArgs e) {
      base.OnDataController_ListChanged(sender, e);
      UpdateAllCheckStates();
    }

    protected virtual void OnCheckControllerToggle(BaseCheckController activeCheck) {
      if (activeCheck == null) {
        return;
      }
      // A header check handles the whole column itself; only group checks combine with the current
      // selection.
      if (activeCheck is HeaderCheckController) {
        activeCheck.ProcessMouseEvent(WM_MOUSEACTIVATE);
        return;
      }

      List<int> dataRows = new List<int>();
      List<int> groupRows = new List<int>();

      foreach (int groupRow in GetSelectedRows()) {
        if (IsDataRow(groupRow) && CheckColumns.ContainsKey(activeCheck.Column)) {
          dataRows.Add(groupRow);
        } else if (IsGroupRow(groupRow) && GroupCheckColumns.ContainsKey(activeCheck.Column)) {
          groupRows.Add(groupRow);
        }
      }

      foreach (int groupRow in groupRows) {
        GroupCheckColumns[activeCheck.Column][groupRow].ProcessMouseEvent(WM_MOUSEACTIVATE);
      }

      foreach (int row in dataRows) {
        if (!groupRows.Contains(GetParentRowHandle(row))) {
          // Data rows are toggled in the controller's column.
          object value = ToggleRowCellValue(row, activeCheck.Column);
          SetRowCellValue(row, activeCheck.Column, value);
        }
      }
    }

    protected override void EndUpdateCore(bool synchronized) {
      base.EndUpdateCore(synchronized);
      // Runs a recount that was deferred while the update was locked, once the outermost EndUpdate
      // has finished.
      if (!IsLockUpdate && checkUpdateLocked) {
        UpdateAllCheckStates();
      }
    }

    /// <summary>
    /// Initiates the CheckChanged event. 
    /// </summary>
    /// <param name="args">The <see cref="Devart.Shell.Controls.CheckChangedEventArgs"/> instance containing the event data.</param>
    protected void OnCheckChanged(CheckChangedEventArgs args) {
      if (CheckChanged != null) {
        CheckChanged(this, args);
      }
    }
    #endregion Protected Methods

    #region Private methods

    private GroupCheckController GetGroupCheckController(GridColumn col, int row) {
      Dictionary<int, BaseCheckController> columnInfo;
      BaseCheckController ctrl;
      if (HasGroupCheck && GroupCheckColumns.TryGetValue(col, out columnInfo)
          && columnInfo.TryGetValue(row, out ctrl)) {
        return (GroupCheckController)ctrl;
      }
      return null;
    }

    #region UI

    private void DrawCheckBox(Graphics graphics, BaseCheckController check, Rectangle r) {
      CheckObjectInfoArgs info = new CheckObjectInfoArgs(AppearanceObject.ControlAppearance);
      CheckObjectPainter checkPainter = CheckPainterHelper.GetPainter(this.LookAndFeel);
      info.Bounds = r;
      info.CheckState = check.State;
      info.State = check.ObjectState;
      CheckObjectPainter.CalcObjectBounds(graphics, checkPainter, info);
      DevExpress.Utils.Drawing.GraphicsCache cache = new GraphicsCache(graphics);
      CheckObjectPainter.DrawObject(cache, checkPainter, info);
      cache.Dispose();
    }

    #endregion

    private void CheckColumnGridView_MouseDown(object sender, MouseEventArgs e) {
      // Only an unmodified left click, or one with just Alt, in an editable view is handled; Shift
      // and Ctrl clicks are left to normal selection.
      if (!Editable || e.Button != MouseButtons.Left || ((ModifierKeys & ~Keys.Alt) != Keys.None)) {
        return;
      }
      DXMouseEventArgs args = e as DXMouseEventArgs;
      GridHitInfo hit = CalcHitInfo(e.X, e.Y);
      // If there is editor on the view, repository item is check box and it is a cell hit, make that cell focused by toggling the editor.
      if (IsDefaultState || IsEditing) {
        if (hit.InRow && ((hit.Column != null) && (hit.Column.RealColumnEdit is RepositoryItemCheckEdit))) {
          // When the current editor cannot be posted, for example because validation fails, the
          // click is consumed so focus stays on the invalid cell.
          if (!this.PostEditor()) {
            args.Handled = true;
            return;
          }
          CheckClickRowCol(hit, args);
          // When focus did not move to the clicked row, the toggle is skipped so no row other than
          // the clicked one changes.
          if (FocusedRowHandle != hit.RowHandle) {
            args.Handled = true;
            return;
          }
          if (hit.InRowCell) {
            DoToggleCheckBox();
          }
        }
      }

      if (CheckColumns.Count > 0 || GroupCheckColumns.Count > 0) {
        BaseCheckController check = null;
        if (hit.HitTest == GridHitTest.Column) {
          // A header click outside the check box area is left to the grid, so sorting and other
          // header actions still work.
          if (CheckColumns.TryGetValue(hit.Column, out check) && !IsClickedInCheckBox(hit.Column, e.Location)) {
            args.Handled = false;
            mouseHandled = false;
            return;
          }
          lastClickedCheckColumn = hit.Column;
        } else if ((hit.HitTest == GridHitTest.RowGroupCaption) && IsGroupRow(hit.RowHandle)) {
          GridColumn col = ViewInfo.GetNearestColumn(e.Location);
          CheckClickRowCol(hit, args);
          check = GetGroupCheckController(col, hit.RowHandle);
        }

        if (check != null) {
          OnCheckControllerToggle(check);
          args.Handled = true;
          mouseHandled = true;
        }
      }
    }

    void CheckColumnGridView_MouseMove(object sender, MouseEventArgs e) {
      if (!this.HasHeaderCheck && !HasGroupCheck) {
        return;
      }
      GridHitInfo hit = this.CalcHitInfo(e.X, e.Y);

      foreach (var wrapper in CheckColumns) {
        ObjectState oldState = wrapper.Value.ObjectState;
        // Each header check goes into hover or leave state on every move, and only headers whose
        // state changed are repainted.
        bool checkPressed = (hit.InColumn && (wrapper.Key == hit.Column) && IsClickedInCheckBox(hit.Column, e.Location));
        wrapper.Value.ProcessMouseEvent(checkPressed ? WM_MOUSEHOVER : WM_MOUSELEAVE);
        if (oldState != wrapper.Value.ObjectState) {
          this.InvalidateColumnHeader(wrapper.Key);
        }
      }

      GridColumn col = this.ViewInfo.GetNearestColumn(e.Location);
      if (col == null) {
        return;
      }

      int colXOffset = ViewInfo.GetColumnLeftCoord(col);

      foreach (KeyValuePair<GridColumn, Dictionary<int, BaseCheckController>> wrapper in GroupCheckColumns) {
        BaseCheckController objFromHit;
        if (wrapper.Value.TryGetValue(hit.RowHandle, out objFromHit)) {
          ObjectState oldState = objFromHit.ObjectState;
          // Group check hit area is the first 15 pixels of the column on the group row; this does
          // not scale with DPI, unlike the drawn box.
          bool checkPressed = (hit.HitTest == GridHitTest.RowGroupCaption && this.IsGroupRow(hit.RowHandle) && (wrapper.Key == col) && ((hit.HitPoint.X - colXOffset) < 15));
          objFromHit.ProcessMouseEvent(checkPressed ? WM_MOUSEHOVER : WM_MOUSELEAVE);
          if (oldState != objFromHit.ObjectState) {
            this.InvalidateRow(hit.RowHandle);
          }
        }
      }
    }

    /// <summary>
    /// Cursor is in checkbox if column has ShowCaption turned off, and hit point is within the check size in the "center" of the column's caption.
    /// If column has ShowCaption turned on, the first pixels from left (the check size) are the check space.
    /// </summary>
    /// <param name="col"></param>
    /// <param name="mousePoint"></param>
    /// <returns></returns>
    private bool IsClickedInCheckBox(GridColumn col, Point mousePoint) {
      Rectangle checkBox = Rectangle.Empty;
      // Hit size must match the drawn check box; sizes here and in drawing use different scaling
      // rules.
      int checkSize = WinUtils.SystemHasLargeFonts ? 16 : 13;
      GridColumnInfoArgs columnInfo = this.ViewInfo.CalcColumnHitInfo(mousePoint, ViewInfo.ColumnsInfo);
      if (columnInfo.Column != col) {
        return false;
      }
      if (col.OptionsColumn.ShowCaption) {
        checkBox = new Rectangle(columnInfo.Bounds.X, 0, checkSize, this.ViewInfo.ColumnRowHeight);
      } else {
        // With the caption hidden the box is centered: for a 100-pixel-wide column starting at
        // x=200 and checkSize 13, it starts at 200+50-6=244.
        checkBox = new Rectangle(columnInfo.Bounds.X + columnInfo.Bounds.Width / 2 - checkSize / 2, 0, checkSize, this.ViewInfo.ColumnRowHeight);
      }
      return checkBox.Contains(mousePoint);
    }

    private void CheckColumnGridView_MouseUp(object sender, MouseEventArgs e) {
      (e as DXMouseEventArgs).Handled = mouseHandled;
      mouseHandled = false;
      lastClickedCheckColumn = null;
    }

    private void CheckClickRowCol(GridHitInfo hit, DXMouseEventArgs args) {
      if (hit.Column != null) {
        this.FocusedColumn = hit.Column;
      }
      this.FocusedRowHandle = hit.RowHandle;
      // An existing multi-row selection is kept when clicking one of its rows, so the toggle can
      // apply to all selected rows.
      if (SelectedRowsCount == 1 || !this.IsRowSelected(hit.RowHandle)) {
        this.ClearSelection();
        if (OptionsSelection.MultiSelectMode == GridMultiSelectMode.RowSelect) {
          this.SelectRow(hit.RowHandle);
        } else {
          this.SelectCell(hit.RowHandle, hit.Column);
        }
      }
      mouseHandled = true;
      args.Handled = true;
    }

    private void CheckColumnGridView_DoubleClick(object sender, EventArgs e) {
      if (!HasGroupCheck) {
        return;
      }
      DXMouseEventArgs args = (DXMouseEventArgs)e;
      this.CalcHitInfo(args.X, args.Y);
    }

    /// <summary>
    /// Toggles check boxes of the selected rows when Space is pressed.
    /// </summary>
    /// <param name="e"></param>
    private void CheckColumnGridView_KeyDown(object sender, KeyEventArgs e) {
      if ((e.Handled != true) && e.KeyCode == Keys.Space && (CheckEditFirstCol != null)) {
        // When the focused column can show an editor and it is a check editor, the editor handles
        // Space itself and nothing is toggled here.
        bool hasEditor = GetCanShowEditor(FocusedColumn);
        RepositoryItemCheckEdit checkEditor = null;
        if (hasEditor) {
          checkEditor = GetRepositoryCheckEdit(FocusedColumn);
        } else if (OptionsSelection.EnableAppearanceFocusedCell) {
          return;
        }

        if (checkEditor == null) {
          // Walk through selection and toggle check boxes.
          foreach (int row in GetSelectedRows()) {
            object value = ToggleRowCellValue(row, CheckEditFirstCol);
            SetRowCellValue(row, CheckEditFirstCol, value);
          }
        }
        this.Invalidate();
      }
    }

    void CheckColumnGridView_CustomDrawColumnHeader(object sender, ColumnHeaderCustomDrawEventArgs e) {
      BaseCheckController chk = null;
      if (e.Handled || e.Column == null || !CheckColumns.TryGetValue(e.Column, out chk)) {
        return;
      }
      e.Handled = true;
      if (e.Column.OptionsColumn.ShowCaption) {
        Rectangle r = new Rectangle(e.Bounds.X, e.Info.CaptionRect.Y, e.Info.Bounds.Width, e.Info.CaptionRect.Height);
        // The caption is moved right by the scaled check width so text does not overlap the box
        // drawn at the left edge.
        r.Offset(WinUtils.Scale(20), 0);
        r.Width -= WinUtils.Scale(20);
        if (e.Column.SortOrder != DevExpress.Data.ColumnSortOrder.None) {
          // Room is kept for the sort glyph when the column is sorted.
          r.Width -= 12;
        }
        e.Info.CaptionRect = r;
      }
      if (mouseHandled && (e.Info.Column == lastClickedCheckColumn)) {
        e.Info.State = ObjectState.Hot;
      }
      e.Painter.DrawObject(e.Info);
      if (chk.ObjectState == ObjectState.Disabled) {
        return;
      }
      Rectangle checkRect = Rectangle.Empty;
      //checkbox size
      int checkSize = WinUtils.ScaleFactor <= 1.5 ? 14 : 28;
      if (!e.Column.OptionsColumn.ShowCaption) {
        checkRect = new Rectangle(e.Bounds.X + (e.Bounds.Width - checkSize) / 2 - 1,
          e.Bounds.Y + (e.Bounds.Height - checkSize) / 2 - 1, checkSize, checkSize);
      } else {
        // Blank space is needed in header for a checkbox near column caption
        checkRect = new Rectangle(e.Bounds.X + 2,
          e.Bounds.Y + (e.Bounds.Height - checkSize) / 2 - 1, checkSize, checkSize);
      }
      DrawCheckBox(e.Cache.Graphics, chk, checkRect);
      e.Handled = true;
    }

    void CheckColumnGridView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e) {
      if (e.Handled || !HasGroupCheck) {
        return;
      }
      e.Info.State = ObjectState.Normal;
      e.Appearance.FillRectangle(e.Cache, e.Bounds);
      e.Painter.DrawObject(e.Info);
      foreach (KeyValuePair<GridColumn, Dictionary<int, BaseCheckController>> column in GroupCheckColumns) {
        // Every registered group column is expected to have a controller for each drawn group row;
        // EndGrouping creates them for all groups.
        GroupCheckController check = (GroupCheckController)column.Value[e.RowHandle];
        if (check.ObjectState == ObjectState.Disabled) {
          continue;
        }
        int offset = ViewInfo.GetColumnLeftCoord(column.Key);
        if (column.Key.OptionsColumn.ShowCaption) {
          // Blank space is needed for a checkbox near column caption
          offset += 2;
        } else {
          int checkSize = WinUtils.ScaleFactor <= 1.5 ? 8 : 15;
          // Moves left by checkSize from the column center; for a 100-pixel column at scale 1 the
          // box starts 42 pixels into the column.
          offset += column.Key.VisibleWidth / 2 - checkSize;
        }
        offset += ViewInfo.ViewRects.ColumnPanelLeft;
        Rectangle rec = new Rectangle(offset, e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
        DrawCheckBox(e.Cache.Graphics, check, rec);
        e.Handled = true;
      }
    }

    void CheckColumnGridView_EndGrouping(object sender, EventArgs e) {
      // Controllers are rebuilt for every group handle after each regrouping, because handles of
      // the previous grouping no longer match.
      if (this.RowCount == 0) return;
      foreach (GridColumn col in GroupCheckColumns.Keys) {
        for (int i = 0; i < DataController.GroupInfo.Count; i++) {
          int handle = DataController.GroupInfo[i].Handle;
          GroupCheckColumns[col][handle] = new GroupCheckController(col, handle);
        }
        // While data updates are locked the recount is deferred through checkUpdateLocked instead
        // of running on a partial grouping.
        if (DataController.LockUpdate > 0 && IsLockUpdate) {
          checkUpdateLocked = true;
        } else {
          UpdateCheckStates(col);
        }
      }
    }

    # endregion // Private methods

    private void DoToggleCheckBox() {
      this.BeginUpdate();
      try {
        GridCellInfo cell = ViewInfo.GetGridCellInfo(FocusedRowHandle, FocusedColumn);
        // Merged cells are toggled through a standalone editor, the other branch through the
        // grid's own active editor.
        if (cell.MergedCell != null) {
          ToggleCheckBox(cell);
        } else {
          ToggleCheckBox();
        }
      } finally {
        EndUpdate();
      }
    }

    private void ToggleCheckBox() {
      this.ShowEditor();
      try {
        var editor = this.ActiveEditor as CheckEdit;
        if (editor != null)
          editor.Toggle();
      } finally {
        // The editor is posted even when toggling throws, so the grid does not stay in edit mode.
        PostEditor();
      }
    }

    private void ToggleCheckBox(GridCellInfo cellInfo) {
      CheckEdit edit = GetCheckEdit(cellInfo.Column);
      edit.EditValue = this.GetRowCellValue(cellInfo.RowHandle, cellInfo.Column);
      edit.Toggle();
      SetRowCellValue(cellInfo.RowHandle, cellInfo.Column, edit.EditValue);
    }

    private void setValueToRow(GridColumn targetCol, int row, object oldVal, CheckEdit cEdit) {
      ICheckable newVal = oldVal as ICheckable;
      CheckState newState = CheckState.Unchecked;
      if (newVal != null) {
        newState = newVal.CheckState;
      } else if (oldVal == null) {
        cEdit = null;
      } else if (cEdit != null) {
        //for custom editors get new value from the check edit
        cEdit.EditValue = oldVal;
        newState = cEdit.CheckState;
      } else {
        // A non-null value with no editor to read its state from leaves the row unchanged.
        return;
      }
      SetCellCheckState(targetCol, row, newState, cEdit);
    }

  }

}
