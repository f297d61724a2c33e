/*
 * Command handlers for the data editor's grid toolbar and menus, plus a read-only list that serves
 * rows in the grid's visible order. Each command has a Query…Status handler that sets Enabled and
 * Visible and an Execute… handler that acts on the focused grid view or opens a new document. The
 * query builder, report, chart and pivot grid documents are seeded from the select command of the
 * table that GetLobDataTable returns. Those execute handlers dereference that table, so they rely
 * on their status handlers having hidden the command when it is null. The remaining handlers
 * forward hint, focus and refresh events to members of the class.
 */
using Devart.SytaTor.Data.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Localization;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using Devart.SytaTor.Data;
using Devart.SytaTor.DataEditor;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExportImport;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.UI;

namespace Devart.SytaTor
{
	public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider, IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
	{
		private delegate bool ExecuteNonQueryDelegate(IWin32Window owner, string message);

		private delegate int InfoBoxDelegate(IWin32Window owner, string message, string caption, string[] buttonTexts, int defaultButton, int cancelButton, MessageIcon icon);

		/// <summary>
		/// Read-only list over a DataView in which position i is resolved through the ColumnView:
		/// first to a visible row handle, then to a data source index. The row is then taken from
		/// the grid's DataTableGridWrapper when there is one, otherwise from the view. Every
		/// mutating member throws NotSupportedException.
		/// </summary>
		private class DataViewListWrapper : IList, ICollection, IEnumerable, ITypedList, ITableSource
		{
			private DataView view_;

			private ColumnView columnView_;

			private DataTableGridWrapper wrapper_;

			/// <summary>
			/// Filled once in the constructor, so the column set stays fixed for the wrapper's
			/// lifetime.
			/// </summary>
			private PropertyDescriptorCollection properties_;

			public object this[int index]
			{
				get
				{
					if (wrapper_ != null)
					{
						// For example, when the grid is sorted descending over ten rows, index 0
						// maps to the first visible handle, whose data source index may be 9.
						return wrapper_[columnView_.GetDataSourceRowIndex(columnView_.GetVisibleRowHandle(index))];
					}
					return view_[columnView_.GetDataSourceRowIndex(columnView_.GetVisibleRowHandle(index))];
				}
				set
				{
					throw new NotSupportedException();
				}
			}

			/// <summary>
			/// The count comes from the DataView, not from the grid's visible rows that the indexer
			/// walks.
			/// </summary>
			public int Count => view_.Count;

			public bool IsFixedSize => true;

			public bool IsReadOnly => true;

			public bool IsSynchronized
			{
				get
				{
					throw new NotSupportedException();
				}
			}

			public object SyncRoot
			{
				get
				{
					throw new NotSupportedException();
				}
			}

			DataTable ITableSource.Table => view_.Table;

			public DataViewListWrapper(DataView view, ColumnView columnView)
			{
				view_ = view;
				columnView_ = columnView;
				// Null when the grid is bound to something other than a DataTableGridWrapper; rows
				// and properties then come from the DataView.
				wrapper_ = (columnView.DataSource as DataTableGridWrapper);
				// Must run after wrapper_ is set, because GetItemProperties picks its source from
				// wrapper_.
				properties_ = GetItemProperties(null);
			}

			/// <summary>
			/// dataRowsIndexes are visible positions passed to the indexer, and columnIndexes index
			/// into properties_. For example, columnIndexes {2, 0} yields property 2's value, then
			/// property 0's. The same array is overwritten and yielded for every row, so a caller
			/// that keeps rows must copy each one before advancing.
			/// </summary>
			public IEnumerable<object[]> EnumerateValues(IList<int> columnIndexes, int[] dataRowsIndexes)
			{
				object[] resultRow = new object[columnIndexes.Count];
				foreach (int index in dataRowsIndexes)
				{
					object value = this[index];
					for (int j = 0; j < resultRow.Length; j++)
					{
						resultRow[j] = properties_[columnIndexes[j]].GetValue(value);
					}
					yield return resultRow;
				}
			}

			public int Add(object value)
			{
				throw new NotSupportedException();
			}

			public void Clear()
			{
				throw new NotSupportedException();
			}

			public bool Contains(object value)
			{
				throw new NotSupportedException();
			}

			public void CopyTo(Array array, int index)
			{
				throw new NotSupportedException();
			}

			/// <summary>
			/// Enumerates in DataView order, not in the visible grid order that the indexer
			/// follows.
			/// </summary>
			public IEnumerator GetEnumerator()
			{
				return view_.GetEnumerator();
			}

			/// <summary>
			/// Descriptors come from the wrapper when present, so that they match the objects the
			/// indexer returns.
			/// </summary>
			public PropertyDescriptorCollection GetItemProperties(PropertyDescriptor[] listAccessors)
			{
				if (wrapper_ != null)
				{
					return wrapper_.GetItemProperties(listAccessors);
				}
				return ((ITypedList)view_).GetItemProperties(listAccessors);
			}

			/// <summary>
			/// The list name always comes from the DataView, even when a wrapper supplies the
			/// properties.
			/// </summary>
			public string GetListName(PropertyDescriptor[] listAccessors)
			{
				return ((ITypedList)view_).GetListName(listAccessors);
			}

			public int IndexOf(object value)
			{
				throw new NotSupportedException();
			}

			public void Insert(int index, object value)
			{
				throw new NotSupportedException();
			}

			public void Remove(object value)
			{
				throw new NotSupportedException();
			}

			public void RemoveAt(int index)
			{
				throw new NotSupportedException();
			}
		}

		private void QueryCommandEnabledStatus(ICommand sender, ref CommandStatus status, object parameter)
		{
			sender.Enabled = HasFocusedViewColumns();
		}

		/// <summary>
		/// Does nothing when the focused view is not a ColumnView.
		/// </summary>
		private void ExecuteClearSorting(ICommand sender, ref CommandStatus status, object parameter)
		{
			if (GridControl.FocusedView is ColumnView columnView)
			{
				columnView.ClearSorting();
			}
		}

		private void QueryColumnsCustomizationStatus(ICommand sender, ref CommandStatus status, object parameter)
		{
			// Enabled only for a focused ColumnView with at least one column.
			sender.Enabled = (GridControl.FocusedView is ColumnView && ((ColumnView)GridControl.FocusedView).Columns.Count > 0);
		}

		private void ExecuteColumnsCustomization(ICommand sender, ref CommandStatus status, object parameter)
		{
			// In card view, CVDataGridView opens the chooser. Otherwise the focused view is cast to GridView,
			// which throws for any other view type.
			if (CardViewMode)
			{
				CVDataGridView.ColumnsCustomization();
			}
			else
			{
				((GridView)GridControl.FocusedView).ColumnsCustomization();
			}
		}

		private void ExecuteEditOptions(ICommand sender, ref CommandStatus status, object parameter)
		{
			ServiceManager.Options.EditOptions("DataEditor\\General");
		}

		private void QueryPivotGridStatus(ICommand sender, ref CommandStatus status, object parameter)
		{
			// The pivot command shows when either the feature is available or GetLobDataTable returns a table.
			// The chart command below requires both.
			sender.Enabled = (sender.Visible = (ServiceManager.Features.IsAvailable("PivotGrid") || GetLobDataTable() != null));
		}

		private void QueryGenerateChartsStatus(ICommand sender, ref CommandStatus status, object parameter)
		{
			// Visibility and enabled state are set together from one value.
			sender.Visible = (sender.Enabled = (ServiceManager.Features.IsAvailable("DataReportCharts") && GetLobDataTable() != null));
		}

		private void ExecuteGenerateCharts(ICommand sender, ref CommandStatus status, object parameter)
		{
			IDataReportService service = ServiceManager.GetService<IDataReportService>();
			string database = null;
			// Only the property lookup checks for null. The CreateReport call below dereferences
			// dbDataTable, so it throws when GetLobDataTable returns null. The status query hides the command
			// in that case.
			IDbDataTable dbDataTable = GetLobDataTable();
			if (dbDataTable != null && dbDataTable.ExtendedProperties.Contains("Database"))
			{
				database = (string)dbDataTable.ExtendedProperties["Database"];
			}
			service.CreateReport(GetQueryOrTableName(), database, dbDataTable.SelectCommand, ConnectionSupport, ReportElementType.Chart);
			ServiceManager.Analytics.TrackFeature("DataViewer.GenerateCharts");
		}

		private void ExecuteNewQueryBuilder(ICommand sender, ref CommandStatus status, object parameter)
		{
			// The new design document is given its SQL, connection and layout before its window is
			// created.
			ISqlDocument document = (ISqlDocument)ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(string.Empty, "Design"), "Design", connectionSupport.Factory.EditorFactoryId, true, null, null, null);
			// The SQL is copied from GetLobDataTable's select command, which the status query requires to be
			// non-null.
			document.Sql = GetLobDataTable().SelectCommand.CommandText;
			((IConnectable)document).ConnectionSupport = ConnectionSupport;
			((ISupportSplittedLayout)document).IsMainViewProminent = true;
			ServiceManager.Windows.CreateDocumentWindow(document);
			ServiceManager.Analytics.TrackFeature("DataViewer.NewQueryBuilder");
		}

		private void QueryNewQueryBuilderStatus(ICommand sender, ref CommandStatus status, object parameter)
		{
			sender.Enabled = (sender.Visible = (GetLobDataTable() != null));
		}

		/// <summary>
		/// Same as chart generation but with no element type. It also dereferences dbDataTable,
		/// relying on QueryNewReportStatus to hide the command when the table is null.
		/// </summary>
		private void ExecuteNewReport(ICommand sender, ref CommandStatus status, object parameter)
		{
			IDataReportService service = ServiceManager.GetService<IDataReportService>();
			string database = null;
			IDbDataTable dbDataTable = GetLobDataTable();
			if (dbDataTable != null && dbDataTable.ExtendedProperties.Contains("Database"))
			{
				database = (string)dbDataTable.ExtendedProperties["Database"];
			}
			service.CreateReport(GetQueryOrTableName(), database, dbDataTable.SelectCommand, ConnectionSupport);
			ServiceManager.Analytics.TrackFeature("DataViewer.NewReport");
		}

		private void QueryNewReportStatus(ICommand sender, ref CommandStatus status, object parameter)
		{
			sender.Enabled = (sender.Visible = (GetLobDataTable() != null));
		}

		/// <summary>
		/// Takes its SQL from the dataTable field cast to IDbDataTable rather than from
		/// GetLobDataTable. It passes DataTable to the control of the new document's PivotGrid
		/// view.
		/// </summary>
		private void ExecuteNewPivotGrid(ICommand sender, ref CommandStatus status, object parameter)
		{
			ISqlDocument obj = (ISqlDocument)ServiceManager.Documents.CreateDocument(DocumentUtils.GenerateSqlMoniker(PivotGridSR.PivotGridMoniker, "PivotGrid"), "PivotGrid", connectionSupport.Factory.EditorFactoryId, true, null, null, null);
			((IConnectable)obj).ConnectionSupport = ConnectionSupport;
			obj.Sql = ((IDbDataTable)dataTable).SelectCommand.CommandText;
			((ISupportSplittedLayout)obj).IsMainViewProminent = true;
			((IDataAwarable)obj.Views["PivotGrid"].Control).DataTable = DataTable;
			ServiceManager.Windows.CreateDocumentWindow(obj);
			ServiceManager.Analytics.TrackFeature("DataViewer.NewPivotGrid");
		}

		private void QueryNewPivotGridStatus(ICommand sender, ref CommandStatus status, object parameter)
		{
			sender.Enabled = (sender.Visible = (dataTable != null));
		}

		private void OnPopupMenuShowing(object sender, PopupMenuShowingEventArgs e)
		{
			if (e.Menu is GridViewColumnMenu gridViewColumnMenu)
			{
				// Ungrouping is disabled while the grid is bound to the wrapper. First throws
				// InvalidOperationException if the menu has no item tagged MenuColumnUnGroup.
				gridViewColumnMenu.Items.First((DXMenuItem item) => (GridStringId)item.Tag == GridStringId.MenuColumnUnGroup).Enabled = !boundToWrapper;
			}
		}

		private void OnGridViewPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "ShowGroupPanel")
			{
				// This command's checked state mirrors the ShowGroupPanel option of the list view.
				showFilterRowCommand.Checked = LVDataGridView.OptionsView.ShowGroupPanel;
			}
		}

		private void OnHideHint(object sender, EventArgs e)
		{
			notificatorTooltipController.HideHint();
		}

		private void OnChildEnter(object sender, EventArgs e)
		{
			// Runs this control's enter handling when one of its children receives focus.
			OnEnter(e);
		}

		private void OnHideHintCore(object sender, EventArgs e)
		{
			notificatorTooltipController.HideHintCore();
		}

		private void RefreshWithoutAdditionalData()
		{
			StartRefreshCommand(false);
		}

		private void OnShowHintRequested(object sender, EventArgs e)
		{
			ShowHint(true);
		}

		private int GetDataSourceRowIndex(int handle)
		{
			// Converts a row handle of the active view into an index into its data source.
			return ActiveView.GetDataSourceRowIndex(handle);
		}

		private void RunRaiseLobDataChanged()
		{
			RaiseLobDataChanged();
		}

		private bool RunFetchMoreRows()
		{
			// backgroundFilling is cleared while FetchMoreRows runs and set to true again afterwards, even if FetchMoreRows throws.
			// It ends up true whatever its earlier value was.
			backgroundFilling = false;
			try
			{
				return FetchMoreRows();
			}
			finally
			{
				backgroundFilling = true;
			}
		}

		private void ShowPrintPreview()
		{
			// Only grids with more than 5000 rows prompt: 5001 rows asks before previewing, 5000
			// previews directly. Declining returns without a preview.
			if (gridControl.DefaultView.RowCount > 5000 && !ServiceManager.Messages.AskQuestion(null, DbStringsRes.PrintWarning))
			{
				return;
			}
            gridControl.ShowPrintPreview();
		}

		private void SelectFocusedColumnCells()
		{
            // Selects the focused column from the first to the last visible row.
            LVDataGridView.SelectCells(LVDataGridView.GetVisibleRowHandle(0), LVDataGridView.FocusedColumn, LVDataGridView.GetVisibleRowHandle(LVDataGridView.RowCount - 1), LVDataGridView.FocusedColumn);
		}

		private bool IsFocusedColumnRequired(DataRow schemaRow)
		{
			// object.Equals on a string is true only when the schema value is a string with the
			// same text.
			if (((ColumnView)gridControl.FocusedView).FocusedColumn.FieldName.Equals(schemaRow[SchemaTableColumn.ColumnName]))
			{
				// True only when AllowDBNull holds a boxed false; true, DBNull or any other value
				// gives false, so the column is treated as not required.
				return false.Equals(schemaRow[SchemaTableColumn.AllowDBNull]);
			}
			return false;
		}
	}
}
