/*
 * Grid-view support for editing table data: a column helper that sets up each column as the view
 * populates it, static routines for filters, row errors and update exceptions, and a list helper
 * for server data. On population, a column gets its caption, editability and filter options. Hints
 * in the extended properties of the underlying DataColumn then set the editor, alignment, sorting
 * and filtering. String and byte-array columns can get large-object editors chosen by size. Each
 * column editor is recorded so that its relayout handler can be detached when the view is
 * disposed. The filter popup relabels null checks, and PrepareFilterInfo turns those items into
 * null or not-null criteria.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Data.Helpers;
using DevExpress.Utils;
using Devart.SytaTor.Data;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views;
using DevExpress.XtraGrid.Scrolling;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using Devart.Shell.Controls;
using Devart.Shell;

namespace Devart.SytaTor
{
    /// <summary>
    /// Represents the DataGridView column helper class.
    /// </summary>
    internal class DataColumnViewHelper : ColumnViewHelper
    {
        /// <summary>
        /// Codes held in the nested FilterItem of filter-popup condition items; the popup handler
        /// and PrepareFilterInfo both match on them. DefaultFilterCondition marks an item that has
        /// no nested FilterItem, and such an item yields no filter.
        /// </summary>
        private const int ContainsFilterCondition = 1;
        private const int IsNullFilterCondition = 2;
        private const int IsNotNullFilterCondition = 3;
        private const int DefaultFilterCondition = 1000;

        /// <summary>
        /// Column editors that got a PropertiesChanged subscription, one entry per populated
        /// column, kept so that view_Disposed can unsubscribe them.
        /// </summary>
        private List<RepositoryItem> repositoryItems = new List<RepositoryItem>();

        /// <summary>
        /// Constructs an instance of DataColumnViewHelper.
        /// </summary>
        /// <param name="view">The view whose columns are wrapped by the helper.</param>
        public DataColumnViewHelper(ColumnView view)
            : base(view)
        {
            view.ColumnPopulated += new ColumnPopulatedDelegate(view_ColumnPopulated);
            view.ShowFilterPopupListBox += view_ShowFilterPopupListBox;
            view.Disposed += view_Disposed;
        }

        /// <summary>
        /// Ensures no lookup constraint parent keys are returned unfiltered
        /// by standalone data grid lookup editor.
        /// </summary>
        public static FilterColumnCollection UpdateFilterColumnCollection(FilterColumnCollection columns)
        {
            // For each column with a data-grid lookup editor, finds the column's position among
            // the constraint's columns. For example, field B in constraint columns (A, B) gives
            // ColumnInComplexKey 1 and then reorganizes the editor for that field. If the field is
            // absent, the lookup is replaced by a plain text editor. Other editors are left as
            // they are, and the same collection is returned.
            foreach (FilterColumn c in columns)
            {
                RepositoryItemDataGridLookup edit = c.ColumnEditor as RepositoryItemDataGridLookup;
                if (edit != null)
                {
                    bool found = false;
                    for (int i = 0; i < edit.Constraint.ColumnInfo.Count; i++)
                    {
                        if (edit.Constraint.ColumnInfo[i].ColumnName == c.FieldName)
                        {
                            edit.ColumnInComplexKey = i;
                            edit.ReorganizeForStandaloneWork(c.FieldName);
                            found = true;
                            break;
                        }
                    }

                    if (!found)
                    {
                        c.SetColumnEditor(new RepositoryItemTextEdit());
                    }
                }
            }
            return columns;
        }

        void view_ShowFilterPopupListBox(object sender, FilterPopupListBoxEventArgs e)
        {
            var columnEditor = e.Column.RealColumnEdit as IRepositoryItemLobEdit;

            // Walks backwards so that RemoveAt does not shift items still to be visited.
            for (int i = e.ComboBox.Items.Count - 1; i >= 0; i--)
            {
                FilterItem item = e.ComboBox.Items[i] as FilterItem;
                if (item != null)
                {
                    // Condition items keep their code in a nested FilterItem; plain value items
                    // have none and are left untouched.
                    FilterItem filterItem = item.Value as FilterItem;

                    if (filterItem != null)
                    {
                        //Show custom text
                        if (filterItem.Value.Equals(ContainsFilterCondition))
                        {
                            // The Contains entry is removed for columns whose large-object editor
                            // restricts filtering. The loop then stops, so lower entries keep
                            // their default text.
                            if (columnEditor != null && columnEditor.RestrictFiltering)
                            {
                                e.ComboBox.Items.RemoveAt(i);
                                break;
                            }
                        }
                        else if (filterItem.Value.Equals(IsNullFilterCondition))
                        {
                            item.Text = "(Is Null)";
                        }
                        else if (filterItem.Value.Equals(IsNotNullFilterCondition))
                        {
                            item.Text = "(Is Not Null)";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears data errors in the given data table.
        /// </summary>
        /// <param name="dataTable">The data table to be processed.</param>
        public static void ClearErrors(DataTable dataTable)
        {
            // Rows in the Added state keep their errors; every other row with errors is cleared.
            // Nothing happens when the table reports no errors.
            if (dataTable.HasErrors)
            {
                DataRow[] rows = dataTable.GetErrors();
                if (rows != null)
                {
                    foreach (DataRow row in rows)
                    {
                        if (row.RowState != DataRowState.Added)
                        {
                            row.ClearErrors();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Wraps the given exception to be displayed in a message box.
        /// </summary>
        /// <param name="e">The exception to be wrapped.</param>
        /// <returns>The exception that wraps the given exception.</returns>
        public static Exception WrapUpdateException(Exception e)
        {
            // Common data, argument, overflow and state errors become a MessageException that
            // keeps the original message and holds the original as inner exception.
            if (e is DbException || e is DataException || e is ArgumentException
                || e is OverflowException || e is InvalidOperationException)
            {
                return new MessageException(e.Message, e);
            }
            // A concurrency failure gets a message chosen by the failed row's state: Added maps to
            // the insert text, Deleted to the delete text, and any other state to the update text.
            if (e is DBConcurrencyException)
            {
                DataRow row = ((DBConcurrencyException)e).Row;
                if (row.RowState == DataRowState.Added)
                {
                    return new MessageException(DbErrorsRes.InsertCommandFailed, e);
                }
                if (row.RowState == DataRowState.Deleted)
                {
                    return new MessageException(DbErrorsRes.DeleteCommandFailed, e);
                }
                return new MessageException(DbErrorsRes.UpdateCommandFailed, e);
            }
            // Any other exception is returned unchanged.
            return e;
        }

        #region Filter commands

        /// <summary>
        /// Prepares the column filter info for the specified column and filter value.
        /// </summary>
        /// <param name="column">The grid column.</param>
        /// <param name="listBoxItem">The filter value.</param>
        /// <returns>The column filter info.</returns>
        public static ColumnFilterInfo PrepareFilterInfo(GridColumn column, FilterItem listBoxItem)
        {
            if (listBoxItem == null)
            {
                return null;
            }

            var fullFieldName = column.FieldName;

            // Example: an item whose nested FilterItem holds 2 yields an IsNull criterion on the
            // column's field name, and 3 yields IsNotNull. Code 1, or an item with no nested
            // FilterItem (which keeps 1000), returns null.
            int condition = DefaultFilterCondition;
            if (listBoxItem.Value is FilterItem)
                condition = (int)((FilterItem)listBoxItem.Value).Value;

            ColumnFilterInfo filterInfo = null;
            switch (condition)
            {
                case IsNullFilterCondition:
                    filterInfo = new ColumnFilterInfo(new OperandProperty(fullFieldName).IsNull());
                    break;
                case IsNotNullFilterCondition:
                    filterInfo = new ColumnFilterInfo(new OperandProperty(fullFieldName).IsNotNull());
                    break;
                default:
                    return null;
            }

            return filterInfo;
        }

        #endregion //filters

        #region Data controller initialization

        /// <summary>
        /// Gets the value of a |public| or |non-public| property or field with the specified name of the |value|.
        /// </summary>
        /// <param name="value">The object with properties.</param>
        /// <param name="name">The name of the property or the field.</param>
        /// <returns>The value of the property or the field.</returns>
        private static object GetValue(object value, string name)
        {
            // Searches only instance members, fields before properties. A member that is neither a
            // field nor a property returns null, the same as a member whose value is null.
            Type t = value.GetType();

            FieldInfo field = t.GetField(name,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (field != null)
            {
                return field.GetValue(value);
            }

            PropertyInfo property = t.GetProperty(name,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (property != null)
            {
                return property.GetValue(value, null);
            }

            return null;
        }

        #endregion

        #region InvalidValueException handling

        /// <summary>
        /// Handles column view's data exception.
        /// </summary>
        /// <param name="grid">Associated data grid view instance.</param>
        /// <param name="errorText">Error text.</param>
        /// <returns>An ExceptionMode.</returns>
        public static new ExceptionMode HandleInvalidValueException(DataGridControl grid, string errorText)
        {
            // Row errors are cleared only for IDbDataTable sources that are not in cached-updates
            // mode.
            DataTable dataTable = grid.DataSource as DataTable;
            if (dataTable != null)
            {
                var dt = dataTable as Data.IDbDataTable;
                if (dt != null && !dt.CachedUpdates)
                    ClearErrors(dataTable);
            }
            // If the grid cannot show the text at the editor, a message box shows it and the view
            // ignores the exception; otherwise the view is told to display the error.
            if (!grid.ShowEditorError(errorText))
            {
                ServiceManager.Messages.ShowError(grid, errorText);
                return ExceptionMode.Ignore;
            }
            return ExceptionMode.DisplayError;
        }

        /// <summary>
        /// Handles column view's InvalidRowException event.
        /// </summary>
        /// <param name="sender">View whose data exception is handled.</param>
        /// <param name="e">An event arguments.</param>
        internal static void view_InvalidRowException(ColumnView sender, InvalidRowExceptionEventArgs e)
        {
            DataTable dataTable = sender.GridControl.DataSource as DataTable;
            if (dataTable != null)
            {
                var dt = dataTable as Data.IDbDataTable;
                // Without cached updates, the table's row errors are cleared before the exception
                // is reported.
                if (dt != null && !dt.CachedUpdates)
                {
                    e.ExceptionMode = ExceptionMode.Ignore;
                    ClearErrors(dataTable);
                }
            }

            // The wrapped exception goes to the service manager, and the view is left with
            // NoAction.
            ServiceManager.HandleException(sender, WrapUpdateException(e.Exception));
            e.ExceptionMode = ExceptionMode.NoAction;
        }

        #endregion

        #region Event Handlers

        void view_ColumnPopulated(GridColumn column, DataColumnInfo info, int columnIndex)
        {
            if (column == null || info == null)
                return;

            // The caption is the raw field name, and values are grouped by exact value.
            column.Caption = column.FieldName;
            column.GroupInterval = ColumnGroupInterval.Value;

            // The rest of the setup applies only to views hosted in a DataGridControl.
            DataGridControl grid = view.GridControl as DataGridControl;
            if (grid == null)
                return;
            column.OptionsColumn.AllowEdit = !info.ReadOnly;
            // Server-mode views do not update the date filter at once when a date is checked or
            // changed.
            column.OptionsFilter.ImmediateUpdatePopupDateFilterOnCheck = column.View.IsServerMode
                ? DefaultBoolean.False : DefaultBoolean.Default;
            column.OptionsFilter.ImmediateUpdatePopupDateFilterOnDateChange = column.View.IsServerMode
                ? DefaultBoolean.False : DefaultBoolean.Default;

            CardView cardView = column.View as CardView;
            if (cardView != null)
            {
                Graphics g = Graphics.FromHwnd(grid.Handle);
                SizeF sf = g.MeasureString(column.Caption, cardView.Appearance.FieldCaption.Font);
                // Card width grows to fit the caption plus 100 pixels and never shrinks. For
                // example, a caption 57.6 pixels wide gives 58 + 100 = 158.
                int width = (int)(sf.Width + 0.5) + 100;
                if (cardView.CardWidth < width)
                    cardView.CardWidth = width;
            }

            RepositoryItem riEdit = null;
            DataTable dataTable = null;
            // The backing DataTable comes from the wrapper, or else from a DataTable or Table
            // member read by reflection; it stays null for other sources.
            object listSource = view.DataController.ListSource;
            if (listSource != null)
            {
                DataTableGridWrapper listWrapper = listSource as DataTableGridWrapper;
                if (listWrapper != null)
                    dataTable = listWrapper.DataTable as DataTable;

                if (dataTable == null)
                {
                    dataTable = GetValue(listSource, "DataTable") as DataTable;
                    if (dataTable == null)
                        dataTable = GetValue(listSource, "Table") as DataTable;
                }
            }

            // The table column is made nullable whatever the populated info says.
            if (dataTable != null)
                dataTable.Columns[info.Name].AllowDBNull = true;

            if (dataTable != null)
            {
                // Extended properties on the DataColumn act as hints: Editor supplies a repository
                // item and HAlignment sets the cell alignment. CanClientSort set to false turns
                // off sorting and grouping, and CanClientFilter set to false turns off filtering.
                if (dataTable.Columns[info.Name].ExtendedProperties.Contains("Editor"))
                {
                    riEdit = (RepositoryItem)dataTable.Columns[info.Name].ExtendedProperties["Editor"];
                }

                if (dataTable.Columns[info.Name].ExtendedProperties.Contains("HAlignment"))
                {
                    column.AppearanceCell.TextOptions.HAlignment = (HorzAlignment)dataTable.Columns[info.Name].ExtendedProperties["HAlignment"];
                }

                if (dataTable.Columns[info.Name].ExtendedProperties.Contains("CanClientSort") && ((bool)dataTable.Columns[info.Name].ExtendedProperties["CanClientSort"]) == false)
                {
                    column.OptionsColumn.AllowSort = DefaultBoolean.False;
                    column.OptionsColumn.AllowGroup = DefaultBoolean.False;
                }

                if (dataTable.Columns[info.Name].ExtendedProperties.Contains("CanClientFilter") && ((bool)dataTable.Columns[info.Name].ExtendedProperties["CanClientFilter"]) == false)
                    column.OptionsFilter.AllowFilter = false;
            }
            // When no editor is supplied, byte-array columns get the BLOB editor.
            if (riEdit == null && info.Type == typeof(byte[]))
                riEdit = LobEditInfo.BlobEditItem;
            if (riEdit == null && info.Type == typeof(string))
            {
                riEdit = LobEditInfo.ClobEditItem;
                // String columns get the CLOB editor only if their size is at least 200. Size
                // starts at 200, is taken from the size extended property, and is quartered for
                // multi-byte connection encodings. For example, 400 becomes 100, which drops the
                // editor.
                long size = 200;
                if (dataTable != null)
                {
                    DataColumn sqlc = dataTable.Columns[info.Name];
                    if (sqlc != null && sqlc.ExtendedProperties.Contains("size"))
                        size = (long)sqlc.ExtendedProperties["size"];
                    if (dataTable.GetInfo().DataConnectionSupport != null)
                    {
                        IDataConnectionSupport m = dataTable.GetInfo().DataConnectionSupport;
                        if (!((Encoding)m.GetProperty("Encoding")).IsSingleByte)
                            size /= 4;
                    }
                }
                else if (listSource is IList && ((IList) listSource).Count > 1)
                {
                    // A list source holding more than one item sets the size to 0, so no CLOB
                    // editor is used.
                    size = 0;
                }
                else
                {
                    // Otherwise the size is read from dataSize on the attribute of the source's
                    // Value whose Name equals the column caption. A dataSize that is not a boxed
                    // int is ignored, and 200 is kept.
                    object value = GetValue(listSource, "Value");
                    if (value != null)
                    {
                        IList attributes = GetValue(value, "Attributes") as IList;
                        if (attributes != null)
                            foreach (object attr in attributes)
                            {
                                string attrName = GetValue(attr, "Name") as string;
                                if (attrName != null && attrName == info.Caption)
                                {
                                    object attrSize = GetValue(attr, "dataSize");
                                    try
                                    {
                                        if (attrSize != null)
                                            size = (int)attrSize;
                                    }
                                    catch
                                    {
                                    }
                                    break;
                                }
                            }
                    }
                }
                if (size < 200)
                    riEdit = null;
      
            }

            // there is a bug in DevExpress controls: RepositoryItems property of grid control
            // sometimes returns an empty collection that allows all repository items.
            // so, ensure that the collection contains at least item for column's repository editor.
            column.View.GridControl.RepositoryItems.Add(riEdit);
            // When riEdit is null, the column keeps its default editor, and RealColumnEdit below
            // returns that editor.
            column.ColumnEdit = riEdit;
            if (riEdit is IValueViewer)
            {
                // Value-viewer editors show their buttons on the focused cell, unless the view
                // sets a mode other than Default.
                column.ShowButtonMode = view.OptionsView.ShowButtonMode == ShowButtonModeEnum.Default
                                            ? ShowButtonModeEnum.ShowForFocusedCell
                                            : view.OptionsView.ShowButtonMode;
            }

            // Nulls display as (null), and any later change to the editor's properties relays out
            // the view; the editor is recorded so this can be undone.
            column.RealColumnEdit.NullText = "(null)";
            column.RealColumnEdit.PropertiesChanged += view_PropertiesChanged;
            if (column.RealColumnEdit is RepositoryItemButtonEdit)
            {
                // Button editors need at least 25 pixels of width.
                column.MinWidth = 25;
            }
            repositoryItems.Add(column.RealColumnEdit);
        }

        void view_PropertiesChanged(object sender, EventArgs e)
        {
            // Any property change on a column editor relays out the whole view.
            if (view != null)
                view.LayoutChanged();
        }

        void view_Disposed(object sender, EventArgs e)
        {
            // Removes the handler once per recorded entry, which matches the one subscription made
            // per populated column.
            repositoryItems.ForEach(r => { r.PropertiesChanged -= view_PropertiesChanged; });
            repositoryItems.Clear();
        }

        #endregion
    }

    /// <summary>
    /// List helper that CustomServerDataController uses when it has a list source; it reports no
    /// property as a detail list.
    /// </summary>
    internal class ServerDataHelper : ListDataControllerHelper
    {
        public ServerDataHelper(DataControllerBase controller)
            : base(controller)
        {
        }

        protected override void UpdateDetachedIndex(object addedRow)
        {
            // The added row's position in the list becomes the detached index, or int.MinValue
            // when the row is not in the list.
            int needIndex = List.IndexOf(addedRow);
            DetachedListSourceRow = needIndex >= 0 ? needIndex : int.MinValue;
        }

        protected override bool IsDetailDescriptor(PropertyDescriptor descriptor)
        {
            return false;
        }
    }
}
