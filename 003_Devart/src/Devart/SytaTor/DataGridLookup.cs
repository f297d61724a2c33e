using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace Devart.SytaTor
{
  /// <summary>
  /// The editor that is embedded into the sytaTor Data Dditor grid (allows to choose from the look-up values either in drop-down, or in the stand-alone mode).
  /// </summary>
  internal class DataGridLookup : GridLookUpEdit, IClipboardUser
  {
    /// <summary>
    /// Creates <see cref="WaitControl"/> control that is displayed during loading data.
    /// </summary>
    internal WaitControl waitControl = new WaitControl();

    /// <summary>
    /// Loads strings in the waitControl control.
    /// </summary>
    public DataGridLookup()
    {
      waitControl.Text = DataEditorSR.FetchingData;
    }

    /// <summary>
    /// Releases the objects that were used in this class.
    /// </summary>
    /// <param name="disposing">A value indicating whether disposal routine is performed.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // The field is nulled after disposal, so later handlers must not touch waitControl.
        waitControl.Dispose();
        waitControl = null;
      }

      base.Dispose(disposing);
    }

    protected override void ClosePopup(PopupCloseMode closeMode)
    {
      // Immediate closes go straight to the base close. Every other mode holds the table wrapper inactive
      // while the base closes the popup, and the finally block restores the previous Active state
      // even if closing throws.
      if (closeMode != PopupCloseMode.Immediate)
      {
        var properties = (RepositoryItemDataGridLookup)(Properties);
        bool tableWrapperStatus = properties.TableWrapper.Active;
        properties.TableWrapper.Active = false;

        try
        {
          base.ClosePopup(closeMode);
        }
        finally
        {
          properties.TableWrapper.Active = tableWrapperStatus;
        }
      }
      else
      {
        base.ClosePopup(closeMode);
      }
    }

    /// <summary>
    /// Sets or returns the data value to be edited.
    /// </summary>
    public override object EditValue
    {
      get
      {
        return base.EditValue;
      }
      set
      {
        var properties = (RepositoryItemDataGridLookup)Properties;
        if (properties.WorkingStandalone)
        {
          // In standalone mode the edited value is passed as a one-element key for the initial
          // row.
          properties.SetInitialRow(new[]{ value });
        }

        base.EditValue = value;
      }
    }

    protected override EditorClassInfo EditorClassInfo
    {
      get
      {
        return RepositoryItemDataGridLookup.ClassInfo;
      }
    }

    protected override bool CanProcessAutoSearchText
    {
      get
      {
        // Typed characters start an auto search only while the popup is visible.
        return (PopupForm != null) && PopupForm.Visible;
      }
    }

    protected override bool AllowFireEditValueChanged
    {
      get
      {
        // Value-change events always fire while the popup is hidden. Otherwise the base decides.
        return base.AllowFireEditValueChanged || (PopupForm == null || !PopupForm.Visible);
      }
    }

    internal void CustomProcessAutoSearchChar(KeyPressEventArgs e)
    {
      ProcessAutoSearchChar(e);
    }

    protected override Size CalcPopupFormSize()
    {
      var size = base.CalcPopupFormSize();
      // The popup is twice as wide as the base calculation, for example 200 becomes 400.
      size.Width = size.Width * 2;
      return size;
    }

    /// <summary>
    /// Creates a form that is being activated when clicking the popup button.
    /// </summary>
    /// <returns>The form to be activated.</returns>
    protected override PopupBaseForm CreatePopupForm()
    {
      var popupForm = new DataPopupGridLookUpEditForm(this);
      popupForm.SizeChanged += this.PopupForm_SizeChanged;
      popupForm.FormClosed += this.PopupForm_FormClosed;
      popupForm.PopupClosed += this.PopupForm_PopupClosed;
      return popupForm;
    }

    /// <summary>
    /// Performs the additional operations after showing the popup form before the editor (loads data in the stand-alone mode).
    /// </summary>
    protected override void OnPopupShown()
    {
      base.OnPopupShown();

      var properties = (RepositoryItemDataGridLookup)Properties;
      // These handlers are attached on every popup show and detached in OnPopupClosed, so each
      // show and close must stay paired.
      properties.SqlExecutor.StartOperation += this.SqlExecutor_StartOperation;
      properties.SqlExecutor.Done += this.SqlExecutor_Done;

      var tableWrapper = properties.TableWrapper;
      var keyDataRow = properties.KeyDataRow;

      // The key row is first searched in the rows already in the view. A new load or seek happens
      // only when it is missing there.
      if (keyDataRow == null || !this.FindRowByKeyData())
      {
        bool wasActive = tableWrapper.DataTable.Active;
        // When the loaded data has unsaved modifications, the popup returns without touching the
        // wrapper, filter or sort, so those edits are kept.
        if (wasActive && tableWrapper.Active && tableWrapper.GetIsUnapplied())
        {
          return;
        }

        // The wrapper is switched off before the filter and sort are cleared, and stays off until
        // it is either reactivated or a seek query is started.
        tableWrapper.Active = false;
        properties.View.ActiveFilterCriteria = null;
        properties.View.SortInfo.Clear();

        // When data was already loaded but the key row was not among it, only the single matching
        // row is queried instead of reloading the whole table.
        if (wasActive && keyDataRow != null)
        {
          this.SeekLookupRow(properties, keyDataRow);
        }
        else
        {
          tableWrapper.Active = true;
        }
      }
      else
      {
        tableWrapper.Active = true;
      }

      this.UpdateCaptions();
    }

    /// <summary>
    /// Performes the search operation for the character specified.
    /// </summary>
    /// <param name="text">Text to start search.</param>
    /// <param name="startIndex">The row to start the search from (ignored).</param>
    /// <returns>The index of the row that contains the next look-up value that begins with the character specified.</returns>
    protected override int FindItem(string text, int startIndex)
    {
      // No item is reported until the editor is ready.
      if (!IsReady)
      {
        return -1;
      }

      var properties = (RepositoryItemDataGridLookup)(Properties);
      return properties.CustomFindItem(text, true);
    }

    /// <summary>
    /// Parses the value that is currently edited. It must be empty because this editor does not have the text edit box.
    /// </summary>
    protected override void ParseEditorValue()
    {
    }

    private bool FindRowByKeyData()
    {
      var properties = (RepositoryItemDataGridLookup)(Properties);
      if (properties.KeyDataRow == null)
      {
        return false;
      }

      int i = 0;
      bool found = false;
      // The loop stops at the first row whose referenced columns all match. That row gets the
      // focus.
      while (i != Int32.MinValue && i < properties.View.RowCount)
      {
        DataRow currentRow = ((RepositoryItemDataGridLookup)Properties).View.GetDataRow(i);
        found = true;
        for (int j = 0; j < properties.Constraint.ColumnInfo.Count; j++)
        {
          object left = currentRow[properties.Constraint.ColumnInfo[j].RefColumnName];
          // KeyDataRow is indexed by position, so its j-th value must belong to the j-th entry of
          // Constraint.ColumnInfo.
          object right = properties.KeyDataRow[j];

          var leftAsString = left as string;
          var rightAsString = right as string;
          // Two strings are compared case-insensitively with the invariant culture, so "abc"
          // matches "ABC". Any other pair must pass object.Equals, so a boxed 1 (int) does not
          // match a boxed 1L (long).
          if (leftAsString != null && rightAsString != null)
          {
            if (String.Compare(leftAsString, rightAsString, true, System.Globalization.CultureInfo.InvariantCulture) != 0)
            {
              found = false;
            }
          }
          else if (!object.Equals(left, right))
          {
            found = false;
          }

          if (!found)
          {
            break;
          }
        }

        if (found)
        {
          properties.View.FocusedRowHandle = i;
          break;
        }

        i++;
      }

      return found;
    }

    /// <summary>
    /// Performes the additional operations before hiding the pop-up form (saves the form size).
    /// </summary>
    /// <param name="closeMode">One of the <see cref="PopupCloseMode"/> values, specifying the mode to hide the pop-up window.</param>
    protected override void OnPopupClosed(PopupCloseMode closeMode)
    {
      // The size is stored before the base close handling runs, while PopupForm is still
      // referenced.
      KeepPopupFormSize(PopupForm.Size);
      base.OnPopupClosed(closeMode);

      var properties = (RepositoryItemDataGridLookup)Properties;
      properties.SqlExecutor.StartOperation -= this.SqlExecutor_StartOperation;
      properties.SqlExecutor.Done -= this.SqlExecutor_Done;
    }

    private string GetLookupDataSelectSql(IList<LookupColumnInfo> columnInfo, object[] values)
    {
      var properties = (RepositoryItemDataGridLookup)Properties;
      IDataConnectionSupport connectionSupport = properties.ConnectionSupport;
      IIocContainer container = ServiceManager.GetContainer(connectionSupport.Provider);
      var dmlGenerator = container.Resolve<IDmlGenerator>();
      var typesMap = container.Resolve<IProviderTypesMap>();

      var parameters = new DmlParameters(String.Empty);

      var columInfo = new DmlColumnInfo();

      // With two key columns and values 5 and null, the result is the original query followed by "
      // WHERE  <col1>=5 AND <col2> IS NULL". The quoting comes from NameConverter and the literal
      // from the DML generator.
      const string template = "{0} WHERE {1}";

      var whereClause = new StringBuilder();
      for (int i = 0; i < columnInfo.Count; i++)
      {
        whereClause.Append(" ");
        if (i > 0)
        {
          whereClause.Append("AND ");
        }

        // The values array must hold at least as many entries as columnInfo, or indexing throws.
        object val = values[i];
        bool valueIsNull = MiscUtils.IsNull(val);

        string columnName = properties.NameConverter.Validate(columnInfo[i].RefColumnName, ValidateOptions.Quote | ValidateOptions.Column);

        if (valueIsNull)
        {
          whereClause.Append(columnName).Append(" IS NULL");
        }
        else
        {
          // A single DmlColumnInfo is reused for every column. Its type is overwritten from each
          // value's runtime type just before that value is formatted.
          columInfo.ColumnType = columInfo.ConvertType = typesMap.TypeToColumnType(val.GetType()).Name;
          string valueStr = dmlGenerator.FormatValue(parameters, columInfo, val);
          whereClause.Append(columnName).Append("=").Append(valueStr);
        }
      }

      return String.Format(System.Globalization.CultureInfo.InvariantCulture, template, properties.OriginalQuery, whereClause);
    }

    private void PopupForm_SizeChanged(object sender, EventArgs e)
    {
      if (sender == PopupForm)
      {
        // The wait indicator is re-centred whenever the popup is resized. For example, a 300 px
        // high form with a 40 px high control gives Top = 130.
        this.waitControl.Top = (PopupForm.Height - this.waitControl.Height) / 2;
        this.waitControl.Left = (PopupForm.Width - this.waitControl.Width) / 2;
      }
    }

    private void PopupForm_FormClosed(object sender, FormClosedEventArgs e)
    {
      DataPopupGridLookUpEditForm popup = (DataPopupGridLookUpEditForm)sender;
      // All three handlers attached in CreatePopupForm are detached here, so a closed form keeps
      // no reference to this editor.
      popup.SizeChanged -= this.PopupForm_SizeChanged;
      popup.FormClosed -= this.PopupForm_FormClosed;
      popup.PopupClosed -= this.PopupForm_PopupClosed;
    }

    private void PopupForm_PopupClosed(object sender, EventArgs e)
    {
      Form popup = (Form)sender;
      // The indicator may already have been removed by SqlExecutor_Done, so it is checked before
      // removal.
      if (popup.Controls.Contains(this.waitControl))
      {
        popup.Controls.Remove(this.waitControl);
      }
    }

    private bool CheckColumns()
    {
      // True means the grid columns must be repopulated. It also returns true when the list or the
      // view is missing, or when the counts differ.
      ITypedList list = (ITypedList)((System.ComponentModel.IListSource) Properties.DataSource).GetList();
      if (list == null)
      {
        return true;
      }

      if (Properties.View == null)
      {
        return true;
      }

      PropertyDescriptorCollection descriptors = list.GetItemProperties(null);
      if (descriptors.Count != Properties.View.Columns.Count)
      {
        return true;
      }

      for (int i = 0; i < descriptors.Count; i++)
      {
        // Columns are compared by position, so the same fields in a different order also count as
        // a mismatch.
        if (descriptors[i].Name != Properties.View.Columns[i].FieldName
            || descriptors[i].PropertyType != Properties.View.Columns[i].ColumnType)
        {
          return true;
        }
      }

      return false;
    }

    private void UpdateCaptions()
    {
      if (Properties.View == null || Properties.View.Columns.Count == 0)
      {
        return;
      }

      Properties.View.ColumnPanelRowHeight = DataViewEditorHelper.CalcMinColumnRowHeight(Properties.View, -1, 2);

      var dataTable = ((DataTableGridWrapper)Properties.DataSource).DataTable;
      var connectionSupport = dataTable.GetInfo().DataConnectionSupport;
      var schema = dataTable.GetInfo().Schema;
      foreach (GridColumn column in Properties.View.Columns)
      {
        // Schema rows are looked up by column handle, so the schema row order must follow the
        // column order.
        column.Caption = DataViewEditorHelper.AddTypeStringToColumnHeader(schema.Rows[column.ColumnHandle], connectionSupport.Provider, column.Caption);
      }
    }

    private void SqlExecutor_Done(object sender, EventArgs e)
    {
      if (PopupForm == null)
      {
        return;
      }

      // The data source is re-bound to the popup grid each time a fetch completes.
      Properties.View.GridControl.DataSource = Properties.DataSource;

      if (PopupForm.Controls.Contains(this.waitControl))
      {
        PopupForm.Controls.Remove(this.waitControl);
      }

      // Columns are rebuilt only when none exist or when they no longer match the list's
      // properties. Captions are then reapplied, because rebuilding resets them.
      if (Properties.View.Columns.Count == 0 || this.CheckColumns())
      {
        Properties.View.DataController.RePopulateColumns();
        Properties.View.PopulateColumns();
        this.UpdateCaptions();
      }

      Properties.View.BestFitColumns();

      var properties = (RepositoryItemDataGridLookup)Properties;
      // Lookingup is set by SeekLookupRow. A finished seek focuses the first fetched row, if any,
      // and clears the flag instead of searching again.
      if (properties.StateObject.Lookingup)
      {
        properties.StateObject.Lookingup = false;
        if (properties.View.RowCount > 0)
        {
          properties.View.FocusedRowHandle = 0;
        }
      }
      else
      {
        var keyDataRow = properties.KeyDataRow;
        // A seek is only started while the wrapper still runs the original query. Results of any
        // other query are left as they are.
        if (keyDataRow != null && !this.FindRowByKeyData() && properties.TableWrapper.Query == properties.OriginalQuery)
        {
          SeekLookupRow(properties, keyDataRow);
        }
      }
    }

    private void SeekLookupRow(RepositoryItemDataGridLookup dataGridLookup, object[] values)
    {
      dataGridLookup.StateObject.Lookingup = true;

      // A running fetch is cancelled and awaited before its SQL and page length are replaced.
      if (!dataGridLookup.SqlExecutor.IsDone)
      {
        dataGridLookup.SqlExecutor.CancelAndWait();
      }

      dataGridLookup.SqlExecutor.Sql = this.GetLookupDataSelectSql(dataGridLookup.Constraint.ColumnInfo, values);
      dataGridLookup.SqlExecutor.PageLength = 1; // Fetch single row
      dataGridLookup.SqlExecutor.Start(false);
    }

    private void SqlExecutor_StartOperation(object sender, EventArgs e)
    {
      // Start notifications can arrive after disposal or before a popup exists, and are then
      // ignored.
      if (PopupForm == null || this.IsDisposed)
      {
        return;
      }

      // The wait indicator is added only while the popup is shown, and is brought to the front so
      // it covers the grid.
      if (PopupForm.Visible)
      {
        PopupForm.Controls.Add(this.waitControl);
        this.waitControl.BringToFront();
        this.waitControl.Visible = true;
      }
    }

    #region IClipboardUser Members

    /// <summary>
    /// Returns a value indicating whether some text is selected.
    /// </summary>
    public bool CanCopy
    {
      get { return this.Properties.View.SelectedRowsCount > 0; }
    }

    /// <summary>
    /// Returns a value whether editing (cutting) the field is allowed.
    /// </summary>
    public bool CanCut
    {
      get { return false; }
    }

    /// <summary>
    /// Returns a value whether copying the clipboard content to the editor is allowed.
    /// </summary>
    public bool CanPaste
    {
      get { return false; }
    }

     /// <summary>
    /// Copies the text to the clipboard.
    /// </summary>
    public void Copy()
    {
      Properties.View.CopyToClipboard();
    }

    /// <summary>
    /// Cuts the selected text to clipboard.
    /// </summary>
    public void Cut()
    {
    }

    /// <summary>
    /// Copies the content of clipboard to the editor.
    /// </summary>
    public void Paste()
    {
    }

    #endregion
  }
}
