/*
 * Provides the Excel page of the data import wizard. The user picks a sheet, a cell range (typed,
 * picked by double-clicking the preview grid, or auto-detected), the data direction and where the
 * header sits, and these choices are read from and written back to an ExcelImportOptions object.
 * The constructor opens the workbook once and lists its sheets in both a combo box and a tab
 * strip, which are kept in step with each other. A sheet change raises ReloadPreview, after which
 * the host calls BeginLoadPreview, CreatePreviewLoader and LoadPreview with the loaded DataTable;
 * LoadPreview caches the table, enables the range controls and tints the chosen data and header
 * ranges. A file that cannot be read switches the control into a collapsed state that disables the
 * options and cancels later previews.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Mask;
using DevExpress.XtraTab;
using Devart.SytaTor.DataExportImport.DataImport.Interfaces;
using Devart.SytaTor.DataExportImport.DataImport.Wizards.Controls;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Excel;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;

namespace Devart.SytaTor.Wizards
{
  internal class ExcelOptionsControl : ScalableControl, IOptionsView
  {
    /// <summary>
    /// Alpha values for the translucent tints drawn over the preview grid; the header tint (100) is
    /// stronger than the data tint (70).
    /// </summary>
    private const int ExcelDataRangeAlpha = 70;
    private const int ExcelHeaderRangeAlpha = 100;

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
    private ToolTip dataCoordinatesHint;
    /// <summary>
    /// Last table passed to LoadPreview. SaveState hands it to the import's data adapter as a
    /// cache, and its row count decides whether range editing is allowed.
    /// </summary>
    private DataTable cachedData;
    /// <summary>
    /// Despite its type, holds the coordinate editor that a preview double-click will fill while a
    /// pick button is pressed, or null when no pick is in progress.
    /// </summary>
    private TextEdit activeButton;
    private ExcelGridPreviewView previewView;
    /// <summary>
    /// Sheet list read in FillItems; SaveState looks up the selected sheet here to clip the range
    /// to that sheet's area.
    /// </summary>
    private List<SheetInfo> sheets;
    /// <summary>
    /// True while LoadState or FillItems set controls, so ReColorDataRange skips the repainting
    /// those assignments would otherwise trigger.
    /// </summary>
    private bool loading;
    /// <summary>
    /// Set by HandleError once the workbook cannot be read. After that, LoadState stops before the
    /// range fields, BeginLoadPreview cancels, double-clicks are ignored and FinishRanging leaves
    /// the error message on screen.
    /// </summary>
    private bool internalExpCollapse;
    /// <summary>
    /// Range read from the loaded table's DetectedDataBounds property; it fills the start and end
    /// cells whenever auto-detection is on.
    /// </summary>
    private Rectangle detectedDataBounds;
    /// <summary>
    /// Lock object handed to every Excel 2007 preview loader created here, so those loaders share
    /// one sync object.
    /// </summary>
    private object executingSync;
    private TableLayoutPanel tlpHeader;
    private TableLayoutPanel tlpDataLocation;
    private IContainer components;
    private IDataImport dataImport;
    private Control previewControl;

    private readonly Color excelDataRangeColor = Color.FromArgb(ExcelDataRangeAlpha, Color.LightGreen);
    private readonly Color excelHeaderRangeColor = Color.FromArgb(ExcelHeaderRangeAlpha, Color.LightBlue);
    /// <summary>
    /// Names under which the two tinted ranges are registered with the preview view;
    /// ReColorDataRange replaces each range by its name.
    /// </summary>
    private readonly string excelDataRangeName = "GeneralRange";
    private readonly string excelHeaderRangeName = "Header";
    public event EventHandler ReloadPreview;
    public event EventHandler<InfoMessageEventArgs> ShowInfo;

    /// <summary>
    /// DataImport must be set before FillItems, because GetReader reads the file name and format
    /// from it. InitializeComponent must run first so that the sheet combo and tab strip exist to
    /// be filled. CreatePreviewControl comes last because it places tcSheets into the preview
    /// panel.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ExcelOptionsControl(IDataImport dataImport)
    {
      DataImport = dataImport;
      InitializeComponent();
      LocalizeText();
      InitImages();
      FillItems();
      executingSync = new object();

      components = new Container();
      dataCoordinatesHint = new ToolTip{IsBalloon = true, ToolTipIcon = ToolTipIcon.Info, ToolTipTitle = "Range selecting"};
      components.Add(dataCoordinatesHint);

      CreatePreviewControl();
    }

    /// <summary>
    /// tcSheets sits in the preview panel rather than among this control's children, so it is
    /// unhooked and disposed here explicitly. The cached table and the tooltip container are
    /// released as well.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);

      if (disposing)
      {
        if (tcSheets != null)
        {
          tcSheets.SelectedPageChanged -= tcSheets_SelectedPageChanged;
          tcSheets.Dispose();
          tcSheets = null;
        }

        if (cachedData != null)
        {
          cachedData.Dispose();
          cachedData = null;
        }

        if (components != null)
        {
          components.Dispose();
        }
      }
    }

    /// <summary>
    /// Returns null when no sheet is selected; the setter selects the combo item equal to the given
    /// name.
    /// </summary>
    public string SelectedSheet
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (cbSheets.SelectedIndex < 0)
        {
          return null;
        }
        return cbSheets.SelectedItem.ToString();
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { cbSheets.SelectedItem = value; }
    }

    /// <summary>
    /// Maps the three header radio buttons to HeaderLocation; any value other than FirstRowInRange
    /// or ByPosition checks No header.
    /// </summary>
    public HeaderLocation HeaderLocation
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (rbFirstRowInRange.Checked)
        {
          return HeaderLocation.FirstRowInRange;
        }
        if (rbPosition.Checked)
        {
          return HeaderLocation.ByPosition;
        }
        return HeaderLocation.None;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value == HeaderLocation.FirstRowInRange)
        {
          rbFirstRowInRange.Checked = true;
          return;
        }
        if (value == HeaderLocation.ByPosition)
        {
          rbPosition.Checked = true;
          return;
        }
        rbNoHeader.Checked = true;
      }
    }

    /// <summary>
    /// Only DataInRows checks the rows radio; every other value selects columns.
    /// </summary>
    public DataDirection DataDirection
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (rbInRows.Checked)
        {
          return DataDirection.DataInRows;
        }
        return DataDirection.DataInColumns;
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        if (value == DataDirection.DataInRows)
        {
          rbInRows.Checked = true;
          return;
        }
        rbInColumns.Checked = true;
      }
    }

    /// <summary>
    /// Builds an inclusive cell rectangle from the two corner editors, normalising their order. For
    /// example, corners (4,2) and (1,5) give left 1, top 2, right 4 and bottom 5, so FromLTRB(1, 2,
    /// 5, 6): a 4 by 4 block whose Right and Bottom lie one past the last cell. An empty editor, or
    /// text the helper rejects, yields Rectangle.Empty.
    /// </summary>
    public Rectangle RangeBounds
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (string.IsNullOrEmpty(edLeftTop.Text) || string.IsNullOrEmpty(edRightBottom.Text))
        {
          return Rectangle.Empty;
        }
        var leftTopPt = Point.Empty;
        var rightBottomPt = Point.Empty;
        try
        {
          leftTopPt = ExcelHelper.ExcelCoordinateToPoint(edLeftTop.Text, IsExcel2007());
          rightBottomPt = ExcelHelper.ExcelCoordinateToPoint(edRightBottom.Text, IsExcel2007());
        }
        catch (ArgumentException)
        {
          return Rectangle.Empty;
        }

        var left = Math.Min(leftTopPt.X, rightBottomPt.X);
        var top = Math.Min(leftTopPt.Y, rightBottomPt.Y);
        var right = Math.Max(leftTopPt.X, rightBottomPt.X);
        var bottom = Math.Max(leftTopPt.Y, rightBottomPt.Y);

        return Rectangle.FromLTRB(left, top, right + 1, bottom + 1);
      }
    }

    /// <summary>
    /// Parses the header position editor; text the helper rejects gives Point.Empty.
    /// </summary>
    public Point HeaderPosition
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        try
        {
          return ExcelHelper.ExcelCoordinateToPoint(edPosition.Text, IsExcel2007());
        }
        catch (ArgumentException)
        {
          return Point.Empty;
        }
      }
    }

    /// <summary>
    /// Compares the current choices with the import's stored options. With auto-detection checked,
    /// the range counts as Empty, which matches what SaveState stores in that case. The header
    /// position is only compared when the header is placed by position.
    /// </summary>
    public bool Modified
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        var options = (ExcelImportOptions) DataImport.Options;
        var rangeBounds = chkAutoDetect.Checked ? Rectangle.Empty : RangeBounds;
        
        return 
            SelectedSheet != options.SheetName ||
            HeaderLocation != options.HeaderLocation ||
            DataDirection != options.DataDirection ||
            rangeBounds != options.RangeBounds ||
            HeaderLocation == HeaderLocation.ByPosition && options.HeaderPosition != HeaderPosition;
      }
    }

    public string HelpKeyword
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return DbHelpKeywords.DataImportExcelOptions; }
    }

    /// <summary>
    /// Chooses between the 2007 and 97-2003 rules used for parsing and formatting cell names.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool IsExcel2007()
    {
      return DataImport.Format == FileFormats.Excel2007;
    }

    private IDataImport DataImport
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return dataImport; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set { dataImport = value; }
    }

    /// <summary>
    /// Sets the controls from saved options inside a loading block. The corner editor masks are
    /// chosen first: for 2007, one to three letters and one to seven digits; otherwise one or two
    /// letters and one to five digits. An empty saved sheet name keeps the current selection. After
    /// a read error the method stops once direction and header are applied, leaving the range,
    /// blank handling and header position untouched.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadState(bool reload, IOptionGroup options)
    {
      loading = true;
      try
      {
        if (IsExcel2007())
        {
          const string excel2007Mask = @"[A-Z][A-Z]?[A-Z]?\d\d?\d?\d?\d?\d?\d?";
          edRightBottom.Properties.Mask.EditMask = excel2007Mask;
          edLeftTop.Properties.Mask.EditMask = excel2007Mask;
        }
        else
        {
          const string excel97Mask = @"[A-Z][A-Z]?\d\d?\d?\d?\d?";
          edRightBottom.Properties.Mask.EditMask = excel97Mask;
          edLeftTop.Properties.Mask.EditMask = excel97Mask;
        }

        var excelSettings = (ExcelImportOptions) options;

        if (!string.IsNullOrEmpty(excelSettings.SheetName))
        {
          SelectedSheet = excelSettings.SheetName;
        }

        DataDirection = excelSettings.DataDirection;
        HeaderLocation = excelSettings.HeaderLocation;

        if (internalExpCollapse)
        {
          return;
        }

        // With auto-detection on, the bounds detected by the last preview are shown instead of the
        // saved range.
        if (excelSettings.AutoDetectRange)
        {
          chkAutoDetect.Checked = true;
          SetRangeBounds(detectedDataBounds);
        }
        else
        {
          chkAutoDetect.Checked = false;
          SetRangeBounds(excelSettings.RangeBounds);
        }
        // The handler is detached while the checkbox is set, so restoring saved state does not
        // raise ReloadPreview.
        chkBlankAsNull.CheckedChanged -= chkBlankAsNull_CheckedChanged;
        chkBlankAsNull.Checked = excelSettings.ConsiderEmptyAsNull;
        chkBlankAsNull.CheckedChanged += chkBlankAsNull_CheckedChanged;
        edPosition.Text = ExcelHelper.PointToExcelCoordinate(excelSettings.HeaderPosition, IsExcel2007());
      }
      finally
      {
        loading = false;
      }
    }

    /// <summary>
    /// Ends any pending cell pick first, then writes the choices. The range is stored in one of
    /// three ways. When auto-detection is disabled (no preview data), it is the (0,0,-1,-1)
    /// sentinel with auto-detection off. When auto-detection is checked, it is Empty. Otherwise it
    /// is the typed range clipped to the sheet.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SaveState(IOptionGroup options)
    {
      FinishRanging();

      var excelOptions = (ExcelImportOptions) options;
      excelOptions.SheetName = SelectedSheet;
      excelOptions.DataDirection = DataDirection;
      excelOptions.HeaderLocation = HeaderLocation;
      if (HeaderLocation == HeaderLocation.ByPosition)
      {
        excelOptions.HeaderPosition = HeaderPosition;
      }
      excelOptions.AutoDetectRange = chkAutoDetect.Checked;
      excelOptions.ConsiderEmptyAsNull = chkBlankAsNull.Checked;
      
      if (!chkAutoDetect.Enabled)
      {
        excelOptions.RangeBounds = new Rectangle(0, 0, -1, -1);
        excelOptions.AutoDetectRange = false;
      } 
      else if (!chkAutoDetect.Checked)
      {
        // The sheet's area runs from the origin to the far corner of its Bounds. For example,
        // Bounds (2,1,8,19) gives (0,0,10,20), and intersecting that with a range at (5,3) of size
        // 10 by 4 leaves (5,3,5,4). A range outside the sheet, or an unknown sheet name,
        // intersects to empty and falls back to the sentinel.
        var sheetBounds = Rectangle.Empty;
        foreach (var item in sheets)
        {
          if (item.Name == SelectedSheet)
          {
            sheetBounds = new Rectangle(0, 0, item.Bounds.X + item.Bounds.Width, item.Bounds.Y + item.Bounds.Height);
            break;
          }
        }
        sheetBounds.Intersect(RangeBounds);
        
        if (sheetBounds.IsEmpty)
        {
          excelOptions.RangeBounds = new Rectangle(0, 0, -1, -1);
          excelOptions.AutoDetectRange = false;
        }
        else
        {
          excelOptions.RangeBounds = sheetBounds;
        }
      }
      else
      {
        excelOptions.RangeBounds = Rectangle.Empty;
      }

      // The cached table is passed on only when the combo's sheet is the one shown in the preview;
      // otherwise the adapter is reset.
      if (cachedData != null)
      {
        if (cbSheets.SelectedIndex == tcSheets.SelectedTabPageIndex)
        {
          ((Import)DataImport).DataAdapter.SetCache(cachedData);
        }
        else
        {
          ((Import)DataImport).DataAdapter.Reset();
        }
      }
    }

    public Control PreviewControl
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get { return previewControl; }
      [MethodImpl(MethodImplOptions.NoInlining)]
      private set { previewControl = value; }
    }

    /// <summary>
    /// Receives the loaded table; anything that is not a DataTable counts as no data. Range,
    /// direction and header controls are enabled only when the preview belongs to the sheet chosen
    /// in the combo and has rows, and the corner editors additionally need auto-detection off.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void LoadPreview(object data)
    {
      cachedData = data as DataTable;
      var noData = cachedData == null || cachedData.Rows.Count == 0;

      if (cbSheets.SelectedIndex == tcSheets.SelectedTabPageIndex)
      {
        lbLeftTop.Enabled = edLeftTop.Enabled = btLeftTop.Enabled = lbRightBottom.Enabled = 
          edRightBottom.Enabled = btRightBottom.Enabled = !noData && !chkAutoDetect.Checked;
        lbDataDirection.Enabled = rbInColumns.Enabled = rbInRows.Enabled = gbHeader.Enabled = 
          chkAutoDetect.Enabled = !noData;
      }

      if (!noData)
      {
        detectedDataBounds = cachedData.ExtendedProperties["DetectedDataBounds"] == null 
          ? Rectangle.Empty 
          : (Rectangle)cachedData.ExtendedProperties["DetectedDataBounds"];

        // When the detected range reaches past the format's last column (16384 for 2007, 256 for
        // 97-2003), a TooManyColumns message is reported through ServiceManager.
        if (IsExcel2007() && detectedDataBounds.Right > 16384)
        {
          detectedDataBounds.Width = 16384 - detectedDataBounds.Right;
          ServiceManager.HandleException(this, new MessageException(DbErrorsRes.TooManyColumns));
        }
        if (!IsExcel2007() && detectedDataBounds.Right > 256)
        {
          detectedDataBounds.Width = 256 - detectedDataBounds.Right;
          ServiceManager.HandleException(this, new MessageException(DbErrorsRes.TooManyColumns));
        }

        // Clears any earlier message in the info area.
        ShowMessage(false, string.Empty, false);

        chkAutoDetect.Enabled = rbInRows.Enabled = rbInColumns.Enabled = lbDataDirection.Enabled = true;

        previewView.BeginUpdate();
        try
        {
          previewView.PopulateColumns(cachedData);

          previewView.GridControl.DataSource = cachedData;

          // Grid columns are captioned with Excel letters from GetExcelColumnNames and locked
          // against editing, grouping and sorting.
          var names = ExcelHelper.GetExcelColumnNames(cachedData.Columns.Count);
          for (var i = 0; i < names.Length; i++)
          {
            previewView.Columns[i].OptionsColumn.AllowEdit = false;
            previewView.Columns[i].OptionsColumn.AllowGroup = DefaultBoolean.False;
            previewView.Columns[i].OptionsColumn.AllowSort = DefaultBoolean.False;
            previewView.Columns[i].Caption = names[i];
          }
        }
        finally
        {
          previewView.EndUpdate();
        }
      }

      // Auto-detection overwrites the editors with the detected bounds. This also runs when no
      // data arrived, in which case it shows whatever bounds were detected before.
      if (chkAutoDetect.Checked)
      {
        SetRangeBounds(detectedDataBounds);
      }

      ReColorDataRange();
    }

    /// <summary>
    /// Detaches the grid from its old table before a load. After a read error it throws
    /// OperationCanceledException to stop the load.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BeginLoadPreview()
    {
      if (previewView != null)
      {
        previewView.GridControl.DataSource = null;
      }

      if (internalExpCollapse)
      {
        throw new OperationCanceledException();
      }
    }

    /// <summary>
    /// Builds loader options for the sheet on the selected tab page rather than the combo, with
    /// auto-detection off and the current blank-as-null choice. Only 2007 loaders receive the
    /// shared sync object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public PreviewLoader CreatePreviewLoader()
    {
      var loader = new ExcelPreviewLoader(new ExcelImportOptions
      {
        FileName = ((ExcelImportOptions) DataImport.Options).FileName, 
        SheetName = tcSheets.SelectedTabPage.Text, 
        AutoDetectRange = false,
        ConsiderEmptyAsNull = chkBlankAsNull.Checked,
        ExcelVersion = DataImport.Format == FileFormats.Excel2007 ? ExcelVersion.Excel2007 : ExcelVersion.Excel97To2003,
      }, DataImport, -1);

      if (IsExcel2007())
      {
        loader.ExecutionSync = executingSync;
      }

      return loader;
    }

    /// <summary>
    /// BeginWait and EndWait disable and re-enable both option groups around a preview load.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void BeginWait()
    {
      gbDataLocation.Enabled = gbHeader.Enabled = false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void EndWait()
    {
      gbDataLocation.Enabled = gbHeader.Enabled = true;
    }

    /// <summary>
    /// Shows the loader's exception text as an error and disables the range, direction and header
    /// controls until a later LoadPreview enables them again.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPreviewLoaderError(ErrorEventArgs e)
    {
      ShowMessage(true, e.GetException().Message, false);
      gbHeader.Enabled = chkAutoDetect.Enabled = lbDataDirection.Enabled = rbInRows.Enabled = 
        rbInColumns.Enabled =
        lbLeftTop.Enabled = edLeftTop.Enabled = btLeftTop.Enabled = lbRightBottom.Enabled = 
        edRightBottom.Enabled = btRightBottom.Enabled = false;
    }

    /// <summary>
    /// Forwards to the ShowInfo event; callers pass an empty message to clear the info area.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ShowMessage(bool error, string message, bool grey)
    {
      ShowInfo?.Invoke(this, new InfoMessageEventArgs(error, message, grey));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnReloadView()
    {
      ReloadPreview?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Opens the workbook with the reader that matches the import format. A MessageException is
    /// reported through HandleError and null is returned, so callers must check for null.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private ExcelReaderBase GetReader()
    {
      var options = (ExcelImportOptions) DataImport.Options;
      try
      {
        if (DataImport.Format == FileFormats.Excel2007)
        {
          return Excel2007Reader.Create(options.FileName);
        }
        return ExcelBiffReader.Create(options.FileName);
      }
      catch (MessageException e)
      {
        HandleError(e);
      }

      return null;
    }

    /// <summary>
    /// Puts the control into the collapsed state: it disables all options, sets the flag checked by
    /// the preview and loading paths, and shows the error.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void HandleError(Exception e)
    {
      tlpOptions.Enabled = false;
      internalExpCollapse = true;
      ShowMessage(true, e.Message, false);
    }

    /// <summary>
    /// Lists every sheet in both the combo and the tab strip in the same order, so one index
    /// addresses the same sheet in each, and selects the first sheet. A workbook with no sheets is
    /// reported as invalid. Once opened, the reader is disposed in all cases, and any error is
    /// passed to HandleError after that.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FillItems()
    {
      var reader = GetReader();
      
      if (reader == null)
      {
        return;
      }

      Exception error = null;
      try
      {
        sheets = reader.Sheets;
        if (reader.Sheets.Count > 0)
        {
          loading = true;

          tcSheets.TabPages.Clear();
          cbSheets.Properties.Items.Clear();

          foreach (var item in reader.Sheets)
          {
            cbSheets.Properties.Items.Add(item.Name);
            tcSheets.TabPages.Add(item.Name);
          }

          cbSheets.SelectedIndex = 0;
          tcSheets.SelectedTabPageIndex = 0;
        }
        else
        {
          error = new MessageException(DataExportImportSR.InvalidExcelFile);
        }
      }
      catch (MessageException e)
      {
        error = e;
      }
      finally
      {
        loading = false;
        reader.Dispose();
      }
      if (error != null)
      {
        HandleError(error);
      }
    }

    /// <summary>
    /// Builds the panel the wizard shows as the preview: the grid sits in a row that takes all
    /// spare height, with the sheet tabs in an auto-sized row beneath it. The tab strip height is
    /// passed through WinUtils.Scale, and double-clicks on the grid complete a cell pick.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private Control CreatePreviewControl()
    {
      var previewControl = (CustomGridControl)ControlsUtils.CreatePreview(PreviewType.ExcelGrid);
      previewControl.Margin = new Padding(0);
      previewView = (ExcelGridPreviewView) previewControl.MainView;
      previewView.DoubleClick += previewView_DoubleClick;
      tcSheets.Size = new Size(tcSheets.Width, WinUtils.Scale(tcSheets.Height));
      var tlpPreview = new TableLayoutPanel
      {
        Name = "tlpPreview",
      };
      tlpPreview.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      tlpPreview.Controls.Add(previewControl, 0, 0);
      tlpPreview.Controls.Add(tcSheets, 0, 1);
      tlpPreview.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tlpPreview.RowStyles.Add(new RowStyle());
      PreviewControl = tlpPreview;
      return tlpPreview;
    }

    /// <summary>
    /// Inverse of RangeBounds. Right and Bottom are exclusive, so the end cell is (Right-1,
    /// Bottom-1); for example, (1,2,4,4) shows corners (1,2) and (4,5). Empty or negative-size
    /// rectangles, such as the (0,0,-1,-1) sentinel, clear both editors.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetRangeBounds(Rectangle rangeBounds)
    {
      if (rangeBounds.IsEmpty || rangeBounds.Width < 0 || rangeBounds.Height < 0)
      {
        edLeftTop.Text = string.Empty;
        edRightBottom.Text = string.Empty;
      }
      else
      {
        edLeftTop.Text = ExcelHelper.PointToExcelCoordinate(rangeBounds.Location, IsExcel2007());
        edRightBottom.Text = ExcelHelper.PointToExcelCoordinate(new Point(rangeBounds.Right - 1, rangeBounds.Bottom - 1), IsExcel2007());
      }
    }

    /// <summary>
    /// Gives the three pick buttons one shared image, but only when an image repository service is
    /// registered.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitImages()
    {
      if (!ServiceManager.IsServiceRegistered<IImageRepository>())
        return;
      var btnImage = ServiceManager.Images.GetImage(2301);
      btLeftTop.Image = btRightBottom.Image = btPosition.Image = btnImage;
    }

    /// <summary>
    /// Repaints the two tinted ranges; they are created once with empty bounds and then replaced by
    /// name on each call. For data in rows, the header band spans the range width in one row; for
    /// data in columns, it spans the range height in one column. It is clipped to the range only
    /// when its start lies inside it. For example, range (1,2,4,4) with a first-row header and data
    /// in rows gives header (1,2,4,1). A ByPosition header with an empty editor starts at
    /// Point.Empty.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ReColorDataRange()
    {
      if (previewView == null || loading)
      {
        return;
      }
      if (previewView.GetRanges().Length == 0)
      {
        previewView.AddRange(new GridRange(Rectangle.Empty, excelDataRangeColor, excelDataRangeName));
        previewView.AddRange(new GridRange(Rectangle.Empty, excelHeaderRangeColor, excelHeaderRangeName));
      }
      previewView.AssignRange(excelDataRangeName, new GridRange(RangeBounds, excelDataRangeColor,excelDataRangeName));
      if (HeaderLocation == HeaderLocation.ByPosition || HeaderLocation == HeaderLocation.FirstRowInRange)
      {
        var headerLocation = Point.Empty;
        var rangeBounds = RangeBounds;
        if (HeaderLocation == HeaderLocation.ByPosition && !string.IsNullOrEmpty(edPosition.Text))
        {
          headerLocation = HeaderPosition;
        }
        else if (HeaderLocation == HeaderLocation.FirstRowInRange)
        {
          headerLocation = rangeBounds.Location;
        }
        
        var headerRange = Rectangle.Empty;
        if (DataDirection == DataDirection.DataInRows)
        {
          headerRange = new Rectangle(headerLocation.X, headerLocation.Y, rangeBounds.Width, 1);
        }
        else
        {
          headerRange = new Rectangle(headerLocation.X, headerLocation.Y, 1, rangeBounds.Height);
        }

        if (rangeBounds.Contains(headerLocation))
        {
          headerRange.Intersect(rangeBounds);
        }
        previewView.AssignRange(excelHeaderRangeName, new GridRange(headerRange, excelHeaderRangeColor,excelHeaderRangeName));
      }
      else if (HeaderLocation == HeaderLocation.None)
      {
        previewView.AssignRange(excelHeaderRangeName, new GridRange(Rectangle.Empty, excelHeaderRangeColor,excelHeaderRangeName));
      }
    }

    /// <summary>
    /// Ends pick mode: releases the pick button that belongs to the active editor and clears
    /// activeButton. Outside the collapsed state it also clears the info message; in that state the
    /// error stays visible.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void FinishRanging()
    {
      if (!internalExpCollapse)
      {
        ShowMessage(false, string.Empty, true);
      }

      if (activeButton == edPosition)
      {
        btPosition.Checked = false;
      }
      else if (activeButton == edLeftTop)
      {
        btLeftTop.Checked = false;
      }
      else if (activeButton == edRightBottom)
      {
        btRightBottom.Checked = false;
      }
      activeButton = null;
    }

    /// <summary>
    /// Builds the layout: a two-column options table with the data location group on the left and
    /// the header group on the right. tcSheets is created here but placed later by
    /// CreatePreviewControl. Direction radios use RadioGroupIndex 0 and header radios use 1.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void InitializeComponent()
    {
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
      ((ISupportInitialize)(gbDataLocation)).BeginInit();
      gbDataLocation.SuspendLayout();
      tlpDataLocation.SuspendLayout();
      ((ISupportInitialize)(chkAutoDetect)).BeginInit();
      ((ISupportInitialize)(chkAutoDetect.Properties)).BeginInit();
      ((ISupportInitialize)(chkBlankAsNull)).BeginInit();
      ((ISupportInitialize)(chkBlankAsNull.Properties)).BeginInit();
      ((ISupportInitialize)(rbInRows)).BeginInit();
      ((ISupportInitialize)(rbInRows.Properties)).BeginInit();
      ((ISupportInitialize)(rbInColumns)).BeginInit();
      ((ISupportInitialize)(rbInColumns.Properties)).BeginInit();
      ((ISupportInitialize)(cbSheets)).BeginInit();
      ((ISupportInitialize)(cbSheets.Properties)).BeginInit();
      ((ISupportInitialize)(edLeftTop)).BeginInit();
      ((ISupportInitialize)(edLeftTop.Properties)).BeginInit();
      ((ISupportInitialize)(edRightBottom)).BeginInit();
      ((ISupportInitialize)(edRightBottom.Properties)).BeginInit();
      ((ISupportInitialize)(gbHeader)).BeginInit();
      gbHeader.SuspendLayout();
      tlpHeader.SuspendLayout();
      ((ISupportInitialize)(rbPosition)).BeginInit();
      ((ISupportInitialize)(rbPosition.Properties)).BeginInit();
      ((ISupportInitialize)(edPosition)).BeginInit();
      ((ISupportInitialize)(edPosition.Properties)).BeginInit();
      ((ISupportInitialize)(rbNoHeader)).BeginInit();
      ((ISupportInitialize)(rbNoHeader.Properties)).BeginInit();
      ((ISupportInitialize)(rbFirstRowInRange)).BeginInit();
      ((ISupportInitialize)(rbFirstRowInRange.Properties)).BeginInit();
      ((ISupportInitialize)(tcSheets)).BeginInit();
      SuspendLayout();
      // 
      // tlpOptions
      // 
      tlpOptions.AutoSize = true;
      tlpOptions.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      tlpOptions.ColumnCount = 2;
      tlpOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 60F));
      tlpOptions.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 40F));
      tlpOptions.Controls.Add(gbDataLocation, 0, 0);
      tlpOptions.Controls.Add(gbHeader, 1, 0);
      tlpOptions.Location = new Point(0, 0);
      tlpOptions.Name = "tlpOptions";
      tlpOptions.RowCount = 2;
      tlpOptions.RowStyles.Add(new RowStyle());
      tlpOptions.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
      tlpOptions.Size = new Size(642, 218);
      tlpOptions.TabIndex = 0;
      // 
      // gbDataLocation
      // 
      gbDataLocation.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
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
      // 
      // tlpDataLocation
      // 
      tlpDataLocation.AutoSize = true;
      tlpDataLocation.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      tlpDataLocation.ColumnCount = 3;
      tlpDataLocation.ColumnStyles.Add(new ColumnStyle());
      tlpDataLocation.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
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
      // 
      // chkAutoDetect
      // 
      chkAutoDetect.Location = new Point(55, 80);
      chkAutoDetect.Margin = new Padding(0, 0, 0, 8);
      chkAutoDetect.Name = "chkAutoDetect";
      chkAutoDetect.Properties.AllowHtmlDraw = DefaultBoolean.True;
      chkAutoDetect.Properties.AutoWidth = true;
      chkAutoDetect.Properties.Caption = "&Detect a range automatically";
      chkAutoDetect.Size = new Size(160, 19);
      chkAutoDetect.TabIndex = 10;
      chkAutoDetect.CheckedChanged += OnCheckAutoDetect;
      // 
      // chkBlankAsNull
      // 
      chkBlankAsNull.Location = new Point(55, 107);
      chkBlankAsNull.Margin = new Padding(0, 0, 0, 8);
      chkBlankAsNull.Name = "chkBlankAsNull";
      chkBlankAsNull.Properties.AutoWidth = true;
      chkBlankAsNull.Properties.Caption = "Treat blank values as n&ull";
      chkBlankAsNull.Size = new Size(143, 19);
      chkBlankAsNull.TabIndex = 11;
      chkBlankAsNull.CheckedChanged += chkBlankAsNull_CheckedChanged;
      // 
      // rbInRows
      // 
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
      rbInRows.CheckedChanged += Direction_CheckedChanged;
      // 
      // rbInColumns
      // 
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
      rbInColumns.CheckedChanged += Direction_CheckedChanged;
      // 
      // lbDataDirection
      // 
      lbDataDirection.Anchor = AnchorStyles.Left;
      lbDataDirection.AutoSizeMode = LabelAutoSizeMode.Vertical;
      lbDataDirection.Location = new Point(0, 137);
      lbDataDirection.Margin = new Padding(0, 0, 4, 4);
      lbDataDirection.Name = "lbDataDirection";
      lbDataDirection.Size = new Size(38, 13);
      lbDataDirection.TabIndex = 11;
      lbDataDirection.Text = "D&ata in:";
      // 
      // lbSheet
      // 
      lbSheet.AllowHtmlString = true;
      lbSheet.Anchor = AnchorStyles.Left;
      lbSheet.AutoSizeMode = LabelAutoSizeMode.Vertical;
      lbSheet.Location = new Point(0, 3);
      lbSheet.Margin = new Padding(0, 0, 4, 8);
      lbSheet.Name = "lbSheet";
      lbSheet.Size = new Size(37, 13);
      lbSheet.TabIndex = 3;
      lbSheet.Text = "<b>S&heet</b>:";
      // 
      // cbSheets
      // 
      cbSheets.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
      tlpDataLocation.SetColumnSpan(cbSheets, 2);
      cbSheets.Location = new Point(55, 0);
      cbSheets.Margin = new Padding(0, 0, 0, 8);
      cbSheets.Name = "cbSheets";
      cbSheets.Properties.Buttons.AddRange(new EditorButton[] {new EditorButton(ButtonPredefines.Combo)});
      cbSheets.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
      cbSheets.Size = new Size(310, 20);
      cbSheets.TabIndex = 4;
      cbSheets.SelectedIndexChanged += cbSheets_SelectedIndexChanged;
      // 
      // btRightBottom
      // 
      btRightBottom.AllowAllUnchecked = true;
      btRightBottom.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      btRightBottom.GroupIndex = 0;
      btRightBottom.ImageOptions.Location = ImageLocation.MiddleLeft;
      btRightBottom.Location = new Point(340, 56);
      btRightBottom.Margin = new Padding(0, 0, 0, 4);
      btRightBottom.Name = "btRightBottom";
      btRightBottom.Size = new Size(25, 20);
      btRightBottom.TabIndex = 10;
      btRightBottom.TabStop = false;
      btRightBottom.Click += OnClickExcelButton;
      // 
      // lbLeftTop
      // 
      lbLeftTop.AllowHtmlString = true;
      lbLeftTop.Anchor = AnchorStyles.Left;
      lbLeftTop.AutoSizeMode = LabelAutoSizeMode.Vertical;
      lbLeftTop.Location = new Point(0, 31);
      lbLeftTop.Margin = new Padding(0, 0, 4, 8);
      lbLeftTop.Name = "lbLeftTop";
      lbLeftTop.Size = new Size(51, 13);
      lbLeftTop.TabIndex = 5;
      lbLeftTop.Text = "<b>&Start</b> cell:";
      // 
      // btLeftTop
      // 
      btLeftTop.AllowAllUnchecked = true;
      btLeftTop.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
      btLeftTop.GroupIndex = 0;
      btLeftTop.ImageOptions.Location = ImageLocation.MiddleLeft;
      btLeftTop.Location = new Point(340, 28);
      btLeftTop.Margin = new Padding(0, 0, 0, 8);
      btLeftTop.Name = "btLeftTop";
      btLeftTop.Size = new Size(25, 20);
      btLeftTop.TabIndex = 7;
      btLeftTop.TabStop = false;
      btLeftTop.Click += OnClickExcelButton;
      // 
      // edLeftTop
      // 
      edLeftTop.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
      edLeftTop.Location = new Point(55, 28);
      edLeftTop.Margin = new Padding(0, 0, 4, 8);
      edLeftTop.Name = "edLeftTop";
      edLeftTop.Properties.Mask.AutoComplete = AutoCompleteType.Strong;
      edLeftTop.Properties.Mask.EditMask = @"[A-Z][A-V]?\d\d?\d?\d?\d?";
      edLeftTop.Properties.Mask.IgnoreMaskBlank = false;
      edLeftTop.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      edLeftTop.Size = new Size(281, 20);
      edLeftTop.TabIndex = 6;
      edLeftTop.Validating += ExcelCoordinate_Validating;
      edLeftTop.Validated += OnExcelCoordinateValidated;
      // 
      // edRightBottom
      // 
      edRightBottom.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
      edRightBottom.Location = new Point(55, 56);
      edRightBottom.Margin = new Padding(0, 0, 4, 4);
      edRightBottom.Name = "edRightBottom";
      edRightBottom.Properties.Mask.AutoComplete = AutoCompleteType.Strong;
      edRightBottom.Properties.Mask.EditMask = @"[A-Z][A-V]?\d\d?\d?\d?\d?";
      edRightBottom.Properties.Mask.IgnoreMaskBlank = false;
      edRightBottom.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      edRightBottom.Size = new Size(281, 20);
      edRightBottom.TabIndex = 9;
      edRightBottom.Validating += ExcelCoordinate_Validating;
      edRightBottom.Validated += OnExcelCoordinateValidated;
      // 
      // lbRightBottom
      // 
      lbRightBottom.AllowHtmlString = true;
      lbRightBottom.Anchor = AnchorStyles.Left;
      lbRightBottom.AutoSizeMode = LabelAutoSizeMode.Vertical;
      lbRightBottom.Location = new Point(0, 59);
      lbRightBottom.Margin = new Padding(0, 0, 4, 4);
      lbRightBottom.Name = "lbRightBottom";
      lbRightBottom.Size = new Size(42, 13);
      lbRightBottom.TabIndex = 8;
      lbRightBottom.Text = "<b>&End</b> cell:";
      // 
      // gbHeader
      // 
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
      // 
      // tlpHeader
      // 
      tlpHeader.AutoSize = true;
      tlpHeader.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      tlpHeader.ColumnCount = 2;
      tlpHeader.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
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
      // 
      // btPosition
      // 
      btPosition.AllowAllUnchecked = true;
      btPosition.Enabled = false;
      btPosition.GroupIndex = 0;
      btPosition.ImageOptions.Location = ImageLocation.MiddleLeft;
      btPosition.Location = new Point(166, 81);
      btPosition.Margin = new Padding(0);
      btPosition.Name = "btPosition";
      btPosition.Size = new Size(25, 20);
      btPosition.TabIndex = 20;
      btPosition.TabStop = false;
      btPosition.Click += OnClickExcelButton;
      // 
      // rbPosition
      // 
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
      rbPosition.CheckedChanged += Header_CheckedChanged;
      // 
      // edPosition
      // 
      edPosition.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
      edPosition.Enabled = false;
      edPosition.Location = new Point(16, 81);
      edPosition.Margin = new Padding(16, 0, 4, 0);
      edPosition.Name = "edPosition";
      edPosition.Properties.Mask.AutoComplete = AutoCompleteType.Strong;
      edPosition.Properties.Mask.EditMask = @"[A-Z][A-V]?\d\d?\d?\d?\d?";
      edPosition.Properties.Mask.IgnoreMaskBlank = false;
      edPosition.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      edPosition.Size = new Size(146, 20);
      edPosition.TabIndex = 19;
      edPosition.Validating += ExcelCoordinate_Validating;
      edPosition.Validated += OnExcelCoordinateValidated;
      // 
      // rbNoHeader
      // 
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
      rbNoHeader.CheckedChanged += Header_CheckedChanged;
      // 
      // rbFirstRowInRange
      // 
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
      rbFirstRowInRange.CheckedChanged += Header_CheckedChanged;
      // 
      // tcSheets
      // 
      tcSheets.Dock = DockStyle.Top;
      tcSheets.HeaderLocation = TabHeaderLocation.Bottom;
      tcSheets.Location = new Point(0, 260);
      tcSheets.Margin = new Padding(0);
      tcSheets.Name = "tcSheets";
      tcSheets.Size = new Size(719, 24);
      tcSheets.TabIndex = 20;
      tcSheets.SelectedPageChanged += tcSheets_SelectedPageChanged;
      // 
      // ExcelOptionsControl
      // 
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      AutoSize = true;
      AutoSizeMode = AutoSizeMode.GrowAndShrink;
      Controls.Add(tlpOptions);
      Name = "ExcelOptionsControl";
      Size = new Size(645, 221);
      tlpOptions.ResumeLayout(false);
      tlpOptions.PerformLayout();
      ((ISupportInitialize)(gbDataLocation)).EndInit();
      gbDataLocation.ResumeLayout(false);
      gbDataLocation.PerformLayout();
      tlpDataLocation.ResumeLayout(false);
      tlpDataLocation.PerformLayout();
      ((ISupportInitialize)(chkAutoDetect.Properties)).EndInit();
      ((ISupportInitialize)(chkAutoDetect)).EndInit();
      ((ISupportInitialize)(chkBlankAsNull.Properties)).EndInit();
      ((ISupportInitialize)(chkBlankAsNull)).EndInit();
      ((ISupportInitialize)(rbInRows.Properties)).EndInit();
      ((ISupportInitialize)(rbInRows)).EndInit();
      ((ISupportInitialize)(rbInColumns.Properties)).EndInit();
      ((ISupportInitialize)(rbInColumns)).EndInit();
      ((ISupportInitialize)(cbSheets.Properties)).EndInit();
      ((ISupportInitialize)(cbSheets)).EndInit();
      ((ISupportInitialize)(edLeftTop.Properties)).EndInit();
      ((ISupportInitialize)(edLeftTop)).EndInit();
      ((ISupportInitialize)(edRightBottom.Properties)).EndInit();
      ((ISupportInitialize)(edRightBottom)).EndInit();
      ((ISupportInitialize)(gbHeader)).EndInit();
      gbHeader.ResumeLayout(false);
      tlpHeader.ResumeLayout(false);
      ((ISupportInitialize)(rbPosition.Properties)).EndInit();
      ((ISupportInitialize)(rbPosition)).EndInit();
      ((ISupportInitialize)(edPosition.Properties)).EndInit();
      ((ISupportInitialize)(edPosition)).EndInit();
      ((ISupportInitialize)(rbNoHeader.Properties)).EndInit();
      ((ISupportInitialize)(rbNoHeader)).EndInit();
      ((ISupportInitialize)(rbFirstRowInRange.Properties)).EndInit();
      ((ISupportInitialize)(rbFirstRowInRange)).EndInit();
      ((ISupportInitialize)(tcSheets)).EndInit();
      ResumeLayout(false);
      PerformLayout();
    }

    /// <summary>
    /// Replaces the designer captions with localized resource strings, so it must run after
    /// InitializeComponent.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void LocalizeText()
    {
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
    /// Reverts text the helper cannot parse to the previous value, or to empty, and leaves Cancel
    /// false so focus can still leave the editor.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void ExcelCoordinate_Validating(object sender, CancelEventArgs e)
    {
      var edit = (TextEdit) sender;
      try
      {
         ExcelHelper.ExcelCoordinateToPoint(edit.Text, IsExcel2007());
      }
      catch (ArgumentException)
      {
        edit.Text = edit.OldEditValue != null ? edit.OldEditValue.ToString() : string.Empty;
        e.Cancel = false;
      }
    }

    /// <summary>
    /// After a coordinate edit, the tab strip is brought back to the combo's sheet and the ranges
    /// are repainted.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnExcelCoordinateValidated(object sender, EventArgs e)
    {
      tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
      ReColorDataRange();
    }

    /// <summary>
    /// Switches the header option caption between the row and the column wording to match the
    /// direction, then resyncs the tabs and repaints.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Direction_CheckedChanged(object sender, EventArgs e)
    {
      if (rbInRows.Checked)
      {
        rbFirstRowInRange.Text = DataExportImportRes.ExcelOptionsControl_rbFirstRowInRange_Properties_Caption;
      }
      else
      {
        rbFirstRowInRange.Text = DataExportImportSR.ExcelOptionsControl_FirstColumnInRange_Text;
      }

      tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
      ReColorDataRange();
    }

    /// <summary>
    /// Starts or ends picking a cell from the preview. Clicking the button of the editor already
    /// being picked ends the pick without changing it. Clicking another button while a pick is
    /// active unchecks the clicked button and leaves the current pick running. Otherwise the
    /// clicked button's editor becomes the target, a double-click hint is shown and the button
    /// stays pressed.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnClickExcelButton(object sender, EventArgs e)
    {
      // This local shadows the field of the same name; this.activeButton refers to the field.
      var activeButton = (CheckButton) sender;
      TextEdit edit = null;
      if (sender == btPosition)
      {
        edit = edPosition;
      } 
      else if (sender == btLeftTop)
      {
        edit = edLeftTop;
      }
      else if (sender == btRightBottom)
      {
        edit = edRightBottom;
      }

      if (this.activeButton == edit)
      {
        // A null sender tells previewView_DoubleClick to write no coordinate and only finish the
        // pick.
        previewView_DoubleClick(null, EventArgs.Empty);
        return;
      }
      if (this.activeButton != null)
      {
        activeButton.Checked = false;
        return;
      }
      
      this.activeButton = edit;
      ShowMessage(true, DataExportImportSR.DoubleClickMessage, true);
      activeButton.Checked = true;
    }

    /// <summary>
    /// Writes the focused cell into the target editor as an Excel coordinate, using the column's
    /// absolute index as X and the row handle as Y, then repaints and ends the pick. It does
    /// nothing after a read error, and only clears the message when no pick is active.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void previewView_DoubleClick(object sender, EventArgs e)
    {
      if (internalExpCollapse)
      {
        return;
      }

      ShowMessage(false, string.Empty, true);

      if (activeButton == null)
      {
        return;
      }

      if (sender != null)
      {
        var view = (CustomGridView)sender;
        if (view.FocusedColumn != null)
        {
          activeButton.Text = ExcelHelper.PointToExcelCoordinate(new Point(view.FocusedColumn.AbsoluteIndex, view.FocusedRowHandle), IsExcel2007());
        }
        ReColorDataRange();
      }

      FinishRanging();
    }

    /// <summary>
    /// Keeps the tab strip on the combo's sheet; the tab change handler then requests a preview
    /// reload.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void cbSheets_SelectedIndexChanged(object sender, EventArgs e)
    {
      tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
    }

    /// <summary>
    /// Mirrors the tab back into the combo, cancels any pick and, for a valid tab, raises
    /// ReloadPreview so the new sheet is loaded.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void tcSheets_SelectedPageChanged(object sender, TabPageChangedEventArgs e)
    {
      cbSheets.SelectedIndex = tcSheets.SelectedTabPageIndex;
      FinishRanging();

      if (tcSheets.SelectedTabPageIndex >= 0)
      {
        OnReloadView();
      }
    }

    /// <summary>
    /// The position editor and its pick button are enabled only while Position is checked. Each
    /// radio switch raises this handler for both the cleared and the checked radio, and repainting
    /// happens only for the checked one.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void Header_CheckedChanged(object sender, EventArgs e)
    {
      if (sender == rbPosition)
      {
        edPosition.Enabled = btPosition.Enabled = rbPosition.Checked;
      }
      tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
      if (((CheckEdit) sender).Checked)
      {
        ReColorDataRange();
      }
    }

    /// <summary>
    /// Turning detection on shows the detected bounds and cancels an active pick. The corner
    /// editors and pick buttons are enabled only when detection is off and the cached table has
    /// rows.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnCheckAutoDetect(object sender, EventArgs e)
    {
      var enable = !chkAutoDetect.Checked;
      if (!enable)
      {
        SetRangeBounds(detectedDataBounds);
        if (activeButton != null)
        {
          FinishRanging();
        }
      }
      
      tcSheets.SelectedTabPageIndex = cbSheets.SelectedIndex;
      enable &= cachedData != null && cachedData.Rows.Count > 0;
      lbLeftTop.Enabled = edLeftTop.Enabled = enable;
      lbRightBottom.Enabled = edRightBottom.Enabled = enable;
      btLeftTop.Enabled = btRightBottom.Enabled = enable;
      ReColorDataRange();
    }

    /// <summary>
    /// The blank-as-null choice is passed into each preview loader, so a change needs a fresh
    /// preview.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void chkBlankAsNull_CheckedChanged(object sender, EventArgs e)
    {
      OnReloadView();
    }
  }
}
