using System;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using Devart.SytaTor.Data;
using Devart.SytaTor.Utils;
using DevExpress.Data.Extensions;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using FT2;
using EditorClassInfo = DevExpress.XtraEditors.Registrator.EditorClassInfo;

namespace Devart.SytaTor
{ // class
/// <summary>
/// Repository item for a grid lookup whose rows come from a related table, loaded by an
/// asynchronous SQL executor in pages of 1000 rows.
/// </summary>
internal class RepositoryItemDataGridLookUpEdit : DevExpress.XtraEditors.Repository.RepositoryItemGridLookUpEdit
  { // class
  private Devart.SytaTor.DataTableGridWrapper _dataWrapper;
  private Devart.SytaTor.IAsyncSqlOperation _sqlExecutor;
  private vFa _parentTable;
  private Devart.SytaTor.ISchemaObjectNameConverter _nameConverter;
  private int _columnIndex;
  private Devart.SytaTor.IDataConnectionSupport _connectionSupport;
  private object[] _values;
  private bool _reloadPending;
  private bool _singleColumn;
  private RepositoryItemDataGridLookUpEdit.LoadOptions _options;
  public RepositoryItemDataGridLookUpEdit()
    { // ctor
    // This is requiered, since this property is by default initialized to Flat,
    // but we don't want to see line next to drop-down component.
    PopupBorderStyle = PopupBorderStyles.Simple;
    TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
    } // ctor

    internal static EditorClassInfo EditorInfo
      { // EditorInfo
      get
        {
        return new EditorClassInfo(
              "DataGridLookUp",
              typeof(f2n),
              typeof(RepositoryItemDataGridLookUpEdit),
              typeof(GridLookUpEditBaseViewInfo),
              new DevExpress.XtraEditors.Drawing.ButtonEditPainter(),
              false);
        }
      } // EditorInfo

    public bool IsSingleColumn
      { // IsSingleColumn
      get { return _singleColumn; }
      } // IsSingleColumn

  public override bool RequireDisplayTextSorting
    { 
    get 
      {
      return false;
      } 
    }

  public override DevExpress.Utils.HorzAlignment DefaultAlignment
    { get { return Appearance.TextOptions.HAlignment; } }

    internal RepositoryItemDataGridLookUpEdit.LoadOptions Options
      { // Options
      get { return _options; }
      private set { _options = value; }
      } // Options

    internal object[] Values
      { // Values
      get { return _values; }
      set { _values = value; }
      } // Values

    /// <summary>
    /// Created lazily on first access and left inactive; it becomes active only when the executor
    /// finishes without a pending reload. Initialize must run first, because ConnectionSupport and
    /// SqlExecutor must already be set.
    /// </summary>
    internal DataTableGridWrapper DataWrapper
      { // DataWrapper
      get
        {
        if (_dataWrapper == null)
          { // if
          IDbDataTable table = ConnectionSupport.CreateDataTable() ;
          table.SelectCommand = ConnectionSupport.CreateCommand(SqlExecutor.Sql);
          _dataWrapper = new DataTableGridWrapper(table);
          _dataWrapper.Active = false;
          _dataWrapper.ConnectionSupport = ConnectionSupport;
          // A query change on the wrapper restarts or cancels the executor through
          // DataWrapper_QueryChanged.
          _dataWrapper.QueryChanged +=
            new EventHandler<QueryChangedEventArgs>(
              DataWrapper_QueryChanged);
          } // if
        return _dataWrapper;
        }
      } // DataWrapper

    protected override DevExpress.Data.BaseGridController CreateDataControllerInstance()
      { // CreateDataControllerInstance
      return new rVU();
      } // CreateDataControllerInstance

    protected override EditorClassInfo EditorClassInfo
      { get { return RepositoryItemDataGridLookUpEdit.EditorInfo; } }

    public int ColumnIndex
      { // ColumnIndex
      get { return _columnIndex; }
      // Sets both ValueMember and DisplayMember to the same column, so the edit value and the
      // shown text always come from one field.
      set
        {
        _columnIndex = value;
        ValueMember = DisplayMember = _parentTable.HFX()[_columnIndex].ccR();
        }
      } // ColumnIndex

    public vFa ParentTable
      { // ParentTable
      get { return _parentTable; }
      } // ParentTable

    internal DataRow FocusedRow
      { // FocusedRow
      get { return ((ColumnView)View).GetFocusedDataRow(); }
      } // FocusedRow

    internal Devart.SytaTor.ISchemaObjectNameConverter NameConverter
      { // NameConverter
      get
        {
        if (_nameConverter == null)
        _nameConverter =
        Devart.Shell.IocContainerExtentions.Resolve<ISchemaObjectNameConverter>(
              Devart.Shell.ServiceManager.GetContainer(
                  ConnectionSupport.Provider));
        return _nameConverter;
        }
      } // NameConverter

    /// <summary>
    /// The property provides SQL which is used by asynchronous SQL executor 
    /// to retrieve data of the parent table on which this component is based.
    /// </summary>
    internal string TableSql
      { // TableSql
      get
        {
        return string.Format(
              CultureInfo.InvariantCulture,
              @"SELECT * FROM {0}", _parentTable.JFB());
        }
      } // TableSql

    /// <summary>
    /// The asynchronous SQL executor which loads data of the drop-down grid.
    /// </summary>
    internal Devart.SytaTor.IAsyncSqlOperation SqlExecutor
      { // SqlExecutor
      // Reading this property starts nothing; it only builds the executor and wires its events the
      // first time. Initialize sets it back to null so the next access builds one for the new
      // connection.
      get
        {
        if (_sqlExecutor == null)
          { // if
          _sqlExecutor =
          Devart.Shell.IocContainerExtentions.Resolve<ISqlExecutor>(
              Devart.Shell.ServiceManager.GetContainer(
                  ConnectionSupport.Provider));
          _sqlExecutor.ConnectionSupport = ConnectionSupport;
          _sqlExecutor.PageLength = 1000;
          _sqlExecutor.PageOffset = 0;
          _sqlExecutor.ShowData += 
            new EventHandler<ShowDataEventArgs>(
              SqlExecutor_ShowData);
          _sqlExecutor.Done += 
            new EventHandler<Devart.Shell.AsyncOperationEventArgs>(
              SqlExecutor_Done);
          _sqlExecutor.Sql = TableSql;
          } // if
        return _sqlExecutor;
        }
      } // SqlExecutor

    /// <summary>
    /// This method is called when the SQL executor finishes. If the query was changed
    /// while the executor was running, the data is reloaded with the new query.
    /// </summary>
    private void SqlExecutor_Done(object sender, Devart.Shell.AsyncOperationEventArgs e)
      { // SqlExecutor_Done
      // A reload was requested while a query was still running. Start the new query now instead of
      // activating the wrapper on stale data.
      if (_reloadPending)
        { // if
        _reloadPending = false;
        SqlExecutor.Sql = _dataWrapper.Query;
        SqlExecutor.SetProperty("ReadonlyResult", true);
        SqlExecutor.PageLength = 1000;
        SqlExecutor.Start(false);
      } // if
      else
        DataWrapper.Active = true;
      } // SqlExecutor_Done

    internal IDataConnectionSupport ConnectionSupport
      { get { return _connectionSupport; } }

    /// <summary>
    /// Must be called before the lookup is used. Assigning DataSource here reads DataWrapper, which
    /// reads SqlExecutor, so both are built against the new connection and table.
    /// </summary>
    public void Initialize(IDataConnectionSupport connectionSupport, vFa parentTable)
      { // Initialize
      _connectionSupport = connectionSupport;
      _parentTable = parentTable;
      _sqlExecutor = null;
      _dataWrapper = null;

      DataSource = DataWrapper;

      View.Images = Devart.Shell.ServiceManager.Images.ImageList;

      View.DoubleClick += View_DoubleClick;

      Options = new RepositoryItemDataGridLookUpEdit.LoadOptions();

      } // Initialize

    public override string GetDisplayText(
      DevExpress.Utils.FormatInfo format
      , object editValue
      )
      { // GetDisplayText
      // Null values keep the base display text; the converter path below needs a non-null value
      // for GetType.
      if(IsNullValue(editValue))
        return base.GetDisplayText(format, editValue);

      // ObjectToStringTypeConverter will invoke a long code to create a value.
      // Check the quick ways before it.
      TypeConverter converter = TypeConvertersTable.GetConverter(
        editValue.GetType()
        , typeof(string)
        );
      if(converter != null)
        return (string)converter.ConvertTo(editValue, typeof(string));

      return editValue.ToString();
      } // GetDisplayText

  /// <summary>
  /// The source wrapper is deactivated before its wrapper, executor and connection are shared with
  /// this item. Both items then refer to the same objects.
  /// </summary>
  public override void Assign(DevExpress.XtraEditors.Repository.RepositoryItem item)
    { // Assign
    var source = (RepositoryItemDataGridLookUpEdit)item;
    source.DataWrapper.Active = false;

    _parentTable = source.ParentTable;
    _singleColumn = source._singleColumn;
    Options = source.Options;

    // _columnIndex is copied after base.Assign, so the ColumnIndex setter never runs here and
    // ValueMember and DisplayMember come from the base copy.
    base.Assign(item);

    _columnIndex = source.ColumnIndex;

    _dataWrapper = source._dataWrapper;
    Values = source.Values;
    _sqlExecutor = source._sqlExecutor;
    _nameConverter = source._nameConverter;
    _connectionSupport = source._connectionSupport;

    } // Assign

    public void SetValues(object[] values)
      { // SetValues
      Values = values;
      } // SetValues

    // Base on curent look up edit column name, set grid lookup column name.
    public void SetColumn(string columnName)
      { // SetColumn
      // If no column matches, FindIndex returns -1 and the indexer call below fails.
      RepositoryItemDataGridLookUpEdit.ColumnNameMatcher q = new RepositoryItemDataGridLookUpEdit.ColumnNameMatcher();
      q.ColumnName = columnName;
      ColumnIndex =
            ParentTable.HFX().FindIndex(
                new Predicate<NcJ>(q.Matches));

      NcJ ci = ParentTable.HFX()[_columnIndex];

      // The parent table is narrowed to the single matching column, so the index becomes 0 in the
      // new column list.
      _parentTable =
        new vFa(
            ParentTable.AFK(),
            new NcJ[] { ci },
            ParentTable.JFB());

      _columnIndex = 0;
      _singleColumn = true;
      } // SetColumn

    /// <summary>
    /// Returns the first row whose display text matches the text, ignoring case, or -1. Empty text
    /// matches the first row with empty display text, which is the null row. With partialMatch the
    /// row text is cut to the search length, so "ab" matches "abc".
    /// </summary>
    internal int FindRow(string text, bool partialMatch)
      { // FindRow
      Controller.RePopulateColumns();

      int rowCount = Controller.VisibleListSourceRowCount;

      text = text.ToLower(CultureInfo.CurrentCulture);

      for (int i = 0; i < rowCount; i++)
        { // for
        object valueMember = Controller.GetValueEx(i, ValueMember);
        object displayMember = Controller.GetValueEx(i, DisplayMember);

        string displayText = GetDisplayTextCore(valueMember, displayMember);

        if (displayText == null)
          displayText = string.Empty;
        else
          displayText = displayText.ToLower();

        if (text.Length == 0)
          { // if
          if (displayText.Length == 0) // select null row
            return i;
          }
        else
          { // else
          if (partialMatch)
            displayText = displayText.Substring(0, Math.Min(text.Length, displayText.Length));

          if (displayText == text)
            return i;
          } // else
        } // for

      return -1;

      } // FindRow

    protected override DevExpress.XtraGrid.GridControl CreateGrid()
      { // CreateGrid
      return new DataGridControl();
      } // CreateGrid

    protected override DevExpress.XtraGrid.Views.Base.ColumnView CreateViewInstance()
      { // CreateViewInstance
      DataGridView q = new DataGridView();
      // Gride lookup is inplace. Does not allow user editing.
      q.NeverWorkAsLookUp = true;
      q.OptionsBehavior.Editable = false;

      q.ColumnPopulated+=
        new DevExpress.XtraGrid.Views.Base.ColumnPopulatedDelegate(
            View_ColumnPopulated);

      return q;
      } // CreateViewInstance

    /// <summary>
    /// This method receives data fetched by the SQL executor and shows it in the grid.
    /// </summary>
    private void SqlExecutor_ShowData(object sender, ShowDataEventArgs e)
      { // SqlExecutor_ShowData
      // In InsertFirstRow mode only the first fetched row is kept, placed at the top of the
      // current table. A mismatched column layout surfaces as a schema-changed message that shows
      // both schemas.
      if (Options.InsertFirstRow)
        { // if
        if (e.Tables[0].Rows.Count > 0)
          { // if
          DataTable dataTable = (DataTable)DataWrapper.DataTable;
          DataRow row = null;

          try
            { // try
            row = dataTable.NewRow();
            row.ItemArray = e.Tables[0].Rows[0].ItemArray;
            } // try
          catch
            {
            throw new Devart.Shell.MessageException(
                    string.Format(DataEditorSR.ErrorSchemaChanged,
                                  GetInfoString(dataTable.GetInfo().Schema),
                                  GetInfoString(e.Tables[0].GetInfo().Schema)));
            }

          DataWrapper.DataTable.Rows.InsertAt(row, 0);

          DataWrapper.Acp();
          } // if
        } // if
      else
        { // else
        // Otherwise the fetched table replaces the wrapper's data completely.
        DataWrapper.DataTable = (IDbDataTable)e.Tables[0];
        } // else
      } // SqlExecutor_ShowData

    private string GetInfoString(
      DataTable schema
      )
      { // GetInfoString
      var schemaInfo = new StringBuilder();
      foreach (DataRow column in schema.Rows)
        { // foreach
        schemaInfo.AppendLine(
              fFr.OFo(
                  "{0} {1}",
                  column,
                  ConnectionSupport.Provider,
                  column[SchemaTableColumn.ColumnName] as string ?? "null")
              );
        } // foreach
      return schemaInfo.ToString();
      } // GetInfoString

    /// <summary>
    /// The wrapper stays inactive until SqlExecutor_Done activates it.
    /// </summary>
    private void DataWrapper_QueryChanged(object sender, QueryChangedEventArgs e)
      { // DataWrapper_QueryChanged
      DataWrapper.Active = false;

      if (SqlExecutor.IsDone)
        { // if
        SqlExecutor.Sql = _dataWrapper.Query;
        SqlExecutor.SetProperty("ReadonlyResult", true);
        // Due to gridview loads rows 400 by 400 when user moves cursor in editor,
        // we emulate same behavior with SQL query. It allow speed up initial opening of 
        // editor on large tables.
        SqlExecutor.PageLength = 1000;
        SqlExecutor.Start(false);
        } // if
      else
        { // else
        // Terminate SQL running
        SqlExecutor.CancelAndWait();

        // Save flag that it is need to reload data 
        // and show them in grid after query will be terminated.
        _reloadPending = true;
        } // else
      } // DataWrapper_QueryChanged
    /// <summary>
    /// A double click on a row closes the popup and commits the selection; clicks outside rows are
    /// ignored.
    /// </summary>
    private void View_DoubleClick(object sender, EventArgs e)
    { // View_DoubleClick
    DataGridView gridView = (DataGridView)sender;

    Point pt = Control.MousePosition;
    GridHitInfo hi = gridView.CalcHitInfo(gridView.GridControl.PointToClient(pt));
    if (hi.InRow)
      { // if
      ((SimplePopupBaseForm)gridView.GridControl.FindForm()).ClosePopup();
      } // if
    } // View_DoubleClick

    /// <summary>
    /// Columns that belong to the parent table get a marker icon.
    /// </summary>
    private void View_ColumnPopulated(
    DevExpress.XtraGrid.Columns.GridColumn column,
    DevExpress.Data.DataColumnInfo columnInfo, int index)
      { // View_ColumnPopulated
      foreach (var ci in _parentTable.HFX())
        { // foreach
        if (column.FieldName == ci.ccR())
          { // if
          column.ImageIndex = Devart.Shell.ServiceManager.Images.GetImageIndex(1014);
          break;
          } // if
        } // foreach
      } // View_ColumnPopulated

    internal class LoadOptions
      { // class
      private bool _insertFirstRow;
      public bool InsertFirstRow
        { // InsertFirstRow
        get { return _insertFirstRow; }
        set { _insertFirstRow = value; }
        } // InsertFirstRow
      } // class

      private sealed class ColumnNameMatcher
        {
        public string ColumnName;
        internal bool Matches(NcJ ci)
          { // Matches
          return ci.ColumnName == ColumnName;
          } // Matches
        }
  } // class
} // class
