/*
 * Runs a wizard page where the user picks which source columns to export, renames them, gives each
 * a format alias, and edits number, date, boolean and null format strings plus a binary encoding.
 * On reload the page either starts a background DataExportWorker (when HasTableSource is true) and
 * fills the grid table dtColumns from Export.Mappings once it finishes, or fills the table
 * directly. SaveState writes the format editors to the shared DataExportOptionGroup and rebuilds
 * every table map in Export.Mappings from the grid rows. The hidden index column sends each row
 * back to its table. While the worker runs, navigation buttons are disabled and a wait control
 * appears after a 300 ms delay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;

using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraTab;

using Devart.SytaTor;
using Devart.SytaTor.DataExport;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Images;
using Devart.Shell.Wizards;

using DataImportWizards;

namespace Devart.SytaTor.Wizards
{
  /// <summary>
  /// Wizard page whose grid rows mirror Export.Mappings and whose format editors mirror
  /// optionGroup; both are copied back in SaveState.
  /// </summary>
  public class ExportColumnsPage : WizardPage
  {
    #region Inner class

    /// <summary>
    /// Check state for the Export column that can never become Checked when the item is disabled.
    /// </summary>
    internal class ExportCheckableItem : ICheckable
    {
      /// <summary>
      /// The initial state follows enabled, so a disabled item starts Unchecked.
      /// </summary>
      public ExportCheckableItem(bool enabled)
      {
        this.enabled = enabled;
        CheckState = enabled ? CheckState.Checked : CheckState.Unchecked;
      }

      public CheckState CheckState
      {
        get
        {
          return state;
        }

        set
        {
          // Setting Checked on a disabled item leaves it Unchecked, so bulk toggles in the key and
          // mouse handlers cannot check it.
          state = Enabled ? value : CheckState.Unchecked;
        }
      }

      public bool Enabled => enabled;

      private bool enabled;
      private CheckState state;
    }

    #endregion

    #region Private members

    /// <summary>
    /// Used both as a DataTable column name and a grid column key. Its value is the position of the
    /// row's table map in Export.Mappings.
    /// </summary>
    private const string MappingIndexFieldName = "{89A4FF28-DE65-4dea-95B8-9ACF634F3710}";

    private TableLayoutPanel formatsLayout;
    private TextEdit edInteger;
    private LabelControl lbInteger;
    private TextEdit edFloat;
    private LabelControl lbFloat;
    private TextEdit edCurrency;
    private LabelControl lbCurrency;
    private TextEdit edTime;
    private LabelControl lbTime;
    private TextEdit edDateTime;
    private LabelControl lbDateTime;
    private TextEdit edBoolean;
    private LabelControl lbBoolean;
    private TextEdit edDate;
    private LabelControl lbDate;
    private TextEdit edNullString;
    private LabelControl lbNullString;
    private ComboBoxEdit cbBinEncoding;
    private LabelControl lbBinEncoding;
    private CustomGridControl gcColTypes;
    private CheckColumnGridView colView;
    private RepositoryItemImageComboBox typesEdit;
    private RepositoryItemCheckableEdit repositoryItemCheckableEdit;
    private XtraTabPage tpFormats;
    private XtraTabPage tpColumns;
    private Devart.Shell.Controls.TabControl tabControl;
    private LabelControl lbWarningText;
    private WaitControl waitControl;
    private Timer timer;
    private DataExportOptionGroup optionGroup;
    private DataExportWizard wizardContext;
    private DataExportWorker operation;
    private DataTable schema;
    /// <summary>
    /// Label and editor pairs of the first format column, measured in the constructor to get
    /// ColumnLeft and Gap.
    /// </summary>
    private List<Control> controlsL1;
    private List<Control> controlsL2;
    /// <summary>
    /// The two item sets for the DataType editor; typesEdit_Enter swaps them in depending on the
    /// focused column's type.
    /// </summary>
    private List<ImageComboBoxItem> StringItems;
    private List<ImageComboBoxItem> BinaryItems;
    /// <summary>
    /// Code page for each cbBinEncoding item at the same index. The first entry is
    /// Encoding.Default, added in InitializeComponent, and the rest are appended on the first
    /// popup.
    /// </summary>
    private List<int> encodings = new List<int>();
    private int ColumnLeft;
    private int Gap;
    private int TabWidth;
    
    /// <summary>
    /// Grid data source with one row per column mapping: index, check item, field, alias and format
    /// alias.
    /// </summary>
    private DataTable dtColumns;
    /// <summary>
    /// True when any loaded mapping uses the FormatHexString alias; it decides whether the binary
    /// encoding editor is shown.
    /// </summary>
    private bool HasUnicode;
    #endregion

    #region Constuctors

    public ExportColumnsPage(IWizard wizard)
      : base(wizard)
    {
      InitializeComponent();
      InitializeLocalization();
      // Format settings are read from and written to this option object taken from the wizard.
      optionGroup = (DataExportOptionGroup)Wizard.GetProperty("OptionGroup");
      wizardContext = (DataExportWizard)wizard;

      // Each tag is the option name that edFormatString_TextChanged passes to
      // optionGroup.SetValue, so editor text is stored as it is typed.
      edInteger.Tag = "FormatInt";
      edFloat.Tag = "FormatFloat";
      edCurrency.Tag = "FormatCurrency";
      edBoolean.Tag = "FormatBool";
      edDate.Tag = "FormatDate";
      edTime.Tag = "FormatTime";
      edDateTime.Tag = "FormatDateTime";
      edNullString.Tag = "NullText";
      
      controlsL1 = new List<Control>();
      controlsL1.Add(lbInteger); controlsL1.Add(edInteger);
      controlsL1.Add(lbFloat); controlsL1.Add(edFloat);
      controlsL1.Add(lbCurrency); controlsL1.Add(edCurrency);
      controlsL1.Add(lbNullString); controlsL1.Add(edNullString);

      controlsL2 = new List<Control>();
      controlsL2.Add(lbDate); controlsL2.Add(edDate);
      controlsL2.Add(lbTime); controlsL2.Add(edTime);
      controlsL2.Add(lbDateTime); controlsL2.Add(edDateTime);
      controlsL2.Add(lbBoolean); controlsL2.Add(edBoolean);

      // Layout figures are taken from the designer positions after InitializeComponent has placed
      // the controls.
      ColumnLeft = controlsL1[0].Left;
      Gap = controlsL2[0].Left - controlsL1[0].Right;
      TabWidth = tabControl.Width;

      // The column order must match the object arrays added in LoadState: index, check item,
      // field, alias, data type.
      dtColumns.Columns.Add(MappingIndexFieldName, typeof(int));
      dtColumns.Columns.Add("Export", typeof(ICheckable));
      dtColumns.Columns.Add("Field", typeof(string));
      dtColumns.Columns.Add("Alias", typeof(string));
      dtColumns.Columns.Add("DataType", typeof(string));
      lbWarningText.Appearance.Image = XamlImage.Load(ShellImages.Warning, 32, 32, true);
    }

    #endregion

    #region Overrides

    protected override void Dispose(bool disposing)
    {
      // The worker is cancelled and its handlers detached before it is dropped, so ThreadJobDone
      // and ThreadJobFailed are no longer wired to this page.
      if (disposing)
      {
        if (controlsL1 != null)
        {
          controlsL1.Clear();

          controlsL1 = null;

          controlsL2.Clear();

          controlsL2 = null;
        }

        if (operation != null)
        {
          operation.Cancel();
          RemoveOperationEventHandlers(false);

          operation = null;
        }
        timer.Dispose();
      }
      base.Dispose(disposing);
    }

    public override void SaveState()
    {
      base.SaveState();

      optionGroup.FormatInt = edInteger.Text;
      optionGroup.FormatFloat = edFloat.Text;
      optionGroup.FormatCurrency = edCurrency.Text;
      optionGroup.FormatBool = edBoolean.Text;
      optionGroup.FormatDate = edDate.Text;
      optionGroup.FormatTime = edTime.Text;
      optionGroup.FormatDateTime = edDateTime.Text;
      optionGroup.NullText = edNullString.Text;
      // The selected combo index is looked up in encodings, which holds the code pages in the same
      // order as the combo items.
      optionGroup.BinaryEncoding = Encoding.GetEncoding(this.encodings[cbBinEncoding.SelectedIndex]);

      // While the worker is still loading, the grid has no rows yet, so only the format options
      // are saved and the mappings are left unchanged.
      if ((operation != null) && !operation.IsDone)
        return;

      DataExportMap mappings = ((DataExportWizard)Wizard).Export.Mappings;

      // Every table map is emptied first, so the grid rows become the whole new content.
      for (var i = 0; i < mappings.Count; i++)
      {
        mappings[i].Clear();
      }

      // Rows are read in table order, not in the grid's sort order. For example, a row with index
      // 1, field ID and the box unchecked is appended to mappings[1] with ExportColumn false.
      foreach (DataRow row in dtColumns.Rows)
      {
        DataColumnMapping mapping = new DataColumnMapping();
        mapping.ExportColumn = ((ExportCheckableItem)row["Export"]).CheckState == CheckState.Checked;
        mapping.SourceColumnName = (string)row["Field"];
        mapping.ExportColumnName = (string)row["Alias"];
        mapping.FormatStringAlias = (string)row["DataType"];

        mappings[(int)row[MappingIndexFieldName]].Add(mapping);
      }
    }

    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);

      // The grid is rebuilt only on reload; the data source is detached first so the grid does not
      // show the emptied table.
      if (reload)
      {
        dtColumns.Clear();
        gcColTypes.DataSource = null;

        if (HasTableSource(this.wizardContext))
          LoadTableListAsync();
        else
          LoadState();

        tabControl.SelectedTabPage = tpColumns;

        edInteger.Text = optionGroup.FormatInt;
        edFloat.Text = optionGroup.FormatFloat;
        edCurrency.Text = optionGroup.FormatCurrency;
        edBoolean.Text = optionGroup.FormatBool;
        edDate.Text = optionGroup.FormatDate;
        edTime.Text = optionGroup.FormatTime;
        edDateTime.Text = optionGroup.FormatDateTime;
        edNullString.Text = optionGroup.NullText;
      }

      // Buttons, tab visibility and type items are refreshed on every load, reload or not.
      UpdateButtons();
      UpdateFormasTabVisible();
      InitFormatComboBox();
    }

    protected override void UpdateButtons()
    {
      // While the worker runs, Cancel, Back and Next are disabled, and the base rules are skipped.
      if ((operation != null) && !operation.IsDone)
      {
        Wizard.SetButtonsState(WizardButtons.Cancel | WizardButtons.Back | WizardButtons.Next, false);
        return;
      }

      base.UpdateButtons();
    }

    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);
      // Keeps the wait control centred over the grid while it is shown.
      if ((waitControl != null) && waitControl.Visible)
        ResizeWaitControl();
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Resolves the focused row's column type by data source kind. For an IDbTable list it finds
    /// the column by Field in the table at the row's index. For a DataTable it maps the schema type
    /// through the provider's type map. Otherwise it uses the schema returned by the worker. With
    /// none of these it throws InvalidOperationException.
    /// </summary>
    private IDbColumnType FocusedColumnType
    {
      get
      {
        DataRow row = colView.GetFocusedDataRow();
        var tables = wizardContext.Export.DataSource as IList<IDbTable>;
        if (tables != null)
          return ((IDbColumnCollection)tables[(int)row[MappingIndexFieldName]].Columns)[(string)row["Field"]].DataType;

        var table = wizardContext.Export.DataSource as DataTable;
        if (table != null)
        {
          IServerInformation info = wizardContext.ConnectionSupport.ServerInformation;
          IProviderTypesMap typesMap = IocContainerExtentions.Resolve<IProviderTypesMap>(ServiceManager.GetContainer(info.Provider), new object[] { info });
          DataTable tableSchema = Devart.SytaTor.Data.DataTableExtensions.GetInfo(table).Schema;
          return typesMap.TypeToColumnType(GetColumnType(tableSchema, (string)row["Field"]));
        }

        if (schema != null)
        {
          IServerInformation info = wizardContext.ConnectionSupport.ServerInformation;
          return IocContainerExtentions.Resolve<IProviderTypesMap>(ServiceManager.GetContainer(info.Provider), new object[] { info })
            .TypeToColumnType(GetColumnType(schema, (string)row["Field"]));
        }

        throw new InvalidOperationException();
      }
    }

    private bool IsBinaryColumn
    {
      get
      {
        // Because && binds tighter, this is IsBinary or (IsBlob and not IsText); a text blob
        // therefore counts as non-binary.
        return FocusedColumnType.IsBinary || FocusedColumnType.IsBlob && !FocusedColumnType.IsText;
      }
    }

    private bool CanEditDataType
    {
      get
      {
        // Data types stay fixed for Dbf, Excel2007, Excel and Access.
        FileFormats fileFormat = wizardContext.Export.ExportFormat;
        return fileFormat != FileFormats.Dbf && fileFormat != FileFormats.Excel2007 &&
          fileFormat != FileFormats.Excel && fileFormat != FileFormats.Access;
      }
    }

    internal static bool HasTableSource(DataExportWizard wizard)
    {
      // True when the mappings have not been loaded yet or the data source is a dictionary of
      // string lists; LoadStateInternal then loads columns on the worker.
      return wizard.GetMappingState() != ColumnLoadMode.Loaded
          || wizard.DataSource is IDictionary<string, IList<string>>;
    }

    /// <summary>
    /// Finds the column by a case-sensitive ordinal name match in the schema rows. A null schema or
    /// no match yields typeof(string).
    /// </summary>
    private static Type GetColumnType(DataTable schemaTable, string columnName)
    {
      if (schemaTable != null)
      {
        foreach (DataRow row in schemaTable.Rows)
        {
          if (string.CompareOrdinal(columnName, (string)row[System.Data.Common.SchemaTableColumn.ColumnName]) == 0)
            return (Type)row[System.Data.Common.SchemaTableColumn.DataType];
        }
      }

      return typeof(string);
    }

    private void LoadState()
    {
      InitFormatComboBox();
      dtColumns.Clear();

      DataExportMap mappings = wizardContext.Export.Mappings;
      // HasUnicode is recomputed from scratch and stays true once any mapping has the
      // FormatHexString alias.
      HasUnicode = false;
      for (int i = 0; i < mappings.Count; i++)
      {
        DataExportTableMap tm = mappings[i];
        for (int j = 0; j < tm.Count; j++)
        {
          DataColumnMapping cm = tm[j];
          // Items are created enabled so the stored ExportColumn value is applied rather than
          // forced to Unchecked.
          dtColumns.Rows.Add(new object[] { i, new ExportCheckableItem(true) { CheckState = cm.ExportColumn ? CheckState.Checked : CheckState.Unchecked }, cm.SourceColumnName,
            cm.ExportColumnName, cm.FormatStringAlias});
          if (!HasUnicode)
            HasUnicode = cm.FormatStringAlias == "FormatHexString";
        }
      }
      // Visibility depends on the HasUnicode value just computed, so this must follow the loop.
      UpdateFormasTabVisible();
      gcColTypes.DataSource = dtColumns;

      // PopulateColumns creates one grid column per dtColumns column. Every column is then made
      // read-only, and only Export, Alias and possibly DataType are reopened below.
      this.colView.PopulateColumns();
      foreach (GridColumn col in this.colView.Columns)
      {
        col.OptionsColumn.AllowEdit = false;
        col.OptionsColumn.AllowGroup = DefaultBoolean.False;
        col.OptionsColumn.AllowIncrementalSearch = false;
        col.OptionsColumn.AllowMove = false;
        col.OptionsColumn.AllowSize = false;
        col.OptionsColumn.AllowSort = DefaultBoolean.True;
      }

      this.colView.Columns["Export"].ColumnEdit = this.repositoryItemCheckableEdit;
      this.colView.Columns["Export"].OptionsColumn.ShowCaption = false;
      this.colView.Columns["Export"].OptionsColumn.AllowEdit = true;
      this.colView.Columns["Export"].Width = this.colView.Columns["Export"].MaxWidth = WinUtils.Scale(32);
      this.colView.AddCheckColumn(this.colView.Columns["Export"]);
      this.colView.Columns["Field"].Caption = DataEditorSR.ExportColumnsPage_ColumnField;
      this.colView.Columns["Alias"].OptionsColumn.AllowEdit = true;
      this.colView.Columns["Alias"].Caption = DataEditorSR.ExportColumnsPage_ColumnAlias;
      this.colView.Columns["DataType"].Caption = DataEditorSR.ExportColumnsPage_ColumnDataType;
      this.colView.Columns["DataType"].ColumnEdit = typesEdit;
      this.colView.Columns[MappingIndexFieldName].Caption = GlossaryRes.Table;
            colView.ClearGrouping();
      // Rows are grouped by table only when there is more than one table map; with a single map
      // the index column is hidden.
      if (mappings.Count > 1)
        this.colView.Columns[MappingIndexFieldName].Group();
      else
        this.colView.Columns[MappingIndexFieldName].Visible = false;
            colView.ExpandAllGroups();
      this.colView.Columns["DataType"].OptionsColumn.AllowEdit = CanEditDataType;
    }

    private void InitFormatComboBox()
    {
      string unicode;
      DataExport.Export exp = wizardContext.Export;
      // The hex alias is labelled Binary for Excel and Access and HexString for the other formats.
      if (exp.ExportFormat == FileFormats.Excel2007 || exp.ExportFormat == FileFormats.Excel || exp.ExportFormat == FileFormats.Access)
        unicode = "Binary";
      else
        unicode = "HexString";
      StringItems = new List<ImageComboBoxItem>()
          {
            new ImageComboBoxItem("String", "FormatString"),
            new ImageComboBoxItem(unicode, "FormatHexString"),
            new ImageComboBoxItem("Integer", "FormatInt"),
            new ImageComboBoxItem("Float", "FormatFloat"),
            new ImageComboBoxItem("Currency", "FormatCurrency"),
            new ImageComboBoxItem("Date", "FormatDate"),
            new ImageComboBoxItem("Time", "FormatTime"),
            new ImageComboBoxItem("DateTime", "FormatDateTime"),
            new ImageComboBoxItem("Boolean", "FormatBool")
          };
      // Non-editable formats get an Unsupported entry so that alias can still be displayed.
      if (!CanEditDataType)
        StringItems.Add(new ImageComboBoxItem("Unsupported", "Unsupported"));

      // Binary columns may only choose between the hex alias and plain string.
      BinaryItems = new List<ImageComboBoxItem>()
      {
        new ImageComboBoxItem(unicode, "FormatHexString"),
        new ImageComboBoxItem("String", "FormatString")
      };

      typesEdit.Items.AddRange(StringItems);
    }

    private void UpdateL1L2()
    {
      // Shows every format editor and the tab header; the encoding editor follows HasUnicode
      // alone.
      tabControl.SelectedTabPageIndex = 0;
      tabControl.ShowTabHeader = DefaultBoolean.True;
      lbDate.Visible = lbTime.Visible = edDate.Visible = edTime.Visible = true;
      lbDateTime.Visible = lbCurrency.Visible = edDateTime.Visible = edCurrency.Visible = true;
      lbFloat.Visible = lbInteger.Visible = edFloat.Visible = edInteger.Visible = true;
      lbWarningText.Visible = false;
      lbBoolean.Visible = lbNullString.Visible = edBoolean.Visible = edNullString.Visible = true;
      lbBinEncoding.Visible = HasUnicode;
      cbBinEncoding.Visible = HasUnicode;
    }

    private void UpdateFormasTabVisible()
    {
      FileFormats fileFormat = wizardContext.Export.ExportFormat;
      if (fileFormat == FileFormats.Sql || fileFormat == FileFormats.Sql)
      {
        UpdateL1L2();
        return;
      }

      // True for any format other than Access, Sql, Excel and Excel2007, such as Dbf; only those
      // formats get the format editors and the warning.
      bool isDBFsv = !(fileFormat == FileFormats.Access || fileFormat == FileFormats.Sql || fileFormat == FileFormats.Sql ||
        fileFormat == FileFormats.Excel || fileFormat == FileFormats.Excel2007);
      bool isHeaderVisible = fileFormat == FileFormats.Excel2007 || fileFormat == FileFormats.Excel ||
                             fileFormat == FileFormats.Access;
      if (isDBFsv)
        tabControl.SelectedTabPageIndex = 0;

      // The header stays visible when there is something on the Formats tab. For example, Excel
      // with HasUnicode gives isDBFsv false and isHeaderVisible true, so the header and the
      // encoding editor are both hidden.
      if (isDBFsv || (HasUnicode && !isHeaderVisible))
        tabControl.ShowTabHeader = DefaultBoolean.True;
      else
        tabControl.ShowTabHeader = DefaultBoolean.False;

      lbDate.Visible = lbTime.Visible = edDate.Visible = edTime.Visible = isDBFsv;
      lbDateTime.Visible = lbCurrency.Visible = edDateTime.Visible = edCurrency.Visible = isDBFsv;
      lbFloat.Visible = lbInteger.Visible = edFloat.Visible = edInteger.Visible = isDBFsv;
      lbBoolean.Visible = lbNullString.Visible = edBoolean.Visible = edNullString.Visible = isDBFsv;
      lbWarningText.Visible = isDBFsv;

      lbBinEncoding.Visible = HasUnicode && !isHeaderVisible;
      cbBinEncoding.Visible = HasUnicode && !isHeaderVisible;
    }

    private void ResizeWaitControl()
    {
      if (waitControl.Visible)
      {
        // Centres the wait control over the grid using half widths and half heights.
        waitControl.Left = gcColTypes.Left + gcColTypes.Width / 2 - waitControl.Width / 2;
        waitControl.Top = gcColTypes.Top + gcColTypes.Height / 2 - waitControl.Height / 2;
      }
    }
    
    private void LoadTableListAsync()
    {
      // Any earlier worker is cancelled and detached first, so only the newest worker can reach
      // ThreadJobDone.
      if (operation != null)
      {
        operation.Cancel();
        RemoveOperationEventHandlers(false);
        operation = null;
      }

      // Clears the old schema so FocusedColumnType cannot use stale types until the new result
      // arrives.
      schema = null;

      operation = new DataExportWorker(wizardContext);
      // With true this attaches the Done and Failed handlers.
      RemoveOperationEventHandlers(true);
      operation.Start(false);
      // Starts the timer delay instead of showing the wait control at once.
      WaitControlStart();
    }
    
    /// <summary>
    /// Attaches the handlers when add is true and detaches them when it is false.
    /// </summary>
    private void RemoveOperationEventHandlers(bool add)
    {
      if (add)
      {
        operation.Done += new EventHandler<AsyncOperationEventArgs>(ThreadJobDone);
        operation.Failed += new EventHandler<AsyncExceptionEventArgs>(ThreadJobFailed);
      }
      else
      {
        operation.Done -= new EventHandler<AsyncOperationEventArgs>(ThreadJobDone);
        operation.Failed -= new EventHandler<AsyncExceptionEventArgs>(ThreadJobFailed);
      }
    }

    private void ThreadJobFailed(object sender, AsyncExceptionEventArgs e)
    {
      // Reports the error, then marks the page to reload the next time it is shown.
      ServiceManager.HandleException(sender, e.Exception);
      NextTimeReload();
    }

    private void timer_Tick(object sender, EventArgs e)
    {
      // Acts once only: the wait control appears only if the worker is still running 300 ms later,
      // so short loads show nothing.
      timer.Stop();
      if ((operation != null) && !operation.IsDone)
        waitControl.Visible = true;
    }

    private void waitControl_VisibleChanged(object sender, EventArgs e)
    {
      ResizeWaitControl();
    }

    private void WaitControlStart()
    {
      // Once the worker is gone or done, the pending timer is stopped and the control is hidden.
      if ((operation != null) && !operation.IsDone)
        timer.Start();
      else
      {
        timer.Stop();
        this.waitControl.Visible = false;
      }
    }

    /// <summary>
    /// Builds the controls. cbBinEncoding starts with only the default encoding, whose code page is
    /// added to encodings at the same time to keep the indices in step. The literal texts are
    /// replaced by InitializeLocalization.
    /// </summary>
    private void InitializeComponent()
    {
      this.tabControl = new Devart.Shell.Controls.TabControl();
      this.formatsLayout = new TableLayoutPanel();
      this.tpFormats = new XtraTabPage();
      this.tpColumns = new XtraTabPage();
      this.gcColTypes = new CustomGridControl();
      this.colView = new CheckColumnGridView();
      this.typesEdit = new RepositoryItemImageComboBox();
      this.repositoryItemCheckableEdit = new RepositoryItemCheckableEdit();
      this.edBoolean = new TextEdit();
      this.lbBoolean = new LabelControl();
      this.edNullString = new TextEdit();
      this.lbNullString = new LabelControl();
      this.edDateTime = new TextEdit();
      this.lbDateTime = new LabelControl();
      this.edTime = new TextEdit();
      this.lbTime = new LabelControl();
      this.edDate = new TextEdit();
      this.lbDate = new LabelControl();
      this.edCurrency = new TextEdit();
      this.lbCurrency = new LabelControl();
      this.edFloat = new TextEdit();
      this.lbFloat = new LabelControl();
      this.edInteger = new TextEdit();
      this.lbInteger = new LabelControl();
      this.cbBinEncoding = new ComboBoxEdit();
      this.lbBinEncoding = new LabelControl();
      this.dtColumns = new DataTable();
      this.lbWarningText = new LabelControl();
      this.waitControl = new WaitControl();
      this.timer = new Timer();
      ((ISupportInitialize)(this.gcColTypes)).BeginInit();
      ((ISupportInitialize)(this.colView)).BeginInit();
      ((ISupportInitialize)(this.typesEdit)).BeginInit();
      ((ISupportInitialize)(this.repositoryItemCheckableEdit)).BeginInit();
      tabControl.SuspendLayout();
      this.formatsLayout.SuspendLayout();
      this.tpFormats.SuspendLayout();
      this.tpColumns.SuspendLayout();
      SuspendLayout();
      // 
      // waitControl
      // 
      this.waitControl.Name = "waitControl";
      this.waitControl.Location = new Point(0, 0);
      this.waitControl.Visible = false;
      this.waitControl.Text = "Getting objects list...";
      this.waitControl.VisibleChanged += new EventHandler(this.waitControl_VisibleChanged);
      // 
      // timer
      // 
      this.timer.Enabled = false;
      this.timer.Interval = 300;
      this.timer.Tick += new EventHandler(this.timer_Tick);
      // 
      // dtColumns
      // 
      this.dtColumns.Locale = CultureInfo.CurrentCulture;
      // 
      // tabControl
      // 
      this.tabControl.Dock = DockStyle.Fill;
      this.tabControl.Location = new Point(0, 0);
      this.tabControl.Name = "tabControl";
      this.tabControl.TabIndex = 14;
      this.tabControl.TabPages.AddRange(new XtraTabPage[] {this.tpColumns, this.tpFormats});
      // 
      // tpColumns
      // 
      this.tpColumns.Controls.AddRange(new Control[] {this.waitControl, this.gcColTypes});
      this.tpColumns.Dock = DockStyle.Fill;
      this.tpColumns.Location = new Point(2, 25);
      this.tpColumns.Name = "tpColumns";
      this.tpColumns.TabIndex = 0;
      this.tpColumns.Visible = false;
      // 
      // tpFormats
      // 
      this.tpFormats.Controls.AddRange(new Control[] { this.formatsLayout });
      this.tpFormats.Dock = DockStyle.Fill;
      this.tpFormats.Location = new Point(2, 25);
      this.tpFormats.Size = new Size(200, 200);
      this.tpFormats.Name = "tpFormats";
      this.tpFormats.TabIndex = 0;
      this.tpFormats.Visible = false;

      formatsLayout.ColumnCount = 2;
      formatsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));
      formatsLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50F));

      formatsLayout.Controls.Add(this.lbDate, 0, 0);
      formatsLayout.Controls.Add(this.lbTime, 1, 0);
      formatsLayout.Controls.Add(this.edDate, 0, 1);
      formatsLayout.Controls.Add(this.edTime, 1, 1);
      formatsLayout.Controls.Add(this.lbDateTime, 0, 2);
      formatsLayout.Controls.Add(this.lbCurrency, 1, 2);
      formatsLayout.Controls.Add(this.edDateTime, 0, 3);
      formatsLayout.Controls.Add(this.edCurrency, 1, 3);
      formatsLayout.Controls.Add(this.lbFloat, 0, 4);
      formatsLayout.Controls.Add(this.lbInteger, 1, 4);
      formatsLayout.Controls.Add(this.edFloat, 0, 5);
      formatsLayout.Controls.Add(this.edInteger, 1, 5);
      formatsLayout.Controls.Add(this.lbBoolean, 0, 6);
      formatsLayout.Controls.Add(this.lbNullString, 1, 6);
      formatsLayout.Controls.Add(this.edBoolean, 0, 7);
      formatsLayout.Controls.Add(this.edNullString, 1, 7);
      formatsLayout.Controls.Add(this.lbBinEncoding, 0, 8);
      formatsLayout.Controls.Add(this.cbBinEncoding, 0, 9);
      formatsLayout.Controls.Add(this.lbWarningText, 0, 10);

      formatsLayout.Dock = DockStyle.Fill;
      formatsLayout.Name = "formatsLayout";
      formatsLayout.Padding = new Padding(8);
      formatsLayout.RowCount = 11;
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.RowStyles.Add(new RowStyle());
      formatsLayout.Size = new Size(200, 150);
      // 
      // cbBinEncoding
      // 
      this.cbBinEncoding.Dock = DockStyle.Fill;
      this.cbBinEncoding.Location = new Point(150, 150);
      this.cbBinEncoding.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
      this.cbBinEncoding.Size = new Size(120, 50);
      this.cbBinEncoding.Name = "cbBinEncoding";
      this.cbBinEncoding.Margin = new Padding(0, 4, 4, 0);
      this.cbBinEncoding.Visible = false;
      this.cbBinEncoding.Properties.Items.Add(Encoding.Default.HeaderName);
      this.cbBinEncoding.SelectedItem = Encoding.Default.HeaderName;
      this.cbBinEncoding.QueryPopUp += this.cbBinEncoding_QueryPopUp;
      this.encodings.Add(Encoding.Default.CodePage);
      // 
      // lbBinEncoding
      // 
      this.lbBinEncoding.Location = new Point(100, 150);
      this.lbBinEncoding.Name = "lbBinEncoding";
      this.lbBinEncoding.Text = "Binar&y encoding";
      this.lbBinEncoding.Margin = new Padding(0, 8, 4, 0);
      this.lbBinEncoding.Visible = false;
      // 
      //gcColTypes
      //
      this.gcColTypes.Dock = DockStyle.Fill;
      this.gcColTypes.MainView = this.colView;
      this.gcColTypes.Name = "gcColTypes";
      this.gcColTypes.RepositoryItems.AddRange(new RepositoryItem[] {
			this.typesEdit});
      this.gcColTypes.TabIndex = 1;
      this.gcColTypes.ViewCollection.AddRange(new BaseView[] {
			this.colView});
      // 
      // colView
      // 
      this.colView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
      this.colView.GridControl = this.gcColTypes;
      this.colView.Name = "colView";
      this.colView.OptionsBehavior.AutoUpdateTotalSummary = false;
      this.colView.OptionsBehavior.KeepGroupExpandedOnSorting = true;
      this.colView.OptionsCustomization.AllowFilter = false;
      this.colView.OptionsCustomization.AllowGroup = false;
      this.colView.OptionsCustomization.AllowSort = false;
      this.colView.OptionsDetail.AllowZoomDetail = false;
      this.colView.OptionsDetail.EnableMasterViewMode = false;
      this.colView.OptionsDetail.SmartDetailExpand = false;
      this.colView.OptionsHint.ShowCellHints = false;
      this.colView.OptionsHint.ShowColumnHeaderHints = false;
      this.colView.OptionsMenu.EnableColumnMenu = false;
      this.colView.OptionsMenu.EnableFooterMenu = false;
      this.colView.OptionsMenu.EnableGroupPanelMenu = false;
      this.colView.OptionsPrint.ExpandAllGroups = false;
      this.colView.OptionsPrint.PrintFooter = false;
      this.colView.OptionsPrint.PrintGroupFooter = false;
      this.colView.OptionsPrint.PrintHeader = false;
      this.colView.OptionsPrint.PrintHorzLines = false;
      this.colView.OptionsPrint.PrintVertLines = false;
      this.colView.OptionsView.ShowDetailButtons = false;
      this.colView.OptionsView.ShowFilterPanelMode = ShowFilterPanelMode.Never;
      this.colView.OptionsView.ShowGroupPanel = false;
      this.colView.OptionsView.ShowIndicator = false;
      this.colView.OptionsSelection.MultiSelect = true;
      this.colView.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DefaultBoolean.True;
      this.colView.MouseUp += new MouseEventHandler(this.colView_MouseUp);
      this.colView.KeyPress += new KeyPressEventHandler(this.colView_KeyPress);
      this.colView.CustomDrawGroupRow += new RowObjectCustomDrawEventHandler(this.colView_CustomDrawGroupRow);
      this.colView.BeforeHeaderCheckToggle += new EventHandler<HeaderCheckToggledEventArgs>(this.colView_BeforeHeaderCheckToggle);
      this.colView.ShowingEditor += new CancelEventHandler(this.colView_ShowingEditor);
      // 
      // typesEdit
      // 
      this.typesEdit.AutoHeight = false;
      this.typesEdit.Buttons.Add(new EditorButton(ButtonPredefines.Combo));
      this.typesEdit.DropDownRows = 8;
      this.typesEdit.Name = "typesEdit";
      this.typesEdit.ShowDropDown = ShowDropDown.DoubleClick;
      this.typesEdit.TextEditStyle = TextEditStyles.DisableTextEditor;
      this.typesEdit.Enter += this.typesEdit_Enter;
      // 
      // edBoolean
      // 
      this.edBoolean.Dock = DockStyle.Fill;
      this.edBoolean.Name = "edBoolean";
      this.edBoolean.TabIndex = 16;
      this.edBoolean.TextChanged += new EventHandler(this.edFormatString_TextChanged);
      this.edBoolean.Margin = new Padding(0, 4, 4, 0);
      // 
      // lbBoolean
      // 
      this.lbBoolean.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbBoolean.Name = "lbBoolean";
      this.lbBoolean.TabIndex = 15;
      this.lbBoolean.Margin = new Padding(0, 8, 4, 0);
      // 
      // edNullString
      // 
      this.edNullString.Dock = DockStyle.Fill;
      this.edNullString.Name = "edNullString";
      this.edNullString.TabIndex = 8;
      this.edNullString.TextChanged += new EventHandler(this.edFormatString_TextChanged);
      this.edNullString.Margin = new Padding(4, 4, 0, 0);
      // 
      // lbNullString
      // 
      this.lbNullString.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbNullString.Location = new Point(43, 150);
      this.lbNullString.Name = "lbNullString";
      this.lbNullString.TabIndex = 7;
      this.lbNullString.Margin = new Padding(4, 8, 0, 0);
      // 
      // edDateTime
      // 
      this.edDateTime.Dock = DockStyle.Fill;
      this.edDateTime.Name = "edDateTime";
      this.edDateTime.TabIndex = 14;
      this.edDateTime.TextChanged += new EventHandler(this.edFormatString_TextChanged);
      this.edDateTime.Margin = new Padding(0, 4, 4, 0);
      // 
      // lbDateTime
      // 
      this.lbDateTime.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbDateTime.Name = "lbDateTime";
      this.lbDateTime.TabIndex = 13;
      this.lbDateTime.Margin = new Padding(0, 8, 4, 0);
      // 
      // edTime
      // 
      this.edTime.Dock = DockStyle.Fill;
      this.edTime.Name = "edTime";
      this.edTime.TabIndex = 12;
      this.edTime.TextChanged += new EventHandler(this.edFormatString_TextChanged);
      this.edTime.Margin = new Padding(4, 4, 0, 0);
      // 
      // lbTime
      // 
      this.lbTime.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbTime.Name = "lbTime";
      this.lbTime.TabIndex = 11;
      this.lbTime.Margin = new Padding(4, 8, 0, 0);
      // 
      // edDate
      // 
      this.edDate.Dock = DockStyle.Fill;
      this.edDate.Name = "edDate";
      this.edDate.TabIndex = 10;
      this.edDate.TextChanged += new EventHandler(this.edFormatString_TextChanged);
      this.edDate.Margin = new Padding(0, 4, 4, 0);
      // 
      // lbDate
      // 
      this.lbDate.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbDate.Name = "lbDate";
      this.lbDate.TabIndex = 9;
      this.lbDate.Margin = new Padding(0, 8, 4, 0);
      // 
      // edCurrency
      // 
      this.edCurrency.Dock = DockStyle.Fill;
      this.edCurrency.Name = "edCurrency";
      this.edCurrency.TabIndex = 6;
      this.edCurrency.TextChanged += new EventHandler(this.edFormatString_TextChanged);
      this.edCurrency.Margin = new Padding(4, 4, 0, 0);
      // 
      // lbCurrency
      // 
      this.lbCurrency.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbCurrency.Name = "lbCurrency";
      this.lbCurrency.TabIndex = 5;
      this.lbCurrency.Margin = new Padding(4, 8, 0, 0);
      // 
      // edFloat
      // 
      this.edFloat.Dock = DockStyle.Fill;
      this.edFloat.Name = "edFloat";
      this.edFloat.TabIndex = 4;
      this.edFloat.TextChanged += new EventHandler(this.edFormatString_TextChanged);
      this.edFloat.Margin = new Padding(0, 4, 4, 0);
      // 
      // lbFloat
      // 
      this.lbFloat.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbFloat.Name = "lbFloat";
      this.lbFloat.TabIndex = 3;
      this.lbFloat.Margin = new Padding(0, 8, 4, 0);
      // 
      // edInteger
      // 
      this.edInteger.Dock = DockStyle.Fill;
      this.edInteger.Name = "edInteger";
      this.edInteger.TabIndex = 2;
      this.edInteger.TextChanged += new EventHandler(this.edFormatString_TextChanged);
      this.edInteger.Margin = new Padding(4, 4, 0, 0);
      // 
      // lbInteger
      // 
      this.lbInteger.AutoSizeMode = LabelAutoSizeMode.Horizontal;
      this.lbInteger.Name = "lbInteger";
      this.lbInteger.TabIndex = 1;
      this.lbInteger.Margin = new Padding(4, 8, 0, 0);
      // 
      // lbWarningText
      // 

      this.formatsLayout.SetColumnSpan(this.lbWarningText, 2);
      this.lbWarningText.Anchor = (AnchorStyles)((int)AnchorStyles.Bottom | (int)AnchorStyles.Left | (int)AnchorStyles.Right);
      this.lbWarningText.Appearance.TextOptions.WordWrap = WordWrap.Wrap;
      this.lbWarningText.AutoSizeMode = LabelAutoSizeMode.Vertical;
      this.lbWarningText.ImageAlignToText = ImageAlignToText.LeftCenter;
      this.lbWarningText.Name = "lbWarningText";
      this.lbWarningText.Size = new Size(142, 100);
      this.lbWarningText.Text = "In the number format the first point '.' will be converted to local decimal separator and the first comma ',' will be converted to local thousand separator.";
      this.lbWarningText.UseMnemonic = false;
      // 
      // label texts
      this.lbDateTime.Text = "Date Ti&me";
      this.lbBoolean.Text = "B&oolean";
      this.lbFloat.Text = "&Float";
      this.lbCurrency.Text = "C&urrency";
      this.lbDate.Text = "&Date";
      this.lbTime.Text = "&Time";
      this.lbInteger.Text = "I&nteger";
      this.lbNullString.Text = "Null &String";
      // 
      // tpFormats
      this.tpFormats.Text = "Formats";
      // 
      // tpColumns
      this.tpColumns.Text = "Columns";
      // 
      // ExportColumnsPage
      // 
      this.AutoScaleDimensions = new SizeF(6F, 13F);
      this.AutoScaleMode = AutoScaleMode.Font;
      this.Controls.Add(this.tabControl);
      this.Name = "ExportColumnsPage";
      this.Size = new Size(483, 268);
      ((ISupportInitialize)(this.gcColTypes)).EndInit();
      ((ISupportInitialize)(this.colView)).EndInit();
      ((ISupportInitialize)(this.typesEdit)).EndInit();
      ((ISupportInitialize)(this.repositoryItemCheckableEdit)).EndInit();
      formatsLayout.ResumeLayout(false);
      tpFormats.ResumeLayout(false);
      tpFormats.PerformLayout();
      tpColumns.ResumeLayout(false);
      tabControl.ResumeLayout(false);
      tabControl.PerformLayout();
      ResumeLayout(false);
    }

    /// <summary>
    /// Must run after InitializeComponent, since it overwrites the designer texts with resource
    /// strings.
    /// </summary>
    private void InitializeLocalization()
    {
      this.lbDateTime.Text = DataExportImportRes.ExportColumnsPage_lbDateTime_Text;
      this.lbBoolean.Text = DataExportImportRes.ExportColumnsPage_lbBoolean_Text;
      this.lbFloat.Text = DataExportImportRes.ExportColumnsPage_lbFloat_Text;
      this.lbCurrency.Text = DataExportImportRes.ExportColumnsPage_lbCurrency_Text;
      this.lbDate.Text = DataExportImportRes.ExportColumnsPage_lbDate_Text;
      this.lbTime.Text = DataExportImportRes.ExportColumnsPage_lbTime_Text;
      this.lbInteger.Text = DataExportImportRes.ExportColumnsPage_lbInteger_Text;
      this.lbNullString.Text = DataExportImportRes.ExportColumnsPage_lbNullString_Text;
      this.tpFormats.Text = DataExportImportRes.ExportColumnsPage_tpFormats_Text;
      this.tpColumns.Text = DataExportImportRes.ExportColumnsPage_tpColumns_Text;
      this.lbWarningText.Text = DataExportImportRes.ExportColumnsPage_lbWarningText_Text;
      this.waitControl.Text = DataExportImportRes.ExportColumnsPage_waitControl_Text;
      this.lbBinEncoding.Text = DataExportImportRes.ExportColumnsPage_lbBinEncoding_Text;
    }

    private void colView_CustomDrawGroupRow(object sender, RowObjectCustomDrawEventArgs e)
    {
      var view = sender as GridView;
      view.GetGroupRowValue(e.RowHandle);
      var info = e.Info as GridGroupRowInfo;
      // For table sources, each group row of the index column is labelled with the table's object
      // type name and its mapping caption.
      if (info.Column == colView.Columns[MappingIndexFieldName])
      {
        var objects = wizardContext.Export.DataSource as IList<IDbTable>;
        if (objects != null)
        {
          IDbObject item = objects[view.GetDataSourceRowIndex((int)info.EditValue)];
          string objType = item.ObjectType;
          info.GroupText = SytaTorUtils.GetStringResourceByType(objType) + ": " + 
            wizardContext.Export.Mappings[(int)info.EditValue].Options.Caption;
        }
      }
    }

    #endregion

    #region Event handlers

    private void colView_KeyPress(object sender, KeyPressEventArgs e)
    {
      int[] rows = colView.GetSelectedRows();

      // Only the space key on the Export column with rows selected is handled.
      if ((e.KeyChar != ' ') ||
          (rows.Length == 0) ||
          (colView.FocusedColumn == null) ||
          (colView.FocusedColumn.FieldName != "Export")
        )
        return;

      // All selected rows are set to the opposite of the first selected row's state. For example,
      // if rows 2 and 5 are selected and row 2 is checked, both become unchecked.
      bool state = ((ExportCheckableItem)colView.GetDataRow(rows[0])["Export"]).CheckState == CheckState.Checked;

      foreach (int row in rows)
        ((ExportCheckableItem)colView.GetDataRow(row)["Export"]).CheckState = state ?
            CheckState.Unchecked : CheckState.Checked;

      this.UpdateButtons();
    }

    private void colView_MouseUp(object sender, MouseEventArgs e)
    {
      var view = (GridView)sender;
      // Skip the custom handling when a modifier key is held or the view is not in its default
      // state, so that selection gestures work as normal.
      if (!view.IsDefaultState || (ModifierKeys != Keys.None))
        return;

      var hitInfo = view.CalcHitInfo(e.Location);
      // A click on the Export cell of an already selected row toggles all selected rows together,
      // unless the column is the check column that CheckColumnGridView handles itself.
      if (hitInfo.InRow && (hitInfo.Column != null) && (hitInfo.Column == view.Columns["Export"]) &&
          view.IsRowSelected(hitInfo.RowHandle) && !this.colView.IsCheckColumn(hitInfo.Column))
      {
        bool state = ((ExportCheckableItem)view.GetDataRow(hitInfo.RowHandle)["Export"]).CheckState == CheckState.Checked;
        // BeginSort and EndSort wrap the changes so the view updates once after all rows change;
        // finally guarantees EndSort runs.
        view.BeginSort();
        try
        {
          int[] rows = view.GetSelectedRows();
          foreach (int row in rows)
            ((ExportCheckableItem)view.GetDataRow(row)["Export"]).CheckState = state ?
                CheckState.Unchecked : CheckState.Checked;
        }
        finally
        {
          view.EndSort();
        }
        ((DXMouseEventArgs)e).Handled = true;
      }

      // Runs after every mouse-up in the default state, even when nothing was toggled.
      this.UpdateButtons();
    }

    private void edFormatString_TextChanged(object sender, EventArgs e)
    {
      TextEdit edit = (TextEdit)sender;
      // The editor's tag names the option, so each editor updates its own setting.
      optionGroup.SetValue((string)edit.Tag, edit.Text);
    }

    private void cbBinEncoding_QueryPopUp(object sender, CancelEventArgs e)
    {
      // The list is filled on the first popup only, while it holds just the default entry.
      if (cbBinEncoding.Properties.Items.Count != 1)
        return;
      EncodingInfo[] encodingInfo = Encoding.GetEncodings();
      foreach (EncodingInfo encoding in encodingInfo)
      {
        // The default code page is skipped because it is already the first item; each code page is
        // appended to encodings in the same order as its display name.
        if (encoding.CodePage != Encoding.Default.CodePage)
        {
          cbBinEncoding.Properties.Items.Add(encoding.DisplayName);
          this.encodings.Add(encoding.CodePage);
        }
      }
    }

    private void ThreadJobDone(object sender, AsyncOperationEventArgs e)
    {
      // The worker is detached and cleared first, so UpdateButtons and WaitControlStart below see
      // no running operation.
      RemoveOperationEventHandlers(false);
      this.operation = null;

      // Results are used only when the work completed without a cancel request. Marking the state
      // Loaded makes HasTableSource false next time, unless the data source is a dictionary.
      if (e.AsyncOperation.HasCompleted && !e.AsyncOperation.CancelRequested)
      {
        wizardContext.SetMappingState(ColumnLoadMode.Loaded);
        LoadState();
        this.schema = ((DataExportWorker)e.AsyncOperation).GetResultTable();
      }
      
      // All buttons are re-enabled, then UpdateButtons applies the normal page rules.
      Wizard.SetButtonsState(WizardButtons.Cancel | WizardButtons.Back | WizardButtons.Next
          | WizardButtons.Finish, true);
      
      UpdateButtons();
      
      WaitControlStart();
    }

    private void colView_BeforeHeaderCheckToggle(object sender, HeaderCheckToggledEventArgs e)
    {
      // Commits any open cell editor before the header box toggles all rows.
      this.colView.CloseEditor();
    }

    private void typesEdit_Enter(object sender, EventArgs e)
    {
      var typesEdit = (ImageComboBoxEdit)sender;
      if (typesEdit != null)
      {
        // The items are replaced every time the editor opens, so binary columns see only
        // BinaryItems.
        typesEdit.Properties.Items.Clear();
        if (FocusedColumnType.IsBinary || FocusedColumnType.IsBlob && !FocusedColumnType.IsText)
          typesEdit.Properties.Items.AddRange(this.BinaryItems);
        else
          typesEdit.Properties.Items.AddRange(this.StringItems);
      }
    }

    private void colView_ShowingEditor(object sender, CancelEventArgs e)
    {
      if (this.colView.FocusedColumn.FieldName == "DataType")
      {
        FileFormats fileFormat = wizardContext.Export.ExportFormat;
        bool isDBFFormat = (fileFormat != FileFormats.Dbf)
          && (fileFormat != FileFormats.Access);
        // For Dbf and Access the DataType editor opens only on binary columns; the |= keeps any
        // cancel set earlier.
        e.Cancel |= !isDBFFormat && !IsBinaryColumn;
      }
    }

    #endregion
  }
}
