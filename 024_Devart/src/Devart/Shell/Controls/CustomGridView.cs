using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Paint;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Filter;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Base.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Controls {
  /// <summary>
  /// Grid view with extended editing, sorting and best fit behavior.
  /// </summary>
  public class CustomGridView : GridView {

    #region Public methods

    /// <summary>
    /// Initializes a new instance of a <see cref="CustomGridView"/>.
    /// </summary>
    public CustomGridView() {
      // The helper is created before anything else so that Dispose and RaisePopupMenuShowing can
      // rely on it for the whole life of the view.
      this.helper = this.CreateColumnViewHelper();

      this.InitEvents();

      // The cell focused at mouse down is what RaiseRowCellClick compares against later to tell
      // whether the click landed on the cell that was already current.
      this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.CustomColumnView_MouseDown);
    }

    /// <summary>
    /// Determines whether the editor must be activated when pressing a character key.
    /// If this property is set to true, the editor is invoked when the character key is pressed.
    /// </summary>
    public bool AllowEditByKeyPress {
      get { return this.allowEditByKeyPress; }
      set { this.allowEditByKeyPress = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether a double click suppresses the click.
    /// </summary>
    public bool DoubleClickSupressesClick {
      get { return this.doubleClickSupressesClick; }
      set { this.doubleClickSupressesClick = value; }
    }

    /// <summary>
    /// Gets or sets the number of columns whose width is matched when the <see cref="CustomGridView.BestFitColumns"/> method or when double-clicking the separator of a column header is called. Default Value == 0.
    /// </summary>
    public ushort BestFitMaxColumnsCount{
      get { return this.bestFitMaxColumnsCount; }
      set { this.bestFitMaxColumnsCount = value; }
    }

    /// <summary>
    /// Gets or sets the number of data rows whose content is processed to apply best fit to columns. Override. Default Value == 10.
    /// </summary>
    [Description("Gets or sets the number of data rows whose content is processed to apply best fit to columns. Override. Default Value == 10.")]
    [Browsable(true)]
    [DXCategory(@"Behavior")]
    [Bindable(true)]
    [EditorBrowsable(EditorBrowsableState.Always)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [DefaultValue(10)]
    public new int BestFitMaxRowCount {
      get { return this.bestFitMaxRowCount; }
      // Both values are kept in step so the base view, which does the actual row sampling, sees
      // the same limit as this property returns.
      set {this.bestFitMaxRowCount = base.BestFitMaxRowCount = value; }
    }

    /// <summary>
    /// Gets the helper object that performs additional actions for the grid.
    /// </summary>
    public ColumnViewHelper Helper {
      get { return this.helper; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to keep selected rows when the data source is changed.
    /// </summary>
    public bool KeepSelection {
      get { return this.keepSelection; }
      set { this.keepSelection = value; }
    }

    /// <summary>
    /// Gets or sets whether GDI+ based painting is used.
    /// </summary>
    public bool UseGdiPlusPainter {
      get { return this.useGdiPlusPainter; }
      set { this.useGdiPlusPainter = value; }
    }

    /// <summary>
    /// Determines whether a hint is always shown in the grid.
    /// </summary>
    public bool AlwaysShowHint {
      get { return this.alwaysShowHint; }
      set { this.alwaysShowHint = value; }
    }

    /// <summary>
    /// Gets or sets whether the editor can be assigned a <b>NULL</b> value.
    /// </summary>
    public bool AllowEditorNullInput {
      get { return this.allowEditorNullInput; }
      set { this.allowEditorNullInput = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the columns position can be changed using drag-and-drop technique when
    /// options dialog box is open.
    /// </summary>
    public bool AllowReorderingDuringCustomization {
      get { return this.allowReorderingDuringCustomization; }
      set {
        // Assigning the same value keeps the cached customization form alive; only a real change
        // throws it away.
        if (this.allowReorderingDuringCustomization == value)
          return;
        // The cached form was built under the old setting, so it is disposed and the
        // FormCustomizeColumns getter builds a new one on next use.
        if (this.formCustomizeColumns != null) {
          this.formCustomizeColumns.Dispose();
          this.formCustomizeColumns = null;
        }
        this.allowReorderingDuringCustomization = value;
      }
    }

    /// <summary>
    /// Gets or sets a value that represents a help keyword link to Help to use when showing Help from customization form.
    /// </summary>
    public string CustomizationHelpKeyword {
      get { return this.customizationHelpKeyword; }
      set { this.customizationHelpKeyword = value; }
    }


    #endregion Public methods

    #region Protected methods

    /// <summary>
    /// Gets or sets a value indicating whether the header text is included when copying data.
    /// </summary>
    protected bool AllowHeaders {
      get { return this.allowHeaders; }
      set { this.allowHeaders = value; }
    }

    /// <summary>Shows the Field Chooser.</summary>
    public override void ColumnsCustomization(System.Drawing.Point showPoint) {
      this.FormCustomizeColumns.ShowDialog();
      // The customization event is raised only when the user applied changes, so cancelling the
      // dialog notifies no one.
      if (this.FormCustomizeColumns.ChangesApplied) this.RaiseShowCustomizationForm(EventArgs.Empty);
    }

    /// <summary>
    /// Gets a value indicating whether hints can be shown.
    /// </summary>
    protected override bool CanShowHint {
      // AlwaysShowHint can only widen when hints appear; it never suppresses a hint the base view
      // would show.
      get { return base.CanShowHint || this.alwaysShowHint; }
    }

    /// <summary>
    /// Gets the ViewType string identifier.
    /// </summary>
    protected override string ViewName { get { return "CustomGridView"; } }

    /// <summary>
    /// Gets the form which provides functionality to customize columns.
    /// </summary>
    protected virtual FormCustomizeColumns FormCustomizeColumns {
      get {
        if (this.formCustomizeColumns == null) {
          this.formCustomizeColumns = this.CreateFormCustomizeColumns();
          // The help handler is attached once, when the form is created, so reusing the cached
          // form never subscribes it twice.
          this.formCustomizeColumns.HelpRequested += new HelpEventHandler(this.FormCustomizeColumns_HelpRequested);
        }
        return this.formCustomizeColumns;
      }
    }

    /// <summary>
    /// Creates the Form which opens by clicking Columns Customization Menu Item.
    /// </summary>
    /// <returns></returns>
    protected virtual FormCustomizeColumns CreateFormCustomizeColumns() {
      return new FormCustomizeColumns(this, false);
    }

    /// <summary>
    /// Creates the drawing arguments of the View.
    /// </summary>
    /// <returns></returns>
    protected override ViewDrawArgs CreateDrawArgs(DXPaintEventArgs e, GraphicsCache cache) {
      ViewDrawArgs args = base.CreateDrawArgs(e, cache);

      // The GDI+ painter is swapped in per paint pass, on the cache of each new set of draw
      // arguments.
      if (this.useGdiPlusPainter)
        args.Cache.Paint = new XPaint();

      return args;
    }

    /// <summary>
    /// Raises the <see cref="GridView.RowCellClick"/> event.
    /// </summary>
    /// <param name="e">A <see cref="RowCellClickEventArgs"/> object that contains the event data.</param>
    protected override void RaiseRowCellClick(RowCellClickEventArgs e) {
      // The outer finally makes sure the base RowCellClick event is always raised, whether or not
      // a cell button was pressed here.
      try {
        // When editors already open on mouse down, or cannot be shown at all, there is nothing
        // extra to do on click.
        if (this.OptionsBehavior.EditorShowMode == EditorShowMode.MouseDown || !this.CanShowEditor) return;
        // A column set to Default inherits the view-wide button mode.
        ShowButtonModeEnum showMode = e.Column.ShowButtonMode == ShowButtonModeEnum.Default ? this.OptionsView.ShowButtonMode : e.Column.ShowButtonMode;
        if (showMode == ShowButtonModeEnum.ShowOnlyInEditor) return;
        GridCell[] cells = this.GetSelectedCells();
        // With nothing selected, the focused row in the clicked column stands in as the one
        // current cell.
        if (cells.Length == 0)
          cells = new GridCell[] { new GridCell(this.FocusedRowHandle, e.Column) };
        // A button is pressed only when exactly one cell is involved; a multi-cell selection
        // leaves the click to the base view.
        if (cells.Length != 1) return;
        try {
          // The button fires only if the click did not move to another cell (ShowAlways), row
          // (ShowForFocusedRow) or column (ShowForFocusedCell) than the one current at mouse down,
          // so the first click on a new cell just focuses it.
          if (showMode == ShowButtonModeEnum.ShowAlways && !cells[0].Equals(this.selectedCellWhenMouseDown) ||
            showMode == ShowButtonModeEnum.ShowForFocusedRow && cells[0].RowHandle != this.selectedCellWhenMouseDown.RowHandle ||
            showMode == ShowButtonModeEnum.ShowForFocusedCell && cells[0].Column != this.selectedCellWhenMouseDown.Column
            ) return;
        }
        finally {
          // The remembered cell is updated even when the checks above return early, so the next
          // click compares against this one.
          this.selectedCellWhenMouseDown = cells[0];
        }
        DXMouseEventArgs ea = e;
        if (ea.Button != MouseButtons.Left) return;
        GridHitInfo hi = base.CalcHitInfo(ea.Location);
        if (!hi.InRowCell) return;
        GridCellInfo cellInfo = this.GetCellInfo(hi);
        Point p = ea.Location;
        // Button hit testing works in coordinates relative to the cell value area, so the mouse
        // point is shifted by the value rectangle's origin.
        p.Offset(-cellInfo.CellValueRect.X, -cellInfo.CellValueRect.Y);
        ButtonEditViewInfo beVI = this.GetCellEditInfo(cellInfo) as ButtonEditViewInfo;
        if (beVI == null) return;
        // An editor already open elsewhere must post its value first; if posting fails the click
        // does nothing rather than lose the pending edit.
        if (beVI.ButtonInfoByPoint(p) == null || this.ActiveEditor != null && !this.PostEditor()) return;
        this.ActivateEditor(cellInfo);
        ButtonEdit btnEdit = this.ActiveEditor as ButtonEdit;
        if (btnEdit != null) {
          // The point passed here is ignored in favor of the button found above; marking the event
          // handled keeps the base view from acting on the same click again.
          btnEdit.DoButtonClickAtPoint(Point.Empty);
          ea.Handled = true;
        }
      }
      finally {
        base.RaiseRowCellClick(e);
      }
    }

    /// <summary>Handles sorting when a column is clicked.</summary>
    /// <param name="column">Current column</param>
    /// <param name="key">The modifier keys pressed.</param>
    protected override void DoMouseSortColumn(GridColumn column, Keys key) {
      // The current row is committed first; if that fails the sort order is left untouched.
      if (!this.CanSortColumn(column) || !this.UpdateCurrentRow()) return;
      // The default of None is what a Descending column, or a Ctrl-click on an Ascending one,
      // falls back to: clicks cycle None, Ascending, Descending, None.
      ColumnSortOrder sortOrder = ColumnSortOrder.None;
      this.BeginSynchronization();
      try {
        this.BeginDataUpdate();
        try {
          switch (column.SortOrder){
            case ColumnSortOrder.None:
              sortOrder = ColumnSortOrder.Ascending;
              break;
            case ColumnSortOrder.Ascending:
              if (key != Keys.Control)
                sortOrder = ColumnSortOrder.Descending;
              break;
          }

          // Shift and Ctrl add to the existing sort; a plain click replaces it.
          switch (key) {
            case Keys.Shift:
              break;
            case Keys.Control:
              break;
            default:
              // A plain click on an ungrouped column clears every other sort; a grouped column
              // cannot lose its order, so it flips from Descending back to Ascending instead of
              // going to None.
              if (column.GroupIndex == -1)
                this.ClearSorting();
              else if (column.SortOrder == ColumnSortOrder.Descending)
                sortOrder = ColumnSortOrder.Ascending;
              break;
          }
          this.OnBeforeMouseSortColumn();
          column.SortOrder = sortOrder;
        }
        finally {
          // Passing true to the data update end makes the new sort take effect at once.
          EndDataUpdateCore(true);
        }
      }
      finally {
        this.EndSynchronization();
      }
      // Linked views are told of the change only after synchronization has ended.
      if (this.CanSynchronized) {
        this.OnViewPropertiesChanged(SynchronizationMode.FocusedPropery);
      }
    }

    /// <summary>Calculates the best column width.</summary>
    /// <param name="column">The column.</param>
    /// <returns></returns>
    public override int CalcColumnBestWidth(GridColumn column) {
      // While this flag is set, RaiseCustomColumnDisplayText cuts display text at the first line
      // break so multi-line values are measured by their first line only.
      this.isCalcColumnBestWidth = true;
      try {
        return base.CalcColumnBestWidth(column);
      } finally {
        this.isCalcColumnBestWidth = false;
      }
    }

    /// <summary>Applies best fit for all columns in a grid.</summary>
    public override void BestFitColumns() {
      // If the layout is not ready, the fit is deferred: the flag makes LayoutChanged call this
      // method again once layout can be calculated.
      this.isBestFitColumn = !ViewInfo.IsReady || !CanCalculateLayout;
      // The execute flag stops the LayoutChanged call at the end of this method from starting a
      // second, nested fit.
      if (this.isBestFitColumn || this.isBestFitColumnsExecute) return;
      Cursor currentCursor = Cursor.Current;
      Cursor.Current = Cursors.WaitCursor;
      try {
        int columnValue, availableGridValue;
        this.CheckLoaded();
        this.BeginUpdate();
        this.isBestFitColumnsExecute = true;
        if (this.ParentView != null) {
          // A detail view that has never been laid out has zero width, so it is measured against
          // the detail row size its parent would give it.
          if (this.ViewInfo.ViewRects.Bounds.Width == 0)
            this.ViewInfo.Calc(null, new Rectangle(new Point(0, 0), ((GridViewInfo)this.ParentView.ViewInfo).CalcDetailRowSize(this.ParentInfo.MasterRow.ParentControllerRow)));
        }
        columnValue = 0;
        int count = 0;
        foreach (GridColumn gridColumn in Columns) {
          if (CanResizeColumn(gridColumn)) {
            int width = GetBestFitForColumn(gridColumn);

            // Without data rows there is no cell to measure, and the header-based width from
            // GetBestFitForColumn is kept as is.
            if (GetRealDataRowCount(0) > 0) {
              GridCellInfo cellInfo = new GridCellInfo();
              cellInfo.Appearance = PaintAppearance.Row;
              cellInfo.ColumnInfo = new GridColumnInfoArgs(gridColumn);
              cellInfo.ColumnInfo.Bounds = new Rectangle(0, 0, 100, 20);
              cellInfo.RowInfo = new GridDataRowInfo(ViewInfo, 0, 0);
              ViewInfo.CreateCellEditViewInfo(cellInfo, true);
              // Right-aligned cells are also measured with a fixed sample text plus a 100 pixel
              // margin, so numeric columns get room for their values even when the sampled rows
              // are short.
              if (cellInfo.ViewInfo.PaintAppearance.HAlignment == HorzAlignment.Far) {
                cellInfo.Bounds = new Rectangle(cellInfo.ColumnInfo.Bounds.Left, cellInfo.RowInfo.Bounds.Top + cellInfo.RowInfo.RowLineHeight * cellInfo.ColumnInfo.Info.StartRow, cellInfo.ColumnInfo.Bounds.Width, cellInfo.RowInfo.RowLineHeight * cellInfo.ColumnInfo.Info.RowCount);
                ViewInfo.CalcRowCellDrawInfoCore(cellInfo.RowInfo, cellInfo.ColumnInfo, cellInfo, null, false, null, false);
                cellInfo.ViewInfo.SetDisplayText("999,99");
                int columnIndent = GetColumnIndent(gridColumn);
                int editorWidth = cellInfo.ViewInfo.CalcBestFit(ViewInfo.GInfo.AddGraphics(null)).Width + 100;
                width = Math.Max(editorWidth - cellInfo.CellValueRect.Size.Width + columnIndent, width);
              }
              if (this.GetColumnMaxWidth(gridColumn) > 0)
                width = Math.Min(this.GetColumnMaxWidth(gridColumn), width);
            }
            gridColumn.Width = width;
            ++count;
            // A limit of zero means every resizable column is fitted.
            if (BestFitMaxColumnsCount > 0 && count >= BestFitMaxColumnsCount)
              break;
          }
        }
        List<GridColumn> columnsList = new List<GridColumn>();
        int firstVisibleColumnIndex = -1;
        int availableGridWidth = ViewInfo.ViewRects.ColumnPanelWidth;
        // Columns wider than a third of the panel are the only ones shrunk when the total does not
        // fit.
        int dividedWidth = availableGridWidth/3;
        foreach (GridColumn gridColumn in VisibleColumns) {
          columnValue += gridColumn.Width;
          if (gridColumn.Width > dividedWidth && CanResizeColumn(gridColumn))
            columnsList.Add(gridColumn);
        }
        if (columnValue > ViewInfo.ViewRects.ColumnPanelWidth && columnsList.Count > 0) {
          availableGridValue = 0;
          columnsList.ForEach(x => availableGridValue += x.Width - dividedWidth);
          // Example: panel 900, third 300, widths 400, 500 and 100 total 1000. The two wide
          // columns exceed the third by 300 in all, so each gets (900 - 1000 + 300) / 2 = 100
          // extra, ending at 400 and 400 and the total fits at 900.
          int additionalColumnWidth = (availableGridWidth - columnValue + availableGridValue) / columnsList.Count;
          if (additionalColumnWidth < 0)
            additionalColumnWidth = 0;
          if (firstVisibleColumnIndex > -1 && this.Columns[firstVisibleColumnIndex].Width - availableGridValue > dividedWidth) {
            this.Columns[firstVisibleColumnIndex].Width -= availableGridValue;
          }
          else {
            for (int i = 0; i < columnsList.Count; i++) {
              GridColumn gridColumn = columnsList[i];
              // A wide column already narrower than its share keeps its width, and its unused
              // share is spread over the wide columns still to come; the last one is always set.
              if (gridColumn.Width < dividedWidth + additionalColumnWidth && i < columnsList.Count - 1)
                additionalColumnWidth += (dividedWidth + additionalColumnWidth - gridColumn.Width) / (columnsList.Count - i - 1);
              else
                gridColumn.Width = dividedWidth + additionalColumnWidth;
            }
          }
        }
        ViewInfo.RecalcColumnWidthes();
        this.LayoutChanged();
      }
      finally {
        this.EndUpdate();
        this.isBestFitColumnsExecute = false;
        Cursor.Current = currentCursor;
      }
    }

    /// <summary>
    /// Raises the <see cref="GridView.LayoutChanged"/> event.
    /// </summary>
    public override void LayoutChanged() {
      base.LayoutChanged();
      // This is how a fit deferred by BestFitColumns runs once the layout becomes ready.
      if (CanBestFitAfterLayoutChanged()) {
        BestFitColumns();
      }
    }

    /// <summary>
    /// Selects an edit box character that corresponds to the pressed character key and opens the cell editor. 
    /// </summary>
    public override void ShowEditorByKeyPress(KeyPressEventArgs e) {
      // Ctrl with a character key is left to shortcuts instead of starting an edit.
      if (Control.ModifierKeys != Keys.Control && this.AllowEditByKeyPress)
        base.ShowEditorByKeyPress(e);
    }

    /// <summary>
    /// Determines whether best fit for all columns should be calculated after LayoutChanged event.
    /// </summary>
    /// <returns></returns>
    protected virtual bool CanBestFitAfterLayoutChanged() {
      return this.isBestFitColumn;
    }

    /// <summary>Returns best fit value for the <paramref name="gridColumn"/> column.</summary>
    /// <param name="gridColumn"></param>
    /// <returns></returns>
    protected virtual int GetBestFitForColumn(GridColumn gridColumn) {
      int width = this.CalcColumnBestWidth(gridColumn);
      return Math.Max(this.GetColumnMinWidth(gridColumn), width);
    }

    /// <summary>Raises the CustomColumnDisplayText event.</summary>
    /// <param name="e">A <see cref="CustomColumnDisplayTextEventArgs"/> object that contains the event data.</param>
    protected override void RaiseCustomColumnDisplayText(CustomColumnDisplayTextEventArgs e) {
      base.RaiseCustomColumnDisplayText(e);
      if (this.isCalcColumnBestWidth) {
        // Only the text up to the first carriage return or line feed counts for width; a value
        // without line breaks is untouched.
        int num = e.DisplayText.IndexOfAny(new Char[] { '\r', '\n' });
        if (num > -1)
          e.DisplayText = e.DisplayText.Substring(0, num);
      }
    }

    /// <summary>Gets the header text of the grid column.</summary>
    /// <param name="sb">Returns the header text.</param>
    protected override void GetHeadersText(StringBuilder sb) {
      // Headers are left out of copied text unless AllowHeaders is set; it is off by default.
      if (AllowHeaders)
        base.GetHeadersText(sb);
    }

    /// <summary>Selects the focused cell.</summary>
    /// <param name="e">A <see cref="KeyEventArgs"/> object that contains the event data.</param>
    protected override void SelectFocusedCellCore(KeyEventArgs e) {
      if (IsCellSelect && Control.ModifierKeys == Keys.None && FocusedColumn == null && !IsGroupRow(FocusedRowHandle) && Control.MouseButtons == MouseButtons.Left && IsCellSelected(FocusedRowHandle, FocusedColumn))
        base.SelectFocusedCell();
      else {
        base.SelectFocusedCellCore (e);
      }
    }

    /// <summary>Gets the display text of the value in the given cell.</summary>
    /// <param name="rowHandle">The row handle.</param>
    /// <param name="column">The column.</param>
    /// <param name="bev">The BaseEditViewInfo.</param>
    /// <param name="value">The value.</param>
    /// <param name="forGroupRow">true, if for group row, otherwise, false.</param>
    /// <returns></returns>
    protected override string GetRowCellDisplayTextCore(int rowHandle, GridColumn column, BaseEditViewInfo bev, object value, bool forGroupRow) {
      CheckEditViewInfo cbevi = bev as CheckEditViewInfo;
      if (cbevi != null) {
        // The check state depends on the value, so it is assigned before reading the state; an
        // indeterminate check shows the editor's null text.
        bev.EditValue = value;
        switch (cbevi.CheckState) {
          case CheckState.Checked:
            return bool.TrueString;
          case CheckState.Unchecked:
            return bool.FalseString;
          case CheckState.Indeterminate:
            return bev.Item.NullText;
        }
      }
      return base.GetRowCellDisplayTextCore(rowHandle, column, bev, value, forGroupRow);
    }

    /// <summary>Handler for the active editor ValueChanging event.</summary>
    /// <param name="sender">The control.</param>
    /// <param name="e">A ChangingEventArgs object that contains the event data.</param>
    protected override void OnActiveEditor_ValueChanging(object sender, ChangingEventArgs e) {
      // Cancelling a change to null keeps the previous value in the editor when null input is not
      // allowed.
      if (!this.AllowEditorNullInput && e.NewValue == null)
        e.Cancel = true;
      base.OnActiveEditor_ValueChanging(sender, e);
    }

    /// <summary>Retrieves helper object for this grid.</summary>
    /// <returns></returns>
    protected virtual ColumnViewHelper CreateColumnViewHelper() {
      return new ColumnViewHelper(this);
    }

    /// <summary>
    /// Creates a new instance of this view.
    /// </summary>
    /// <returns>A new View instance.</returns>
    protected override BaseView CreateInstance() {
      CustomGridView view = new CustomGridView();
      view.SetGridControl(GridControl);
      return view;
    }

    /// <summary>DoChangeFocusedRowInternal</summary>
    /// <param name="newRowHandle"></param>
    /// <param name="updateCurrentRow"></param>
    protected override void DoChangeFocusedRowInternal(int newRowHandle, bool updateCurrentRow) {
      // KeepSelection works once: the first focus change after it is set is skipped to keep the
      // selection, and the flag then resets itself.
      if (this.keepSelection) {
        this.keepSelection = false;
        return;
      }
      base.DoChangeFocusedRowInternal(newRowHandle, updateCurrentRow);
    }

    /// <summary>Releases unmanaged and - optionally - managed resources
    /// Releases all resources.</summary>
    /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected override void Dispose(bool disposing) {
      this.isDisposing = true;
      if (disposing) {
        this.SelectionChanged -= new DevExpress.Data.SelectionChangedEventHandler(this.CustomColumnView_SelectionChanged);
        if (this.helper != null) {
          this.helper.Dispose();
          this.helper = null;
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>Raises the PopupMenuShowing event.</summary>
    /// <param name="e">A PopupMenuShowingEventArgs object that contains the event data.</param>
    protected override void RaisePopupMenuShowing(PopupMenuShowingEventArgs e) {
      base.RaisePopupMenuShowing(e);
      if (e.Allow)
        ColumnViewHelper.DoShowGridMenu(this.helper.BarManager, e);
    }

    /// <summary>Raises the InvalidValueException event.</summary>
    /// <param name="e">A InvalidValueExceptionEventArgs object that contains the event data.</param>
		protected override void RaiseInvalidValueException(InvalidValueExceptionEventArgs e) {
			EditorValueException ex = e.Exception as EditorValueException;
			// Anything other than a plain editor value error, or one caused by something other
			// than a warning, gets a generic message showing the rejected value, or NULL when
			// there is none.
			if (ex == null || ex.InnerException != null || ex.SourceException != null && !(ex.SourceException is WarningException)) {
				e.ErrorText = String.Format(ErrorsRes.EditorInvalidValue, e.Value == null ? "NULL" : e.Value.ToString());
			}
			base.RaiseInvalidValueException(e);
		}

		/// <summary>Creates a Filter Builder dialog.</summary>
    /// <param name="filterColumns">Filter columns</param>
    /// <param name="defaultFilterColumn">Default filter column</param>
    /// <returns></returns>
    protected override Form CreateFilterBuilderDialog(FilterColumnCollection filterColumns, FilterColumn defaultFilterColumn) {
      Form dialog = base.CreateFilterBuilderDialog(filterColumns, defaultFilterColumn);
      // The minimum size keeps the filter builder usable when the user shrinks it.
      dialog.MinimumSize = new Size(300, 150);
      dialog.HelpRequested += new HelpEventHandler(this.FilterBuilderDialog_HelpRequested);
      return dialog;
    }

    /// <summary>Creates a Custom Filter dialog.</summary>
    /// <param name="column">The column.</param>
    /// <returns></returns>
    protected override FilterCustomDialog CreateCustomFilterDialog(GridColumn column) {
      FilterCustomDialog dialog = base.CreateCustomFilterDialog(column);
      dialog.HelpRequested += new HelpEventHandler(this.CustomFilterDialog_HelpRequested);
      return dialog;
    }

    /// <summary>Shows and selects all text if the AutoSelectAllInEditor feature is enabled.</summary>
    protected override void RaiseShownEditor() {
      base.RaiseShownEditor();
      if (OptionsBehavior.AutoSelectAllInEditor) {
        TextEdit edit = this.ActiveEditor as TextEdit;
        if (edit != null) {
          edit.SelectionStart = 0;
          // Int32.MaxValue selects to the end whatever the text length.
          edit.SelectionLength = Int32.MaxValue;
        }
      }
    }

    /// <summary>Retuens the number of data rows in the specified group.</summary>
    /// <param name="rowHandle">The group row handle.</param>
    /// <returns></returns>
    protected internal int GetRealDataRowCount(int rowHandle) {
      // A group row counts its own child rows.
      if (this.IsGroupRow(rowHandle))
        return this.GetChildRowCount(rowHandle);
      if (this.GroupCount == 0)
        return this.RowCount;

      int realDataRowCount = 0;
      // Group row handles are negative, starting at -1; summing the children of the deepest group
      // level counts every data row once.
      for (int i = -1; this.IsValidRowHandle(i); --i)
        if (this.GetRowLevel(i) == this.GroupCount - 1)
          realDataRowCount += this.GetChildRowCount(i);
      return realDataRowCount;
    }
    #endregion Protected methods

    #region Private methods

    /// <summary>Initializes the events.</summary>
    private void InitEvents() {
      this.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(this.CustomColumnView_SelectionChanged);
    }

    private void CustomColumnView_MouseDown(object sender, MouseEventArgs e) {
      // With a multi-cell selection the remembered cell is kept, since RaiseRowCellClick acts only
      // on a single cell.
      if (this.GetSelectedCells().Length <= 1)
        this.selectedCellWhenMouseDown = new GridCell(this.FocusedRowHandle, this.FocusedColumn);
    }

    private void CustomColumnView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e) {
      // While a field is being edited with two rows selected, the focused row is repainted after a
      // selection refresh.
      if (e.Action == System.ComponentModel.CollectionChangeAction.Refresh && this.State == DevExpress.XtraGrid.Views.Grid.GridState.EditingField && this.SelectedRowsCount == 2)
        this.InvalidateRow(this.FocusedRowHandle);
    }

    private void FormCustomizeColumns_HelpRequested(object sender, HelpEventArgs hlpevent) {
      MiscUtils.ShowHelpFromF1Keyword(this.customizationHelpKeyword);
    }

    private void FilterBuilderDialog_HelpRequested(object sender, HelpEventArgs hlpevent) {
      MiscUtils.ShowHelpFromF1Keyword(CommonHelpKeywords.FilterBuilderDialog);
    }

    private void CustomFilterDialog_HelpRequested(object sender, HelpEventArgs hlpevent) {
      MiscUtils.ShowHelpFromF1Keyword(CommonHelpKeywords.CustomFilterDialog);
    }

    #endregion Private methods

    #region Private and protected fields

    /// <summary>Indicates whether the view is being disposed.</summary>
    protected bool isDisposing;

    /// <summary>The cell that was selected when the mouse button was pressed.</summary>
    protected GridCell selectedCellWhenMouseDown;
    private ColumnViewHelper helper;
    private bool keepSelection;
    private bool allowEditorNullInput;
    private bool isCalcColumnBestWidth;
    private bool alwaysShowHint;
    private FormCustomizeColumns formCustomizeColumns;
    private bool allowReorderingDuringCustomization;
    private bool isBestFitColumn;
    private bool isBestFitColumnsExecute;
    private string customizationHelpKeyword = CommonHelpKeywords.VisibleColumns;
    private int bestFitMaxRowCount = 10;
    private bool allowEditByKeyPress = true;
    private bool doubleClickSupressesClick;
    private ushort bestFitMaxColumnsCount;
    private bool allowHeaders;
    private bool useGdiPlusPainter;

    #endregion Private and protected fields
  }
}
