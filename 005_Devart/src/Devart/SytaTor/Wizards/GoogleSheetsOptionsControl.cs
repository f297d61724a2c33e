/*
 * Lets the user pick a sheet, a cell range, the data direction and the header location for a
 * Google Sheets import, and shows a preview grid with one tab per sheet under it. The constructor
 * reads the sheet names synchronously through the import's reader and builds a preview panel that
 * holds both the grid and the tab strip. Selecting a tab raises ReloadPreview, and a loaded table
 * then arrives through LoadPreview. LoadState and SaveState copy settings between the editors and
 * GoogleSheetsImportOptions. Two flags are shared by most handlers: _loading stops overlay
 * redraws, and _connectionFailed disables the control after a reader error.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.Shell;
using Devart.Shell.Controls;

using Devart.Shell.Common.Utils;

using Devart.SytaTor.Excel;
using System.Threading;
using System.Threading.Tasks;
using Devart.SytaTor.DataExportImport.DataImport.Interfaces;
using Devart.SytaTor.DataExportImport.DataImport.Wizards.Controls;

namespace Devart.SytaTor.Wizards {
	
	/// <summary>
	/// Implements IOptionsView, so the preview loading calls and the state calls below come from
	/// the hosting wizard.
	/// </summary>
	internal class GoogleSheetsOptionsControl : ScalableControl, IOptionsView {
		
		/// <summary>
		/// Raised by OnReloadPreview whenever a sheet tab with a valid index becomes selected.
		/// </summary>
		public event EventHandler ReloadPreview;
		
		/// <summary>
		/// Raised by Error with an error flag, a message and a cancel flag; an empty message with
		/// error false clears the shown text.
		/// </summary>
		public event EventHandler<InfoMessageEventArgs> ShowInfo;

		
		/// <summary>
		/// Color of cells in selected area.
		/// </summary>
		private readonly Color _selectedCellsColor = Color.FromArgb(70, Color.LightGreen);

		/// <summary>
		/// Color of header cells in selected area
		/// </summary>
		private readonly Color _headerCellsColor = Color.FromArgb(100, Color.LightBlue);
		/// <summary>
		/// Tag of the overlay that marks the data range in the preview; UpdatePreview finds the
		/// overlay by this tag.
		/// </summary>
		private readonly string _rangeAreaTag = "GeneralRange";

		/// <summary>
		/// Tag of the overlay that marks the header cells, looked up the same way as the range tag.
		/// </summary>
		private readonly string _headerAreaTag = "Header";

		// a data table that stores data from a selected sheet
		private DataTable _dataTable;
		
		/// <summary>
		/// True during LoadState and InitPreview; while set, UpdatePreview returns at once, so bulk
		/// changes to radios and edits do not redraw overlays half-way.
		/// </summary>
		private bool _loading;
		
		/// <summary>
		/// Set by CatchError and not cleared in this class; once set, LoadState skips the range
		/// fields, BeginLoadPreview cancels, and grid double-clicks are ignored.
		/// </summary>
		private bool _connectionFailed;

		
		/// <summary>
		/// Cell rectangle covering the whole loaded table, set by LoadPreview; it becomes the range
		/// whenever auto-detect is checked.
		/// </summary>
		private Rectangle _dataArea;

		
		/// <summary>
		/// The coordinate edit waiting for a cell pick from the grid, or null when no pick is
		/// active; set by OnBtnSelectArea and cleared by DeactivateEdit.
		/// </summary>
		private TextEdit _selectedCoordinatesEdit;
		
		/// <summary>
		/// Grid view created in OnPreviewLoad; its double-click completes a pending cell pick.
		/// </summary>
		private ExcelGridPreviewView _preview;

		
		/// <summary>
		/// Root panel holding both group boxes; CatchError disables it as a whole.
		/// </summary>
		private TableLayoutPanel _parentPanel;

		
		private IDataImport _dataImport;
		
		/// <summary>
		/// Backing field for PreviewControl, the panel that stacks the grid above the sheet tabs.
		/// </summary>
		private Control _previewControl;

		
		private IContainer components;

		
		private CheckButton _btCoordinatesOnGrid;

		private CheckButton _btLeftTopOnGrid;

		
		private CheckButton _btRightBottomOnGrid;

		
		/// <summary>
		/// Lists the same sheet names in the same order as the tab pages, so its index and the tab
		/// index are kept equal in both directions.
		/// </summary>
		private ComboBoxEdit _cbSheets;

		
		private CheckEdit _chkAutoDetect;

		
		private GroupControl _gbDataLocation;

		
		private GroupControl _gbHeader;

		
		private LabelControl _lbDataDirection;

		
		private LabelControl _lbLeftTop;

		
		private LabelControl _lbRightBottom;

		
		private LabelControl _lbSheet;

		/// <summary>
		/// Shares RadioGroupIndex 0 with _rbInRows, so exactly one data direction is checked.
		/// </summary>
		private CheckEdit _rbInColumns;

		private CheckEdit _rbInRows;

		/// <summary>
		/// Shares RadioGroupIndex 1 with _rbFirstRowInRange and _rbPosition.
		/// </summary>
		private CheckEdit _rbNoHeader;

		private CheckEdit _rbPosition;

		private CheckEdit _rbFirstRowInRange;

		/// <summary>
		/// Start cell of the range, read and written as spreadsheet coordinate text.
		/// </summary>
		private TextEdit _selectedCoordinatesEdit1;

		/// <summary>
		/// End cell of the range; it may lie above or left of the start cell, because RangeBounds
		/// orders the corners.
		/// </summary>
		private TextEdit _selectedCoordinatesEdit2;

		/// <summary>
		/// Header cell text, enabled only while _rbPosition is checked.
		/// </summary>
		private TextEdit _selectedCoordinatesEdit3;

		
		/// <summary>
		/// One page per sheet, titled with the sheet name; CreatePreviewLoader reads the selected
		/// page's text as the sheet to load.
		/// </summary>
		private XtraTabControl tabSheetControl;

		private TableLayoutPanel _flowLayoutControls;

		private TableLayoutPanel _headerPanel;

		/// <summary>
		/// The order matters: DataImport must be set before InitPreview, which reads the reader
		/// from it, and InitializeComponent must create the editors before the captions, images and
		/// sheet list are filled in.
		/// </summary>
		public GoogleSheetsOptionsControl(IDataImport dataImport) {
			DataImport = dataImport;
			InitializeComponent();
			FillComponents();
			InitImages();
			InitPreview();
			OnPreviewLoad();
		}

		/// <summary>
		/// Gets the selected worksheet name.
		/// </summary>
		public string SelectedSheet {
			// Returns null when nothing is selected, for example after the sheet list failed to
			// load.
			get { return _cbSheets.SelectedIndex < 0 ? null : _cbSheets.SelectedItem.ToString(); }
			set { _cbSheets.SelectedItem = value; }
		}

		/// <summary>
		/// Gets or sets the location of the detected header.
		/// </summary>
		public HeaderLocation HeaderLocation {
			// Checks the header radios in a fixed order and falls back to None when neither of the
			// other two is checked.
			get {
				if (_rbFirstRowInRange.Checked)
					return HeaderLocation.FirstRowInRange;
				if (_rbPosition.Checked)
					return HeaderLocation.ByPosition;
				return HeaderLocation.None;
			}
			set {
				if (value == HeaderLocation.FirstRowInRange)
					_rbFirstRowInRange.Checked = true;
				else if (value == HeaderLocation.ByPosition)
					_rbPosition.Checked = true;
				else
					_rbNoHeader.Checked = true;
			}
		}

		/// <summary>
		/// Gets or sets the data direction.
		/// </summary>
		public DataDirection DataDirection {
			// Anything other than the rows radio counts as columns.
			get { return _rbInRows.Checked ? DataDirection.DataInRows : DataDirection.DataInColumns; }
			set {
				if (value == DataDirection.DataInRows)
					_rbInRows.Checked = true;
				else
					_rbInColumns.Checked = true;
			}
		}

		/// <summary>
		/// Gets a rectangle that specifies the area in which data must be located.
		/// </summary>
		public Rectangle RangeBounds {
			// If either corner is empty or cannot be parsed, the range is Rectangle.Empty.
			get {
				if (string.IsNullOrEmpty(_selectedCoordinatesEdit1.Text) || string.IsNullOrEmpty(_selectedCoordinatesEdit2.Text))
					return Rectangle.Empty;

				Point startPoint = Point.Empty;
				Point endPoint = Point.Empty;
				try {
					startPoint = ExcelHelper.ExcelCoordinateToPoint(_selectedCoordinatesEdit1.Text, false);
					endPoint = ExcelHelper.ExcelCoordinateToPoint(_selectedCoordinatesEdit2.Text, false);
				}
				catch (ArgumentException) {
					return Rectangle.Empty;
				}

				// Orders the corners and makes the right and bottom edges exclusive, e.g. start
				// point (2,1) and end point (0,3) give left 0, top 1, right 3, bottom 4: a 3 by 3
				// block.
				int startX = Math.Min(startPoint.X, endPoint.X);
				int startY = Math.Min(startPoint.Y, endPoint.Y);
				int finishX = Math.Max(startPoint.X, endPoint.X);
				int finishY = Math.Max(startPoint.Y, endPoint.Y);
				return Rectangle.FromLTRB(startX, startY, finishX + 1, finishY + 1);
			}
		}

		/// <summary>
		/// Gets a <b>Point</b> that specifies the header location.
		/// </summary>
		public Point HeaderPosition {
			// A parse failure yields Point.Empty instead of an exception.
			get {
				try {
					return ExcelHelper.ExcelCoordinateToPoint(_selectedCoordinatesEdit3.Text, false);
				}
				catch (ArgumentException) {
					return Point.Empty;
				}
			}
		}

		/// <summary>
		/// Gets whether the control state has been changed after the previous changes were applied.
		/// </summary>
		public bool Modified {
			// Compares the editors with the stored options the same way SaveState would write
			// them. The header position counts only in ByPosition mode, since SaveState stores it
			// only then.
			get {
				GoogleSheetsImportOptions options = (GoogleSheetsImportOptions)DataImport.Options;

				// because range can be empty here
				var fullSheetRange = _chkAutoDetect.Checked ? Rectangle.Empty : RangeBounds;
				return SelectedSheet != options.SheetName ||
					HeaderLocation != options.HeaderLocation ||
					DataDirection != options.DataDirection ||
					(fullSheetRange != options.RangeBounds) ||
					((HeaderLocation == HeaderLocation.ByPosition) && (options.HeaderPosition != HeaderPosition));
			}
		}

		/// <summary>
		/// Gets a specific interface-related help keyword.
		/// </summary>
		public string HelpKeyword {
			get { return DbHelpKeywords.DataImportExcelOptions; }
		}

		/// <summary>
		/// Gets or sets the data import.
		/// </summary>
		private IDataImport DataImport {
			get { return _dataImport; }
			set { _dataImport = value; }
		}

		/// <summary>
		/// Gets or sets the control to be displayed in the preview area.
		/// </summary>
		public Control PreviewControl {
			get { return _previewControl; }
			private set { _previewControl = value; }
		}

		/// <summary>
		/// Loads options from the specified options, that can be used to update the control's state.
		/// </summary>
		/// <param name="reload">Specifies whether the control must be reloaded after the state has been updated.</param>
		/// <param name="options">The source to load the state from.</param>
		public void LoadState(bool reload, IOptionGroup options) {
			// _loading keeps the change handlers fired by the setters below from redrawing the
			// preview; the finally resets it even on the early return.
			_loading = true;
			try {
				// One or two letters followed by one to five digits; this replaces the designer
				// mask on the two range edits only, and the header edit keeps its own mask.
				const string rangeMaskPattern = @"[A-Z][A-Z]?\d\d?\d?\d?\d?";
				_selectedCoordinatesEdit2.Properties.Mask.EditMask = rangeMaskPattern;
				_selectedCoordinatesEdit1.Properties.Mask.EditMask = rangeMaskPattern;

				GoogleSheetsImportOptions importOptions = (GoogleSheetsImportOptions)options;
				// An empty stored name keeps the sheet that is currently selected.
				if (!string.IsNullOrEmpty(importOptions.SheetName))
					SelectedSheet = importOptions.SheetName;
				DataDirection = importOptions.DataDirection;
				HeaderLocation = importOptions.HeaderLocation;
				// After a failed connection, the range and header fields are left as they are.
				if (_connectionFailed)
					return;

				// Update parameters for detecting data locations.
				// Users are able to edit its state by themselves, so initialization should be executed only one time.
				if (importOptions.AutoDetectRange) {
					// With auto-detect on, the range edits show the whole data area; if no preview
					// has been loaded yet that area is empty and both edits are cleared.
					_chkAutoDetect.Checked = true;
					UpdateRangeFromRectangle(_dataArea);
				}
				else {
					_chkAutoDetect.Checked = false;
					UpdateRangeFromRectangle(importOptions.RangeBounds);
				}
				// The stored header position is shown whatever the header mode is.
				_selectedCoordinatesEdit3.Text = ExcelHelper.PointToExcelCoordinate(importOptions.HeaderPosition, false);
			}
			finally {
				_loading = false;
			}
		}

		/// <summary>
		/// Applies the UI changes to the specified options.
		/// </summary>
		/// <param name="options">The source to save the state to.</param>
		public void SaveState(IOptionGroup options) {
			// Ends any pending grid pick first and clears the info message, so a half-finished
			// pick is not carried into the saved state.
			DeactivateEdit();
			GoogleSheetsImportOptions importOptions = (GoogleSheetsImportOptions)options;
			importOptions.SheetName = SelectedSheet;
			importOptions.DataDirection = DataDirection;
			importOptions.HeaderLocation = HeaderLocation;
			// In the other modes the previously stored header position is left unchanged.
			if (HeaderLocation == HeaderLocation.ByPosition)
				importOptions.HeaderPosition = HeaderPosition;
			importOptions.AutoDetectRange = _chkAutoDetect.Checked;
			// because range can be empty here
			importOptions.RangeBounds = _chkAutoDetect.Checked ? Rectangle.Empty : RangeBounds;
		}

		/// <summary>
		/// Creates a preview loader for preview area
		/// </summary>
		/// <returns>The preview loader that is used in preview loading.</returns>
		public PreviewLoader CreatePreviewLoader() {

			// Builds fresh options for the preview: only the spreadsheet id is copied, the sheet
			// comes from the selected tab, and auto-detection is off; the other settings keep
			// their defaults.
			GoogleSheetsImportOptions importOptions = new GoogleSheetsImportOptions();
			importOptions.SpreadsheetId = ((GoogleSheetsImportOptions)DataImport.Options).SpreadsheetId;
			importOptions.SheetName = tabSheetControl.SelectedTabPage.Text;
			importOptions.AutoDetectRange = false;


			return new GoogleSheetsPreviewLoader(importOptions, DataImport, -1);
		}

		/// <summary>
		/// Notifies this control that the preview is loading.
		/// </summary>
		public void BeginLoadPreview() {
			// Empties the grid before new data arrives.
			if (this._preview != null) {
				this._preview.GridControl.DataSource = null;
				this._preview.Columns.Clear();
			}
			// Throwing OperationCanceledException stops the preview load when the reader has
			// already failed.
			if (this._connectionFailed)
				throw new OperationCanceledException();
		}

		/// <summary>
		/// Loads a preview and shows the specified data.
		/// </summary>
		/// <param name="data">The object that contains the preview data.</param>
		public void LoadPreview(object data) {
			// Re-enables both groups first; the lines below then narrow that depending on whether
			// usable data arrived.
			_gbHeader.Enabled = _gbDataLocation.Enabled = true;
			_dataTable = data as DataTable;
			// No data, data that is not a DataTable, and a table with zero rows all count as an
			// error.
			bool error = (_dataTable == null) || (_dataTable.Rows.Count == 0);
			
			// Enable states are set only when the combo and the tab point at the same sheet. The
			// range editors need data and auto-detect off; the direction, auto-detect and header
			// editors need only data.
			if (_cbSheets.SelectedIndex == tabSheetControl.SelectedTabPageIndex) {
				this._lbRightBottom.Enabled = this._selectedCoordinatesEdit2.Enabled = this._btRightBottomOnGrid.Enabled = this._lbLeftTop.Enabled = this._selectedCoordinatesEdit1.Enabled = this._btLeftTopOnGrid.Enabled = !error && !_chkAutoDetect.Checked;
				this._lbDataDirection.Enabled = this._rbInColumns.Enabled = this._rbInRows.Enabled = this._chkAutoDetect.Enabled = this._gbHeader.Enabled = !error;
			}
			if (!error) {
				// A table with 5 columns and 20 rows gives Rectangle(0, 0, 5, 20), which
				// UpdateRangeFromRectangle shows as the cells at points (0,0) and (4,19).
				_dataArea = new Rectangle(0, 0, _dataTable.Columns.Count, _dataTable.Rows.Count);
				Error(false, string.Empty, false);
				this._chkAutoDetect.Enabled = true;
				this._lbDataDirection.Enabled = this._rbInColumns.Enabled = this._rbInRows.Enabled = true;
				CustomGridView preview = _preview;
				preview.BeginUpdate();
				try {
					preview.PopulateColumns(_dataTable);
					preview.GridControl.DataSource = _dataTable;
					// Replaces the column captions with spreadsheet-style letters; one name is
					// produced per table column, so every index is valid after PopulateColumns.
					string[] columnNames = ExcelHelper.GetExcelColumnNames(_dataTable.Columns.Count);
					for (int i = 0; i < columnNames.Length; i++) {
						preview.Columns[i].OptionsColumn.AllowEdit = false;
						preview.Columns[i].OptionsColumn.AllowGroup = DevExpress.Utils.DefaultBoolean.False;
						preview.Columns[i].OptionsColumn.AllowSort = DevExpress.Utils.DefaultBoolean.False;
						preview.Columns[i].Caption = columnNames[i];
					}
				}
				finally {
					preview.EndUpdate();
				}
			}
			// With auto-detect on, the range edits follow the newly loaded data area before the
			// overlays are redrawn.
			if (_chkAutoDetect.Checked)
				UpdateRangeFromRectangle(_dataArea);
			UpdatePreview();
		}

		/// <summary>
		/// Notifies this control that an error occurred while loading a preview.
		/// </summary>
		/// <param name="e">The argument that contains the error and the action that must be executed.</param>
		public void OnPreviewLoaderError(ErrorEventArgs e) {
		}

		/// <summary>
		/// Does nothing; the wait notifications are not used by this control.
		/// </summary>
		public void EndWait() {
		}

		public void BeginWait() {
		}

		
		/// <summary>
		/// Sends a message to ShowInfo subscribers; with no subscriber nothing happens.
		/// </summary>
		private void Error(bool error, string message, bool cancel) {
			if (ShowInfo != null)
				ShowInfo(this, new InfoMessageEventArgs(error, message, cancel));
		}

		private void OnReloadPreview() {
			
			if (ReloadPreview != null)
				ReloadPreview(this, EventArgs.Empty);
		}

		
		/// <summary>
		/// Builds the preview panel: the grid fills a percent-sized first row, and the tab strip
		/// sits in an auto-sized row below it. The tab strip's height is scaled with
		/// WinUtils.Scale. The double-click handler feeds cell picks into the coordinate edits.
		/// </summary>
		private void OnPreviewLoad() {
			var previewGrid = (CustomGridControl)ControlsUtils.CreatePreview(PreviewType.ExcelGrid);
			previewGrid.Margin = new Padding(0);
			_preview = (ExcelGridPreviewView)previewGrid.MainView;
			this._preview.DoubleClick += OnGridDoubleClick;
			this.tabSheetControl.Size = new Size(tabSheetControl.Width, Shell.Common.Utils.WinUtils.Scale(tabSheetControl.Height));
		   var panel = new TableLayoutPanel();
			panel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			panel.Controls.Add(previewGrid, 0, 0);
			panel.Controls.Add(this.tabSheetControl, 0, 1);
			panel.Name = "tlpPreview";
			panel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			panel.RowStyles.Add(new RowStyle());
			this.PreviewControl = panel;
		}

	

		
		/// <summary>
		/// Fills the combo and the tabs with the same names in the same order and selects the first
		/// sheet; _loading is held so no overlay redraw happens meanwhile.
		/// </summary>
		private void InitPreview() {
			// A null reader means GetReader has already reported the error through CatchError.
			GoogleSheetsReader reader = GetReader();
			if (reader == null)
				return;


			Exception exception = null;
			try {
				_loading = true;
				tabSheetControl.TabPages.Clear();
				_cbSheets.Properties.Items.Clear();
				// The UI thread blocks until the sheet list, read on a pool thread, arrives. Only a
				// MessageException is caught, and any other exception propagates
				// out of the constructor.
				var sheetNames = Task.Run(async () => await reader.GetSheets(CancellationToken.None)).GetAwaiter().GetResult();
				foreach (var item in sheetNames)
				{
					_cbSheets.Properties.Items.Add(item);
					tabSheetControl.TabPages.Add(item);

				}
				_cbSheets.SelectedIndex = 0;
				tabSheetControl.SelectedTabPageIndex = 0;
			}
			catch (MessageException ex) {
				exception = ex;
			}
			finally {
				_loading = false;
			}
			// CatchError runs after the finally, so _loading is already reset when the error is
			// shown.
			if (exception != null) {
				CatchError(exception);
			}
		}

		/// <summary>
		/// Initializes data reader.
		/// </summary>
		private GoogleSheetsReader GetReader() {
			// Casts DataImport to Import and the adapter's reader to GoogleSheetsReader. Only a
			// MessageException is reported and turned into null; any other exception, including a
			// failed cast, propagates.
			try {
				return (GoogleSheetsReader)((Import)DataImport).DataAdapter.GetReader();
			}
			catch (MessageException ex) {
				CatchError(ex);
			}
			return null;
		}

		/// <summary>
		/// Without a registered image repository the pick buttons get no image; otherwise all three
		/// share one image.
		/// </summary>
		private void InitImages() {
			if (!ServiceManager.IsServiceRegistered<IImageRepository>())
				return;
			this._btLeftTopOnGrid.Image = ServiceManager.Images.GetImage(2301);
			this._btCoordinatesOnGrid.Image = this._btRightBottomOnGrid.Image = this._btLeftTopOnGrid.Image;
		}

		/// <summary>
		/// Disables the options panel, marks the connection as failed and shows the exception text
		/// as an error.
		/// </summary>
		private void CatchError(Exception ex) {
			_parentPanel.Enabled = false;
			_connectionFailed = true;
			Error(true, ex.Message, false);
		}

		/// <summary>
		/// Clears the info message with the cancel flag unless the connection failed, unchecks the
		/// button paired with the pending edit, and ends the pick.
		/// </summary>
		private void DeactivateEdit() {
			if (!_connectionFailed)
				Error(false, string.Empty, true);
			if (_selectedCoordinatesEdit == _selectedCoordinatesEdit3)
				this._btCoordinatesOnGrid.Checked = false;
			else if (_selectedCoordinatesEdit == _selectedCoordinatesEdit1)
				this._btLeftTopOnGrid.Checked = false;
			else if (_selectedCoordinatesEdit == _selectedCoordinatesEdit2)
				this._btRightBottomOnGrid.Checked = false;
			_selectedCoordinatesEdit = null;
		}

		
		/// <summary>
		/// Draws two overlays, the data range and the header band. The first call adds both tagged
		/// ranges with empty rectangles so that AssignRange finds them later. With a range from
		/// (1,2) to (3,5) and first-row headers in rows mode, the header band is Rectangle(1, 2, 3,
		/// 1).
		/// </summary>
		private void UpdatePreview() {
			if (_preview == null || _loading)
				return;
			if (_preview.GetRanges().Length == 0) {
				_preview.AddRange(new GridRange(Rectangle.Empty, _selectedCellsColor, _rangeAreaTag));
				_preview.AddRange(new GridRange(Rectangle.Empty, _headerCellsColor, _headerAreaTag));
			}
			_preview.AssignRange(_rangeAreaTag, new GridRange(RangeBounds, _selectedCellsColor, _rangeAreaTag));
			if (this.HeaderLocation == HeaderLocation.ByPosition || HeaderLocation == HeaderLocation.FirstRowInRange) {
				Point start = Point.Empty;
				Rectangle dataRange = RangeBounds;
				// In ByPosition mode with an empty header edit, the start stays at Point.Empty.
				if ((HeaderLocation == HeaderLocation.ByPosition) && !string.IsNullOrEmpty(_selectedCoordinatesEdit3.Text))
					start = HeaderPosition;
				else if (HeaderLocation == HeaderLocation.FirstRowInRange)
					start = dataRange.Location;
				Rectangle headerArea = Rectangle.Empty;
				if (DataDirection == DataDirection.DataInRows)
					headerArea = new Rectangle(start.X, start.Y, dataRange.Width, 1);
				else
					headerArea = new Rectangle(start.X, start.Y, 1, dataRange.Height);
				// The band is clipped to the range only when its start lies inside it; a header
				// outside the range keeps the full range width or height.
				if(dataRange.Contains(start))
					headerArea.Intersect(dataRange);
				_preview.AssignRange(_headerAreaTag, new GridRange(headerArea, _headerCellsColor, _headerAreaTag));
			}
			else if (HeaderLocation == HeaderLocation.None) {
				_preview.AssignRange(_headerAreaTag, new GridRange(Rectangle.Empty, _headerCellsColor, _headerAreaTag));
			}
		}
		
		/// <summary>
		/// Turns a rectangle with exclusive right and bottom edges into the two inclusive corner
		/// texts; an empty rectangle or one with negative size clears both edits.
		/// </summary>
		private void UpdateRangeFromRectangle(Rectangle range) {
			if (range.IsEmpty || range.Width < 0 || range.Height < 0) {
				_selectedCoordinatesEdit1.Text = string.Empty;
				_selectedCoordinatesEdit2.Text = string.Empty;
			}
			else {
				_selectedCoordinatesEdit1.Text = ExcelHelper.PointToExcelCoordinate(range.Location, false);
				_selectedCoordinatesEdit2.Text = ExcelHelper.PointToExcelCoordinate(new Point(range.Right - 1, range.Bottom - 1), false);
			}
		}

		
		/// <summary>
		/// Keeps the combo on the same sheet, cancels any pending pick, and asks for a reload when
		/// a real tab is selected.
		/// </summary>
		private void tabControl_SelectedPageChanged(object sender, TabPageChangedEventArgs e) {
			_cbSheets.SelectedIndex = tabSheetControl.SelectedTabPageIndex;
			DeactivateEdit();
			if (tabSheetControl.SelectedTabPageIndex >= 0)
				OnReloadPreview();
		}

		
		/// <summary>
		/// Mirrors the combo choice onto the tabs; the tab handler then raises the reload.
		/// </summary>
		private void ControlSheetsIndexChanged(object sender, EventArgs e) {
			tabSheetControl.SelectedTabPageIndex = _cbSheets.SelectedIndex;
		}

		/// <summary>
		/// Checking the box fills the range edits from the data area and cancels any pending pick.
		/// The range editors are enabled only when the box is unchecked and the loaded table has
		/// rows.
		/// </summary>
		private void AutDetectCheckedChanged(object sender, EventArgs e) {
			bool active = !_chkAutoDetect.Checked;
			if (!active) {
				UpdateRangeFromRectangle(_dataArea);
				if (_selectedCoordinatesEdit != null)
					DeactivateEdit();
			}
			tabSheetControl.SelectedTabPageIndex = _cbSheets.SelectedIndex;
			active = active && (_dataTable != null) && (_dataTable.Rows.Count > 0);
			this._selectedCoordinatesEdit1.Enabled = this._lbLeftTop.Enabled = active;
			this._selectedCoordinatesEdit2.Enabled = this._lbRightBottom.Enabled = active;
			this._btRightBottomOnGrid.Enabled = this._btLeftTopOnGrid.Enabled = active;
			UpdatePreview();
		}

		/// <summary>
		/// Switches the first-row header caption between its row and column wording to match the
		/// chosen direction.
		/// </summary>
		private void DataDirectionCheckedChanged(object sender, EventArgs e) {
			if (_rbInRows.Checked) {
				_rbFirstRowInRange.Text = SytaTor.DataExportImportRes.ExcelOptionsControl_rbFirstRowInRange_Properties_Caption;
			}
			else {
				_rbFirstRowInRange.Text = SytaTor.DataExportImportSR.ExcelOptionsControl_FirstColumnInRange_Text;
			}
			tabSheetControl.SelectedTabPageIndex = _cbSheets.SelectedIndex;
			UpdatePreview();
		}

		/// <summary>
		/// Starts or ends a grid pick for the edit paired with the clicked button.
		/// </summary>
		private void OnBtnSelectArea(object sender, EventArgs e) {
			CheckButton button = (CheckButton)sender;
			TextEdit edit = null;
			if (sender == _btCoordinatesOnGrid)
				edit = this._selectedCoordinatesEdit3;
			else if (sender == _btLeftTopOnGrid)
				edit = this._selectedCoordinatesEdit1;
			else if (sender == _btRightBottomOnGrid)
				edit = this._selectedCoordinatesEdit2;

			// Clicking the active button again ends the pick; a null sender makes
			// OnGridDoubleClick skip the cell write.
			if (_selectedCoordinatesEdit == edit) {
				OnGridDoubleClick(null, EventArgs.Empty);
				return;
			}
			// While another edit is waiting for a pick, a new pick is refused and the clicked
			// button is unchecked again.
			if (_selectedCoordinatesEdit != null) {
				button.Checked = false;
				return;
			}
			_selectedCoordinatesEdit = edit;
			// Shows the double-click hint with both the error and cancel flags set.
			Error(true, SytaTor.DataExportImportSR.DoubleClickMessage, true);
			button.Checked = true;
		}

		/// <summary>
		/// Text that does not parse as a coordinate is reverted to the previous edit value, or to
		/// empty; Cancel stays false, so focus can still leave the edit.
		/// </summary>
		private void OnEdLocationValidating(object sender, CancelEventArgs e) {
			TextEdit edit = (TextEdit)sender;
			try {
				ExcelHelper.ExcelCoordinateToPoint(edit.Text, false);
			}
			catch (ArgumentException) {
				edit.Text = (edit.OldEditValue == null) ? string.Empty : edit.OldEditValue.ToString();
				e.Cancel = false;
			}
		}

		private void OnRangeChanged(object sender, EventArgs e) {
			tabSheetControl.SelectedTabPageIndex = _cbSheets.SelectedIndex;
			UpdatePreview();
		}

		/// <summary>
		/// Both the checked and the unchecked radio raise this event, so the redraw happens only
		/// for the one that became checked.
		/// </summary>
		private void OnHeaderCheckedChanged(object sender, EventArgs e) {
			if (sender == _rbPosition)
				this._selectedCoordinatesEdit3.Enabled = this._btCoordinatesOnGrid.Enabled = _rbPosition.Checked;
			tabSheetControl.SelectedTabPageIndex = _cbSheets.SelectedIndex;
			if (((CheckEdit)sender).Checked)
				UpdatePreview();
		}

		/// <summary>
		/// Writes the focused cell into the pending edit, using the column's absolute index as X
		/// and the row handle as Y; the third column on row handle 4 gives the point (2,4).
		/// </summary>
		private void OnGridDoubleClick(object sender, EventArgs e) {
			if (_connectionFailed)
				return;
			Error(false, string.Empty, true);
			if (_selectedCoordinatesEdit == null)
				return;
			if (sender != null) {
				CustomGridView grid = (CustomGridView)sender;
				if (grid.FocusedColumn != null)
					_selectedCoordinatesEdit.Text = ExcelHelper.PointToExcelCoordinate(new Point(grid.FocusedColumn.AbsoluteIndex, grid.FocusedRowHandle), false);
				UpdatePreview();
			}
			DeactivateEdit();
		}

		/// <summary>
		/// The tab control lives in the preview panel rather than in this control's children, so
		/// its handler is removed and it is disposed here; the cached table is disposed as well.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (this.tabSheetControl != null) {
					this.tabSheetControl.SelectedPageChanged -= new DevExpress.XtraTab.TabPageChangedEventHandler(this.tabControl_SelectedPageChanged);
					this.tabSheetControl.Dispose();
					this.tabSheetControl = null;
				}
				if (_dataTable != null) {
					_dataTable.Dispose();
					_dataTable = null;
				}
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this._parentPanel = new System.Windows.Forms.TableLayoutPanel();
			this._gbDataLocation = new DevExpress.XtraEditors.GroupControl();
			this._flowLayoutControls = new System.Windows.Forms.TableLayoutPanel();
			this._rbInColumns = new DevExpress.XtraEditors.CheckEdit();
			this._lbDataDirection = new DevExpress.XtraEditors.LabelControl();
			this._rbInRows = new DevExpress.XtraEditors.CheckEdit();
			this._chkAutoDetect = new DevExpress.XtraEditors.CheckEdit();
			this._lbSheet = new DevExpress.XtraEditors.LabelControl();
			this._cbSheets = new DevExpress.XtraEditors.ComboBoxEdit();
			this._btRightBottomOnGrid = new DevExpress.XtraEditors.CheckButton();
			this._lbLeftTop = new DevExpress.XtraEditors.LabelControl();
			this._btLeftTopOnGrid = new DevExpress.XtraEditors.CheckButton();
			this._selectedCoordinatesEdit1 = new DevExpress.XtraEditors.TextEdit();
			this._selectedCoordinatesEdit2 = new DevExpress.XtraEditors.TextEdit();
			this._lbRightBottom = new DevExpress.XtraEditors.LabelControl();
			this._gbHeader = new DevExpress.XtraEditors.GroupControl();
			this._headerPanel = new System.Windows.Forms.TableLayoutPanel();
			this._btCoordinatesOnGrid = new DevExpress.XtraEditors.CheckButton();
			this._rbPosition = new DevExpress.XtraEditors.CheckEdit();
			this._selectedCoordinatesEdit3 = new DevExpress.XtraEditors.TextEdit();
			this._rbNoHeader = new DevExpress.XtraEditors.CheckEdit();
			this._rbFirstRowInRange = new DevExpress.XtraEditors.CheckEdit();
			this.tabSheetControl = new DevExpress.XtraTab.XtraTabControl();
			this._parentPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._gbDataLocation)).BeginInit();
			this._gbDataLocation.SuspendLayout();
			this._flowLayoutControls.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._rbInColumns.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rbInColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rbInRows.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rbInRows)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._chkAutoDetect.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._chkAutoDetect)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._cbSheets.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._cbSheets)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit2.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._gbHeader)).BeginInit();
			this._gbHeader.SuspendLayout();
			this._headerPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._rbPosition.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rbPosition)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit3.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rbNoHeader.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rbNoHeader)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rbFirstRowInRange.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._rbFirstRowInRange)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.tabSheetControl)).BeginInit();
			this.SuspendLayout();
			// 
			// tlpOptions
			// 
			this._parentPanel.AutoSize = true;
			this._parentPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._parentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
			this._parentPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this._parentPanel.Controls.Add(this._gbDataLocation, 0, 0);
			this._parentPanel.Controls.Add(this._gbHeader, 1, 0);
			this._parentPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._parentPanel.Location = new System.Drawing.Point(0, 0);
			this._parentPanel.Name = "tlpOptions";
			this._parentPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._parentPanel.Size = new System.Drawing.Size(725, 185);
			this._parentPanel.TabIndex = 0;
			// 
			// _gbDataLocation
			// 
			this._gbDataLocation.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this._gbDataLocation.AutoSize = true;
			this._gbDataLocation.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._gbDataLocation.Controls.Add(this._flowLayoutControls);
			this._gbDataLocation.Location = new System.Drawing.Point(0, 0);
			this._gbDataLocation.Margin = new System.Windows.Forms.Padding(0);
			this._gbDataLocation.Name = "gbDataLocation";
			this._gbDataLocation.Padding = new System.Windows.Forms.Padding(8);
			this._gbDataLocation.Size = new System.Drawing.Size(435, 185);
			this._gbDataLocation.TabIndex = 1;
			this._gbDataLocation.Text = "Data Location";
			// 
			// _flowLayoutControls
			// 
			this._flowLayoutControls.AutoSize = true;
			this._flowLayoutControls.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._flowLayoutControls.ColumnCount = 3;
			this._flowLayoutControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._flowLayoutControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._flowLayoutControls.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._flowLayoutControls.Controls.Add(this._rbInColumns, 1, 5);
			this._flowLayoutControls.Controls.Add(this._lbDataDirection, 0, 4);
			this._flowLayoutControls.Controls.Add(this._rbInRows, 1, 4);
			this._flowLayoutControls.Controls.Add(this._chkAutoDetect, 1, 3);
			this._flowLayoutControls.Controls.Add(this._lbSheet, 0, 0);
			this._flowLayoutControls.Controls.Add(this._cbSheets, 1, 0);
			this._flowLayoutControls.Controls.Add(this._btRightBottomOnGrid, 2, 2);
			this._flowLayoutControls.Controls.Add(this._lbLeftTop, 0, 1);
			this._flowLayoutControls.Controls.Add(this._btLeftTopOnGrid, 2, 1);
			this._flowLayoutControls.Controls.Add(this._selectedCoordinatesEdit1, 1, 1);
			this._flowLayoutControls.Controls.Add(this._selectedCoordinatesEdit2, 1, 2);
			this._flowLayoutControls.Controls.Add(this._lbRightBottom, 0, 2);
			this._flowLayoutControls.Dock = System.Windows.Forms.DockStyle.Fill;
			this._flowLayoutControls.Location = new System.Drawing.Point(10, 28);
			this._flowLayoutControls.Margin = new System.Windows.Forms.Padding(0);
			this._flowLayoutControls.Name = "tlpDataLocation";
			this._flowLayoutControls.RowCount = 6;
			this._flowLayoutControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._flowLayoutControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._flowLayoutControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._flowLayoutControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._flowLayoutControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._flowLayoutControls.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._flowLayoutControls.Size = new System.Drawing.Size(415, 147);
			this._flowLayoutControls.TabIndex = 1;
			// 
			// _rbInColumns
			// 
			this._rbInColumns.Location = new System.Drawing.Point(55, 128);
			this._rbInColumns.Margin = new System.Windows.Forms.Padding(0);
			this._rbInColumns.Name = "rbInColumns";
			this._rbInColumns.Properties.AutoWidth = true;
			this._rbInColumns.Properties.Caption = "&Columns";
			this._rbInColumns.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio07;
			this._rbInColumns.Properties.RadioGroupIndex = 0;
			this._rbInColumns.Size = new System.Drawing.Size(62, 19);
			this._rbInColumns.TabIndex = 13;
			this._rbInColumns.TabStop = false;
			this._rbInColumns.CheckedChanged += new System.EventHandler(this.DataDirectionCheckedChanged);
			// 
			// _lbDataDirection
			// 
			this._lbDataDirection.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._lbDataDirection.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this._lbDataDirection.Location = new System.Drawing.Point(0, 108);
			this._lbDataDirection.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
			this._lbDataDirection.Name = "lbDataDirection";
			this._lbDataDirection.Size = new System.Drawing.Size(38, 13);
			this._lbDataDirection.TabIndex = 11;
			this._lbDataDirection.Text = "D&ata in:";
			// 
			// _rbInRows
			// 
			this._rbInRows.EditValue = true;
			this._rbInRows.Location = new System.Drawing.Point(55, 105);
			this._rbInRows.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this._rbInRows.Name = "rbInRows";
			this._rbInRows.Properties.AutoWidth = true;
			this._rbInRows.Properties.Caption = "&Rows";
			this._rbInRows.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio07;
			this._rbInRows.Properties.RadioGroupIndex = 0;
			this._rbInRows.Size = new System.Drawing.Size(48, 19);
			this._rbInRows.TabIndex = 12;
			this._rbInRows.CheckedChanged += new System.EventHandler(this.DataDirectionCheckedChanged);
			// 
			// _chkAutoDetect
			// 
			this._chkAutoDetect.Location = new System.Drawing.Point(55, 80);
			this._chkAutoDetect.Margin = new System.Windows.Forms.Padding(0, 0, 0, 6);
			this._chkAutoDetect.Name = "chkAutoDetect";
			this._chkAutoDetect.Properties.AutoWidth = true;
			this._chkAutoDetect.Properties.Caption = "&Detect a range automatically";
			this._chkAutoDetect.Size = new System.Drawing.Size(160, 19);
			this._chkAutoDetect.TabIndex = 2;
			this._chkAutoDetect.CheckedChanged += new System.EventHandler(this.AutDetectCheckedChanged);
			// 
			// _lbSheet
			// 
			this._lbSheet.AllowHtmlString = true;
			this._lbSheet.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._lbSheet.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this._lbSheet.Location = new System.Drawing.Point(0, 3);
			this._lbSheet.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this._lbSheet.Name = "lbSheet";
			this._lbSheet.Size = new System.Drawing.Size(36, 13);
			this._lbSheet.TabIndex = 3;
			this._lbSheet.Text = "<b>S&heet:</b>";
			// 
			// _cbSheets
			// 
			this._cbSheets.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._flowLayoutControls.SetColumnSpan(this._cbSheets, 2);
			this._cbSheets.Location = new System.Drawing.Point(55, 0);
			this._cbSheets.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this._cbSheets.Name = "cbSheets";
			this._cbSheets.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this._cbSheets.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this._cbSheets.Size = new System.Drawing.Size(360, 20);
			this._cbSheets.TabIndex = 4;
			this._cbSheets.SelectedIndexChanged += new System.EventHandler(this.ControlSheetsIndexChanged);
			// 
			// _btRightBottomOnGrid
			// 
			this._btRightBottomOnGrid.AllowAllUnchecked = true;
			this._btRightBottomOnGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._btRightBottomOnGrid.GroupIndex = 0;
			this._btRightBottomOnGrid.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this._btRightBottomOnGrid.Location = new System.Drawing.Point(390, 56);
			this._btRightBottomOnGrid.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this._btRightBottomOnGrid.Name = "btRightBottom";
			this._btRightBottomOnGrid.Size = new System.Drawing.Size(25, 20);
			this._btRightBottomOnGrid.TabIndex = 10;
			this._btRightBottomOnGrid.TabStop = false;
			this._btRightBottomOnGrid.Click += new System.EventHandler(this.OnBtnSelectArea);
			// 
			// _lbLeftTop
			// 
			this._lbLeftTop.AllowHtmlString = true;
			this._lbLeftTop.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._lbLeftTop.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this._lbLeftTop.Location = new System.Drawing.Point(0, 31);
			this._lbLeftTop.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this._lbLeftTop.Name = "lbLeftTop";
			this._lbLeftTop.Size = new System.Drawing.Size(51, 13);
			this._lbLeftTop.TabIndex = 5;
			this._lbLeftTop.Text = "<b>&Start</b> cell:";
			// 
			// _btLeftTopOnGrid
			// 
			this._btLeftTopOnGrid.AllowAllUnchecked = true;
			this._btLeftTopOnGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this._btLeftTopOnGrid.GroupIndex = 0;
			this._btLeftTopOnGrid.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this._btLeftTopOnGrid.Location = new System.Drawing.Point(390, 28);
			this._btLeftTopOnGrid.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this._btLeftTopOnGrid.Name = "btLeftTop";
			this._btLeftTopOnGrid.Size = new System.Drawing.Size(25, 20);
			this._btLeftTopOnGrid.TabIndex = 7;
			this._btLeftTopOnGrid.TabStop = false;
			this._btLeftTopOnGrid.Click += new System.EventHandler(this.OnBtnSelectArea);
			// 
			// _selectedCoordinatesEdit1
			// 
			this._selectedCoordinatesEdit1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._selectedCoordinatesEdit1.Location = new System.Drawing.Point(55, 28);
			this._selectedCoordinatesEdit1.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this._selectedCoordinatesEdit1.Name = "edLeftTop";
			this._selectedCoordinatesEdit1.Properties.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.Strong;
			this._selectedCoordinatesEdit1.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
			this._selectedCoordinatesEdit1.Properties.Mask.IgnoreMaskBlank = false;
			this._selectedCoordinatesEdit1.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this._selectedCoordinatesEdit1.Size = new System.Drawing.Size(331, 20);
			this._selectedCoordinatesEdit1.TabIndex = 6;
			this._selectedCoordinatesEdit1.Validating += new System.ComponentModel.CancelEventHandler(this.OnEdLocationValidating);
			this._selectedCoordinatesEdit1.Validated += new System.EventHandler(this.OnRangeChanged);
			// 
			// _selectedCoordinatesEdit2
			// 
			this._selectedCoordinatesEdit2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._selectedCoordinatesEdit2.Location = new System.Drawing.Point(55, 56);
			this._selectedCoordinatesEdit2.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
			this._selectedCoordinatesEdit2.Name = "edRightBottom";
			this._selectedCoordinatesEdit2.Properties.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.Strong;
			this._selectedCoordinatesEdit2.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
			this._selectedCoordinatesEdit2.Properties.Mask.IgnoreMaskBlank = false;
			this._selectedCoordinatesEdit2.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this._selectedCoordinatesEdit2.Size = new System.Drawing.Size(331, 20);
			this._selectedCoordinatesEdit2.TabIndex = 9;
			this._selectedCoordinatesEdit2.Validating += new System.ComponentModel.CancelEventHandler(this.OnEdLocationValidating);
			this._selectedCoordinatesEdit2.Validated += new System.EventHandler(this.OnRangeChanged);
			// 
			// _lbRightBottom
			// 
			this._lbRightBottom.AllowHtmlString = true;
			this._lbRightBottom.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this._lbRightBottom.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this._lbRightBottom.Location = new System.Drawing.Point(0, 59);
			this._lbRightBottom.Margin = new System.Windows.Forms.Padding(0, 0, 4, 4);
			this._lbRightBottom.Name = "lbRightBottom";
			this._lbRightBottom.Size = new System.Drawing.Size(42, 13);
			this._lbRightBottom.TabIndex = 8;
			this._lbRightBottom.Text = "<b>&End</b> cell:";
			// 
			// _gbHeader
			// 
			this._gbHeader.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._gbHeader.AutoSize = true;
			this._gbHeader.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._gbHeader.Controls.Add(this._headerPanel);
			this._gbHeader.Location = new System.Drawing.Point(443, 0);
			this._gbHeader.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
			this._gbHeader.Name = "gbHeader";
			this._gbHeader.Padding = new System.Windows.Forms.Padding(8);
			this._gbHeader.Size = new System.Drawing.Size(230, 185);
			this._gbHeader.TabIndex = 14;
			this._gbHeader.Text = "Header";
			// 
			// _headerPanel
			// 
			this._headerPanel.ColumnCount = 2;
			this._headerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._headerPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._headerPanel.Controls.Add(this._btCoordinatesOnGrid, 1, 3);
			this._headerPanel.Controls.Add(this._rbPosition, 0, 2);
			this._headerPanel.Controls.Add(this._selectedCoordinatesEdit3, 0, 3);
			this._headerPanel.Controls.Add(this._rbNoHeader, 0, 0);
			this._headerPanel.Controls.Add(this._rbFirstRowInRange, 0, 1);
			this._headerPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._headerPanel.Location = new System.Drawing.Point(10, 28);
			this._headerPanel.Name = "tlpHeader";
			this._headerPanel.RowCount = 4;
			this._headerPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._headerPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._headerPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._headerPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._headerPanel.Size = new System.Drawing.Size(210, 124);
			this._headerPanel.TabIndex = 1;
			// 
			// _rbPosition
			// 
			this._rbPosition.Location = new System.Drawing.Point(0, 54);
			this._rbPosition.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this._rbPosition.Name = "rbPosition";
			this._rbPosition.Properties.AutoWidth = true;
			this._rbPosition.Properties.Caption = "&Position";
			this._rbPosition.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio07;
			this._rbPosition.Properties.RadioGroupIndex = 1;
			this._rbPosition.Size = new System.Drawing.Size(59, 19);
			this._rbPosition.TabIndex = 17;
			this._rbPosition.TabStop = false;
			this._rbPosition.CheckedChanged += new System.EventHandler(this.OnHeaderCheckedChanged);
			// 
			// _selectedCoordinatesEdit3
			// 
			this._selectedCoordinatesEdit3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._selectedCoordinatesEdit3.Enabled = false;
			this._selectedCoordinatesEdit3.Location = new System.Drawing.Point(16, 81);
			this._selectedCoordinatesEdit3.Margin = new System.Windows.Forms.Padding(16, 0, 4, 0);
			this._selectedCoordinatesEdit3.Name = "edPosition";
			this._selectedCoordinatesEdit3.Properties.Mask.AutoComplete = DevExpress.XtraEditors.Mask.AutoCompleteType.Strong;
			this._selectedCoordinatesEdit3.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
			this._selectedCoordinatesEdit3.Properties.Mask.IgnoreMaskBlank = false;
			this._selectedCoordinatesEdit3.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this._selectedCoordinatesEdit3.Size = new System.Drawing.Size(165, 20);
			this._selectedCoordinatesEdit3.TabIndex = 19;
			this._selectedCoordinatesEdit3.Validating += new System.ComponentModel.CancelEventHandler(this.OnEdLocationValidating);
			this._selectedCoordinatesEdit3.Validated += new System.EventHandler(this.OnRangeChanged);
			// 
			// _btCoordinatesOnGrid
			// 
			this._btCoordinatesOnGrid.AllowAllUnchecked = true;
			this._btCoordinatesOnGrid.Enabled = false;
			this._btCoordinatesOnGrid.GroupIndex = 0;
			this._btCoordinatesOnGrid.ImageOptions.Location = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this._btCoordinatesOnGrid.Location = new System.Drawing.Point(185, 81);
			this._btCoordinatesOnGrid.Margin = new System.Windows.Forms.Padding(0);
			this._btCoordinatesOnGrid.Name = "btPosition";
			this._btCoordinatesOnGrid.Size = new System.Drawing.Size(25, 20);
			this._btCoordinatesOnGrid.TabIndex = 20;
			this._btCoordinatesOnGrid.TabStop = false;
			this._btCoordinatesOnGrid.Click += new System.EventHandler(this.OnBtnSelectArea);
			// 
			// _rbNoHeader
			// 
			this._rbNoHeader.Location = new System.Drawing.Point(0, 0);
			this._rbNoHeader.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this._rbNoHeader.Name = "rbNoHeader";
			this._rbNoHeader.Properties.AutoWidth = true;
			this._rbNoHeader.Properties.Caption = "&No header";
			this._rbNoHeader.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio07;
			this._rbNoHeader.Properties.RadioGroupIndex = 1;
			this._rbNoHeader.Size = new System.Drawing.Size(72, 19);
			this._rbNoHeader.TabIndex = 15;
			this._rbNoHeader.TabStop = false;
			this._rbNoHeader.CheckedChanged += new System.EventHandler(this.OnHeaderCheckedChanged);
			// 
			// _rbFirstRowInRange
			// 
			this._rbFirstRowInRange.EditValue = true;
			this._rbFirstRowInRange.Location = new System.Drawing.Point(0, 27);
			this._rbFirstRowInRange.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this._rbFirstRowInRange.Name = "rbFirstRowInRange";
			this._rbFirstRowInRange.Properties.AutoWidth = true;
			this._rbFirstRowInRange.Properties.Caption = "&First row in a range";
			this._rbFirstRowInRange.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio07;
			this._rbFirstRowInRange.Properties.RadioGroupIndex = 1;
			this._rbFirstRowInRange.Size = new System.Drawing.Size(115, 19);
			this._rbFirstRowInRange.TabIndex = 16;
			this._rbFirstRowInRange.CheckedChanged += new System.EventHandler(this.OnHeaderCheckedChanged);
			// 
			// tabSheetControl
			// 
			this.tabSheetControl.Dock = DockStyle.Bottom;
			this.tabSheetControl.HeaderLocation = TabHeaderLocation.Bottom;
			this.tabSheetControl.Location = new System.Drawing.Point(0, 260);
			this.tabSheetControl.Name = "tcSheets";
			this.tabSheetControl.Size = new System.Drawing.Size(719,24);
			this.tabSheetControl.TabIndex = 20;
			this.tabSheetControl.SelectedPageChanged += new DevExpress.XtraTab.TabPageChangedEventHandler(this.tabControl_SelectedPageChanged);
			// 
			// GoogleSheetsOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AutoSize = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this._parentPanel);
			this.Name = "GoogleSheetsOptionsControl";
			this.Size = new System.Drawing.Size(728, 188);
			this._parentPanel.ResumeLayout(false);
			this._parentPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._gbDataLocation)).EndInit();
			this._gbDataLocation.ResumeLayout(false);
			this._gbDataLocation.PerformLayout();
			this._flowLayoutControls.ResumeLayout(false);
			this._flowLayoutControls.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._rbInColumns.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rbInColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rbInRows.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rbInRows)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._chkAutoDetect.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._chkAutoDetect)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._cbSheets.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._cbSheets)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit2.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._gbHeader)).EndInit();
			this._gbHeader.ResumeLayout(false);
			this._headerPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._rbPosition.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rbPosition)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit3.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._selectedCoordinatesEdit3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rbNoHeader.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rbNoHeader)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rbFirstRowInRange.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._rbFirstRowInRange)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.tabSheetControl)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion



		/// <summary>
		/// Replaces the designer captions with resource strings; it must run after
		/// InitializeComponent has created the editors.
		/// </summary>
		private void FillComponents()
		{
			this._gbDataLocation.Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_gbDataLocation_Text;
			this._rbInColumns.Properties.Caption = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_rbInColumns_Properties_Caption;
			this._lbDataDirection.Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_lbDataDirection_Text;
			this._rbInRows.Properties.Caption = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_rbInRows_Properties_Caption;
			this._chkAutoDetect.Properties.Caption = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_chkAutoDetect_Properties_Caption;
			this._lbSheet.Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_lbSheet_Text;
			this._lbLeftTop.Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_lbLeftTop_Text;
			this._lbRightBottom.Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_lbRightBottom_Text;
			this._gbHeader.Text = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_gbHeader_Text;
			this._rbPosition.Properties.Caption = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_rbPosition_Properties_Caption;
			this._rbNoHeader.Properties.Caption = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_rbNoHeader_Properties_Caption;
			this._rbFirstRowInRange.Properties.Caption = Devart.SytaTor.DataExportImportRes.GoogleSheetsOptionsControl_rbFirstRowInRange_Properties_Caption;
		}
	}
}
