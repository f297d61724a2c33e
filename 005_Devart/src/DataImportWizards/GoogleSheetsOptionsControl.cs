/*
 * Provides the options page and preview for importing one sheet of a Google Sheets spreadsheet:
 * sheet, data range, data direction and header placement. At construction it reads the sheet names
 * through the import's sheet reader and fills a combo box and a tab strip in the same order, so
 * their indexes stay paired. Many handlers copy the combo index into the tab strip, and a tab
 * change raises ReloadPreview; LoadPreview then receives the loaded table. LoadState and SaveState
 * move values between the controls and a GoogleSheetsImportOptions group, and isPopulating mutes
 * redraws while loading. A reader error sets isPreviewLoadError, which disables the options and
 * blocks later preview loads and cell picking.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;

using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

using Devart.SytaTor.DataImport;
using Devart.SytaTor.Excel;
using ErrorEventArgs = System.IO.ErrorEventArgs;

namespace DataImportWizards
{
  /// <summary>
  /// Options for Google Sheets import
  /// </summary>
  internal class GoogleSheetsOptionsControl : ScalableControl, IPreviewHost
  {
    /// <summary>
    /// Raised by OnReloadPreview whenever the selected tab page changes to a valid index, so a new
    /// preview is requested for that sheet.
    /// </summary>
    public event EventHandler ReloadPreview;
    /// <summary>
    /// Carries a message, whether to show it, and whether OK should be disabled; used for pick
    /// prompts and load errors.
    /// </summary>
    public event EventHandler<StatusEventArgs> ShowInfo;

    /// <summary>
    /// Translucent fills for the two overlays drawn on the preview grid; the keys below name those
    /// overlays so UpdateRange can replace them in place.
    /// </summary>
    private readonly Color mainRangeColor = Color.FromArgb(70, Color.LightGreen);
    private readonly Color headerColor = Color.FromArgb(100, Color.LightBlue);
    private readonly string mainRangeKey = "GeneralRange";
    private readonly string headerKey = "Header";

    /// <summary>
    /// Table from the last LoadPreview call; null or empty means no data, which keeps range editing
    /// disabled. Disposed with the control.
    /// </summary>
    private DataTable previewData;
    /// <summary>
    /// True while LoadState or PopulateSheets set controls, so handlers fired by those changes skip
    /// UpdatePositionIndication.
    /// </summary>
    private bool isPopulating;
    /// <summary>
    /// Set once by OnLoadError and never cleared here; afterwards LoadState stops before the range
    /// fields, BeginLoadPreview throws and double-clicks are ignored.
    /// </summary>
    private bool isPreviewLoadError;
    /// <summary>
    /// Whole preview area as columns by rows from position (0,0); used to fill the range editors
    /// when auto-detect is on.
    /// </summary>
    private Rectangle usedRangeBounds;
    /// <summary>
    /// The cell editor waiting for a double-click on the grid; null when no pick is in progress.
    /// Only one pick can be active at a time.
    /// </summary>
    private TextEdit activeCellEdit;
    private PreviewGridView gridViewPreview;

    /// <summary>
    /// Initializes a new instance of the <see cref="GoogleSheetsOptionsControl"/> class.
    /// </summary>
    /// <param name="dataImport">The data import. </param>
    public GoogleSheetsOptionsControl(IDataImport dataImport)
    {
      // Must be set before PopulateSheets, which reads the sheet reader through it; labels are
      // filled after InitializeComponent so resource captions replace designer text.
      this.DataImport = dataImport;

      this.InitializeComponent();
      this.FillLabels();

      this.UpdateButtonImages();
      this.PopulateSheets();
      this.InitializePreviewControl();
    }

    public string GetSelectedSheet()
    {
      // Null when nothing is selected, which SaveState then stores as the sheet name.
      return this.cbSheets.SelectedIndex >= 0 ? this.cbSheets.SelectedItem.ToString() : null;
    }

    public void SetSelectedSheet(string value)
    {
      this.cbSheets.SelectedItem = value;
    }

    public HeaderLocation GetHeaderLocation()
    {
      // FirstRowInRange wins over Position; with neither checked the result is None.
      return this.rbFirstRowInRange.Checked ? HeaderLocation.FirstRowInRange : (this.rbPosition.Checked ? HeaderLocation.ByPosition : HeaderLocation.None);
    }

    public void SetHeaderLocation(HeaderLocation value)
    {
      if (value == HeaderLocation.FirstRowInRange) {
        this.rbFirstRowInRange.Checked = true;
      }
      else if (value == HeaderLocation.ByPosition) {
        this.rbPosition.Checked = true;
      }
      else {
        this.rbNoHeader.Checked = true;
      }
    }

    public DataDirection GetDataDirection()
    {
      // Any state other than rows checked counts as columns.
      return this.rbInRows.Checked ? DataDirection.DataInRows : DataDirection.DataInColumns;
    }

    public void SetDataDirection(DataDirection value)
    {
      if (value == DataDirection.DataInRows) {
        this.rbInRows.Checked = true;
      }
      else {
        this.rbInColumns.Checked = true;
      }
    }

    /// <summary>
    /// Gets the bounds of the cell range.
    /// </summary>
    /// <value></value>
    public Rectangle RangeBounds
    {
      get
      {
        // Either editor blank yields Rectangle.Empty, which callers treat as no range.
        if (string.IsNullOrEmpty(this.edLeftTop.Text) || string.IsNullOrEmpty(this.edRightBottom.Text))
          return Rectangle.Empty;

        var ltPoint = Point.Empty;
        var rbPoint = Point.Empty;

        try {
          ltPoint = ExcelHelper.ExcelCoordinateToPoint(this.edLeftTop.Text, false);
          rbPoint = ExcelHelper.ExcelCoordinateToPoint(this.edRightBottom.Text, false);
        }
        catch (ArgumentException) {
          return Rectangle.Empty;
        }

        // Corners may be typed in any order; min and max normalize them. Example: start (3,1) and
        // end (1,4) give left 1, top 1, right 3, bottom 4.
        var left = Math.Min(ltPoint.X, rbPoint.X);
        var top = Math.Min(ltPoint.Y, rbPoint.Y);
        var right = Math.Max(ltPoint.X, rbPoint.X);
        var bottom = Math.Max(ltPoint.Y, rbPoint.Y);

        // The +1 makes the end cell inclusive: the example becomes FromLTRB(1,1,4,5), width 3 and
        // height 4. InitializeCellRangeControls undoes this with -1.
        return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
      }
    }

    /// <summary>
    /// Gets the cell header position.
    /// </summary>
    /// <value></value>
    public Point HeaderPosition
    {
      get
      {
        try {
          return ExcelHelper.ExcelCoordinateToPoint(this.edPosition.Text, false);
        }
        catch (ArgumentException) {
          return Point.Empty;
        }
      }
    }

    /// <summary>
    /// Gets a value indicating whether option group was modified.
    /// </summary>
    /// <value></value>
    public bool Modified
    {
      get
      {
        var oldOptions = (GoogleSheetsImportOptions)this.DataImport.Options;

        // With auto-detect on, the range is compared as empty because SaveState stores it that
        // way.
        var range = this.chkAutoDetect.Checked ? Rectangle.Empty : RangeBounds;

        // The header position is compared only in ByPosition mode, since SaveState writes it only
        // then.
        return GetSelectedSheet() != oldOptions.SheetName
          || GetHeaderLocation() != oldOptions.HeaderPlacement
          || GetDataDirection() != oldOptions.Direction
          || range != oldOptions.RangeBounds
          || (this.GetHeaderLocation() == HeaderLocation.ByPosition && oldOptions.HeaderPosition != HeaderPosition);
      }
    }

    /// <summary>
    /// Gets a help keyword.
    /// </summary>
    /// <value></value>
    public string HelpKeyword
    {
      get { return DbHelpKeywords.DataImportExcelOptions; }
    }

    private IDataImport DataImport
    {
      get;
      set;
    }

    public Control PreviewControl { get; private set; }

    /// <summary>
    /// Loads the state.
    /// </summary>
    /// <param name="useDefaults">true, if default settings are used; otherwise, false.</param>
    /// <param name="optionGroup">The option group.</param>
    public void LoadState(bool useDefaults, IOptionGroup optionGroup)
    {
      this.isPopulating = true;
      try {
        // Replaces the designer masks: one or two capital letters followed by one to five digits.
        var cellMask = "[A-Z][A-Z]?\\d\\d?\\d?\\d?\\d?";
        this.edRightBottom.Properties.Mask.EditMask = cellMask;
        this.edLeftTop.Properties.Mask.EditMask = cellMask;
        var options = (GoogleSheetsImportOptions)optionGroup;

        // An empty stored name keeps the sheet selected by PopulateSheets.
        if (!string.IsNullOrEmpty(options.SheetName)) {
          this.SetSelectedSheet(options.SheetName);
        }

        this.SetDataDirection(options.Direction);
        this.SetHeaderLocation(options.HeaderPlacement);

        // After a load error the range and header position editors are left as they are.
        if (this.isPreviewLoadError) {
          return;
        }

        if (options.AutoDetectRange) {
          chkAutoDetect.Checked = true;

          // usedRangeBounds comes from the last preview, so before any preview it is empty and the
          // editors are cleared.
          this.InitializeCellRangeControls(this.usedRangeBounds);
        }
        else {
          this.chkAutoDetect.Checked = false;
          this.InitializeCellRangeControls(options.RangeBounds);
        }
        this.edPosition.Text = ExcelHelper.PointToExcelCoordinate(options.HeaderPosition, false);
      }
      finally {
        this.isPopulating = false;
      }
    }

    /// <summary>
    /// Saves the options in the option group.
    /// </summary>
    /// <param name="optionGroup">The option group.</param>
    public void SaveState(IOptionGroup optionGroup)
    {
      // Ends any pending pick first so no button stays checked and the pick prompt is hidden.
      this.CancelCellSelection();

      var options = (GoogleSheetsImportOptions)optionGroup;


      options.SheetName = this.GetSelectedSheet();
      options.Direction = this.GetDataDirection();
      options.HeaderPlacement = this.GetHeaderLocation();

      // Outside ByPosition mode the previous stored header position is kept unchanged.
      if (this.GetHeaderLocation() == HeaderLocation.ByPosition) {
        options.HeaderPosition = this.HeaderPosition;
      }

      options.AutoDetectRange = this.chkAutoDetect.Checked;
      // Auto-detect stores an empty range; the explicit bounds are saved only when it is off.
      options.RangeBounds = this.chkAutoDetect.Checked ? Rectangle.Empty : RangeBounds;

    }

    /// <summary>
    /// Creates a preview loader.
    /// </summary>
    /// <returns>a <see cref="BackgroundTask"/> instance.</returns>
    public BackgroundTask CreatePreviewLoader()
    {
      // Builds fresh options with the stored spreadsheet id and the sheet named by the selected
      // tab, not the combo, with auto-detect off for the preview read.
      return new FileImportTask(
          new GoogleSheetsImportOptions
          {
            SpreadsheetId = ((GoogleSheetsImportOptions)this.DataImport.Options).SpreadsheetId,
            SheetName = this.tcSheets.SelectedTabPage.Text,
            AutoDetectRange = false,
          },
          this.DataImport,
          -1
          );
    }

    /// <summary>
    /// Begins the load preview.
    /// </summary>
    /// <exception cref="System.OperationCanceledException">if preview was loaded incorrectly.</exception>
    public void BeginLoadPreview()
    {
      // Clears the grid before a new load so old columns and rows are not shown against a
      // different sheet.
      if (this.gridViewPreview != null)
      {
        this.gridViewPreview.GridControl.DataSource = null;
        this.gridViewPreview.Columns.Clear();
      }

      // Cancels the load when the sheet list could not be read.
      if (this.isPreviewLoadError) {
        throw new OperationCanceledException();
      }
    }

    /// <summary>
    /// Loads the preview.
    /// </summary>
    /// <param name="data">The preview data.</param>
    public void LoadPreview(object data)
    {
      this.gbHeader.Enabled = this.gbDataLocation.Enabled = true;

      this.previewData = data as DataTable;

      bool noData = this.previewData == null || this.previewData.Rows.Count == 0;

      // Range controls are toggled only when the combo and tab strip show the same sheet, that is
      // when the preview matches the chosen sheet.
      if (this.cbSheets.SelectedIndex == this.tcSheets.SelectedTabPageIndex)
      {
        this.lbLeftTop.Enabled = this.edLeftTop.Enabled = this.btLeftTop.Enabled =
                this.lbRightBottom.Enabled = this.edRightBottom.Enabled = this.btRightBottom.Enabled =
                !noData && !this.chkAutoDetect.Checked;

        this.chkAutoDetect.Enabled = this.gbHeader.Enabled = this.lbDataDirection.Enabled = this.rbInColumns.Enabled = this.rbInRows.Enabled = !noData;
      }
      if (noData == false) {
        // Example: 5 columns and 20 rows give (0,0,5,20), which the editors show as the points
        // (0,0) and (4,19).
        this.usedRangeBounds = new Rectangle(0, 0, this.previewData.Columns.Count, this.previewData.Rows.Count);


        // Clears any earlier message while keeping OK enabled.
        this.OnShowInfo(false, string.Empty, false);

        this.chkAutoDetect.Enabled = true;
        this.rbInRows.Enabled = this.lbDataDirection.Enabled = this.rbInColumns.Enabled = true;

        var view = this.gridViewPreview;
        // BeginUpdate/EndUpdate batch the column rebuild; the finally keeps the view from staying
        // locked if a step throws.
        view.BeginUpdate();
        try {
          view.PopulateColumns(this.previewData);
          view.GridControl.DataSource = this.previewData;
          // Columns get spreadsheet-style letter captions and are read-only, with grouping and
          // sorting off, so grid position matches sheet position.
          var startname = ExcelHelper.GetExcelColumnNames(this.previewData.Columns.Count);
          for (var i = 0; i < startname.Length; i++) {
            view.Columns[i].OptionsColumn.AllowEdit = false;
            view.Columns[i].OptionsColumn.AllowGroup = DefaultBoolean.False;
            view.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.False;
            view.Columns[i].Caption = startname[i];
          }
        }
        finally {
          view.EndUpdate();
        }
      }

      // Refreshes the editors from the new data size while auto-detect is on.
      if (this.chkAutoDetect.Checked) {
        this.InitializeCellRangeControls(this.usedRangeBounds);
      }
      this.UpdatePositionIndication();
    }

    /// <summary>
    /// Called when it is preview loader error.
    /// </summary>
    /// <param name="e">The <see cref="System.IO.ErrorEventArgs"/> instance containing the event data.</param>
    public void OnPreviewLoaderError(ErrorEventArgs e)
    {
    }


    /// <summary>
    /// Update control state when the preview loading is finished.
    /// </summary>
    public void EndWait()
    {
    }

    /// <summary>
    /// Update control state when the preview loading is begun.
    /// </summary>
    public void BeginWait()
    {
    }

    /// <summary>
    /// disableOk is passed through to the host in StatusEventArgs.
    /// </summary>
    private void OnShowInfo(bool show, string caption, bool disableOk)
    {
      ShowInfo?.Invoke(this, new StatusEventArgs(show, caption, disableOk));
    }

    private void OnReloadPreview()
    {
      ReloadPreview?.Invoke(this, EventArgs.Empty);
    }

    private void InitializePreviewControl()
    {
      // The grid and the tab strip are stacked in one panel exposed as PreviewControl; tcSheets is
      // moved here from the designer layout, which never adds it to this control.
      var gridControl = (CustomGridControl)PreviewControlFactory.CreatePreviewControl(PreviewControlKind.Worksheet);
      gridControl.Margin = new Padding(0);
      this.gridViewPreview = (PreviewGridView)gridControl.MainView;
      // Double-clicking a grid cell completes a pick started by one of the pick buttons.
      this.gridViewPreview.DoubleClick += new EventHandler(this.OnPreviewDoubleClick);
      this.tcSheets.Size = new Size(this.tcSheets.Width, WinUtils.Scale(this.tcSheets.Height));

      var tlpPreview = new TableLayoutPanel();
      tlpPreview.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tlpPreview.Controls.Add(gridControl, 0, 0);
      tlpPreview.Controls.Add(this.tcSheets, 0, 1);
      tlpPreview.Name = "tlpPreview";
      tlpPreview.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tlpPreview.RowStyles.Add(new RowStyle());
      this.PreviewControl = tlpPreview;
    }

    /// <summary>
    /// Runs once from the constructor; combo items and tab pages are added in the same order, so
    /// the same index names the same sheet in both.
    /// </summary>
    private void PopulateSheets()
    {
      var reader = this.GetSheetReader();
      if (reader == null) {
        return;
      }

      Exception error = null;
      try {
        this.isPopulating = true;
        this.tcSheets.TabPages.Clear();
        this.cbSheets.Properties.Items.Clear();
        // Blocks the UI thread until the sheet names are read.
        foreach (string sheet in reader.LoadSheetsAsync(CancellationToken.None).GetAwaiter().GetResult()) {
          this.cbSheets.Properties.Items.Add(sheet);
          this.tcSheets.TabPages.Add(sheet);
        }
        this.cbSheets.SelectedIndex = 0;
        this.tcSheets.SelectedTabPageIndex = 0;
      }
      catch (MessageException ex) {
        error = ex;
      }
      finally {
        this.isPopulating = false;
      }

      if (error != null) {
        this.OnLoadError(error);
      }
    }

    /// <summary>
    /// Returns null after reporting a MessageException, and the caller then skips populating.
    /// </summary>
    private SheetDataReader GetSheetReader()
    {
      try {
        return (SheetDataReader)((Import)this.DataImport).GetDataSource().GetReader();
      }
      catch (MessageException ex) {
        this.OnLoadError(ex);
      }
      return null;
    }

    private void UpdateButtonImages()
    {
      // Without the image service the buttons keep no image; otherwise all three pick buttons
      // share one.
      if (!ServiceManager.IsServiceRegistered<IImageRepository>()) {
        return;
      }

      this.btLeftTop.Image = ServiceManager.Images.GetImage(2301);
      this.btPosition.Image = this.btRightBottom.Image = this.btLeftTop.Image;
    }

    /// <summary>
    /// Disables the whole options table and keeps the message visible, with OK left enabled.
    /// </summary>
    private void OnLoadError(Exception ex)
    {
      this.tlpOptions.Enabled = false;
      this.isPreviewLoadError = true;
      this.OnShowInfo(true, ex.Message, false);
    }

    /// <summary>
    /// Keeps a load error message visible instead of clearing it, then unchecks only the button
    /// tied to the active editor.
    /// </summary>
    private void CancelCellSelection()
    {
      if (!this.isPreviewLoadError) {
        this.OnShowInfo(false, string.Empty, true);
      }

      if (this.activeCellEdit == this.edPosition) {
        this.btPosition.Checked = false;
      }
      else if (this.activeCellEdit == this.edLeftTop) {
        this.btLeftTop.Checked = false;
      }
      else if (this.activeCellEdit == this.edRightBottom) {
        this.btRightBottom.Checked = false;
      }
      this.activeCellEdit = null;
    }

    /// <summary>
    /// Skipped before the grid exists and while controls are being populated.
    /// </summary>
    private void UpdatePositionIndication()
    {
      if (this.gridViewPreview == null || this.isPopulating) {
        return;
      }

      // The two keyed overlays are created once, empty; later calls only replace them by key.
      if (this.gridViewPreview.GetRanges().Length == 0) {
        this.gridViewPreview.AddRange(new ColorRange(Rectangle.Empty, this.mainRangeColor, this.mainRangeKey));
        this.gridViewPreview.AddRange(new ColorRange(Rectangle.Empty, this.headerColor, this.headerKey));
      }

      this.gridViewPreview.UpdateRange(this.mainRangeKey, new ColorRange(this.RangeBounds, this.mainRangeColor, this.mainRangeKey));

      var headerLocation = this.GetHeaderLocation();
      // Header strip: one row wide as the range for data in rows, one column tall as the range for
      // data in columns. Example: range (1,1,3,4), first row in range, rows gives header
      // (1,1,3,1).
      if (headerLocation == HeaderLocation.ByPosition || headerLocation == HeaderLocation.FirstRowInRange) {
        var headerPoint = Point.Empty;
        var range = this.RangeBounds;

        // In ByPosition mode with a blank editor the header starts at (0,0).
        if (headerLocation == HeaderLocation.ByPosition && !string.IsNullOrEmpty(this.edPosition.Text)) {
          headerPoint = this.HeaderPosition;
        }
        else if (headerLocation == HeaderLocation.FirstRowInRange) {
          headerPoint = range.Location;
        }

        Rectangle headerRange;
        if (this.GetDataDirection() == DataDirection.DataInRows) {
          headerRange = new Rectangle(headerPoint.X, headerPoint.Y, range.Width, 1);
        }
        else {
          headerRange = new Rectangle(headerPoint.X, headerPoint.Y, 1, range.Height);
        }

        // A header inside the range is clipped to it; one outside, say (0,0) with range (1,1,3,4),
        // keeps its full strip.
        if (range.Contains(headerPoint)) {
          headerRange.Intersect(range);
        }

        this.gridViewPreview.UpdateRange(this.headerKey, new ColorRange(headerRange, this.headerColor, this.headerKey));
      }
      else if (headerLocation == HeaderLocation.None) {
        this.gridViewPreview.UpdateRange(this.headerKey, new ColorRange(Rectangle.Empty, this.headerColor, this.headerKey));
      }
    }

    private void InitializeCellRangeControls(Rectangle range)
    {
      // Empty or negative sizes clear both editors rather than showing a bogus cell.
      if (range.IsEmpty || range.Width < 0 || range.Height < 0) {
        this.edLeftTop.Text = string.Empty;
        this.edRightBottom.Text = string.Empty;
        return;
      }

      this.edLeftTop.Text = ExcelHelper.PointToExcelCoordinate(range.Location, false);
      // Right and Bottom are exclusive, so -1 gives the last cell: (0,0,5,20) ends at (4,19).
      this.edRightBottom.Text = ExcelHelper.PointToExcelCoordinate(new Point(range.Right - 1, range.Bottom - 1), false);
    }

    /// <summary>
    /// Index -1, seen when no page is selected, skips the reload.
    /// </summary>
    private void OnSelectedTabPageChanged(object sender, TabPageChangedEventArgs e)
    {
      this.cbSheets.SelectedIndex = this.tcSheets.SelectedTabPageIndex;
      this.CancelCellSelection();
      if (this.tcSheets.SelectedTabPageIndex >= 0) {
        this.OnReloadPreview();
      }
    }

    /// <summary>
    /// Wired to both direction radios, so one switch runs it twice; the header caption follows the
    /// direction.
    /// </summary>
    private void OnDataInRowsChanged(object sender, EventArgs e)
    {
      if (this.rbInRows.Checked) {
        this.rbFirstRowInRange.Text = DataExportImportRes.ExcelOptionsControl_rbFirstRowInRange_Properties_Caption;
      }
      else {
        this.rbFirstRowInRange.Text = DataExportImportSR.ExcelOptionsControl_FirstColumnInRange_Text;
      }
      // Copying the combo index to the tab strip raises a reload only when the tab actually
      // changes.
      this.tcSheets.SelectedTabPageIndex = this.cbSheets.SelectedIndex;
      this.UpdatePositionIndication();
    }

    private void OnAutoDetectChanged(object sender, EventArgs e)
    {
      // Turning auto-detect on refills the editors from the preview size and ends a pending pick.
      bool enabled = !this.chkAutoDetect.Checked;
      if (!enabled) {
        this.InitializeCellRangeControls(this.usedRangeBounds);
        if (this.activeCellEdit != null) {
          this.CancelCellSelection();
        }
      }
      this.tcSheets.SelectedTabPageIndex = this.cbSheets.SelectedIndex;

      // Editors stay disabled while there is no preview data, even with auto-detect off.
      enabled &= this.previewData != null && this.previewData.Rows.Count > 0;
      this.lbLeftTop.Enabled = this.edLeftTop.Enabled = enabled;
      this.lbRightBottom.Enabled = this.edRightBottom.Enabled = enabled;
      this.btLeftTop.Enabled = this.btRightBottom.Enabled = enabled;
      this.UpdatePositionIndication();
    }

    private void OnSheetChanged(object sender, EventArgs e)
    {
      this.tcSheets.SelectedTabPageIndex = this.cbSheets.SelectedIndex;
    }

    /// <summary>
    /// Shared click handler of the three pick buttons; it maps the button to its editor.
    /// </summary>
    private void OnDoubleClickClicked(object sender, EventArgs e)
    {
      var button = (CheckButton)sender;
      TextEdit edit = null;
      if (sender == this.btPosition) {
        edit = this.edPosition;
      }
      else if (sender == this.btLeftTop) {
        edit = this.edLeftTop;
      }
      else if (sender == this.btRightBottom) {
        edit = this.edRightBottom;
      }

      // Clicking the active button again cancels the pick without writing a cell.
      if (this.activeCellEdit == edit) {
        this.OnPreviewDoubleClick(null, EventArgs.Empty);
        return;
      }

      // While another editor is picking, this button is unchecked and nothing changes.
      if (this.activeCellEdit != null) {
        button.Checked = false;
        return;
      }

      this.activeCellEdit = edit;
      // Prompts for a double-click and disables OK until the pick ends.
      this.OnShowInfo(true, DataExportImportSR.DoubleClickMessage, true);
      button.Checked = true;
    }

    private void OnTextBoxValidating(object sender, CancelEventArgs e)
    {
      var edit = (TextEdit)sender;
      try {
        ExcelHelper.ExcelCoordinateToPoint(edit.Text, false);
      }
      catch (ArgumentException) {
        // Bad text reverts to the previous value, or empty, and focus is allowed to leave.
        edit.Text = edit.OldEditValue == null ? string.Empty : edit.OldEditValue.ToString();
        e.Cancel = false;
      }
    }

    /// <summary>
    /// Any accepted edit redraws the overlays.
    /// </summary>
    private void OnTextBoxValidated(object sender, EventArgs e)
    {
      this.tcSheets.SelectedTabPageIndex = this.cbSheets.SelectedIndex;
      this.UpdatePositionIndication();
    }

    private void OnHeaderChanged(object sender, EventArgs e)
    {
      // The position editor and its pick button are usable only while Position is checked.
      if (sender == this.rbPosition) {
        this.edPosition.Enabled = this.btPosition.Enabled = this.rbPosition.Checked;
      }
      this.tcSheets.SelectedTabPageIndex = this.cbSheets.SelectedIndex;
      // Radios fire for both the unchecked and the checked button; redrawing only for the checked
      // one avoids a redundant pass.
      if (((CheckEdit)sender).Checked) {
        this.UpdatePositionIndication();
      }
    }

    private void OnPreviewDoubleClick(object sender, EventArgs e)
    {
      if (this.isPreviewLoadError) {
        return;
      }

      this.OnShowInfo(false, string.Empty, true);
      if (this.activeCellEdit == null) {
        return;
      }

      // A null sender, as from OnDoubleClickClicked, cancels without writing. Otherwise the
      // focused column index and row handle, say 2 and 5, become point (2,5) and its cell text.
      if (sender != null) {
        var view = (CustomGridView)sender;
        if (view.FocusedColumn != null) {
          this.activeCellEdit.Text = ExcelHelper.PointToExcelCoordinate(new Point(view.FocusedColumn.AbsoluteIndex, view.FocusedRowHandle), false);
        }
        this.UpdatePositionIndication();
      }
      this.CancelCellSelection();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing) {
        // tcSheets sits in the preview panel, not in this control, so it is unhooked and disposed
        // here explicitly.
        if (this.tcSheets != null) {
          this.tcSheets.SelectedPageChanged -= new TabPageChangedEventHandler(this.OnSelectedTabPageChanged);
          this.tcSheets.Dispose();
          this.tcSheets = null;
        }
        if (this.previewData != null) {
          this.previewData.Dispose();
          this.previewData = null;
        }
        if (this.components != null) {
          this.components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout: data location group on the left, header group on the right. Rows and first
    /// row in range start checked; the position editor and its button start disabled.
    /// </summary>
    private void InitializeComponent()
    {
      //
      // tlpOptions
      //
      this.tlpOptions = new System.Windows.Forms.TableLayoutPanel();
      //
      // gbDataLocation
      //
      this.gbDataLocation = new DevExpress.XtraEditors.GroupControl();
      //
      // tlpDataLocation
      //
      this.tlpDataLocation = new System.Windows.Forms.TableLayoutPanel();
      //
      // rbInColumns
      //
      this.rbInColumns = new DevExpress.XtraEditors.CheckEdit();
      //
      // lbDataDirection
      //
      this.lbDataDirection = new DevExpress.XtraEditors.LabelControl();
      //
      // rbInRows
      //
      this.rbInRows = new DevExpress.XtraEditors.CheckEdit();
      //
      // chkAutoDetect
      //
      this.chkAutoDetect = new DevExpress.XtraEditors.CheckEdit();
      //
      // lbSheet
      //
      this.lbSheet = new DevExpress.XtraEditors.LabelControl();
      //
      // cbSheets
      //
      this.cbSheets = new DevExpress.XtraEditors.ComboBoxEdit();
      //
      // btRightBottom
      //
      this.btRightBottom = new DevExpress.XtraEditors.CheckButton();
      //
      // lbLeftTop
      //
      this.lbLeftTop = new DevExpress.XtraEditors.LabelControl();
      //
      // btLeftTop
      //
      this.btLeftTop = new DevExpress.XtraEditors.CheckButton();
      //
      // edLeftTop
      //
      this.edLeftTop = new DevExpress.XtraEditors.TextEdit();
      //
      // edRightBottom
      //
      this.edRightBottom = new DevExpress.XtraEditors.TextEdit();
      //
      // lbRightBottom
      //
      this.lbRightBottom = new DevExpress.XtraEditors.LabelControl();
      //
      // gbHeader
      //
      this.gbHeader = new DevExpress.XtraEditors.GroupControl();
      //
      // tlpHeader
      //
      this.tlpHeader = new System.Windows.Forms.TableLayoutPanel();
      //
      // btPosition
      //
      this.btPosition = new DevExpress.XtraEditors.CheckButton();
      //
      // rbPosition
      //
      this.rbPosition = new DevExpress.XtraEditors.CheckEdit();
      //
      // edPosition
      //
      this.edPosition = new DevExpress.XtraEditors.TextEdit();
      //
      // rbNoHeader
      //
      this.rbNoHeader = new DevExpress.XtraEditors.CheckEdit();
      //
      // rbFirstRowInRange
      //
      this.rbFirstRowInRange = new DevExpress.XtraEditors.CheckEdit();
      //
      // tcSheets
      //
      this.tcSheets = new DevExpress.XtraTab.XtraTabControl();
      this.tlpOptions.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gbDataLocation)).BeginInit();
      this.gbDataLocation.SuspendLayout();
      this.tlpDataLocation.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.rbInColumns.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbInColumns)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbInRows.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbInRows)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkAutoDetect.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkAutoDetect)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbSheets.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbSheets)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edLeftTop.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edLeftTop)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edRightBottom.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edRightBottom)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.gbHeader)).BeginInit();
      this.gbHeader.SuspendLayout();
      this.tlpHeader.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.rbPosition.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbPosition)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edPosition.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.edPosition)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbNoHeader.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbNoHeader)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbFirstRowInRange.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbFirstRowInRange)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.tcSheets)).BeginInit();
      this.SuspendLayout();
      // 
      // tlpOptions
      // 
      this.tlpOptions.AutoSize = true;
      this.tlpOptions.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
      this.tlpOptions.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
      this.tlpOptions.Controls.Add(this.gbDataLocation, 0, 0);
      this.tlpOptions.Controls.Add(this.gbHeader, 1, 0);
      this.tlpOptions.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpOptions.Location = new System.Drawing.Point(0, 0);
      this.tlpOptions.Name = "tlpOptions";
      this.tlpOptions.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpOptions.Size = new System.Drawing.Size(725, 185);
      this.tlpOptions.TabIndex = 0;
      // 
      // gbDataLocation
      // 
      this.gbDataLocation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.gbDataLocation.AutoSize = true;
      this.gbDataLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.gbDataLocation.Controls.Add(this.tlpDataLocation);
      this.gbDataLocation.Location = new System.Drawing.Point(0, 0);
      this.gbDataLocation.Margin = new System.Windows.Forms.Padding(0);
      this.gbDataLocation.Name = "gbDataLocation";
      this.gbDataLocation.Padding = new System.Windows.Forms.Padding(8);
      this.gbDataLocation.Size = new System.Drawing.Size(435, 185);
      this.gbDataLocation.TabIndex = 1;
      this.gbDataLocation.Text = "Data Location";
      // 
      // tlpDataLocation
      // 
      this.tlpDataLocation.AutoSize = true;
      this.tlpDataLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpDataLocation.ColumnCount = 3;
      this.tlpDataLocation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpDataLocation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpDataLocation.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpDataLocation.Controls.Add(this.rbInColumns, 1, 5);
      this.tlpDataLocation.Controls.Add(this.lbDataDirection, 0, 4);
      this.tlpDataLocation.Controls.Add(this.rbInRows, 1, 4);
      this.tlpDataLocation.Controls.Add(this.chkAutoDetect, 1, 3);
      this.tlpDataLocation.Controls.Add(this.lbSheet, 0, 0);
      this.tlpDataLocation.Controls.Add(this.cbSheets, 1, 0);
      this.tlpDataLocation.Controls.Add(this.btRightBottom, 2, 2);
      this.tlpDataLocation.Controls.Add(this.lbLeftTop, 0, 1);
      this.tlpDataLocation.Controls.Add(this.btLeftTop, 2, 1);
      this.tlpDataLocation.Controls.Add(this.edLeftTop, 1, 1);
      this.tlpDataLocation.Controls.Add(this.edRightBottom, 1, 2);
      this.tlpDataLocation.Controls.Add(this.lbRightBottom, 0, 2);
      this.tlpDataLocation.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpDataLocation.Location = new System.Drawing.Point(10, 28);
      this.tlpDataLocation.Margin = new System.Windows.Forms.Padding(0);
      this.tlpDataLocation.Name = "tlpDataLocation";
      this.tlpDataLocation.RowCount = 6;
      this.tlpDataLocation.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpDataLocation.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpDataLocation.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpDataLocation.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpDataLocation.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpDataLocation.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpDataLocation.Size = new System.Drawing.Size(415, 147);
      this.tlpDataLocation.TabIndex = 1;
      // 
      // rbInColumns
      // 
      this.rbInColumns.Location = new System.Drawing.Point(55, 128);
      this.rbInColumns.Margin = new System.Windows.Forms.Padding(0);
      this.rbInColumns.Name = "rbInColumns";
      this.rbInColumns.Properties.AutoWidth = true;
      this.rbInColumns.Properties.Caption = "&Columns";
      this.rbInColumns.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbInColumns.Properties.RadioGroupIndex = 0;
      this.rbInColumns.Size = new System.Drawing.Size(62, 19);
      this.rbInColumns.TabIndex = 13;
      this.rbInColumns.TabStop = false;
      this.rbInColumns.CheckedChanged += new System.EventHandler(this.OnDataInRowsChanged);
      // 
      // lbDataDirection
      // 
      this.lbDataDirection.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbDataDirection.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbDataDirection.Location = new System.Drawing.Point(0, 108);
      this.lbDataDirection.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
      this.lbDataDirection.Name = "lbDataDirection";
      this.lbDataDirection.Size = new System.Drawing.Size(38, 13);
      this.lbDataDirection.TabIndex = 11;
      this.lbDataDirection.Text = "D&ata in:";
      // 
      // rbInRows
      // 
      this.rbInRows.EditValue = true;
      this.rbInRows.Location = new System.Drawing.Point(55, 105);
      this.rbInRows.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
      this.rbInRows.Name = "rbInRows";
      this.rbInRows.Properties.AutoWidth = true;
      this.rbInRows.Properties.Caption = "&Rows";
      this.rbInRows.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbInRows.Properties.RadioGroupIndex = 0;
      this.rbInRows.Size = new System.Drawing.Size(48, 19);
      this.rbInRows.TabIndex = 12;
      this.rbInRows.CheckedChanged += new System.EventHandler(this.OnDataInRowsChanged);
      // 
      // chkAutoDetect
      // 
      this.chkAutoDetect.Location = new System.Drawing.Point(55, 80);
      this.chkAutoDetect.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
      this.chkAutoDetect.Name = "chkAutoDetect";
      this.chkAutoDetect.Properties.AutoWidth = true;
      this.chkAutoDetect.Properties.Caption = "&Detect a range automatically";
      this.chkAutoDetect.Size = new System.Drawing.Size(160, 19);
      this.chkAutoDetect.TabIndex = 2;
      this.chkAutoDetect.CheckedChanged += new System.EventHandler(this.OnAutoDetectChanged);
      // 
      // lbSheet
      // 
      this.lbSheet.AllowHtmlString = true;
      this.lbSheet.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbSheet.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbSheet.Location = new System.Drawing.Point(0, 3);
      this.lbSheet.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
      this.lbSheet.Name = "lbSheet";
      this.lbSheet.Size = new System.Drawing.Size(36, 13);
      this.lbSheet.TabIndex = 3;
      this.lbSheet.Text = "<b>S&heet:</b>";
      // 
      // cbSheets
      // 
      this.cbSheets.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
      this.tlpDataLocation.SetColumnSpan(this.cbSheets, 2);
      this.cbSheets.Location = new System.Drawing.Point(55, 0);
      this.cbSheets.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.cbSheets.Name = "cbSheets";
      this.cbSheets.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.cbSheets.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      this.cbSheets.Size = new System.Drawing.Size(360, 20);
      this.cbSheets.TabIndex = 4;
      this.cbSheets.SelectedIndexChanged += new System.EventHandler(this.OnSheetChanged);
      // 
      // btRightBottom
      // 
      this.btRightBottom.AllowAllUnchecked = true;
      this.btRightBottom.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btRightBottom.GroupIndex = 0;
      this.btRightBottom.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
      this.btRightBottom.Location = new System.Drawing.Point(390, 56);
      this.btRightBottom.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
      this.btRightBottom.Name = "btRightBottom";
      this.btRightBottom.Size = new System.Drawing.Size(25, 20);
      this.btRightBottom.TabIndex = 10;
      this.btRightBottom.TabStop = false;
      this.btRightBottom.Click += new System.EventHandler(this.OnDoubleClickClicked);
      // 
      // lbLeftTop
      // 
      this.lbLeftTop.AllowHtmlString = true;
      this.lbLeftTop.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbLeftTop.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbLeftTop.Location = new System.Drawing.Point(0, 31);
      this.lbLeftTop.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
      this.lbLeftTop.Name = "lbLeftTop";
      this.lbLeftTop.Size = new System.Drawing.Size(51, 13);
      this.lbLeftTop.TabIndex = 5;
      this.lbLeftTop.Text = "<b>&Start</b> cell:";
      // 
      // btLeftTop
      // 
      this.btLeftTop.AllowAllUnchecked = true;
      this.btLeftTop.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
      this.btLeftTop.GroupIndex = 0;
      this.btLeftTop.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
      this.btLeftTop.Location = new System.Drawing.Point(390, 28);
      this.btLeftTop.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.btLeftTop.Name = "btLeftTop";
      this.btLeftTop.Size = new System.Drawing.Size(25, 20);
      this.btLeftTop.TabIndex = 7;
      this.btLeftTop.TabStop = false;
      this.btLeftTop.Click += new System.EventHandler(this.OnDoubleClickClicked);
      // 
      // edLeftTop
      // 
      this.edLeftTop.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
      this.edLeftTop.Location = new System.Drawing.Point(55, 28);
      this.edLeftTop.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
      this.edLeftTop.Name = "edLeftTop";
      this.edLeftTop.Properties.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.Strong;
      this.edLeftTop.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
      this.edLeftTop.Properties.Mask.IgnoreMaskBlank = false;
      this.edLeftTop.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edLeftTop.Size = new System.Drawing.Size(331, 20);
      this.edLeftTop.TabIndex = 6;
      this.edLeftTop.Validating += new System.ComponentModel.CancelEventHandler(this.OnTextBoxValidating);
      this.edLeftTop.Validated += new System.EventHandler(this.OnTextBoxValidated);
      // 
      // edRightBottom
      // 
      this.edRightBottom.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
      this.edRightBottom.Location = new System.Drawing.Point(55, 56);
      this.edRightBottom.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
      this.edRightBottom.Name = "edRightBottom";
      this.edRightBottom.Properties.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.Strong;
      this.edRightBottom.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
      this.edRightBottom.Properties.Mask.IgnoreMaskBlank = false;
      this.edRightBottom.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edRightBottom.Size = new System.Drawing.Size(331, 20);
      this.edRightBottom.TabIndex = 9;
      this.edRightBottom.Validating += new System.ComponentModel.CancelEventHandler(this.OnTextBoxValidating);
      this.edRightBottom.Validated += new System.EventHandler(this.OnTextBoxValidated);
      // 
      // lbRightBottom
      // 
      this.lbRightBottom.AllowHtmlString = true;
      this.lbRightBottom.Anchor = System.Windows.Forms.AnchorStyles.Left;
      this.lbRightBottom.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbRightBottom.Location = new System.Drawing.Point(0, 59);
      this.lbRightBottom.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
      this.lbRightBottom.Name = "lbRightBottom";
      this.lbRightBottom.Size = new System.Drawing.Size(42, 13);
      this.lbRightBottom.TabIndex = 8;
      this.lbRightBottom.Text = "<b>&End</b> cell:";
      // 
      // gbHeader
      // 
      this.gbHeader.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this.gbHeader.AutoSize = true;
      this.gbHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.gbHeader.Controls.Add(this.tlpHeader);
      this.gbHeader.Location = new System.Drawing.Point(443, 0);
      this.gbHeader.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
      this.gbHeader.Name = "gbHeader";
      this.gbHeader.Padding = new System.Windows.Forms.Padding(8);
      this.gbHeader.Size = new System.Drawing.Size(230, 185);
      this.gbHeader.TabIndex = 14;
      this.gbHeader.Text = "Header";
      // 
      // tlpHeader
      // 
      this.tlpHeader.ColumnCount = 2;
      this.tlpHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpHeader.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tlpHeader.Controls.Add(this.btPosition, 1, 3);
      this.tlpHeader.Controls.Add(this.rbPosition, 0, 2);
      this.tlpHeader.Controls.Add(this.edPosition, 0, 3);
      this.tlpHeader.Controls.Add(this.rbNoHeader, 0, 0);
      this.tlpHeader.Controls.Add(this.rbFirstRowInRange, 0, 1);
      this.tlpHeader.Dock = System.Windows.Forms.DockStyle.Top;
      this.tlpHeader.Location = new System.Drawing.Point(10, 28);
      this.tlpHeader.Name = "tlpHeader";
      this.tlpHeader.RowCount = 4;
      this.tlpHeader.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpHeader.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpHeader.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpHeader.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpHeader.Size = new System.Drawing.Size(210, 124);
      this.tlpHeader.TabIndex = 1;
      // 
      // btPosition
      // 
      this.btPosition.AllowAllUnchecked = true;
      this.btPosition.Enabled = false;
      this.btPosition.GroupIndex = 0;
      this.btPosition.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
      this.btPosition.Location = new System.Drawing.Point(185, 81);
      this.btPosition.Margin = new System.Windows.Forms.Padding(0);
      this.btPosition.Name = "btPosition";
      this.btPosition.Size = new System.Drawing.Size(25, 20);
      this.btPosition.TabIndex = 20;
      this.btPosition.TabStop = false;
      this.btPosition.Click += new System.EventHandler(this.OnDoubleClickClicked);
      // 
      // rbPosition
      // 
      this.rbPosition.Location = new System.Drawing.Point(0, 54);
      this.rbPosition.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.rbPosition.Name = "rbPosition";
      this.rbPosition.Properties.AutoWidth = true;
      this.rbPosition.Properties.Caption = "&Position";
      this.rbPosition.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbPosition.Properties.RadioGroupIndex = 1;
      this.rbPosition.Size = new System.Drawing.Size(59, 19);
      this.rbPosition.TabIndex = 17;
      this.rbPosition.TabStop = false;
      this.rbPosition.CheckedChanged += new System.EventHandler(this.OnHeaderChanged);
      // 
      // edPosition
      // 
      this.edPosition.Anchor = ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right);
      this.edPosition.Enabled = false;
      this.edPosition.Location = new System.Drawing.Point(16, 81);
      this.edPosition.Margin = new System.Windows.Forms.Padding(16, 0, 4, 0);
      this.edPosition.Name = "edPosition";
      this.edPosition.Properties.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.Strong;
      this.edPosition.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
      this.edPosition.Properties.Mask.IgnoreMaskBlank = false;
      this.edPosition.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edPosition.Size = new System.Drawing.Size(165, 20);
      this.edPosition.TabIndex = 19;
      this.edPosition.Validating += new System.ComponentModel.CancelEventHandler(this.OnTextBoxValidating);
      this.edPosition.Validated += new System.EventHandler(this.OnTextBoxValidated);
      // 
      // rbNoHeader
      // 
      this.rbNoHeader.Location = new System.Drawing.Point(0, 0);
      this.rbNoHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.rbNoHeader.Name = "rbNoHeader";
      this.rbNoHeader.Properties.AutoWidth = true;
      this.rbNoHeader.Properties.Caption = "&No header";
      this.rbNoHeader.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbNoHeader.Properties.RadioGroupIndex = 1;
      this.rbNoHeader.Size = new System.Drawing.Size(72, 19);
      this.rbNoHeader.TabIndex = 15;
      this.rbNoHeader.TabStop = false;
      this.rbNoHeader.CheckedChanged += new System.EventHandler(this.OnHeaderChanged);
      // 
      // rbFirstRowInRange
      // 
      this.rbFirstRowInRange.EditValue = true;
      this.rbFirstRowInRange.Location = new System.Drawing.Point(0, 27);
      this.rbFirstRowInRange.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.rbFirstRowInRange.Name = "rbFirstRowInRange";
      this.rbFirstRowInRange.Properties.AutoWidth = true;
      this.rbFirstRowInRange.Properties.Caption = "&First row in a range";
      this.rbFirstRowInRange.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
      this.rbFirstRowInRange.Properties.RadioGroupIndex = 1;
      this.rbFirstRowInRange.Size = new System.Drawing.Size(115, 19);
      this.rbFirstRowInRange.TabIndex = 16;
      this.rbFirstRowInRange.CheckedChanged += new System.EventHandler(this.OnHeaderChanged);
      // 
      // tcSheets
      // 
      this.tcSheets.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.tcSheets.HeaderLocation = DevExpress.XtraTab.TabHeaderLocation.Bottom;
      this.tcSheets.Location = new System.Drawing.Point(0, 260);
      this.tcSheets.Name = "tcSheets";
      this.tcSheets.Size = new System.Drawing.Size(719, 24);
      this.tcSheets.TabIndex = 20;
      this.tcSheets.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.OnSelectedTabPageChanged);
      // 
      // GoogleSheetsOptionsControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.tlpOptions);
      this.Name = "GoogleSheetsOptionsControl";
      this.Size = new System.Drawing.Size(728, 188);
      this.tlpOptions.ResumeLayout(false);
      this.tlpOptions.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gbDataLocation)).EndInit();
      this.gbDataLocation.ResumeLayout(false);
      this.gbDataLocation.PerformLayout();
      this.tlpDataLocation.ResumeLayout(false);
      this.tlpDataLocation.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.rbInColumns.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbInColumns)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbInRows.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbInRows)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkAutoDetect.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.chkAutoDetect)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbSheets.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cbSheets)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edLeftTop.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edLeftTop)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edRightBottom.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edRightBottom)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.gbHeader)).EndInit();
      this.gbHeader.ResumeLayout(false);
      this.tlpHeader.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.rbPosition.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbPosition)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edPosition.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.edPosition)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbNoHeader.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbNoHeader)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbFirstRowInRange.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.rbFirstRowInRange)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.tcSheets)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Overwrites designer captions with resource strings; the first-row caption is switched again
    /// by OnDataInRowsChanged.
    /// </summary>
    private void FillLabels()
    {
      this.gbDataLocation.Text = DataExportImportRes.GoogleSheetsOptionsControl_gbDataLocation_Text;
      this.rbInColumns.Properties.Caption = DataExportImportRes.GoogleSheetsOptionsControl_rbInColumns_Properties_Caption;
      this.lbDataDirection.Text = DataExportImportRes.GoogleSheetsOptionsControl_lbDataDirection_Text;
      this.rbInRows.Properties.Caption = DataExportImportRes.GoogleSheetsOptionsControl_rbInRows_Properties_Caption;
      this.chkAutoDetect.Properties.Caption = DataExportImportRes.GoogleSheetsOptionsControl_chkAutoDetect_Properties_Caption;
      this.lbSheet.Text = DataExportImportRes.GoogleSheetsOptionsControl_lbSheet_Text;

      this.lbLeftTop.Text = DataExportImportRes.GoogleSheetsOptionsControl_lbLeftTop_Text;
      this.lbRightBottom.Text = DataExportImportRes.GoogleSheetsOptionsControl_lbRightBottom_Text;
      this.gbHeader.Text = DataExportImportRes.GoogleSheetsOptionsControl_gbHeader_Text;
      this.rbPosition.Properties.Caption = DataExportImportRes.GoogleSheetsOptionsControl_rbPosition_Properties_Caption;
      this.rbNoHeader.Properties.Caption = DataExportImportRes.GoogleSheetsOptionsControl_rbNoHeader_Properties_Caption;
      this.rbFirstRowInRange.Properties.Caption = DataExportImportRes.GoogleSheetsOptionsControl_rbFirstRowInRange_Properties_Caption;
    }

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.CheckButton btRightBottom;
    private DevExpress.XtraEditors.CheckButton btLeftTop;
    private DevExpress.XtraEditors.CheckButton btPosition;
    private DevExpress.XtraEditors.ComboBoxEdit cbSheets;
    private DevExpress.XtraEditors.CheckEdit chkAutoDetect;
    private DevExpress.XtraEditors.GroupControl gbDataLocation;
    private DevExpress.XtraEditors.GroupControl gbHeader;
    private DevExpress.XtraEditors.LabelControl lbSheet;
    private DevExpress.XtraEditors.LabelControl lbRightBottom;
    private DevExpress.XtraEditors.LabelControl lbLeftTop;
    private DevExpress.XtraEditors.LabelControl lbDataDirection;
    private DevExpress.XtraEditors.CheckEdit rbInColumns;
    private DevExpress.XtraEditors.CheckEdit rbInRows;
    private DevExpress.XtraEditors.CheckEdit rbPosition;
    private DevExpress.XtraEditors.CheckEdit rbFirstRowInRange;
    private DevExpress.XtraEditors.CheckEdit rbNoHeader;
    private DevExpress.XtraEditors.TextEdit edRightBottom;
    private DevExpress.XtraEditors.TextEdit edLeftTop;
    private DevExpress.XtraEditors.TextEdit edPosition;
    private DevExpress.XtraTab.XtraTabControl tcSheets;
    private System.Windows.Forms.TableLayoutPanel tlpOptions;
    private System.Windows.Forms.TableLayoutPanel tlpHeader;
    private System.Windows.Forms.TableLayoutPanel tlpDataLocation;
  }

}
