/*
 * Registers every command of the data table editor with the shell's command service, in one static
 * method that reads no instance state. Each call to AddCommand passes a command id followed by two
 * strings, mostly "DataEditor" and "DataEditor", then optional display text, tooltip, a number and
 * a CommandBehaviour. The shared block near the top is registered unconditionally, while export,
 * script generation, query, report, chart and pivot commands are added only when
 * ServiceManager.Features reports the matching feature available. The feature checks are made at
 * the moment Register runs, so which optional commands exist depends on the feature state at that
 * time.
 */
using Devart.SytaTor.Data.Interfaces;
#region Using Directives

using Devart.Shell;
using Devart.Shell.Controls;

using Devart.SytaTor.Data;
using Devart.SytaTor.Interfaces;

#endregion

namespace Devart.SytaTor
{
	public partial class DataTableEditorControl : ToolWindowControlWithToolbar, ILobDataProvider, ITextSearchProvider,
		IDataTableEditor, IDataAwarable, IErrorProvider, ICommandTarget, IClipboardUser
	{
		#region Command Registration

		/// <summary>
		/// Works only through ServiceManager, touching no field of the control, so all editor
		/// instances share one set of registrations rather than each adding its own.
		/// </summary>
		private static void Register()
		{
			// Fetched once into a local so every AddCommand below goes to the same service
			// instance.
			ICommandService srv = ServiceManager.Commands;

			// Refresh, change-commit and paging commands, all using the six-argument overload with
			// a resource text, tooltip and number; RefreshData and StopRefreshData keep distinct
			// numbers, while CancelChanges reuses the number given to StopRefreshData.
			srv.AddCommand("RefreshData", "DataEditor", "DataEditor",
				DataEditorSR.RefreshDataCmdText, DataEditorSR.RefreshDataCmdToolTip, 43);
			srv.AddCommand("StopRefreshData", "DataEditor", "DataEditor",
				DataEditorSR.StopRefreshDataCmdText, DataEditorSR.StopRefreshDataCmdToolTip, 44);
			srv.AddCommand("ApplyChanges", "DataEditor", "DataEditor",
				DataEditorSR.ApplyChangesCmdText, DataEditorSR.ApplyChangesCmdToolTip, 821);
			srv.AddCommand("CancelChanges", "DataEditor", "DataEditor",
				DataEditorSR.CancelChangesCmdText, DataEditorSR.CancelChangesCmdToolTip, 44);
			srv.AddCommand("PaginalMode", "DataEditor", "DataEditor",
				DataEditorSR.PaginalModeCmdText, DataEditorSR.PaginalModeCmdToolTip, 2202);
			srv.AddCommand("FirstPage", "DataEditor", "DataEditor",
				DataEditorSR.FirstPageCmdText, DataEditorSR.FirstPageCmdToolTip, 2203);
			srv.AddCommand("PrevPage", "DataEditor", "DataEditor",
				DataEditorSR.PrevPageCmdText, DataEditorSR.PrevPageCmdToolTip, 52);
			srv.AddCommand("NextPage", "DataEditor", "DataEditor",
				DataEditorSR.NextPageCmdText, DataEditorSR.NextPageCmdToolTip, 53);
			srv.AddCommand("LastPage", "DataEditor", "DataEditor",
				DataEditorSR.LastPageCmdText, DataEditorSR.LastPageCmdToolTip, 2204);

			// Grid and card view switches and auto-search mode share the same id and two-string
			// layout as the paging group above.
			srv.AddCommand("GridViewMode", "DataEditor", "DataEditor",
				DataEditorSR.SwitchToGridViewCmdText, DataEditorSR.SwitchToGridViewCmdToolTip, 2211);
			srv.AddCommand("CardViewMode", "DataEditor", "DataEditor",
				DataEditorSR.SwitchToCardViewCmdText, DataEditorSR.SwitchToCardViewCmdToolTip, 2212);
			srv.AddCommand("AutoSearchMode", "DataEditor", "DataEditor",
				DataEditorSR.AutoSearchModeCmdText, DataEditorSR.AutoSearchModeCmdToolTip,
				2213);

			// EndEdit and CancelEdit use the overload without a number, and further down SelectRow
			// and SelectColumn pass only the id and the two strings, with no text or tooltip at
			// all.
			srv.AddCommand("EndEdit", "DataEditor", "DataEditor",
				DataEditorSR.EndEditCmdText, DataEditorSR.EndEditCmdToolTip);
			srv.AddCommand("CancelEdit", "DataEditor", "DataEditor",
				DataEditorSR.CancelEditCmdText, DataEditorSR.CancelEditCmdToolTip);
			srv.AddCommand("NewRow", "DataEditor", "DataEditor",
				DataEditorSR.NewRowCmdText, DataEditorSR.NewRowCmdToolTip, 2214);
			srv.AddCommand("DeleteRow", "DataEditor", "DataEditor",
				DataEditorSR.DelRowCmdText, DataEditorSR.DelRowCmdToolTip, 8);
			srv.AddCommand("SelectRow", "DataEditor", "DataEditor");
			srv.AddCommand("SelectColumn", "DataEditor", "DataEditor");

			// The copy-with-header and column-name copy commands carry text and tooltip but no
			// number.
			srv.AddCommand("CopyWithHeader", "DataEditor", "DataEditor",
				DataEditorSR.CopyWithHeaderCmdText, DataEditorSR.CopyWithHeaderCmdToolTip);

			srv.AddCommand("CopyColNames", "DataEditor", "DataEditor",
				DataEditorSR.CopyColNamesCmdText, DataEditorSR.CopyColNamesCmdToolTip);
			srv.AddCommand("CopyColNamesTypes", "DataEditor", "DataEditor",
				DataEditorSR.CopyColNamesTypesCmdText, DataEditorSR.CopyColNamesTypesCmdToolTip);

			// Each export format (CSV, XML, HTML, JSON) gets a file and a clipboard command with
			// identical text, tooltip, number and Popup behaviour across formats, so the format is
			// told apart only by the command id.
			srv.AddCommand("CopyCsvToFile", "DataEditor", "DataEditor",
				DataEditorSR.CopyToNewFileText, DataEditorSR.CopyToNewFileToolTip, 1,
				CommandBehaviour.Popup);
			srv.AddCommand("CopyCsvToClipboard", "DataEditor", "DataEditor",
				DataEditorSR.CopyToClipboardText, DataEditorSR.CopyToClipboardToolTip, 1115,
				CommandBehaviour.Popup);

			srv.AddCommand("CopyXmlFile", "DataEditor", "DataEditor",
				DataEditorSR.CopyToNewFileText, DataEditorSR.CopyToNewFileToolTip, 1,
				CommandBehaviour.Popup);
			srv.AddCommand("CopyXmlClipboard", "DataEditor", "DataEditor",
				DataEditorSR.CopyToClipboardText, DataEditorSR.CopyToClipboardToolTip, 1115,
				CommandBehaviour.Popup);

			srv.AddCommand("CopyHtmlFile", "DataEditor", "DataEditor",
				DataEditorSR.CopyToNewFileText, DataEditorSR.CopyToNewFileToolTip, 1,
				CommandBehaviour.Popup);
			srv.AddCommand("CopyHtmlClipboard", "DataEditor", "DataEditor",
				DataEditorSR.CopyToClipboardText, DataEditorSR.CopyToClipboardToolTip, 1115,
				CommandBehaviour.Popup);

			srv.AddCommand("CopyJsonFile", "DataEditor", "DataEditor",
				DataEditorSR.CopyToNewFileText, DataEditorSR.CopyToNewFileToolTip, 1,
				CommandBehaviour.Popup);
			srv.AddCommand("CopyJsonClipboard", "DataEditor", "DataEditor",
				DataEditorSR.CopyToClipboardText, DataEditorSR.CopyToClipboardToolTip, 1115,
				CommandBehaviour.Popup);

			// Paste-as-new-records sits alone between the copy and set-value groups and, like
			// them, passes no number.
			srv.AddCommand("PasteAsNewRecords", "DataEditor", "DataEditor",
				DataEditorSR.PasteAsNewRecordsCmdText, DataEditorSR.PasteAsNewRecordsCmdToolTip);

			// The four set-value commands differ only in id and resource strings; what each writes
			// into a cell is not decided here.
			srv.AddCommand("SetToNull", "DataEditor", "DataEditor",
				DataEditorSR.SetToNullCmdText, DataEditorSR.SetToNullCmdToolTip);
			srv.AddCommand("SetToEmptyString", "DataEditor", "DataEditor",
				DataEditorSR.SetToEmptyStringCmdText, DataEditorSR.SetToEmptyStringCmdToolTip);
			srv.AddCommand("SetToNow", "DataEditor", "DataEditor",
				DataEditorSR.SetToNowCmdText, DataEditorSR.SetToNowCmdToolTip);
			srv.AddCommand("SetToZero", "DataEditor", "DataEditor",
				DataEditorSR.SetToZeroCmdText, DataEditorSR.SetToZeroCmdToolTip);

			// Unlike its neighbours, this popup passes string.Empty instead of "DataEditor" as the
			// third argument, a null tooltip and -1 for the number.
			srv.AddCommand("QuickFilterMenu", "DataEditor", string.Empty,
				DataEditorSR.QuickFilterMenu, null, -1, CommandBehaviour.Popup);
			// The six comparison filters use a literal text holding two placeholders, {0} and {1},
			// instead of a resource string, so the label is a pattern rather than finished text;
			// each uses Check behaviour, an empty tooltip and its own number from 1712 to 1717.
			srv.AddCommand("FilterEqual", "DataEditor", "DataEditor",
				"{0} = {1}", string.Empty, 1712, CommandBehaviour.Check);
			srv.AddCommand("FilterNotEqual", "DataEditor", "DataEditor",
				"{0} <> {1}", string.Empty, 1713, CommandBehaviour.Check);
			srv.AddCommand("FilterMore", "DataEditor", "DataEditor",
				"{0} > {1}", string.Empty, 1714, CommandBehaviour.Check);
			srv.AddCommand("FilterMoreOrEqual", "DataEditor", "DataEditor",
				"{0} >= {1}", string.Empty, 1715, CommandBehaviour.Check);
			srv.AddCommand("FilterLess", "DataEditor", "DataEditor",
				"{0} < {1}", string.Empty, 1716, CommandBehaviour.Check);
			srv.AddCommand("FilterLessOrEqual", "DataEditor", "DataEditor",
				"{0} <= {1}", string.Empty, 1717, CommandBehaviour.Check);
			// FilterCondition continues the filter numbering at 1718 but has resource text and no
			// Check behaviour; ClearSorting has neither a number nor a behaviour.
			srv.AddCommand("FilterCondition", "DataEditor", "DataEditor",
				DataEditorSR.FilterConditionCmdText, DataEditorSR.FilterConditionCmdToolTip,
				1718);
			srv.AddCommand("ClearSorting", "DataEditor", "DataEditor",
				DataEditorSR.ClearSortingCmdText, DataEditorSR.ClearSortingCmdToolTip);

			// Column visibility has its own number and uses the default behaviour of the
			// six-argument overload.
			srv.AddCommand("VisibleColumns", "DataEditor", "DataEditor",
				DataEditorSR.VisibleColumnsCmdText, DataEditorSR.VisibleColumnsCmdToolTip, 2216);

			// The page length control is the only Combo command here, registered with -1 for the
			// number.
			srv.AddCommand("PageLengthCombo", "DataEditor", "DataEditor",
				DataEditorSR.PageLength, DataEditorSR.PageLengthCmdToolTip, -1, CommandBehaviour.Combo);

			// Export commands exist only when the "DataExport" feature is available; if it is not,
			// these ids are never registered.
			if (ServiceManager.Features.IsAvailable("DataExport"))
			{
				// ExportData combines two flags with a bitwise OR, Check and Popup, while
				// ExportDataMenu has the same text, tooltip and number but Popup alone.
				srv.AddCommand("ExportData", "DataEditor", "DataEditor",
					DataEditorSR.ExportDataCmdText, DataEditorSR.ExportDataCmdToolTip, 2201,
					CommandBehaviour.Check | CommandBehaviour.Popup);

				srv.AddCommand("ExportDataMenu", "DataEditor", "DataEditor",
					DataEditorSR.ExportDataCmdText, DataEditorSR.ExportDataCmdToolTip, 2201,
					CommandBehaviour.Popup);
			}

			// Script generation commands pass null as the third argument instead of "DataEditor"
			// and always an empty tooltip; each script kind follows one pattern of a parent using
			// DbStringsRes text and 1116, then file, clipboard and SQL document targets whose
			// texts and numbers repeat for every kind.
			if (ServiceManager.Features.IsAvailable("DataEditorGenerateScriptAs"))
			{
				srv.AddCommand("GenerateAsWhereIn", "DataEditor", null,
					DbStringsRes.GenerateScriptAsWhereInCmdText, string.Empty, 1116, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsWhereInToFile", "DataEditor", null,
					DataEditorSR.CopyToNewFileText, string.Empty, 1, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsWhereInToClipboard", "DataEditor", null,
					DataEditorSR.CopyToClipboardText, string.Empty, 1115, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsWhereInToSqlDocument", "DataEditor", null,
					DataEditorSR.CopyToSqlDocumentText, string.Empty, 801, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsWhereAndOr", "DataEditor", null,
					DbStringsRes.GenerateScriptAsWhereAndOrCmdText, string.Empty, 1116, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsWhereAndOrToFile", "DataEditor", null,
					DataEditorSR.CopyToNewFileText, string.Empty, 1, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsWhereAndOrToClipboard", "DataEditor", null,
					DataEditorSR.CopyToClipboardText, string.Empty, 1115, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsWhereAndOrToSqlDocument", "DataEditor", null,
					DataEditorSR.CopyToSqlDocumentText, string.Empty, 801, CommandBehaviour.Popup);

				// The temp-table insert group is nested, so it is registered only when both
				// "DataEditorGenerateScriptAs" and "DataEditorGenerateScriptAsInsertTmpTable" are
				// available.
				if (ServiceManager.Features.IsAvailable("DataEditorGenerateScriptAsInsertTmpTable"))
				{
					srv.AddCommand("GenerateAsInsertTmpTable", "DataEditor", null,
						DbStringsRes.GenerateScriptAsInsertTmpTable, string.Empty, 1116,
						CommandBehaviour.Popup);

					srv.AddCommand("GenerateAsInsertTmpTableToFile", "DataEditor", null,
						DataEditorSR.CopyToNewFileText, string.Empty, 1, CommandBehaviour.Popup);

					srv.AddCommand("GenerateAsInsertTmpTableToClipbard", "DataEditor", null,
						DataEditorSR.CopyToClipboardText, string.Empty, 1115, CommandBehaviour.Popup);

					srv.AddCommand("GenerateAsInsertTmpTableToSqlDocument", "DataEditor", null,
						DataEditorSR.CopyToSqlDocumentText, string.Empty, 801, CommandBehaviour.Popup);
				}

				// Plain INSERT, bulk insert and UPDATE follow the same four-command pattern as the
				// WHERE groups above and need only the outer feature.
				srv.AddCommand("GenerateAsInsert", "DataEditor", null,
					DbStringsRes.GenerateScriptAsInsertCmdText, string.Empty, 1116, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsInsertToFile", "DataEditor", null,
					DataEditorSR.CopyToNewFileText, string.Empty, 1, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsInsertToClipboard", "DataEditor", null,
					DataEditorSR.CopyToClipboardText, string.Empty, 1115, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsInsertToSqlDocument", "DataEditor", null,
					DataEditorSR.CopyToSqlDocumentText, string.Empty, 801, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsBulkInsert", "DataEditor", null,
					DbStringsRes.GenerateScriptAsBulkInsertCmdText, string.Empty, 1116, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsBulkInsertToFile", "DataEditor", null,
					DataEditorSR.CopyToNewFileText, string.Empty, 1, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsBulkInsertToClibpard", "DataEditor", null,
					DataEditorSR.CopyToClipboardText, string.Empty, 1115, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsBulkInsertToSqlDocument", "DataEditor", null,
					DataEditorSR.CopyToSqlDocumentText, string.Empty, 801, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsUpdate", "DataEditor", null,
					DbStringsRes.GenerateScriptAsUpdateCmdText, string.Empty, 1116, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsUpdateToFile", "DataEditor", null,
					DataEditorSR.CopyToNewFileText, string.Empty, 1, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsUpdateToClipboard", "DataEditor", null,
					DataEditorSR.CopyToClipboardText, string.Empty, 1115, CommandBehaviour.Popup);

				srv.AddCommand("GenerateAsUpdateToSqlDocument", "DataEditor", null,
					DataEditorSR.CopyToSqlDocumentText, string.Empty, 801, CommandBehaviour.Popup);
			}

			// NewQuery is the only command here using CommandBehaviour.New, and it needs the
			// "QueryBuilder" feature.
			if (ServiceManager.Features.IsAvailable("QueryBuilder"))
			{
				srv.AddCommand("NewQuery", "DataEditor", "DataEditor",
					DbStringsRes.DbTable_NewQuery, string.Empty, 1900,
					CommandBehaviour.New);
			}

			// The report command is a popup gated on "DataReport", independently of the chart
			// feature checked next.
			if (ServiceManager.Features.IsAvailable("DataReport"))
			{
				srv.AddCommand("NewReport", "DataEditor", "DataEditor",
					DbStringsRes.DbTable_DataReportCmdText, string.Empty, 3131, CommandBehaviour.Popup);
			}

			// Chart generation is gated on its own feature, "DataReportCharts", not on
			// "DataReport", so either may be present without the other.
			if (ServiceManager.Features.IsAvailable("DataReportCharts"))
			{
				srv.AddCommand("GenerateCharts", "DataEditor", "DataEditor",
					DbStringsRes.DbTable_ChartDesigner, string.Empty, 1109);
			}

			// NewPivotGrid, like GenerateCharts, passes no behaviour and relies on the overload's
			// default.
			if (ServiceManager.Features.IsAvailable("PivotGrid"))
			{
				srv.AddCommand("NewPivotGrid", "DataEditor", "DataEditor",
					DbStringsRes.DbTable_NewPivotTable, string.Empty, 3708);
			}

			// BestFit is registered after all feature-gated blocks and unconditionally, with empty
			// text and tooltip and no number.
			srv.AddCommand("BestFit", "DataEditor", "DataEditor",
				string.Empty, string.Empty);
		}

		#endregion
	}
}
