/*
 * Lets the user pick a worksheet, a cell range, a data direction and a header placement for an
 * Excel import, and previews the chosen sheet in a grid that shades the range and header cells.
 * The constructor reads the sheet list once with a workbook reader and fills a combo box and a tab
 * strip in the same order, so their indices must stay equal. The host wizard drives the rest:
 * LoadState fills the editors from stored options, the preview calls (BeginLoadPreview,
 * CreatePreviewLoader, LoadPreview or OnPreviewLoaderError) fill the grid, and SaveState writes
 * the editors back. Editor events resync the tab to the combo, which can raise ReloadPreview, and
 * then redraw the shaded ranges through UpdateRanges. A reader failure sets hasError, which
 * disables the options and blocks later previews.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraTab;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Excel;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using ErrorEventArgs = System.IO.ErrorEventArgs;

namespace DataImportWizards {
    /// <summary>
    /// Host-facing options page; implements IPreviewHost so the wizard can run preview loads
    /// against the selected sheet.
    /// </summary>
    internal class ExcelOptionsControl : ScalableControl, IPreviewHost {
        private TableLayoutPanel tlpOptions;
        private CheckButton btRightBottom;
        private CheckButton btLeftTop;
        private CheckButton btPosition;
        private ComboBoxEdit cbSheets;
        private CheckEdit chkAutoDetect;
        private CheckEdit chkBlankAsNull;
        private GroupControl gbDataLocation;
        private GroupControl gbHeader;
        private LabelControl lbSheet;
        private LabelControl lbRightBottom;
        private LabelControl lbLeftTop;
        private LabelControl lbDataDirection;
        private CheckEdit rbInColumns;
        private CheckEdit rbInRows;
        private CheckEdit rbPosition;
        private CheckEdit rbFirstRowInRange;
        private CheckEdit rbNoHeader;
        private TextEdit edRightBottom;
        private TextEdit edLeftTop;
        private TextEdit edPosition;
        private XtraTabControl tcSheets;
        private ToolTip toolTip;
        /// <summary>
        /// Last table handed to LoadPreview; SaveState reuses it as the import data source when it
        /// belongs to the selected sheet.
        /// </summary>
        private DataTable previewTable;
        /// <summary>
        /// Text editor that receives the next grid double-click as a cell address; null when no
        /// pick is active.
        /// </summary>
        private TextEdit selectingEdit;
        private PreviewGridView gridView;
        /// <summary>
        /// Sheet descriptors from the reader, used by SaveState to clip the range to the sheet's
        /// used area.
        /// </summary>
        private List<SheetDescriptor> sheets;
        /// <summary>
        /// While true, UpdateRanges does nothing, so events fired by setting controls in bulk do
        /// not redraw ranges halfway.
        /// </summary>
        private bool isLoading;
        /// <summary>
        /// Set once by SetError and never cleared; blocks preview loads and keeps the error text
        /// from being overwritten.
        /// </summary>
        private bool hasError;
        /// <summary>
        /// Data area reported by the last preview load; shown in the range editors while
        /// auto-detect is checked.
        /// </summary>
        private Rectangle detectedBounds;
        /// <summary>
        /// Single object handed to every xlsx preview task this control creates.
        /// </summary>
        private object loaderState;
        private TableLayoutPanel tlpHeader;
        private TableLayoutPanel tlpDataLocation;
        private IContainer components;

        public event EventHandler ReloadPreview;

        public event EventHandler<StatusEventArgs> ShowInfo;

        /// <summary>
        /// Translucent fills (alpha 70 and 100) so cell text stays readable under the shading.
        /// </summary>
        private readonly Color RangeColor = Color.FromArgb(70, System.Drawing.Color.LightGreen);

        private readonly Color HeaderColor = Color.FromArgb(100, Color.LightBlue);


        /// <summary>
        /// Keys used to find and replace the two shaded ranges in the grid view.
        /// </summary>
        private readonly string GeneralRangeName = "GeneralRange";

        private readonly string HeaderRangeName = "Header";


        /// <summary>
        /// Order matters: controls must exist before LoadSheets fills them, and LoadSheets must run
        /// before CreatePreview places tcSheets into the preview layout.
        /// </summary>
        public ExcelOptionsControl(IDataImport dataImport) {
            DataImport = dataImport;
            InitializeComponent();
            LocalizeComponent();
            LoadImages();
            LoadSheets();
            loaderState = new object();
            components = new Container();
            toolTip = new ToolTip();
            toolTip.IsBalloon = true;
            toolTip.ToolTipIcon = ToolTipIcon.Info;
            toolTip.ToolTipTitle = "Range selecting";
            components.Add(toolTip);
            CreatePreview();
        }

        /// <summary>
        /// Unhooks the tab handler before disposing the tab strip so no sheet change fires during
        /// teardown.
        /// </summary>
        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);
            if (disposing) {
                if (tcSheets != null) {
                    tcSheets.SelectedPageChanged -= OnSheetTabChanged;
                    tcSheets.Dispose();
                    tcSheets = null;
                }
                if (previewTable != null) {
                    previewTable.Dispose();
                    previewTable = null;
                }
                if (components != null) {
                    components.Dispose();
                }
            }
        }

        /// <summary>
        /// Returns null when no sheet is selected, for example after LoadSheets failed.
        /// </summary>
        public string GetSheetName() {
            if (cbSheets.SelectedIndex < 0) {
                return null;
            }
            return cbSheets.SelectedItem.ToString();
        }

        public void SetSheetName(string value) {
            cbSheets.SelectedItem = value;
        }

        /// <summary>
        /// Reads the header radio group; when neither of the other two is checked the result is
        /// None.
        /// </summary>
        public HeaderLocation GetHeaderLocation() {
            if (rbFirstRowInRange.Checked) {
                return HeaderLocation.FirstRowInRange;
            }
            if (rbPosition.Checked) {
                return HeaderLocation.ByPosition;
            }
            return HeaderLocation.None;
        }

        /// <summary>
        /// Any value other than FirstRowInRange or ByPosition selects the no-header radio.
        /// </summary>
        public void SetHeaderLocation(HeaderLocation value) {
            if (value == HeaderLocation.FirstRowInRange) {
                rbFirstRowInRange.Checked = true;
                return;
            }
            if (value == HeaderLocation.ByPosition) {
                rbPosition.Checked = true;
                return;
            }
            rbNoHeader.Checked = true;
        }

        public DataDirection GetDataDirection() {
            if (rbInRows.Checked) {
                return DataDirection.DataInRows;
            }
            return DataDirection.DataInColumns;
        }

        /// <summary>
        /// Any value other than DataInRows selects the columns radio.
        /// </summary>
        public void SetDataDirection(DataDirection value) {
            if (value == DataDirection.DataInRows) {
                rbInRows.Checked = true;
                return;
            }
            rbInColumns.Checked = true;
        }

        /// <summary>
        /// Builds a half-open rectangle from the two corner editors, in either order. Points (2,4)
        /// and (0,1) give FromLTRB(0,1,3,5), width 3 and height 4; the +1 makes the end cell
        /// inclusive. Empty or unparsable text yields Rectangle.Empty.
        /// </summary>
        public Rectangle RangeBounds {
            get {
                if (string.IsNullOrEmpty(edLeftTop.Text) || string.IsNullOrEmpty(edRightBottom.Text)) {
                    return Rectangle.Empty;
                }
                Point location = Point.Empty;
                Point point = Point.Empty;
                try {
                    location = ExcelHelper.ExcelCoordinateToPoint(edLeftTop.Text, IsXlsx());
                    point = ExcelHelper.ExcelCoordinateToPoint(edRightBottom.Text, IsXlsx());
                }
                catch (ArgumentException) {
                    return Rectangle.Empty;
                }
                int left = Math.Min(location.X, point.X);
                int top = Math.Min(location.Y, point.Y);
                int right = Math.Max(location.X, point.X);
                int bottom = Math.Max(location.Y, point.Y);
                return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
            }
        }

        /// <summary>
        /// Point.Empty when the position text cannot be parsed.
        /// </summary>
        public Point HeaderPosition {
            get {
                try {
                    return ExcelHelper.ExcelCoordinateToPoint(edPosition.Text, IsXlsx());
                }
                catch (ArgumentException) {
                    return Point.Empty;
                }
            }
        }

        /// <summary>
        /// With auto-detect on, the range is compared as Empty, the value SaveState stores in that
        /// case. The header position only counts when the header is placed by position.
        /// </summary>
        public bool Modified {
            get {
                ExcelImportOptions options = (ExcelImportOptions) DataImport.Options;
                Rectangle rectangle = chkAutoDetect.Checked ? Rectangle.Empty : RangeBounds;
                return GetSheetName() != options.SheetName || GetHeaderLocation() != options.HeaderLocation || GetDataDirection() != options.DataDirection || rectangle != options.RangeBounds || (GetHeaderLocation() == HeaderLocation.ByPosition && options.HeaderPosition != HeaderPosition);
            }
        }

        public string HelpKeyword => DbHelpKeywords.DataImportExcelOptions;

        private bool IsXlsx() {
            return DataImport.Format == FileFormats.Excel2007;
        }

        private IDataImport DataImport { get; set; }

        /// <summary>
        /// Sets the editor masks for the format first, then the sheet, direction and header, so the
        /// radios are in place before ranges are drawn. isLoading suppresses range redraws until
        /// the finally block.
        /// </summary>
        public void LoadState(bool fDefaultState, IOptionGroup stateStorage) {
            isLoading = true;
            try {
                if (IsXlsx()) {
                    // xlsx addresses allow up to three letters and seven digits; xls addresses up
                    // to two letters and five digits.
                    string xlsxMask = "[A-Z][A-Z]?[A-Z]?\\d\\d?\\d?\\d?\\d?\\d?\\d?";
                    edRightBottom.Properties.Mask.EditMask = xlsxMask;
                    edLeftTop.Properties.Mask.EditMask = xlsxMask;
                }
                else {
                    string xlsMask = "[A-Z][A-Z]?\\d\\d?\\d?\\d?\\d?";
                    edRightBottom.Properties.Mask.EditMask = xlsMask;
                    edLeftTop.Properties.Mask.EditMask = xlsMask;
                }
                ExcelImportOptions options = (ExcelImportOptions) stateStorage;
                if (!string.IsNullOrEmpty(options.SheetName)) {
                    SetSheetName(options.SheetName);
                }
                SetDataDirection(options.DataDirection);
                SetHeaderLocation(options.HeaderLocation);
                // After a reader error the range, blank-as-null and position editors are left as
                // they are.
                if (hasError) {
                    return;
                }
                if (options.AutoDetectRange) {
                    chkAutoDetect.Checked = true;
                    ShowRange(detectedBounds);
                }
                else {
                    chkAutoDetect.Checked = false;
                    ShowRange(options.RangeBounds);
                }
                // Detached while setting the value so loading state does not raise ReloadPreview.
                chkBlankAsNull.CheckedChanged -= OnBlankAsNullChanged;
                chkBlankAsNull.Checked = options.ConsiderEmptyAsNull;
                chkBlankAsNull.CheckedChanged += OnBlankAsNullChanged;
                edPosition.Text = ExcelHelper.PointToExcelCoordinate(options.HeaderPosition, IsXlsx());
            }
            finally {
                isLoading = false;
            }
        }

        /// <summary>
        /// Ends any pending cell pick first so its button is unchecked before values are read.
        /// </summary>
        public void SaveState(IOptionGroup stateStorage) {
            EndSelecting();
            ExcelImportOptions options = (ExcelImportOptions) stateStorage;
            options.SheetName = GetSheetName();
            options.DataDirection = GetDataDirection();
            options.HeaderLocation = GetHeaderLocation();
            if (GetHeaderLocation() == HeaderLocation.ByPosition) {
                options.HeaderPosition = HeaderPosition;
            }
            options.AutoDetectRange = chkAutoDetect.Checked;
            options.ConsiderEmptyAsNull = chkBlankAsNull.Checked;
            // A disabled auto-detect box means no preview data; the stored range is (0,0,-1,-1),
            // which ShowRange treats as no range because its width is negative.
            if (!chkAutoDetect.Enabled) {
                options.RangeBounds = new Rectangle(0, 0, -1, -1);
                options.AutoDetectRange = false;
            }
            else if (!chkAutoDetect.Checked) {
                // Clips the typed range to the sheet's used area measured from the origin. Sheet
                // bounds (0,0,10,20) give clip (0,0,10,20); range (8,5,5,3) becomes (8,5,2,3). If
                // no sheet name matches, the clip stays empty and the sentinel range is stored.
                Rectangle rectangle = Rectangle.Empty;
                foreach (SheetDescriptor item in sheets) {
                    if (item.GetName() == GetSheetName()) {
                        rectangle = new Rectangle(0, 0, item.GetBounds().X + item.GetBounds().Width, item.GetBounds().Y + item.GetBounds().Height);
                        break;
                    }
                }
                rectangle.Intersect(RangeBounds);
                if (rectangle.IsEmpty) {
                    options.RangeBounds = new Rectangle(0, 0, -1, -1);
                    options.AutoDetectRange = false;
                }
                else {
                    options.RangeBounds = rectangle;
                }
            }
            else {
                options.RangeBounds = Rectangle.Empty;
            }
            // The preview table is reused as the import data only when the grid shows the selected
            // sheet; otherwise the data source is reset.
            if (previewTable != null) {
                if (cbSheets.SelectedIndex == tcSheets.SelectedTabPageIndex) {
                    ((Import) DataImport).GetDataSource().SetDataTable(previewTable);
                }
                else {
                    ((Import) DataImport).GetDataSource().Reset();
                }
            }
        }

        public Control PreviewControl { get; private set; }

        /// <summary>
        /// Control enabling runs only when the tab shown matches the combo, so a preview of another
        /// tab does not change the editors. With no rows, range, direction, header and auto-detect
        /// are disabled.
        /// </summary>
        public void LoadPreview(object previewState) {
            previewTable = previewState as DataTable;
            bool noData = previewTable == null || previewTable.Rows.Count == 0;
            if (cbSheets.SelectedIndex == tcSheets.SelectedTabPageIndex) {
                lbLeftTop.Enabled = edLeftTop.Enabled = btLeftTop.Enabled = lbRightBottom.Enabled = edRightBottom.Enabled = btRightBottom.Enabled = !noData && !chkAutoDetect.Checked;
                lbDataDirection.Enabled = rbInColumns.Enabled = rbInRows.Enabled = gbHeader.Enabled = chkAutoDetect.Enabled = !noData;
            }
            if (!noData) {
                // 16384 and 256 are the column-count limits of the xlsx and xls formats; wider
                // detected bounds report TooManyColumns.
                detectedBounds = previewTable.ExtendedProperties["DetectedDataBounds"] as Rectangle? ?? Rectangle.Empty;
                if (IsXlsx() && detectedBounds.Right > 16384) {
                    detectedBounds.Width = 16384 - detectedBounds.Right;
                    ServiceManager.HandleException(this, new MessageException(DbErrorsRes.TooManyColumns));
                }
                if (!IsXlsx() && detectedBounds.Right > 256) {
                    detectedBounds.Width = 256 - detectedBounds.Right;
                    ServiceManager.HandleException(this, new MessageException(DbErrorsRes.TooManyColumns));
                }
                OnShowInfo(false, string.Empty, false);
                chkAutoDetect.Enabled = true;
                lbDataDirection.Enabled = rbInColumns.Enabled = rbInRows.Enabled = true;
                CustomGridView obj = gridView;
                obj.BeginUpdate();
                try {
                    obj.PopulateColumns(previewTable);
                    obj.GridControl.DataSource = previewTable;
                    // Grid columns are made read-only, not groupable or sortable, and captioned
                    // with spreadsheet column names from ExcelHelper by index.
                    string[] excelColumnNames = ExcelHelper.GetExcelColumnNames(previewTable.Columns.Count);
                    for (int i = 0; i < excelColumnNames.Length; i++) {
                        obj.Columns[i].OptionsColumn.AllowEdit = false;
                        obj.Columns[i].OptionsColumn.AllowGroup = DefaultBoolean.False;
                        obj.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.False;
                        obj.Columns[i].Caption = excelColumnNames[i];
                    }
                }
                finally {
                    obj.EndUpdate();
                }
            }
            // Refreshes the range editors from the new detected bounds before the shading is
            // redrawn.
            if (chkAutoDetect.Checked) {
                ShowRange(detectedBounds);
            }
            UpdateRanges();
        }

        /// <summary>
        /// Clears the grid before a load; after a reader error it throws OperationCanceledException
        /// to signal cancellation of the load.
        /// </summary>
        public void BeginLoadPreview() {
            if (gridView != null) {
                gridView.GridControl.DataSource = null;
            }
            if (hasError) {
                throw new OperationCanceledException();
            }
        }

        /// <summary>
        /// Loads the sheet on the selected tab, which may differ from the combo, with range
        /// detection off and the current blank-as-null choice.
        /// </summary>
        public BackgroundTask CreatePreviewLoader() {
            ExcelImportTask task = new ExcelImportTask(new ExcelImportOptions {
                FileName = ((ExcelImportOptions) DataImport.Options).FileName,
                SheetName = tcSheets.SelectedTabPage.Text,
                AutoDetectRange = false,
                ConsiderEmptyAsNull = chkBlankAsNull.Checked,
                ExcelVersion = (DataImport.Format == FileFormats.Excel2007) ? ExcelVersion.Xlsx : ExcelVersion.Xls
            }, DataImport, -1);
            if (IsXlsx()) {
                task.SetState(loaderState);
            }
            return task;
        }

        public void BeginWait() {
            gbDataLocation.Enabled = (gbHeader.Enabled = false);
        }

        public void EndWait() {
            gbDataLocation.Enabled = (gbHeader.Enabled = true);
        }

        /// <summary>
        /// Shows the loader's message as an error and disables every editor that needs preview
        /// data.
        /// </summary>
        public void OnPreviewLoaderError(ErrorEventArgs args) {
            OnShowInfo(true, args.GetException().Message, false);
            lbLeftTop.Enabled = edLeftTop.Enabled = btLeftTop.Enabled = lbRightBottom.Enabled = edRightBottom.Enabled = btRightBottom.Enabled = lbDataDirection.Enabled = rbInColumns.Enabled = rbInRows.Enabled = gbHeader.Enabled = chkAutoDetect.Enabled = false;
        }

        /// <summary>
        /// forceVisible is passed through so hints and cleared messages can be forced onto the
        /// status display.
        /// </summary>
        private void OnShowInfo(bool fError, string text, bool forceVisible) {
            if (ShowInfo != null) {
                StatusEventArgs e = new StatusEventArgs(fError, text, forceVisible);
                ShowInfo(this, e);
            }
        }

        private void OnReloadPreview() {
            if (ReloadPreview != null) {
                ReloadPreview(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Picks the OpenXml reader for xlsx and the BIFF reader otherwise. A MessageException
        /// turns into the control's error state and a null return; other exceptions propagate.
        /// </summary>
        private ExcelWorkbookReader CreateWorkbookReader() {
            ExcelImportOptions excelImportOptions = (ExcelImportOptions) DataImport.Options;
            try {
                if (DataImport.Format == FileFormats.Excel2007) {
                    return OpenXmlExcelReader.Create(excelImportOptions.FileName);
                }
                return BiffExcelReader.Create(excelImportOptions.FileName);
            }
            catch (MessageException ex) {
                SetError(ex);
            }
            return null;
        }

        /// <summary>
        /// Disables the whole options panel and marks the error so later preview loads are
        /// cancelled.
        /// </summary>
        private void SetError(Exception ex) {
            tlpOptions.Enabled = false;
            hasError = true;
            OnShowInfo(true, ex.Message, false);
        }

        /// <summary>
        /// Fills combo and tabs in the same order, so index i names the same sheet in both, and
        /// selects the first one. A workbook with no sheets is reported as an invalid file. The
        /// reader is disposed in every case.
        /// </summary>
        private void LoadSheets() {
            ExcelWorkbookReader reader = CreateWorkbookReader();
            if (reader == null) {
                return;
            }
            Exception error = null;
            try {
                sheets = reader.GetSheets();
                if (reader.GetSheets().Count > 0) {
                    isLoading = true;
                    tcSheets.TabPages.Clear();
                    cbSheets.Properties.Items.Clear();
                    foreach (SheetDescriptor current in reader.GetSheets()) {
                        cbSheets.Properties.Items.Add(current.GetName());
                        tcSheets.TabPages.Add(current.GetName());
                    }
                    cbSheets.SelectedIndex = 0;
                    tcSheets.SelectedTabPageIndex = 0;
                }
                else {
                    error = new MessageException(DataExportImportSR.InvalidExcelFile);
                }
            }
            catch (MessageException ex) {
                error = ex;
            }
            finally {
                isLoading = false;
                reader.Dispose();
            }
            if (error != null) {
                SetError(error);
            }
        }

        /// <summary>
        /// Stacks the grid (stretching) above the sheet tabs (natural height, scaled for DPI); grid
        /// double-clicks feed cell picks.
        /// </summary>
        private Control CreatePreview() {
            CustomGridControl customGridControl = (CustomGridControl) PreviewControlFactory.CreatePreviewControl(PreviewControlKind.Worksheet);
            customGridControl.Margin = new Padding(0);
            gridView = (PreviewGridView) customGridControl.MainView;
            gridView.DoubleClick += OnGridDoubleClick;
            tcSheets.Size = new Size(tcSheets.Width, WinUtils.Scale(tcSheets.Height));
            TableLayoutPanel tableLayoutPanel = new TableLayoutPanel();
            tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tableLayoutPanel.Controls.Add(customGridControl, 0, 0);
            tableLayoutPanel.Controls.Add(tcSheets, 0, 1);
            tableLayoutPanel.Name = "tlpPreview";
            tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tableLayoutPanel.RowStyles.Add(new RowStyle());
            TableLayoutPanel preview = tableLayoutPanel;
            PreviewControl = preview;
            return preview;
        }

        /// <summary>
        /// Inverse of RangeBounds: a rectangle (0,1,3,5) writes the point (0,1) and the last cell
        /// (2,4). Empty or negative-size bounds clear both editors.
        /// </summary>
        private void ShowRange(Rectangle bounds) {
            if (bounds.IsEmpty || bounds.Width < 0 || bounds.Height < 0) {
                edLeftTop.Text = string.Empty;
                edRightBottom.Text = string.Empty;
                return;
            }
            edLeftTop.Text = ExcelHelper.PointToExcelCoordinate(bounds.Location, IsXlsx());
            edRightBottom.Text = ExcelHelper.PointToExcelCoordinate(new Point(bounds.Right - 1, bounds.Bottom - 1), IsXlsx());
        }

        /// <summary>
        /// Skips images when no image repository service is registered; all three pick buttons
        /// share one image.
        /// </summary>
        private void LoadImages() {
            if (!ServiceManager.IsServiceRegistered<IImageRepository>()) {
                return;
            }
            btLeftTop.Image = ServiceManager.Images.GetImage(2301);
            btRightBottom.Image = (btPosition.Image = (btLeftTop.Image));
        }

        /// <summary>
        /// Both shaded ranges are added once, on the first call, then replaced by name. For a
        /// header by first row in range (2,3,4,5) with data in rows, the header strip is (2,3,4,1);
        /// with data in columns it is (2,3,1,5).
        /// </summary>
        private void UpdateRanges() {
            if (gridView == null || isLoading) {
                return;
            }
            if (gridView.GetRanges().Length == 0) {
                gridView.AddRange(new ColorRange(Rectangle.Empty, RangeColor, GeneralRangeName));
                gridView.AddRange(new ColorRange(Rectangle.Empty, HeaderColor, HeaderRangeName));
            }
            gridView.UpdateRange(GeneralRangeName, new ColorRange(RangeBounds, RangeColor, GeneralRangeName));
            if (GetHeaderLocation() == HeaderLocation.ByPosition || GetHeaderLocation() == HeaderLocation.FirstRowInRange) {
                Point headerStart = Point.Empty;
                Rectangle rectangle = RangeBounds;
                // With position chosen but no text, the header starts at Point.Empty.
                if (GetHeaderLocation() == HeaderLocation.ByPosition && !string.IsNullOrEmpty(edPosition.Text)) {
                    headerStart = HeaderPosition;
                }
                else if (GetHeaderLocation() == HeaderLocation.FirstRowInRange) {
                    headerStart = rectangle.Location;
                }
                Rectangle headerStrip = Rectangle.Empty;
                if (GetDataDirection() == DataDirection.DataInRows) {
                    headerStrip = new Rectangle(headerStart.X, headerStart.Y, rectangle.Width, 1);
                }
                else {
                    headerStrip = new Rectangle(headerStart.X, headerStart.Y, 1, rectangle.Height);
                }
                // The strip is clipped only when its start lies inside the range; a header
                // positioned outside keeps the full range width or height at its own position.
                if (rectangle.Contains(headerStart)) {
                    headerStrip.Intersect(rectangle);
                }
                gridView.UpdateRange(HeaderRangeName, new ColorRange(headerStrip, HeaderColor, HeaderRangeName));
                return;
            }
            if (GetHeaderLocation() == HeaderLocation.None) {
                gridView.UpdateRange(HeaderRangeName, new ColorRange(Rectangle.Empty, HeaderColor, HeaderRangeName));
            }
        }

        /// <summary>
        /// Leaves the status text alone after an error so the error stays visible.
        /// </summary>
        private void EndSelecting() {
            if (!hasError) {
                OnShowInfo(false, string.Empty, true);
            }
            if (selectingEdit == edPosition) {
                btPosition.Checked = false;
            }
            else if (selectingEdit == edLeftTop) {
                btLeftTop.Checked = false;
            }
            else if (selectingEdit == edRightBottom) {
                btRightBottom.Checked = false;
            }
            selectingEdit = null;
        }

        /// <summary>
        /// Designer layout: data location group on the left, header group on the right. Direction
        /// radios share radio group 0 and header radios group 1; the three pick buttons share
        /// GroupIndex 0 and may all be unchecked. The masks set here are replaced per format in
        /// LoadState.
        /// </summary>
        private void InitializeComponent() {
            tlpOptions = new TableLayoutPanel();
            gbDataLocation = new GroupControl();
            tlpDataLocation = new TableLayoutPanel();
            chkAutoDetect = new CheckEdit();
            chkBlankAsNull = new CheckEdit();
            rbInRows = new CheckEdit();
            rbInColumns = new CheckEdit();
            lbDataDirection = new LabelControl();
            lbSheet = new LabelControl();
            cbSheets = new ComboBoxEdit();
            btRightBottom = new CheckButton();
            lbLeftTop = new LabelControl();
            btLeftTop = new CheckButton();
            edLeftTop = new TextEdit();
            edRightBottom = new TextEdit();
            lbRightBottom = new LabelControl();
            gbHeader = new GroupControl();
            tlpHeader = new TableLayoutPanel();
            btPosition = new CheckButton();
            rbPosition = new CheckEdit();
            edPosition = new TextEdit();
            rbNoHeader = new CheckEdit();
            rbFirstRowInRange = new CheckEdit();
            tcSheets = new XtraTabControl();
            tlpOptions.SuspendLayout();
            gbDataLocation.BeginInit();
            gbDataLocation.SuspendLayout();
            tlpDataLocation.SuspendLayout();
            chkAutoDetect.BeginInit();
            chkAutoDetect.Properties.BeginInit();
            chkBlankAsNull.BeginInit();
            chkBlankAsNull.Properties.BeginInit();
            rbInRows.BeginInit();
            rbInRows.Properties.BeginInit();
            rbInColumns.BeginInit();
            rbInColumns.Properties.BeginInit();
            cbSheets.BeginInit();
            cbSheets.Properties.BeginInit();
            edLeftTop.BeginInit();
            edLeftTop.Properties.BeginInit();
            edRightBottom.BeginInit();
            edRightBottom.Properties.BeginInit();
            gbHeader.BeginInit();
            gbHeader.SuspendLayout();
            tlpHeader.SuspendLayout();
            rbPosition.BeginInit();
            rbPosition.Properties.BeginInit();
            edPosition.BeginInit();
            edPosition.Properties.BeginInit();
            rbNoHeader.BeginInit();
            rbNoHeader.Properties.BeginInit();
            rbFirstRowInRange.BeginInit();
            rbFirstRowInRange.Properties.BeginInit();
            tcSheets.BeginInit();
            SuspendLayout();
            tlpOptions.AutoSize = true;
            tlpOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpOptions.ColumnCount = 2;
            tlpOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60f));
            tlpOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40f));
            tlpOptions.Controls.Add(gbDataLocation, 0, 0);
            tlpOptions.Controls.Add(gbHeader, 1, 0);
            tlpOptions.Location = new Point(0, 0);
            tlpOptions.Name = "tlpOptions";
            tlpOptions.RowCount = 2;
            tlpOptions.RowStyles.Add(new RowStyle());
            tlpOptions.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
            tlpOptions.Size = new Size(642, 218);
            tlpOptions.TabIndex = 0;
            gbDataLocation.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            gbDataLocation.AutoSize = true;
            gbDataLocation.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            gbDataLocation.Controls.Add(tlpDataLocation);
            gbDataLocation.Location = new Point(0, 0);
            gbDataLocation.Margin = new Padding(0);
            gbDataLocation.Name = "gbDataLocation";
            gbDataLocation.Padding = new Padding(8);
            gbDataLocation.Size = new Size(385, 218);
            gbDataLocation.TabIndex = 1;
            gbDataLocation.Text = "Data Location";
            tlpDataLocation.AutoSize = true;
            tlpDataLocation.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpDataLocation.ColumnCount = 3;
            tlpDataLocation.ColumnStyles.Add(new ColumnStyle());
            tlpDataLocation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tlpDataLocation.ColumnStyles.Add(new ColumnStyle());
            tlpDataLocation.Controls.Add(chkAutoDetect, 1, 3);
            tlpDataLocation.Controls.Add(chkBlankAsNull, 1, 4);
            tlpDataLocation.Controls.Add(rbInRows, 1, 5);
            tlpDataLocation.Controls.Add(rbInColumns, 1, 6);
            tlpDataLocation.Controls.Add(lbDataDirection, 0, 5);
            tlpDataLocation.Controls.Add(lbSheet, 0, 0);
            tlpDataLocation.Controls.Add(cbSheets, 1, 0);
            tlpDataLocation.Controls.Add(btRightBottom, 2, 2);
            tlpDataLocation.Controls.Add(lbLeftTop, 0, 1);
            tlpDataLocation.Controls.Add(btLeftTop, 2, 1);
            tlpDataLocation.Controls.Add(edLeftTop, 1, 1);
            tlpDataLocation.Controls.Add(edRightBottom, 1, 2);
            tlpDataLocation.Controls.Add(lbRightBottom, 0, 2);
            tlpDataLocation.Dock = DockStyle.Fill;
            tlpDataLocation.Location = new Point(10, 28);
            tlpDataLocation.Margin = new Padding(0);
            tlpDataLocation.Name = "tlpDataLocation";
            tlpDataLocation.RowCount = 7;
            tlpDataLocation.RowStyles.Add(new RowStyle());
            tlpDataLocation.RowStyles.Add(new RowStyle());
            tlpDataLocation.RowStyles.Add(new RowStyle());
            tlpDataLocation.RowStyles.Add(new RowStyle());
            tlpDataLocation.RowStyles.Add(new RowStyle());
            tlpDataLocation.RowStyles.Add(new RowStyle());
            tlpDataLocation.RowStyles.Add(new RowStyle());
            tlpDataLocation.Size = new Size(365, 180);
            tlpDataLocation.TabIndex = 1;
            chkAutoDetect.Location = new Point(55, 80);
            chkAutoDetect.Margin = new Padding(0, 0, 0, 8);
            chkAutoDetect.Name = "chkAutoDetect";
            chkAutoDetect.Properties.AllowHtmlDraw = DefaultBoolean.True;
            chkAutoDetect.Properties.AutoWidth = true;
            chkAutoDetect.Properties.Caption = "&Detect a range automatically";
            chkAutoDetect.Size = new Size(160, 19);
            chkAutoDetect.TabIndex = 10;
            chkAutoDetect.CheckedChanged += OnAutoDetectChanged;
            chkBlankAsNull.Location = new Point(55, 107);
            chkBlankAsNull.Margin = new Padding(0, 0, 0, 8);
            chkBlankAsNull.Name = "chkBlankAsNull";
            chkBlankAsNull.Properties.AutoWidth = true;
            chkBlankAsNull.Properties.Caption = "Treat blank values as n&ull";
            chkBlankAsNull.Size = new Size(143, 19);
            chkBlankAsNull.TabIndex = 11;
            chkBlankAsNull.CheckedChanged += OnBlankAsNullChanged;
            rbInRows.EditValue = true;
            rbInRows.Location = new Point(55, 134);
            rbInRows.Margin = new Padding(0, 0, 0, 4);
            rbInRows.Name = "rbInRows";
            rbInRows.Properties.AutoWidth = true;
            rbInRows.Properties.Caption = "&Rows";
            rbInRows.Properties.CheckStyle = CheckStyles.Radio;
            rbInRows.Properties.RadioGroupIndex = 0;
            rbInRows.Size = new Size(48, 19);
            rbInRows.TabIndex = 12;
            rbInRows.CheckedChanged += OnDataDirectionChanged;
            rbInColumns.Location = new Point(55, 157);
            rbInColumns.Margin = new Padding(0, 0, 0, 4);
            rbInColumns.Name = "rbInColumns";
            rbInColumns.Properties.AutoWidth = true;
            rbInColumns.Properties.Caption = "&Columns";
            rbInColumns.Properties.CheckStyle = CheckStyles.Radio;
            rbInColumns.Properties.RadioGroupIndex = 0;
            rbInColumns.Size = new Size(62, 19);
            rbInColumns.TabIndex = 13;
            rbInColumns.TabStop = false;
            rbInColumns.CheckedChanged += OnDataDirectionChanged;
            lbDataDirection.Anchor = AnchorStyles.Left;
            lbDataDirection.AutoSizeMode = LabelAutoSizeMode.Vertical;
            lbDataDirection.Location = new Point(0, 137);
            lbDataDirection.Margin = new Padding(0, 0, 4, 4);
            lbDataDirection.Name = "lbDataDirection";
            lbDataDirection.Size = new Size(38, 13);
            lbDataDirection.TabIndex = 11;
            lbDataDirection.Text = "D&ata in:";
            lbSheet.AllowHtmlString = true;
            lbSheet.Anchor = AnchorStyles.Left;
            lbSheet.AutoSizeMode = LabelAutoSizeMode.Vertical;
            lbSheet.Location = new Point(0, 3);
            lbSheet.Margin = new Padding(0, 0, 4, 8);
            lbSheet.Name = "lbSheet";
            lbSheet.Size = new Size(37, 13);
            lbSheet.TabIndex = 3;
            lbSheet.Text = "<b>S&heet</b>:";
            cbSheets.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            tlpDataLocation.SetColumnSpan(cbSheets, 2);
            cbSheets.Location = new Point(55, 0);
            cbSheets.Margin = new Padding(0, 0, 0, 8);
            cbSheets.Name = "cbSheets";
            cbSheets.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            cbSheets.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            cbSheets.Size = new Size(310, 20);
            cbSheets.TabIndex = 4;
            cbSheets.SelectedIndexChanged += OnSheetSelectedIndexChanged;
            btRightBottom.AllowAllUnchecked = true;
            btRightBottom.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
            btRightBottom.GroupIndex = 0;
            btRightBottom.ImageOptions.Location = ImageLocation.TopCenter;
            btRightBottom.Location = new Point(340, 56);
            btRightBottom.Margin = new Padding(0, 0, 0, 4);
            btRightBottom.Name = "btRightBottom";
            btRightBottom.Size = new Size(25, 20);
            btRightBottom.TabIndex = 10;
            btRightBottom.TabStop = false;
            btRightBottom.Click += OnSelectButtonClick;
            lbLeftTop.AllowHtmlString = true;
            lbLeftTop.Anchor = AnchorStyles.Left;
            lbLeftTop.AutoSizeMode = LabelAutoSizeMode.Vertical;
            lbLeftTop.Location = new Point(0, 31);
            lbLeftTop.Margin = new Padding(0, 0, 4, 8);
            lbLeftTop.Name = "lbLeftTop";
            lbLeftTop.Size = new Size(51, 13);
            lbLeftTop.TabIndex = 5;
            lbLeftTop.Text = "<b>&Start</b> cell:";
            btLeftTop.AllowAllUnchecked = true;
            btLeftTop.Anchor = (AnchorStyles.Right | AnchorStyles.Top);
            btLeftTop.GroupIndex = 0;
            btLeftTop.ImageOptions.Location = ImageLocation.TopCenter;
            btLeftTop.Location = new Point(340, 28);
            btLeftTop.Margin = new Padding(0, 0, 0, 8);
            btLeftTop.Name = "btLeftTop";
            btLeftTop.Size = new Size(25, 20);
            btLeftTop.TabIndex = 7;
            btLeftTop.TabStop = false;
            btLeftTop.Click += OnSelectButtonClick;
            edLeftTop.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            edLeftTop.Location = new Point(55, 28);
            edLeftTop.Margin = new Padding(0, 0, 4, 8);
            edLeftTop.Name = "edLeftTop";
            edLeftTop.Properties.Mask.AutoComplete = AutoCompleteType.Optimistic;
            edLeftTop.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
            edLeftTop.Properties.Mask.IgnoreMaskBlank = false;
            edLeftTop.Properties.Mask.MaskType = MaskType.RegEx;
            edLeftTop.Size = new Size(281, 20);
            edLeftTop.TabIndex = 6;
            edLeftTop.Validating += OnCellEditValidating;
            edLeftTop.Validated += OnCellEditValidated;
            edRightBottom.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            edRightBottom.Location = new Point(55, 56);
            edRightBottom.Margin = new Padding(0, 0, 4, 4);
            edRightBottom.Name = "edRightBottom";
            edRightBottom.Properties.Mask.AutoComplete = AutoCompleteType.Optimistic;
            edRightBottom.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
            edRightBottom.Properties.Mask.IgnoreMaskBlank = false;
            edRightBottom.Properties.Mask.MaskType = MaskType.RegEx;
            edRightBottom.Size = new Size(281, 20);
            edRightBottom.TabIndex = 9;
            edRightBottom.Validating += OnCellEditValidating;
            edRightBottom.Validated += OnCellEditValidated;
            lbRightBottom.AllowHtmlString = true;
            lbRightBottom.Anchor = AnchorStyles.Left;
            lbRightBottom.AutoSizeMode = LabelAutoSizeMode.Vertical;
            lbRightBottom.Location = new Point(0, 59);
            lbRightBottom.Margin = new Padding(0, 0, 4, 4);
            lbRightBottom.Name = "lbRightBottom";
            lbRightBottom.Size = new Size(42, 13);
            lbRightBottom.TabIndex = 8;
            lbRightBottom.Text = "<b>&End</b> cell:";
            gbHeader.AutoSize = true;
            gbHeader.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            gbHeader.Controls.Add(tlpHeader);
            gbHeader.Dock = DockStyle.Left;
            gbHeader.Location = new Point(401, 0);
            gbHeader.Margin = new Padding(16, 0, 8, 0);
            gbHeader.Name = "gbHeader";
            gbHeader.Padding = new Padding(8);
            gbHeader.Size = new Size(211, 218);
            gbHeader.TabIndex = 14;
            gbHeader.Text = "Header";
            tlpHeader.AutoSize = true;
            tlpHeader.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tlpHeader.ColumnCount = 2;
            tlpHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
            tlpHeader.ColumnStyles.Add(new ColumnStyle());
            tlpHeader.Controls.Add(btPosition, 1, 3);
            tlpHeader.Controls.Add(rbPosition, 0, 2);
            tlpHeader.Controls.Add(edPosition, 0, 3);
            tlpHeader.Controls.Add(rbNoHeader, 0, 0);
            tlpHeader.Controls.Add(rbFirstRowInRange, 0, 1);
            tlpHeader.Dock = DockStyle.Fill;
            tlpHeader.Location = new Point(10, 28);
            tlpHeader.Name = "tlpHeader";
            tlpHeader.RowCount = 4;
            tlpHeader.RowStyles.Add(new RowStyle());
            tlpHeader.RowStyles.Add(new RowStyle());
            tlpHeader.RowStyles.Add(new RowStyle());
            tlpHeader.RowStyles.Add(new RowStyle());
            tlpHeader.Size = new Size(191, 131);
            tlpHeader.TabIndex = 1;
            btPosition.AllowAllUnchecked = true;
            btPosition.Enabled = false;
            btPosition.GroupIndex = 0;
            btPosition.ImageOptions.Location = ImageLocation.TopCenter;
            btPosition.Location = new Point(166, 81);
            btPosition.Margin = new Padding(0);
            btPosition.Name = "btPosition";
            btPosition.Size = new Size(25, 20);
            btPosition.TabIndex = 20;
            btPosition.TabStop = false;
            btPosition.Click += OnSelectButtonClick;
            rbPosition.Location = new Point(0, 54);
            rbPosition.Margin = new Padding(0, 0, 0, 8);
            rbPosition.Name = "rbPosition";
            rbPosition.Properties.AutoWidth = true;
            rbPosition.Properties.Caption = "&Position";
            rbPosition.Properties.CheckStyle = CheckStyles.Radio;
            rbPosition.Properties.RadioGroupIndex = 1;
            rbPosition.Size = new Size(59, 19);
            rbPosition.TabIndex = 17;
            rbPosition.TabStop = false;
            rbPosition.CheckedChanged += OnHeaderOptionChanged;
            edPosition.Anchor = (AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right);
            edPosition.Enabled = false;
            edPosition.Location = new Point(16, 81);
            edPosition.Margin = new Padding(16, 0, 4, 0);
            edPosition.Name = "edPosition";
            edPosition.Properties.Mask.AutoComplete = AutoCompleteType.Optimistic;
            edPosition.Properties.Mask.EditMask = "[A-Z][A-V]?\\d\\d?\\d?\\d?\\d?";
            edPosition.Properties.Mask.IgnoreMaskBlank = false;
            edPosition.Properties.Mask.MaskType = MaskType.RegEx;
            edPosition.Size = new Size(146, 20);
            edPosition.TabIndex = 19;
            edPosition.Validating += OnCellEditValidating;
            edPosition.Validated += OnCellEditValidated;
            rbNoHeader.Location = new Point(0, 0);
            rbNoHeader.Margin = new Padding(0, 0, 0, 8);
            rbNoHeader.Name = "rbNoHeader";
            rbNoHeader.Properties.AutoWidth = true;
            rbNoHeader.Properties.Caption = "&No header";
            rbNoHeader.Properties.CheckStyle = CheckStyles.Radio;
            rbNoHeader.Properties.RadioGroupIndex = 1;
            rbNoHeader.Size = new Size(72, 19);
            rbNoHeader.TabIndex = 15;
            rbNoHeader.TabStop = false;
            rbNoHeader.CheckedChanged += OnHeaderOptionChanged;
            rbFirstRowInRange.EditValue = true;
            rbFirstRowInRange.Location = new Point(0, 27);
            rbFirstRowInRange.Margin = new Padding(0, 0, 0, 8);
            rbFirstRowInRange.Name = "rbFirstRowInRange";
            rbFirstRowInRange.Properties.AutoWidth = true;
            rbFirstRowInRange.Properties.Caption = "&First row in a range";
            rbFirstRowInRange.Properties.CheckStyle = CheckStyles.Radio;
            rbFirstRowInRange.Properties.RadioGroupIndex = 1;
            rbFirstRowInRange.Size = new Size(115, 19);
            rbFirstRowInRange.TabIndex = 16;
            rbFirstRowInRange.CheckedChanged += OnHeaderOptionChanged;
            tcSheets.Dock = DockStyle.Top;
            tcSheets.HeaderLocation = TabHeaderLocation.Bottom;
            tcSheets.Location = new Point(0, 260);
            tcSheets.Margin = new Padding(0);
            tcSheets.Name = "tcSheets";
            tcSheets.Size = new Size(719, 24);
            tcSheets.TabIndex = 20;
            tcSheets.SelectedPageChanged += OnSheetTabChanged;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            base.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            base.Controls.Add(tlpOptions);
            Name = "ExcelOptionsControl";
            Size = new Size(645, 221);
            tlpOptions.ResumeLayout(false);
            tlpOptions.PerformLayout();
            gbDataLocation.EndInit();
            gbDataLocation.ResumeLayout(false);
            gbDataLocation.PerformLayout();
            tlpDataLocation.ResumeLayout(false);
            tlpDataLocation.PerformLayout();
            chkAutoDetect.Properties.EndInit();
            chkAutoDetect.EndInit();
            chkBlankAsNull.Properties.EndInit();
            chkBlankAsNull.EndInit();
            rbInRows.Properties.EndInit();
            rbInRows.EndInit();
            rbInColumns.Properties.EndInit();
            rbInColumns.EndInit();
            cbSheets.Properties.EndInit();
            cbSheets.EndInit();
            edLeftTop.Properties.EndInit();
            edLeftTop.EndInit();
            edRightBottom.Properties.EndInit();
            edRightBottom.EndInit();
            gbHeader.EndInit();
            gbHeader.ResumeLayout(false);
            tlpHeader.ResumeLayout(false);
            rbPosition.Properties.EndInit();
            rbPosition.EndInit();
            edPosition.Properties.EndInit();
            edPosition.EndInit();
            rbNoHeader.Properties.EndInit();
            rbNoHeader.EndInit();
            rbFirstRowInRange.Properties.EndInit();
            rbFirstRowInRange.EndInit();
            tcSheets.EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Overwrites the designer's texts with resource strings, so it must run after
        /// InitializeComponent.
        /// </summary>
        private void LocalizeComponent() {
            gbDataLocation.Text = DataExportImportRes.ExcelOptionsControl_gbDataLocation_Text;
            lbSheet.Text = DataExportImportRes.ExcelOptionsControl_lbSheet_Text;
            lbRightBottom.Text = DataExportImportRes.ExcelOptionsControl_lbRightBottom_Text;
            lbLeftTop.Text = DataExportImportRes.ExcelOptionsControl_lbLeftTop_Text;
            gbHeader.Text = DataExportImportRes.ExcelOptionsControl_gbHeader_Text;
            lbDataDirection.Text = DataExportImportRes.ExcelOptionsControl_lbDataDirection_Text;
            rbInColumns.Properties.Caption = DataExportImportRes.ExcelOptionsControl_rbInColumns_Properties_Caption;
            rbInRows.Properties.Caption = DataExportImportRes.ExcelOptionsControl_rbInRows_Properties_Caption;
            chkAutoDetect.Properties.Caption = DataExportImportRes.ExcelOptionsControl_chkAutoDetect_Properties_Caption;
            chkBlankAsNull.Properties.Caption = DataExportImportRes.ExcelOptionsControl_chkBlankAsNull_Properties_Caption;
            rbPosition.Properties.Caption = DataExportImportRes.ExcelOptionsControl_rbPosition_Properties_Caption;
            rbNoHeader.Properties.Caption = DataExportImportRes.ExcelOptionsControl_rbNoHeader_Properties_Caption;
            rbFirstRowInRange.Properties.Caption = DataExportImportRes.ExcelOptionsControl_rbFirstRowInRange_Properties_Caption;
        }

        /// <summary>
        /// An unparsable address is replaced by the editor's previous value and focus is still
        /// allowed to leave.
        /// </summary>
        private void OnCellEditValidating(object sender, CancelEventArgs e) {
            TextEdit textEdit = (TextEdit) sender;
            try {
                ExcelHelper.ExcelCoordinateToPoint(textEdit.Text, IsXlsx());
            }
            catch (ArgumentException) {
                textEdit.Text = ((textEdit.OldEditValue == null) ? string.Empty : textEdit.OldEditValue.ToString());
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Reselecting the combo's sheet as the tab raises OnSheetTabChanged, and thus a preview
        /// reload, when another tab was being viewed.
        /// </summary>
        private void OnCellEditValidated(object sender, EventArgs e) {
            tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
            UpdateRanges();
        }

        /// <summary>
        /// The first-row caption switches to a first-column wording when data runs in columns,
        /// since the header strip turns vertical.
        /// </summary>
        private void OnDataDirectionChanged(object sender, EventArgs e) {
            if (rbInRows.Checked) {
                rbFirstRowInRange.Text = DataExportImportRes.ExcelOptionsControl_rbFirstRowInRange_Properties_Caption;
            }
            else {
                rbFirstRowInRange.Text = DataExportImportSR.ExcelOptionsControl_FirstColumnInRange_Text;
            }
            tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
            UpdateRanges();
        }

        /// <summary>
        /// Three cases: clicking the active button again ends the pick without a cell, a second
        /// button during a pick is unchecked and ignored, otherwise a pick starts and the
        /// double-click hint is shown.
        /// </summary>
        private void OnSelectButtonClick(object sender, EventArgs e) {
            CheckButton checkButton = (CheckButton) sender;
            TextEdit textEdit = null;
            if (sender == btPosition) {
                textEdit = edPosition;
            }
            else if (sender == btLeftTop) {
                textEdit = edLeftTop;
            }
            else if (sender == btRightBottom) {
                textEdit = edRightBottom;
            }
            if (selectingEdit == textEdit) {
                OnGridDoubleClick(null, EventArgs.Empty);
            }
            else if (selectingEdit != null) {
                checkButton.Checked = false;
            }
            else {
                selectingEdit = textEdit;
                OnShowInfo(true, DataExportImportSR.DoubleClickMessage, true);
                checkButton.Checked = true;
            }
        }

        /// <summary>
        /// A null sender comes from OnSelectButtonClick and only ends the pick. A grid double-click
        /// writes the focused column index and row handle as a cell address into the waiting
        /// editor.
        /// </summary>
        private void OnGridDoubleClick(object sender, EventArgs e) {
            if (hasError) {
                return;
            }
            OnShowInfo(false, string.Empty, true);
            if (selectingEdit == null) {
                return;
            }
            if (sender != null) {
                CustomGridView customGridView = (CustomGridView) sender;
                if (customGridView.FocusedColumn != null) {
                    selectingEdit.Text = ExcelHelper.PointToExcelCoordinate(new Point(customGridView.FocusedColumn.AbsoluteIndex, customGridView.FocusedRowHandle), IsXlsx());
                }
                UpdateRanges();
            }
            EndSelecting();
        }

        /// <summary>
        /// Combo and tab sync both ways; the echoed assignment sets the index the other control
        /// already has.
        /// </summary>
        private void OnSheetSelectedIndexChanged(object obj, EventArgs e) {
            tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
        }

        /// <summary>
        /// A negative index, as when tabs are cleared, skips the reload.
        /// </summary>
        private void OnSheetTabChanged(object obj, TabPageChangedEventArgs e) {
            cbSheets.SelectedIndex = tcSheets.SelectedTabPageIndex;
            EndSelecting();
            if (tcSheets.SelectedTabPageIndex >= 0) {
                OnReloadPreview();
            }
        }

        /// <summary>
        /// Radio changes fire for both the unchecked and the checked box; redrawing only on the
        /// checked one avoids a second pass.
        /// </summary>
        private void OnHeaderOptionChanged(object sender, EventArgs e) {
            if (sender == rbPosition) {
                edPosition.Enabled = btPosition.Enabled = rbPosition.Checked;
            }
            tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
            if (((CheckEdit) sender).Checked) {
                UpdateRanges();
            }
        }

        /// <summary>
        /// Checking shows the detected bounds and ends any pick. The range editors are enabled only
        /// when unchecked and the preview has rows.
        /// </summary>
        private void OnAutoDetectChanged(object sender, EventArgs e) {
            bool flag = !chkAutoDetect.Checked;
            if (!flag) {
                ShowRange(detectedBounds);
                if (selectingEdit != null) {
                    EndSelecting();
                }
            }
            tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
            flag &= (previewTable != null && previewTable.Rows.Count > 0);
            lbLeftTop.Enabled = edLeftTop.Enabled = flag;
            lbRightBottom.Enabled = edRightBottom.Enabled = flag;
            btLeftTop.Enabled = btRightBottom.Enabled = flag;
            UpdateRanges();
        }

        /// <summary>
        /// The preview loader reads the blank-as-null choice, so the preview is reloaded to reflect
        /// it.
        /// </summary>
        private void OnBlankAsNullChanged(object sender, EventArgs e) {
            OnReloadPreview();
        }
    }
}
