/*
 * Command status and execute handlers for the data editor grid. Each GetStatus handler reads grid,
 * selection, paging and view state and sets the shell command's Enabled, Visible, Checked or Text;
 * each Execute handler runs the matching action, mostly by calling other members of this control.
 * The filter-by-value pair works in two steps: the status handler builds a caption from the
 * focused cell, and the execute handler builds a criteria string with a "?" placeholder that is
 * bound to the focused value. GetColumnTypeOfFocusedColumn finds the type shared by the selected
 * cells, which decides whether the set-empty-string, set-current-date and set-zero commands are
 * offered. Several status handlers also check the navigator's EndEdit action.
 */
using Devart.SytaTor.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using Devart.Common;
using Devart.SytaTor.Data.Interfaces;
using Devart.SytaTor.DataExportImport;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.Resources;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common.Utils;

using DevExpress.Data.Filtering;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;

namespace Devart.SytaTor
{
	public partial class DataTableEditorControl : Devart.Shell.Controls.ToolWindowControlWithToolbar, ILobDataProvider, Devart.Shell.ITextSearchProvider, IDataTableEditor, IDataAwarable, Devart.Shell.IErrorProvider, Devart.Shell.ICommandTarget, Devart.Shell.IClipboardUser
	{
		#region Command Handlers

		/// <summary>
		/// Decides whether a filter-by-value command is enabled and sets its caption. externalCheck
		/// starts from CheckSelectionSupported and the focused column's AllowFilter, and can then
		/// be cleared by the row, value or LOB checks below. Whatever its final value, it becomes
		/// command.Enabled.
		/// </summary>
		private void OnHandlerGetStatus_ByFilterSelected(DataTableEditorControl target, Devart.Shell.ICommand command)
		{
			bool externalCheck = target != null && CheckSelectionSupported(target, command.Name);
			ColumnView gridView = (ColumnView)target.GridControl.FocusedView;

			// A missing focused column gives false through the null-conditional and ??, so the
			// command is disabled.
			externalCheck &= gridView.FocusedColumn?.OptionsFilter.AllowFilter ?? false;
			if (externalCheck)
			{
				if (gridView.IsValidRowHandle(gridView.FocusedRowHandle) && gridView.FocusedColumn != null)
				{
					string columnName = gridView.FocusedColumn.FieldName;
					if (MiscUtils.IsNull(gridView.FocusedValue))
					{
						// For a null cell, only FilterEqual and FilterNotEqual get a caption, "Is
						// Null" or "Is Not Null". Any other filter command is hidden.
						if (command.Name == "FilterEqual")
							command.Text = string.Format(CultureInfo.CurrentCulture, "{0} Is Null", columnName);
						else if (command.Name == "FilterNotEqual")
							command.Text = string.Format(CultureInfo.CurrentCulture, "{0} Is Not Null", columnName);
						else
							command.Visible = false;
					}
					else
					{
						// For LOB columns, a view info is created and given the focused value to
						// learn how the cell would display. Long CLOB text or a BLOB shown as an
						// icon cannot serve as a filter value.
						RepositoryItemLobEdit lobEditItem = gridView.FocusedColumn.RealColumnEdit as RepositoryItemLobEdit;
						if (lobEditItem != null)
						{
							LobEditViewInfo viewInfo = lobEditItem.CreateViewInfo() as LobEditViewInfo;
							if (!lobEditItem.AllowFilter)
								externalCheck = false;
							else if (viewInfo != null)
							{
								viewInfo.EditValue = gridView.FocusedValue;
								if (viewInfo is ClobEditViewInfo)
								{
									ClobEditViewInfo cViewInfo = (ClobEditViewInfo)viewInfo;
									if (cViewInfo.HasLongText)
										externalCheck = false;
								}
								else if (viewInfo is BlobEditViewInfo)
								{
									BlobEditViewInfo bViewInfo = (BlobEditViewInfo)viewInfo;
									IRepositoryItemLobEdit lobEdit = bViewInfo.Item as IRepositoryItemLobEdit;
									if (lobEdit != null && lobEdit.DisplayIcon)
										externalCheck = false;
								}
							}
						}

						if (externalCheck)
						{
							// The caption uses the trimmed display text, capped at 50 characters.
							// For example, a 60-character value becomes its first 50 characters
							// plus "...", 53 in all. GetFilterFormat supplies the format, with {0}
							// as the column name and {1} as the value.
							string currentValue = gridView.GetRowCellDisplayText(gridView.FocusedRowHandle, gridView.FocusedColumn).Trim();
							int maxLength = 50;
							if (currentValue.Length > maxLength)
								currentValue = currentValue.Substring(0, maxLength) + "...";

							command.Text = string.Format(CultureInfo.CurrentCulture, GetFilterFormat(command.Name), columnName, currentValue);
						}
					}
				}
				else
					externalCheck = false;
			}
			// A null cell on a disabled command is hidden entirely instead of being shown greyed
			// out.
			if (MiscUtils.IsNull(gridView.FocusedValue) && !externalCheck)
				command.Visible = false;
			// A disabled command gets a generic caption built from the glossary words for column
			// and value, so its text does not keep the column name and value set on an earlier
			// status pass.
			if (!externalCheck)
				command.Text = string.Format(CultureInfo.CurrentCulture, GetFilterFormat(command.Name), Devart.Shell.GlossaryRes.Column, Devart.Shell.GlossaryRes.Value);
			command.Enabled = externalCheck;
		}

		/// <summary>
		/// The check runs against this control, not against target.
		/// </summary>
		private void OnHandlerGetStatus_FilterSelected(DataTableEditorControl target, Devart.Shell.ICommand command)
		{
			command.Enabled = CheckSelectionSupported(this, command.Name);
		}

		/// <summary>
		/// Applies the filter. The criteria string holds "?" for a non-null value, and TryParse
		/// binds gridView.FocusedValue to it, so the value is never formatted into the text.
		/// Assigning FilterInfo replaces any filter already set on the focused column.
		/// </summary>
		private static void OnHandlerExecute_FilterSelected(DataTableEditorControl target, Devart.Shell.ICommand command)
		{
			ColumnView gridView = (ColumnView)target.GridControl.FocusedView;
			string where = GenerateFilterSelectedString(command, gridView);

			gridView.FocusedColumn.FilterInfo = new ColumnFilterInfo(CriteriaOperator.TryParse(where, gridView.FocusedValue));
		}

		/// <summary>
		/// Puts the field name in brackets, e.g. "[Price]". A null value yields an "Is Null" or "Is
		/// Not Null" expression; any other command on a null value throws NotSupportedException, a
		/// case the status handler hides. Otherwise the command's format is filled with the
		/// bracketed name and "?" under InvariantCulture.
		/// </summary>
		private static string GenerateFilterSelectedString(Devart.Shell.ICommand command, ColumnView gridView)
		{
			string columnName = "[" + gridView.FocusedColumn.FieldName + "]";

			if (MiscUtils.IsNull(gridView.FocusedValue))
			{
				if (command.Name == "FilterEqual")
					return columnName + " Is Null";
				else if (command.Name == "FilterNotEqual")
					return columnName + " Is Not Null";
				else
					throw new NotSupportedException(command.Name);
			}
			else
				return string.Format(CultureInfo.InvariantCulture, GetFilterFormat(command.Name), columnName, "?");
		}

		/// <summary>
		/// Returns the database column type shared by every selected cell in the focused row plus
		/// the focused column. It returns null if savedColumnInfos is null, if the focused view is not LVDataGridView, if a
		/// column has no entry in savedColumnInfos, or if the columns differ in type.
		/// </summary>
		private IDbColumnType GetColumnTypeOfFocusedColumn()
		{
			if (savedColumnInfos == null)
				return null;

			GridColumn[] cols = null;

			// Only LVDataGridView supplies selected cells. When another view has focus, cols stays
			// null and the result is null.
			if (gridControl.FocusedView == LVDataGridView)
				cols = LVDataGridView.GetSelectedCells(LVDataGridView.FocusedRowHandle);

			if (cols == null)
				return null;

			Type commonType = null;

			// Union adds the focused column even when it is not selected and removes duplicates.
			// Where drops a null focused column. For example, with cells selected in A and B and
			// the focus on C, all three must map to one type.
			foreach (GridColumn c in cols.Union(MiscUtils.Collect(new GridColumn[] { LVDataGridView.FocusedColumn }).Where(c => c != null)))
			{
				bool hasName = false;

				// Columns are matched by name against savedColumnInfos, and the first match wins.
				foreach (Devart.Shell.Controls.ColumnInfo ci in savedColumnInfos)
					if (c.FieldName == ci.Name)
					{
						if (commonType == null)
							commonType = ci.ColumnType;
						else if (commonType != ci.ColumnType)
							return null;
						hasName = true;
						break;
					}
				// A column missing from savedColumnInfos makes the common type unknown, so the whole result is
				// null.
				if (!hasName)
					return null;
			}

			// commonType is still null here when no column was checked at all, e.g. no selected
			// cells and no focused column.
			if (commonType == null)
				return null;

			// Maps the shared .NET type to the provider's database column type.
			return GetIProviderTypesMap().TypeToColumnType(commonType);
		}

		/// <summary>
		/// Takes the base table name first. If that is empty, it scans the schema rows for the
		/// first non-null BaseTableName; the check at the top of the loop stops the scan once a
		/// name is found. With no name at all, it returns "query".
		/// </summary>
		private string TryGetTableName()
		{
			String tableName = GetBaseTableName();

			DataTableInfo tableInfo = (DataTableInfo)dataTable.ExtendedProperties["DataTableInfo"];

			foreach (DataRow datarow in tableInfo.Schema.Rows)
			{
				if (!string.IsNullOrEmpty(tableName))
					break;

				object tableInSchema = datarow["BaseTableName"];

				if (!MiscUtils.IsNull(tableInSchema))
					tableName = tableInSchema.ToString();
			}

			if (string.IsNullOrEmpty(tableName))
				tableName = "query";

			return tableName;
		}

		/// <summary>
		/// True only when target has a selection and either the focused column's type supports the
		/// command in GetFilterCommands, or the focused value is null and the command is
		/// FilterEqual or FilterNotEqual.
		/// </summary>
		private bool CheckSelectionSupported(DataTableEditorControl target, string commandName)
		{
			if (target.HasSelection())
			{

				// This reads this control's gridControl focused view, not the target's, so both are
				// assumed to be the same control.
				GridColumn column = ((ColumnView)gridControl.FocusedView).FocusedColumn;
				// A null value is accepted for the equality pair whatever the column type, because
				// they become "Is Null" or "Is Not Null".
				if ((column != null && GetFilterCommands().CheckCommandSupportedForType(column.ColumnType, commandName)) ||
					(MiscUtils.IsNull(((ColumnView)gridControl.FocusedView).FocusedValue) &&
					(commandName == "FilterEqual" ||
					commandName == "FilterNotEqual")))
					return true;
			}

			return false;
		}

		private static void OnHandlerExecuteShowDataWindow(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, Object parameter)
		{
			// Finds the data window tool window and brings it forward. The command status is left
			// unchanged.
			Devart.Shell.IToolWindow ptw = ServiceManager.Windows.FindToolWindow(ToolWindows.DataWindow);
			ptw.Activate();
		}

		private static void OnHandlerGetStatus_ShowDataViewer(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, Object parameter)
		{
			Devart.Shell.IToolWindow toolWindow = ServiceManager.Windows.FindToolWindow(ToolWindows.DataViewer);
			// needFillWindow is read before Activate. DataViewerRequiresValue is published only
			// when the viewer's control did not exist before this call, so an existing viewer is
			// not refilled.
			bool needFillWindow = !toolWindow.IsControlCreated;

			toolWindow.Activate();
			ServiceManager.Analytics.TrackFeature("DataViewer.Show");
			if (needFillWindow)
				ServiceManager.Events.GetEvent<DataViewerRequiresValue>().Publish(EventArgs.Empty);
		}

		protected static void OnHandlerGetStatusDataForm_DisableIfMainWindowDisabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, Object parameter)
		{
			// Uses the Win32 IsWindowEnabled check on the main window handle. A disabled main
			// window hides and disables the command; otherwise the command is left as it was.
			if (!UnsafeNativeMethods.IsWindowEnabled(ServiceManager.MainWindow.Handle))
				command.Enabled = command.Visible = false;
		}

		protected static void OnHandlerGetStatusDataForm_EnableIfMainWindowDisabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, Object parameter)
		{
			// Shows and enables the command in every case.
			command.Enabled = command.Visible = true;
		}

		private static void OnHandlerExecute_ExportResultSetAsTable(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// The provider GUID comes from the current connection. Without a connection, it comes
			// from the first registered database provider. The export wizard is resolved from that
			// provider's container.
			IDataConnection connection = SytaTorUtils.GetCurrentConnection(true);
			Guid guid = connection != null ? connection.ConnectionSupport.Provider : ServiceManager.GetService<IDatabaseProviderService>()[0].Guid;
			IWizard wizard = ServiceManager.GetContainer(guid).Resolve<IWizard>("DataExportWizard");

			// ConnectionSupport is passed only when a connection exists; otherwise the wizard
			// starts without it.
			if (connection != null)
                wizard.SetProperty("ConnectionSupport", connection.ConnectionSupport);

			wizard.Execute();

			ServiceManager.Analytics.TrackFeature("DataViewer.ExportDataDatabase");
		}

		private void OnHandlerExecute_SelectAll(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			SelectAll();
			status = Devart.Shell.CommandStatus.Supported;
		}

		private void OnHandlerGetStatus_SelectAll(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// The command is always visible; CanSelectAll decides only whether it is enabled.
			command.Visible = true;
			command.Enabled = CanSelectAll;
			status = Devart.Shell.CommandStatus.Supported;
		}

		private void OnHandlerExecute_AutoColumnWidth(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			LVDataGridView.BestFitColumns();
			status = Devart.Shell.CommandStatus.Supported;
		}

		private void OnHandlerGetStatus_AutoColumnWidth(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Visible = true;
			// Best fit is offered only when the grid has at least one column.
			command.Enabled = LVDataGridView.Columns.Count > 0;
			status = Devart.Shell.CommandStatus.Supported;
		}

		private static void OnHandlerGetStatus_DisableIfEmptyTable(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Enables and shows the command unconditionally.
			command.Visible = true;
			command.Enabled = true;
		}

		private void OnHandlerExecute_LoadMoreData(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Loading runs through ExecuteWhenReady with the parameterless overload as the worker.
			ExecuteWhenReady(new System.Windows.Forms.MethodInvoker(OnHandlerExecute_LoadMoreData), true);
		}

		private void OnHandlerExecuteDataForm_PageSizeList(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			Devart.Shell.IListCommand listCommand = command as Devart.Shell.IListCommand;
			// The list text is parsed by TrySetPageLength. Text it rejects shows the invalid page
			// length error, and the page length is not changed by this handler.
			if (!this.TrySetPageLength(listCommand.Text, true))
				ServiceManager.Messages.ShowError(this, DataEditorSR.DataViewControl_InvalidPageLength);
		}

		private void OnHandlerGetStatus_PageSizeList(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			Devart.Shell.IListCommand sizeList = command as Devart.Shell.IListCommand;
			// Page size can be changed only in paginal mode, while no refresh is running and when
			// paginal options can be managed.
			command.Enabled = this.PaginalMode && !IsRefreshing && CanManagePaginalOptions;
			// On a fill pass, the 10, 100 and 1000 presets are added and the third is preselected.
			if (sizeList.FillItems)
			{
				sizeList.AddItem("10", -1);
				sizeList.AddItem("100", -1);
				sizeList.AddItem("1000", -1);
				sizeList.SelectedIndex = 2;
			}
			sizeList.Text = PageLength.ToString(CultureInfo.InvariantCulture);

			// The selection is recomputed from the current page length using an ordinal
			// comparison. A length with no preset, e.g. 250, makes FindIndex return -1, so no item
			// is selected.
			sizeList.SelectedIndex = Array.FindIndex(sizeList.Items, item => string.CompareOrdinal(item.Text, sizeList.Text) == 0);
		}

		private void OnHandlerGetStatus_OnExportToFileEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Export to file is allowed under the same condition as copying.
			command.Enabled = CanCopy;
		}

		private void OnHandlerGetStatus_OnCopyAsEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Copy-as and print both depend on CanManageSelection.
			command.Enabled = CanManageSelection();
		}

		private void OnHandlerGetStatus_OnPrintEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = CanManageSelection();
		}

		private void OnHandlerExecute_OnCopyWithHeader(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			CopyWithHeader();
			// The feature is tracked only after the copy call returns.
			ServiceManager.Analytics.TrackFeature("DataViewer.CopyWithHeader");
		}

		private void OnHandlerExecute_OnCopyColNames(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			CopySelectedColumnNames(false);
			ServiceManager.Analytics.TrackFeature("DataViewer.CopyColNames");
		}

		private void OnHandlerExecute_OnCopyColNamesTypes(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			CopySelectedColumnNames(true);
			ServiceManager.Analytics.TrackFeature("DataViewer.CopyColNamesTypes");
		}

		private void OnHandlerExecute_OnCSVFileExport(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Every export handler passes a file format; the second argument is true for the
			// append variants and false otherwise.
			ExportSelectedRows(FileFormats.Csv, false);
		}

		private void OnHandlerExecute_OnCSVFileExportAppend(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ExportSelectedRows(FileFormats.Csv, true);
		}

		private void OnHandlerExecute_OnXLSFileExport(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ExportSelectedRows(FileFormats.Excel, false);
		}

		private void OnHandlerExecute_OnXLSFileExportAppend(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ExportSelectedRows(FileFormats.Excel, true);
		}

		private void OnHandlerExecute_OnXLSXFileExport(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ExportSelectedRows(FileFormats.Excel2007, false);
		}

		private void OnHandlerExecute_OnXLSXFileExportAppend(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ExportSelectedRows(FileFormats.Excel2007, true);
		}

		private void OnHandlerExecute_OnDBFFileExport(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ExportSelectedRows(FileFormats.Dbf, false);
		}

		private void OnHandlerExecute_OnDBFFileExportAppend(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ExportSelectedRows(FileFormats.Dbf, true);
		}

		private void OnHandlerExecute_Copy(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			Copy();
		}

		private void OnHandlerGetStatus_OnCopyToClipboardEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = CanPaste;
		}

		private void OnHandlerExecute_OnPasteFromClipboard(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			Paste();
		}

		private void OnHandlerGetStatus_OnPasteFromClipboardEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Enabled is cleared before the check, so an exception from the clipboard test, which
			// the catch swallows, leaves the command disabled.
			command.Enabled = false;
			try
			{
				// Pasting requires a focused DataGridView, permission to add rows and clipboard
				// data in the data editor's own format.
				command.Enabled = gridControl.FocusedView is DataGridView && CanAddNewRow && MiscUtils.CanPasteDataFromClipboard(CommonConstants.DataEditorClipboardFormat);
			}
			catch
			{

			}
		}

		private void OnHandlerExecute_PasteAsNew(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			PasteAsNew();
		}

		private void OnHandlerGetStatus_OnStartRefreshDataEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = IsRefreshDataAvailable;
		}

		private void OnHandlerExecute_OnStartRefreshData(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			StartRefreshData();
		}

		private void OnHandlerGetStatus_OnStopRefreshDataEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = CanStopRefreshData;
		}

		private void OnHandlerExecute_OnStopRefreshData(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			StopRefreshData();
		}

		private void OnHandlerGetStatus_OnPagingModeChecked(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Checked requires Enabled, so the paging toggle never shows as checked while it is
			// disabled.
			command.Enabled = CalcPaginalOptionsEnabled();
			command.Checked = (command.Enabled == true) && (this.PaginalMode == true);
		}

		private void OnHandlerExecute_OnPagingModeChecked(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Flips paging mode; the next status pass updates the checkmark.
			PaginalMode = !PaginalMode;
		}

		private void OnHandlerExecuteDataForm_PageSizeText(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Applies the typed page size through ViewDocsApplyLimit.
			ViewDocsApplyLimit(true);
		}

		private void OnHandlerGetStatusDataForm_PageSizeText(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = ViewDocsCanBrowseNextData();
		}

		private void OnHandlerExecuteDataForm_ExactNextRows(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Delegates to the parameterless overload, which does the actual fetch.
			OnHandlerExecuteDataForm_ExactNextRows();
		}

		private void OnHandlerExecuteDataForm_AllNextRows(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			OnHandlerExecuteDataForm_AllNextRows();
		}

		private void OnHandlerGetStatusDataForm_NextRows(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = CanFetchNextRows();
		}

		private void OnHandlerExecuteDataForm_FetchRows(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			FetchRows();
		}

		private void OnHandlerGetStatus_OnFromFileEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = IsFromFileEnabled();
		}

		private void OnHandlerGetStatus_OnFromQueryEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = IsFromQueryEnabled();
		}

		/// <summary>
		/// Each generator name, such as GenerateAsWhereIn, has three handlers that differ only in
		/// destination: File, Query or Clipboard.
		/// </summary>
		private void OnHandlerExecuteDataForm_GenerateSourceCodeWhereIn(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsWhereIn", SourceCodeGenerator.CodeDestination.File);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeQueryWhereIn(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsWhereIn", SourceCodeGenerator.CodeDestination.Query);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeClipboardWhereIn(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsWhereIn", SourceCodeGenerator.CodeDestination.Clipboard);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeWhereAndOr(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsWhereAndOr", SourceCodeGenerator.CodeDestination.File);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeQueryWhereAndOr(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsWhereAndOr", SourceCodeGenerator.CodeDestination.Query);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeClipboardWhereAndOr(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsWhereAndOr", SourceCodeGenerator.CodeDestination.Clipboard);
		}

		/// <summary>
		/// Insert-into-temp-table code needs all selected cells in one column. FirstOrDefault
		/// returns null when no cell has a different column from the first.
		/// </summary>
		private void OnHandlerGetStatus_GenerateAsInsertTmpTableButtons(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GridCell[] selectedCells = LVDataGridView.GetSelectedCells();
			if (selectedCells.Length > 0 && selectedCells.FirstOrDefault(c => c.Column != selectedCells[0].Column) == null)
			{
				RepositoryItem repositoryItem = selectedCells[0].Column.RealColumnEdit;
				if (repositoryItem is RepositoryItemLobEdit)
				{
					// For LOB columns, a BLOB shown as an icon disables the command. For other LOB
					// views, Enabled is set from each selected cell's value, with long CLOB text
					// disabling it.
					LobEditViewInfo viewInfo = repositoryItem.CreateViewInfo() as LobEditViewInfo;
					if (viewInfo is BlobEditViewInfo)
					{
						IRepositoryItemLobEdit lobEdit = ((BlobEditViewInfo)viewInfo).Item as IRepositoryItemLobEdit;
						if (lobEdit != null && lobEdit.DisplayIcon)
							command.Enabled = false;
					}
					else if (viewInfo != null)
					{
						foreach (GridCell cell in selectedCells)
						{
							viewInfo.EditValue = LVDataGridView.GetRowCellValue(cell.RowHandle, cell.Column);
							ClobEditViewInfo cViewInfo = viewInfo as ClobEditViewInfo;
							command.Enabled = cViewInfo != null && !cViewInfo.HasLongText;
						}
					}
				}
			}
			else
				command.Enabled = false;
			// Whatever the cell checks decided, the command is disabled while the navigator's
			// EndEdit action is available.
			command.Enabled &= !((INavigatableControl)GridControl).IsActionEnabled(NavigatorButtonType.EndEdit);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeInsertTmpTable(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsInsertTmpTable", SourceCodeGenerator.CodeDestination.File);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeQueryInsertTmpTable(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsInsertTmpTable", SourceCodeGenerator.CodeDestination.Query);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeClipboardInsertTmpTable(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsInsertTmpTable", SourceCodeGenerator.CodeDestination.Clipboard);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeInsert(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsInsert", SourceCodeGenerator.CodeDestination.File);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeQueryInsert(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsInsert", SourceCodeGenerator.CodeDestination.Query);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeClipboardInsert(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsInsert", SourceCodeGenerator.CodeDestination.Clipboard);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeBulkInsert(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsBulkInsert", SourceCodeGenerator.CodeDestination.File);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeQueryBulkInsert(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsBulkInsert", SourceCodeGenerator.CodeDestination.Query);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeClipboardBulkInsert(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsBulkInsert", SourceCodeGenerator.CodeDestination.Clipboard);
		}

		private void OnHandlerGetStatus_GenerateAsUpdate(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GridCell[] selectedCells = LVDataGridView.GetSelectedCells();
			// Update code needs at least one selected cell and no available EndEdit action.
			command.Enabled = selectedCells.Any() && !((INavigatableControl)GridControl).IsActionEnabled(NavigatorButtonType.EndEdit);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeUpdate(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsUpdate", SourceCodeGenerator.CodeDestination.File);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeQueryUpdate(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsUpdate", SourceCodeGenerator.CodeDestination.Query);
		}

		private void OnHandlerExecuteDataForm_GenerateSourceCodeClipboardUpdate(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			GenerateSourceCode("GenerateAsUpdate", SourceCodeGenerator.CodeDestination.Clipboard);
		}

		private void OnHandlerExecute_ExportData(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ExportData();
		}

		private void OnHandlerGetStatus_OnExportDataEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Data export is offered only when IsRefreshed is true.
			command.Enabled = IsRefreshed();
		}

		private void OnHandlerExecute_OnTableViewChecked(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Table and card view behave as a radio pair: executing the command that is already
			// checked does nothing, and executing the other switches CardViewMode.
			if (!command.Checked)
				CardViewMode = false;
		}

		private void OnHandlerGetStatus_OnTableViewChecked(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Both view commands are disabled during a refresh, and since Checked follows Enabled,
			// neither shows as checked then.
			command.Enabled = !IsRefreshing;
			command.Checked = command.Enabled && !CardViewMode;
		}

		private void OnHandlerExecute_OnCardViewModeChecked(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			if (!command.Checked)
				CardViewMode = true;
		}

		private void OnHandlerGetStatus_OnCardViewModeChecked(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = !IsRefreshing;
			command.Checked = command.Enabled && CardViewMode;
		}

		private void OnHandlerExecute_OnAutoSearchModeChecked(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Flips the mode and sets the checkmark at once instead of waiting for the next status
			// pass.
			AutoSearchMode = !AutoSearchMode;
			command.Checked = AutoSearchMode;
		}

		private void OnHandlerGetStatus_OnAutoSearchModeEnabled(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Auto search is disabled in card view, but the checkmark always mirrors
			// AutoSearchMode.
			command.Enabled = !CardViewMode;
			command.Checked = AutoSearchMode;
		}

		private void OnHandlerExecute_SelectRow(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Adds the focused row to the selection.
			LVDataGridView.SelectRow(LVDataGridView.FocusedRowHandle);
		}

		private void OnHandlerExecute_LoadAllData(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// The delegate points to the parameterless overload, which does the actual loading.
			var del = new System.Windows.Forms.MethodInvoker(OnHandlerExecute_LoadAllData);
			// If every row is already fetched, the loader runs at once. Otherwise it runs through
			// ExecuteWhenReady.
			if (EditTable.IsFetchFinished)
				del();
			else
			{
				ExecuteWhenReady(del, true);
			}
		}

		private void OnHandlerGetStatus_OpenDetails(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Details open only in table view with a valid focused row.
			command.Enabled = !CardViewMode && LVDataGridView.IsValidRowHandle(LVDataGridView.FocusedRowHandle);
		}

		private void OnHandlerGetStatus_AllowAddNewRow(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = CanAddNewRow;
		}

		private void OnHandlerExecute_AddRow(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Adding, deleting, ending an edit and cancelling an edit all go through the matching
			// navigator button.
			DoButtonClick(NavigatorButtonType.Append);
		}

		private void OnHandlerGetStatus_AllowDeleteRow(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			command.Enabled = CanDeleteRow;
		}

		private void OnHandlerExecute_DeleteRow(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			DoButtonClick(NavigatorButtonType.Remove);
		}

		private void OnHandlerGetStatus_AllowSetNull(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Set-null needs AllowEdit and no non-editable row anywhere in resultSchema, even one
			// outside the current selection.
			command.Enabled = AllowEdit();
			if (command.Enabled)
			{
				// Select 0 is a placeholder. Only the existence of any non-editable row in resultSchema
				// matters, and Any stops at the first one.
				IEnumerable<int> notEditableIndices = from DataRow row in resultSchema.Rows
													  where IsRowNotEditable(row)
													  select 0;

				command.Enabled &= !notEditableIndices.Any();
			}
		}

		private void OnHandlerExecute_SetNull(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			SetToNull();
		}

		private void OnHandlerGetStatus_AllowSetEmptyStr(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Set-empty-string needs a string type shared by all selected cells and the focused
			// column. Mixing, say, a string column with an integer column gives a null type and
			// disables the command.
			command.Enabled = AllowEdit();
			if (command.Enabled)
			{
				IDbColumnType columnType = GetColumnTypeOfFocusedColumn();
				if (columnType == null || !columnType.IsString)
					command.Enabled = false;
			}
		}

		private void OnHandlerExecute_SetEmptyString(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			SetValue(string.Empty);
		}

		private void OnHandlerGetStatus_AllowSetDateTimeNow(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Set-current-date needs a shared date-time column type.
			command.Enabled = AllowEdit();
			if (command.Enabled)
			{
				IDbColumnType columnType = GetColumnTypeOfFocusedColumn();
				if (columnType == null || !columnType.IsDateTime)
					command.Enabled = false;
			}
		}

		private void OnHandlerExecute_SetDateTimeNow(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Writes the local time as given by DateTime.Now.
			SetValue(DateTime.Now);
		}

		private void OnHandlerGetStatus_AllowSetZero(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Set-zero needs a shared numeric column type.
			command.Enabled = AllowEdit();
			if (command.Enabled)
			{
				IDbColumnType columnType = GetColumnTypeOfFocusedColumn();
				if (columnType == null || !columnType.IsNumeric)
					command.Enabled = false;
			}
		}

		private void OnHandlerExecute_SetZero(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Passes the boxed integer 0 whatever the numeric column type.
			SetValue(0);
		}

		private void OnHandlerGetStatus_AllowEndEdit(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// End edit requires the navigator's EndEdit action to be available and editing to be
			// allowed.
			command.Enabled = (((INavigatableControl)GridControl).IsActionEnabled(NavigatorButtonType.EndEdit) && AllowEdit());
		}

		private void OnHandlerExecute_EndEdit(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			DoButtonClick(NavigatorButtonType.EndEdit);
		}

		private void OnHandlerGetStatus_AllowCancelEdit(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Cancel edit follows the same rule with the CancelEdit action.
			command.Enabled = ((INavigatableControl)GridControl).IsActionEnabled(NavigatorButtonType.CancelEdit) && AllowEdit();
		}

		private void OnHandlerExecute_CancelEdit(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			DoButtonClick(NavigatorButtonType.CancelEdit);
		}

		private void OnHandlerGetStatus_AllowFilterBySelection(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// The command stays enabled when there is no column view or no focused column;
			// otherwise the column's AllowFilter decides.
			bool enabled = true;
			ColumnView focusedView = GridControl.FocusedView as ColumnView;
			if (focusedView != null && focusedView.FocusedColumn != null)
				enabled = focusedView.FocusedColumn.OptionsFilter.AllowFilter;

			command.Enabled = enabled;
		}

		private void OnHandlerGetStatus_FilterBySelectedValue(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			// Passes this control as the target to the shared filter handlers.
			OnHandlerGetStatus_ByFilterSelected(this, command);
		}

		private void OnHandlerExecute_FilterBySelectedValue(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			OnHandlerExecute_FilterSelected(this, command);
		}

		private void OnHandlerGetStatus_FilterSelectedSupported(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			OnHandlerGetStatus_FilterSelected(this, command);
		}

		private void OnHandlerExecute_FilterEditorForCurrentColumn(Devart.Shell.ICommand command, ref Devart.Shell.CommandStatus status, object parameter)
		{
			ColumnView focusedView = (ColumnView)GridControl.FocusedView;
			// Opens the filter editor for the focused column of the focused view.
			focusedView.ShowFilterEditor(focusedView.FocusedColumn);
		}

		#endregion
	}
}
