/*
 * Configures a grid or card view for columns backed by a data table. For each populated column it
 * sets the caption and the editing and filter options. It picks an editor from the table column's
 * extended properties or from the column's data type. It also relabels the null entries in filter
 * popups. Its static helpers turn filter items into null filters, clear row errors and wrap data
 * exceptions for the grid's error events. Each editor it assigns is tracked, so that the handler
 * which relayouts the view can be removed when the view is disposed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.Reflection;
using System.Text;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Filtering;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Card;
using DevExpress.XtraGrid.Views.Grid;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.Shell;
using Devart.Shell.Controls;

namespace FT2
{
	internal class DataColumnViewHelper : ColumnViewHelper
	{
		/// <summary>
		/// Editors whose PropertiesChanged event is subscribed here. The list lets OnViewDisposed
		/// unsubscribe each one.
		/// </summary>
		private List<RepositoryItem> repositoryItems;

		public DataColumnViewHelper(ColumnView view) : base(view)
		{
			repositoryItems = new List<RepositoryItem>();
			view.ColumnPopulated += new ColumnPopulatedDelegate(OnColumnPopulated);
			view.ShowFilterPopupListBox += new FilterPopupListBoxEventHandler(OnShowFilterPopupListBox);
			view.Disposed += new EventHandler(OnViewDisposed);
		}

		/// <summary>
		/// For each filter column whose editor is an l2A, searches u2f().HFX() for an entry whose
		/// ColumnName matches the field. On a match, its index and the field name are passed to F2G
		/// and f2C. If nothing matches, the column gets a plain text editor. Columns with other
		/// editors are left alone, and the same collection is returned.
		/// </summary>
		public static FilterColumnCollection PrepareFilterColumns(FilterColumnCollection filterColumns)
		{
			foreach (FilterColumn filterColumn in filterColumns)
			{
				l2A _l2A = filterColumn.ColumnEditor as l2A;
				if (_l2A != null)
				{
					bool flag = false;
					for (int i = 0; i < _l2A.u2f().HFX().Count; i++)
					{
						if (_l2A.u2f().HFX()[i].ColumnName == filterColumn.FieldName)
						{
							_l2A.F2G(i);
							_l2A.f2C(filterColumn.FieldName);
							flag = true;
							break;
						}
					}
					if (!flag)
					{
						filterColumn.SetColumnEditor(new RepositoryItemTextEdit());
					}
				}
			}
			return filterColumns;
		}

		/// <summary>
		/// Walks the popup items from last to first, so RemoveAt does not shift items that are
		/// still to be visited. An item whose nested value is 1 is removed when the column's LOB
		/// editor restricts filtering, and the scan stops there. Values 2 and 3 get the captions
		/// that CreateNullFilterInfo turns into null filters.
		/// </summary>
		private void OnShowFilterPopupListBox(object sender, FilterPopupListBoxEventArgs e)
		{
			IRepositoryItemLobEdit editor = e.Column.RealColumnEdit as IRepositoryItemLobEdit;
			for (int i = e.ComboBox.Items.Count - 1; i >= 0; i--)
			{
				FilterItem filterItem = e.ComboBox.Items[i] as FilterItem;
				if (filterItem != null)
				{
					FilterItem filterItem2 = filterItem.Value as FilterItem;
					if (filterItem2 != null)
					{
						if (filterItem2.Value.Equals(1) && editor != null && editor.RestrictFiltering)
						{
							e.ComboBox.Items.RemoveAt(i);
							return;
						}
						if (filterItem2.Value.Equals(2))
						{
							filterItem.Text = "(Is Null)";
						}
						else
						if (filterItem2.Value.Equals(3))
						{
							filterItem.Text = "(Is Not Null)";
						}
					}
				}
			}
		}

		/// <summary>
		/// Clears the errors on each row that has errors, except newly added rows, which keep their
		/// error marks. Does nothing when the table reports no errors.
		/// </summary>
		public static void ClearRowErrors(DataTable table)
		{
			if (table.HasErrors)
			{
				DataRow[] errors = table.GetErrors();
				if (errors != null && errors.Length != 0)
				{
					DataRow[] array = errors;
					foreach (DataRow dataRow in array)
					{
						if (dataRow.RowState != DataRowState.Added)
						{
							dataRow.ClearErrors();
						}
					}
				}
			}
		}

		/// <summary>
		/// Data, database, argument, overflow and invalid-operation errors become a
		/// MessageException that keeps the original message. A DBConcurrencyException reports the
		/// failed command based on the row state: Added means insert, Deleted means delete, and any
		/// other state means update. Other exceptions are returned unchanged.
		/// </summary>
		public static Exception WrapException(Exception e)
		{
			if (e is DataException || e is DbException || e is ArgumentException || e is OverflowException || e is InvalidOperationException)
			{
				return new MessageException(e.Message, e);
			}
			DBConcurrencyException ex = e as DBConcurrencyException;
			if (ex != null)
			{
				DataRow row = ex.Row;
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
			return e;
		}

		/// <summary>
		/// Builds a filter only for an item that wraps a FilterItem with value 2 (IsNull) or 3
		/// (IsNotNull). The default of 1000 matches no case, so plain items and null both give
		/// null. Example: value 3 on field Name gives a filter for Name is not null.
		/// </summary>
		public static DevExpress.XtraGrid.Columns.ColumnFilterInfo CreateNullFilterInfo(GridColumn column, FilterItem value)
		{
			if (value == null)
			{
				return null;
			}
			string fieldName = column.FieldName;
			int num = 1000;
			DevExpress.XtraGrid.Columns.ColumnFilterInfo result = null;
			if (value.Value is FilterItem)
			{
				num = (int)((FilterItem)value.Value).Value;
			}
			switch (num)
			{
			case 2:
				result = new DevExpress.XtraGrid.Columns.ColumnFilterInfo(new OperandProperty(fieldName).IsNull());
				break;
			case 3:
				result = new DevExpress.XtraGrid.Columns.ColumnFilterInfo(new OperandProperty(fieldName).IsNotNull());
				break;
			default:
				return null;
			}
			return result;
		}

		/// <summary>
		/// Reads a field or property by name, public or not, trying fields first. Returns null when
		/// neither exists, so callers can chain lookups with null checks.
		/// </summary>
		private static object GetMemberValue(object instance, string name)
		{
			Type type = instance.GetType();
			FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (field != null)
			{
				return field.GetValue(instance);
			}
			PropertyInfo property = type.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			if (property != null)
			{
				return property.GetValue(instance, null);
			}
			return null;
		}

		/// <summary>
		/// Without cached updates, row errors are cleared first, so a failed edit leaves no error
		/// marks. If the grid does not show the error itself, the message service shows it and the
		/// grid ignores the exception. Otherwise the grid displays the error.
		/// </summary>
		public static ExceptionMode HandleEditorError(DataGridControl dataGridControl, string s)
		{
			DataTable dataTable = dataGridControl.DataSource as DataTable;
			if (dataTable != null)
			{
				IDbDataTable dbDataTable = dataTable as IDbDataTable;
				if (dbDataTable != null && !dbDataTable.CachedUpdates)
				{
					ClearRowErrors(dataTable);
				}
			}
			if (!dataGridControl.ShowEditorError(s))
			{
				ServiceManager.Messages.ShowError(dataGridControl, s);
				return ExceptionMode.Ignore;
			}
			return ExceptionMode.DisplayError;
		}

		/// <summary>
		/// Without cached updates, row errors are cleared. The exception is then wrapped and passed
		/// to the shared handler, and the mode always ends as NoAction.
		/// </summary>
		internal static void HandleInvalidRowException(ColumnView view, InvalidRowExceptionEventArgs e)
		{
			DataTable dataTable = view.GridControl.DataSource as DataTable;
			if (dataTable != null)
			{
				IDbDataTable dbDataTable = dataTable as IDbDataTable;
				if (dbDataTable != null && !dbDataTable.CachedUpdates)
				{
					e.ExceptionMode = ExceptionMode.Ignore;
					ClearRowErrors(dataTable);
				}
			}
			ServiceManager.HandleException(view, WrapException(e.Exception));
			e.ExceptionMode = ExceptionMode.NoAction;
		}

		private void OnColumnPopulated(GridColumn gridColumn, DevExpress.Data.DataColumnInfo info, int visibleIndex)
		{
			// Columns without a grid column or column info are left as the grid created them.
			if (gridColumn == null || info == null)
			{
				return;
			}
			// The caption and grouping are set for any grid control. The settings below apply only
			// under a DataGridControl.
			gridColumn.Caption = gridColumn.FieldName;
			gridColumn.GroupInterval = ColumnGroupInterval.Value;
			DataGridControl dataGridControl = this.view.GridControl as DataGridControl;
			if (dataGridControl == null)
			{
				return;
			}
			gridColumn.OptionsColumn.AllowEdit = !info.ReadOnly;
			// In server mode, the date filter popup does not update at once on a check or a date
			// change.
			gridColumn.OptionsFilter.ImmediateUpdatePopupDateFilterOnCheck = ((!gridColumn.View.IsServerMode) ? DefaultBoolean.Default : DefaultBoolean.False);
			gridColumn.OptionsFilter.ImmediateUpdatePopupDateFilterOnDateChange = ((!gridColumn.View.IsServerMode) ? DefaultBoolean.Default : DefaultBoolean.False);
			// Card views are widened to fit the caption text, rounded to the nearest whole number,
			// plus 100. For example, a caption 62.4 wide gives 62 + 100 = 162.
			CardView cardView = gridColumn.View as CardView;
			if (cardView != null)
			{
				Graphics graphics = Graphics.FromHwnd(dataGridControl.Handle);
				SizeF sizeF = graphics.MeasureString(gridColumn.Caption, cardView.Appearance.FieldCaption.Font);
				int num = (int)(sizeF.Width + 0.5f) + 100;
				if (cardView.CardWidth < num)
				{
					cardView.CardWidth = num;
				}
			}
			RepositoryItem repositoryItem = null;
			DataTable dataTable = null;
			// Finds the backing DataTable, first through a DataTableGridWrapper and then through a
			// member named DataTable or Table, found by reflection.
			object obj = ((DevExpress.Data.DataControllerBase)view.DataController).ListSource;
			if (obj != null)
			{
				DataTableGridWrapper dataTableGridWrapper = obj as DataTableGridWrapper;
				if (dataTableGridWrapper != null)
				{
					dataTable = (dataTableGridWrapper.DataTable as DataTable);
				}
				if (dataTable == null)
				{
					dataTable = (GetMemberValue(obj, "DataTable") as DataTable);
					if (dataTable == null)
					{
						dataTable = (GetMemberValue(obj, "Table") as DataTable);
					}
				}
			}
			if (dataTable != null)
			{
				dataTable.Columns[info.Name].AllowDBNull = true;
			}
			// Extended properties on the table column can supply the editor and the cell
			// alignment. A CanClientSort value of false turns off sorting and grouping, and a
			// CanClientFilter value of false turns off filtering.
			if (dataTable != null)
			{
				if (dataTable.Columns[info.Name].ExtendedProperties.Contains("Editor"))
				{
					repositoryItem = (RepositoryItem)dataTable.Columns[info.Name].ExtendedProperties["Editor"];
				}
				if (dataTable.Columns[info.Name].ExtendedProperties.Contains("HAlignment"))
				{
					gridColumn.AppearanceCell.TextOptions.HAlignment = (HorzAlignment)dataTable.Columns[info.Name].ExtendedProperties["HAlignment"];
				}
				if (dataTable.Columns[info.Name].ExtendedProperties.Contains("CanClientSort") && !(bool)dataTable.Columns[info.Name].ExtendedProperties["CanClientSort"])
				{
					gridColumn.OptionsColumn.AllowSort = DefaultBoolean.False;
					gridColumn.OptionsColumn.AllowGroup = DefaultBoolean.False;
				}
				if (dataTable.Columns[info.Name].ExtendedProperties.Contains("CanClientFilter") && !(bool)dataTable.Columns[info.Name].ExtendedProperties["CanClientFilter"])
				{
					gridColumn.OptionsFilter.AllowFilter = false;
				}
			}
			// When no editor was supplied, byte-array columns get H4N and string columns get L4L.
			if (repositoryItem == null && info.Type == typeof(byte[]))
			{
				repositoryItem = LobEditInfo.H4N();
			}
			if (repositoryItem == null && info.Type == typeof(string))
			{
				repositoryItem = LobEditInfo.L4L();
				// Strings start with a size of 200 and keep L4L only if the final size is at least
				// 200. With a table, the size is read from the "size" property and divided by 4
				// when the connection encoding is multi-byte. So 800 becomes 200 and keeps the
				// editor, while 400 becomes 100 and drops it.
				long num2 = 200L;
				if (dataTable != null)
				{
					DataColumn dataColumn = dataTable.Columns[info.Name];
					if (dataColumn != null && dataColumn.ExtendedProperties.Contains("size"))
					{
						num2 = (long)dataColumn.ExtendedProperties["size"];
					}
					if (dataTable.GetInfo().DataConnectionSupport != null)
					{
						IDataConnectionSupport dataConnectionSupport = dataTable.GetInfo().DataConnectionSupport;
						if (!((Encoding)dataConnectionSupport.GetProperty("Encoding")).IsSingleByte)
						{
							num2 /= 4L;
						}
					}
				}
				else if (obj is IList && ((IList)obj).Count > 1)
				{
					// A list source with more than one item and no table sets the size to 0, so
					// L4L is dropped.
					num2 = 0L;
				}
				else
				{
					// Otherwise the size comes from the dataSize of the entry in Value.Attributes
					// whose Name equals the caption. A missing or non-int value leaves the size at
					// 200 and ends the search.
					object obj2 = GetMemberValue(obj, "Value");
					if (obj2 != null)
					{
						IList list = GetMemberValue(obj2, "Attributes") as IList;
						if (list != null)
						{
							foreach (object item in list)
							{
								string text = GetMemberValue(item, "Name") as string;
								if (text != null && text == info.Caption)
								{
									object obj3 = GetMemberValue(item, "dataSize");
									try
									{
										if (obj3 != null)
										{
											num2 = (int)obj3;
										}
										break;
									}
									catch
									{
										break;
									}
								}
							}
						}
					}
				}
				if (num2 < 200)
				{
					repositoryItem = null;
				}
			}
			((DevExpress.XtraEditors.Container.EditorContainer)gridColumn.View.GridControl).RepositoryItems.Add(repositoryItem);
			// The chosen editor, which may be null, is registered with the grid and assigned to
			// the column. RealColumnEdit below is the editor actually in effect.
			gridColumn.ColumnEdit = repositoryItem;
			if (repositoryItem is IValueViewer)
			{
				// Value-viewer editors take the view's button mode, or show their buttons for the
				// focused cell when the view leaves the mode at Default.
				gridColumn.ShowButtonMode = ((base.view.OptionsView.ShowButtonMode != ShowButtonModeEnum.Default) ? base.view.OptionsView.ShowButtonMode : ShowButtonModeEnum.ShowForFocusedCell);
			}
			// Null values show as (null). Any change to the editor's properties relayouts the view
			// until the view is disposed.
			gridColumn.RealColumnEdit.NullText = "(null)";
			gridColumn.RealColumnEdit.PropertiesChanged += new EventHandler(OnEditorPropertiesChanged);
			if (gridColumn.RealColumnEdit is RepositoryItemButtonEdit)
			{
				// Button editors get a minimum width that leaves room for the button.
				gridColumn.MinWidth = 25;
			}
			repositoryItems.Add(gridColumn.RealColumnEdit);
		}

		/// <summary>
		/// A change to any tracked editor's properties forces a layout pass on the view.
		/// </summary>
		private void OnEditorPropertiesChanged(object sender, EventArgs args)
		{
			if (view != null)
			{
				view.LayoutChanged();
			}
		}

		/// <summary>
		/// Unhooks every tracked editor and empties the list, so editors that outlive the view no
		/// longer ask the disposed view for a layout.
		/// </summary>
		private void OnViewDisposed(object sender, EventArgs args)
		{
			repositoryItems.ForEach(delegate(RepositoryItem editor)
			{
				editor.PropertiesChanged -= new EventHandler(OnEditorPropertiesChanged);
			});
			repositoryItems.Clear();
		}
	}
}
