/*
 * Provides fixed English texts for the data editor, its LOB editor, the export wizard and the
 * editor's option pages. Each text is a read-only static property whose getter returns one string
 * literal, with no lookup, no culture handling and no state kept between calls. Callers read a
 * property whenever they need a text. Texts containing {0} or {1} are composite-format patterns
 * whose arguments string.Format fills in order; the rest are shown as they stand. The first block
 * mostly spells the property name out in words, while the final block holds finished captions.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the data editor and the data export and import (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class DataEditorSR
  {
    /// <summary>
    /// Every getter in this class returns the same non-empty literal on every call and never null,
    /// so callers need no null check and may keep the value. No property has a setter, so a text
    /// can change only by editing the literal in its getter.
    /// </summary>
    public static string AccessOptionsPage_Description { get { return "Description"; } }
    /// <summary>
    /// Command captions and tool tips are separate properties paired by name, such as
    /// ApplyChangesCmdText with ApplyChangesCmdToolTip. Each one is read on its own, so changing
    /// one text leaves its partner as it was.
    /// </summary>
    public static string ApplyChangesCmdText { get { return "Apply changes cmd text"; } }
    public static string ApplyChangesCmdToolTip { get { return "Apply changes cmd tool tip"; } }
    public static string AskRowsDelete { get { return "Ask rows delete"; } }
    public static string AutoSearchModeCmdText { get { return "Auto search mode cmd text"; } }
    public static string AutoSearchModeCmdToolTip { get { return "Auto search mode cmd tool tip"; } }
    /// <summary>
    /// Has a single placeholder. string.Format(BaloonEditableText, "x") gives "Baloon editable
    /// text: x". A null argument formats as an empty string, which gives "Baloon editable text: "
    /// with the trailing space kept.
    /// </summary>
    public static string BaloonEditableText { get { return "Baloon editable text: {0}"; } }
    public static string BaloonEditableTitle { get { return "Baloon editable title"; } }
    public static string BaloonReadOnlyText { get { return "Baloon read only text"; } }
    public static string BaloonReadOnlyTitle { get { return "Baloon read only title"; } }
    public static string BaloonTableInJoinText { get { return "Baloon table in join text"; } }
    public static string BaloonTurnOffBaloons { get { return "Baloon turn off baloons"; } }
    public static string CancelChangesCmdText { get { return "Cancel changes cmd text"; } }
    public static string CancelChangesCmdToolTip { get { return "Cancel changes cmd tool tip"; } }
    public static string CancelEditCmdText { get { return "Cancel edit cmd text"; } }
    public static string CancelEditCmdToolTip { get { return "Cancel edit cmd tool tip"; } }
    public static string CannotChangeConnectionWhileOperation { get { return "Cannot change connection while operation"; } }
    public static string CannotDeleteConnection { get { return "Cannot delete connection"; } }
    public static string CannotPaste { get { return "Cannot paste"; } }
    public static string CardButtonToolTip { get { return "Card button tool tip"; } }
    public static string CategoryEmbeddedDescription { get { return "Category embedded description"; } }
    public static string ChooseEditTableCmdText { get { return "Choose edit table cmd text"; } }
    /// <summary>
    /// This key ends in Tooltip with a lower-case t, unlike most of its neighbours. C# member names
    /// are case-sensitive, so callers must write it exactly as declared.
    /// </summary>
    public static string ChooseEditTableCmdTooltip { get { return "Choose edit table cmd tooltip"; } }
    public static string ClearSortingCmdText { get { return "Clear sorting cmd text"; } }
    public static string ClearSortingCmdToolTip { get { return "Clear sorting cmd tool tip"; } }
    /// <summary>
    /// Has two placeholders separated by one space. string.Format(ColumnRequiresDefault, "Id",
    /// "int") gives "Column requires default: Id int". Passing only one argument makes
    /// string.Format throw FormatException because {1} has no value, and arguments beyond the
    /// second are ignored.
    /// </summary>
    public static string ColumnRequiresDefault { get { return "Column requires default: {0} {1}"; } }
    public static string CommandLineOptionSingleFile { get { return "Command line option single file"; } }
    public static string CopyColNamesCmdText { get { return "Copy col names cmd text"; } }
    public static string CopyColNamesCmdToolTip { get { return "Copy col names cmd tool tip"; } }
    public static string CopyColNamesTypesCmdText { get { return "Copy col names types cmd text"; } }
    public static string CopyColNamesTypesCmdToolTip { get { return "Copy col names types cmd tool tip"; } }
    public static string CopyCsvCmdText { get { return "Copy csv cmd text"; } }
    public static string CopyCsvCmdToolTip { get { return "Copy csv cmd tool tip"; } }
    public static string CopyHtmlCmdText { get { return "Copy html cmd text"; } }
    public static string CopyHtmlCmdToolTip { get { return "Copy html cmd tool tip"; } }
    public static string CopyJsonCmdText { get { return "Copy json cmd text"; } }
    public static string CopyJsonCmdToolTip { get { return "Copy json cmd tool tip"; } }
    public static string CopySpecialCmdText { get { return "Copy special cmd text"; } }
    public static string CopyToClipboardText { get { return "Copy to clipboard text"; } }
    public static string CopyToClipboardToolTip { get { return "Copy to clipboard tool tip"; } }
    public static string CopyToNewFileText { get { return "Copy to new file text"; } }
    public static string CopyToNewFileToolTip { get { return "Copy to new file tool tip"; } }
    public static string CopyToSqlDocumentText { get { return "Copy to sql document text"; } }
    public static string CopyWithHeaderCmdText { get { return "Copy with header cmd text"; } }
    public static string CopyWithHeaderCmdToolTip { get { return "Copy with header cmd tool tip"; } }
    public static string CopyXmlCmdText { get { return "Copy xml cmd text"; } }
    public static string CopyXmlCmdToolTip { get { return "Copy xml cmd tool tip"; } }
    /// <summary>
    /// Many option-page keys return only the word Description or Caption, so the prefix before the
    /// underscore never appears in the text. Two such pages shown together display identical
    /// wording.
    /// </summary>
    public static string CsvOptionsPage_Description { get { return "Description"; } }
    public static string Data { get { return "Data"; } }
    public static string DataEditor { get { return "Data editor"; } }
    /// <summary>
    /// Colour option labels also drop the DataEditorColorsOptions_ prefix. EnableStyleEven and
    /// EnableStyleOdd, like EvenRows and OddRows, are separate keys, so editing the even-row text
    /// leaves the odd-row text unchanged.
    /// </summary>
    public static string DataEditorColorsOptions_EnableStyleEven { get { return "Enable style even"; } }
    public static string DataEditorColorsOptions_EnableStyleOdd { get { return "Enable style odd"; } }
    public static string DataEditorColorsOptions_EvenRows { get { return "Even rows"; } }
    public static string DataEditorColorsOptions_FocusedRow { get { return "Focused row"; } }
    public static string DataEditorColorsOptions_InactiveSelectedCell { get { return "Inactive selected cell"; } }
    public static string DataEditorColorsOptions_OddRows { get { return "Odd rows"; } }
    public static string DataEditorColorsOptions_SelectedCell { get { return "Selected cell"; } }
    public static string DataExportCanceled { get { return "Data export canceled"; } }
    /// <summary>
    /// Has one placeholder. string.Format(DataExportCannotExportRow, 12) gives "Data export cannot
    /// export row: 12".
    /// </summary>
    public static string DataExportCannotExportRow { get { return "Data export cannot export row: {0}"; } }
    public static string DataExportDescribing { get { return "Data export describing"; } }
    /// <summary>
    /// Has one placeholder. string.Format(DataExportError, "disk full") gives "Data export error:
    /// disk full", and a null argument leaves "Data export error: " with nothing after the colon.
    /// </summary>
    public static string DataExportError { get { return "Data export error: {0}"; } }
    /// <summary>
    /// Has two placeholders filled in argument order. string.Format(DataExportExportingTo, "a",
    /// "b") gives "Data export exporting to: a b"; swapping the arguments swaps their places in the
    /// text.
    /// </summary>
    public static string DataExportExportingTo { get { return "Data export exporting to: {0} {1}"; } }
    public static string DataExportExpressLimitation { get { return "Data export express limitation"; } }
    public static string DataExportFinishPage_ExportMoreText { get { return "Export more text"; } }
    public static string DataExportFinished { get { return "Data export finished"; } }
    public static string DataExportStarted { get { return "Data export started"; } }
    public static string DataImportFinishPage_ImportMoreText { get { return "Import more text"; } }
    public static string DataLayoutMenu { get { return "Data layout menu"; } }
    public static string DataMenu { get { return "Data menu"; } }
    public static string DataViewCaption { get { return "Data view caption"; } }
    /// <summary>
    /// Has one placeholder, as does CannotNavigateExplanation below. Formatting both with "p" gives
    /// "Cannot navigate: p" and "Cannot navigate explanation: p".
    /// </summary>
    public static string DataViewControl_CannotNavigate { get { return "Cannot navigate: {0}"; } }
    public static string DataViewControl_CannotNavigateExplanation { get { return "Cannot navigate explanation: {0}"; } }
    /// <summary>
    /// DataViewControl_InvalidPageLength and InvalidPageSize are separate keys with different
    /// texts. Neither has a placeholder, so any argument passed through string.Format is dropped.
    /// </summary>
    public static string DataViewControl_InvalidPageLength { get { return "Invalid page length"; } }
    /// <summary>
    /// Paginal mode texts come as On and Off pairs, each with a Title key and a Message key. All
    /// four are plain text without placeholders.
    /// </summary>
    public static string DataViewControl_PaginalModeOffMessage { get { return "Paginal mode off message"; } }
    public static string DataViewControl_PaginalModeOffTitle { get { return "Paginal mode off title"; } }
    public static string DataViewControl_PaginalModeOnMessage { get { return "Paginal mode on message"; } }
    public static string DataViewControl_PaginalModeOnTitle { get { return "Paginal mode on title"; } }
    public static string DataViewControl_SaveCachedChanges { get { return "Save cached changes"; } }
    public static string DataWindow { get { return "Data window"; } }
    public static string DbfOptionsPage_Description { get { return "Description"; } }
    public static string DefaultValueRequired { get { return "Default value required"; } }
    public static string DelRowCmdText { get { return "Del row cmd text"; } }
    public static string DelRowCmdToolTip { get { return "Del row cmd tool tip"; } }
    public static string DestinationNameRequired { get { return "Destination name required"; } }
    public static string DuplicateColumnsError { get { return "Duplicate columns error"; } }
    public static string EndEditCmdText { get { return "End edit cmd text"; } }
    public static string EndEditCmdToolTip { get { return "End edit cmd tool tip"; } }
    public static string EnterValue { get { return "Enter value"; } }
    /// <summary>
    /// This key is separate from DataExportError, although both take one argument.
    /// string.Format(ErrorDataExport, 5) gives "Error data export: 5", while DataExportError gives
    /// "Data export error: 5", so code must pick the key whose wording it means to show.
    /// </summary>
    public static string ErrorDataExport { get { return "Error data export: {0}"; } }
    public static string ErrorInvalidData { get { return "Error invalid data"; } }
    public static string ErrorLobWasRecreated { get { return "Error lob was recreated"; } }
    public static string ErrorNoTableToExport { get { return "Error no table to export"; } }
    public static string ErrorOptionsPage_Caption { get { return "Caption"; } }
    public static string ErrorOptionsPage_Description { get { return "Description"; } }
    /// <summary>
    /// Has two placeholders. string.Format(ErrorSchemaChanged, "T", "C") gives "Error schema
    /// changed: T C"; with a single argument, string.Format throws FormatException.
    /// </summary>
    public static string ErrorSchemaChanged { get { return "Error schema changed: {0} {1}"; } }
    public static string ExcelOptionsPage_LineWidthNone { get { return "Line width none"; } }
    public static string ExportColumnsPage_Caption { get { return "Caption"; } }
    public static string ExportColumnsPage_ColumnAlias { get { return "Column alias"; } }
    public static string ExportColumnsPage_ColumnDataType { get { return "Column data type"; } }
    public static string ExportColumnsPage_ColumnField { get { return "Column field"; } }
    public static string ExportColumnsPage_Description { get { return "Description"; } }
    public static string ExportColumnsPage_DestinationField { get { return "Destination field"; } }
    /// <summary>
    /// Returns the lower-case word null as ordinary text, not a null reference. A check of this
    /// property against null therefore always finds a value.
    /// </summary>
    public static string ExportColumnsPage_NullString { get { return "null"; } }
    public static string ExportDataCmdText { get { return "Export data cmd text"; } }
    public static string ExportDataCmdToolTip { get { return "Export data cmd tool tip"; } }
    public static string ExportFinishPageOpenFolderDescription { get { return "Export finish page open folder description"; } }
    public static string ExportFinishPage_Caption { get { return "Caption"; } }
    public static string ExportFinishPage_ExportFailMsg { get { return "Export fail msg"; } }
    public static string ExportFinishPage_ExportSucceededWithErrors { get { return "Export succeeded with errors"; } }
    public static string ExportFinishPage_ExportSuccessMsg { get { return "Export success msg"; } }
    public static string ExportGraphicsPage_Description { get { return "Description"; } }
    public static string ExportRangePage_Caption { get { return "Caption"; } }
    public static string ExportRangePage_Description { get { return "Description"; } }
    public static string ExportSelectTablePage_Description { get { return "Description"; } }
    public static string ExportSqlColumnsPage_Caption { get { return "Caption"; } }
    public static string ExportTargetPage_Caption { get { return "Caption"; } }
    public static string ExportTargetPage_Description { get { return "Description"; } }
    public static string ExportWizard_ExportAbortedMsg { get { return "Export aborted msg"; } }
    public static string ExportWizard_OptionsPageCaption { get { return "Options page caption"; } }
    public static string ExportWizard_ProgressPageCaption { get { return "Progress page caption"; } }
    public static string ExportWizard_ProgressPageDescription { get { return "Progress page description"; } }
    public static string ExportWizard_StartText { get { return "Start text"; } }
    public static string FetchingData { get { return "Fetching data"; } }
    public static string FileFormatPage_Caption { get { return "Caption"; } }
    public static string FileFormatPage_Description { get { return "Description"; } }
    public static string FilterConditionCmdText { get { return "Filter condition cmd text"; } }
    public static string FilterConditionCmdToolTip { get { return "Filter condition cmd tool tip"; } }
    public static string FirstPageCmdText { get { return "First page cmd text"; } }
    public static string FirstPageCmdToolTip { get { return "First page cmd tool tip"; } }
    public static string FloatFormat { get { return "Float format"; } }
    public static string FloatFormatGeneral { get { return "Float format general"; } }
    public static string FloatFormatMaximal { get { return "Float format maximal"; } }
    /// <summary>
    /// The Html, Pdf, Rtf and Sql format descriptions exist only in this class. The other ten are
    /// also declared on DataExportImportSR under the same names and with identical text, and each
    /// class keeps its own copy.
    /// </summary>
    public static string FormatDescriptionAccess { get { return "Format description access"; } }
    public static string FormatDescriptionCsv { get { return "Format description csv"; } }
    public static string FormatDescriptionDbf { get { return "Format description dbf"; } }
    public static string FormatDescriptionExcel { get { return "Format description excel"; } }
    public static string FormatDescriptionExcel2007 { get { return "Format description excel2007"; } }
    public static string FormatDescriptionGoogleSheets { get { return "Format description google sheets"; } }
    public static string FormatDescriptionHtml { get { return "Format description html"; } }
    public static string FormatDescriptionJson { get { return "Format description json"; } }
    public static string FormatDescriptionOdbc { get { return "Format description odbc"; } }
    public static string FormatDescriptionPdf { get { return "Format description pdf"; } }
    public static string FormatDescriptionRtf { get { return "Format description rtf"; } }
    public static string FormatDescriptionSql { get { return "Format description sql"; } }
    public static string FormatDescriptionText { get { return "Format description text"; } }
    public static string FormatDescriptionXml { get { return "Format description xml"; } }
    /// <summary>
    /// FullDateTimeLongTime and FullDatetimeShortTime differ in the case of the letter t in their
    /// names. Both are plain labels, and callers must match each spelling exactly.
    /// </summary>
    public static string FullDateTimeLongTime { get { return "Full date time long time"; } }
    public static string FullDatetimeShortTime { get { return "Full datetime short time"; } }
    public static string General { get { return "General"; } }
    public static string GeneralDateTimeLongTime { get { return "General date time long time"; } }
    public static string GeneralDateTimeShortTime { get { return "General date time short time"; } }
    public static string IncompatibleDataTypes { get { return "Incompatible data types"; } }
    public static string InitialReadOnlyStateMessage { get { return "Initial read only state message"; } }
    public static string InvalidPageSize { get { return "Invalid page size"; } }
    public static string KeepReadOnly { get { return "Keep read only"; } }
    public static string KeysRequired { get { return "Keys required"; } }
    public static string LastPageCmdText { get { return "Last page cmd text"; } }
    public static string LastPageCmdToolTip { get { return "Last page cmd tool tip"; } }
    public static string LobEditorClearCmdText { get { return "Lob editor clear cmd text"; } }
    public static string LobEditorClearCmdToolTip { get { return "Lob editor clear cmd tool tip"; } }
    public static string LobEditorCopyCmdText { get { return "Lob editor copy cmd text"; } }
    public static string LobEditorCopyCmdToolTip { get { return "Lob editor copy cmd tool tip"; } }
    public static string LobEditorCutCmdText { get { return "Lob editor cut cmd text"; } }
    public static string LobEditorCutCmdToolTip { get { return "Lob editor cut cmd tool tip"; } }
    public static string LobEditorHexViewCmdText { get { return "Lob editor hex view cmd text"; } }
    public static string LobEditorHexViewCmdToolTip { get { return "Lob editor hex view cmd tool tip"; } }
    public static string LobEditorHtmlViewCmdText { get { return "Lob editor html view cmd text"; } }
    public static string LobEditorHtmlViewCmdToolTip { get { return "Lob editor html view cmd tool tip"; } }
    public static string LobEditorImageViewCmdText { get { return "Lob editor image view cmd text"; } }
    public static string LobEditorImageViewCmdToolTip { get { return "Lob editor image view cmd tool tip"; } }
    public static string LobEditorJsonViewCmdText { get { return "Lob editor json view cmd text"; } }
    public static string LobEditorJsonViewCmdToolTip { get { return "Lob editor json view cmd tool tip"; } }
    public static string LobEditorLoadCmdText { get { return "Lob editor load cmd text"; } }
    public static string LobEditorLoadCmdToolTip { get { return "Lob editor load cmd tool tip"; } }
    public static string LobEditorPasteCmdText { get { return "Lob editor paste cmd text"; } }
    public static string LobEditorPasteCmdToolTip { get { return "Lob editor paste cmd tool tip"; } }
    public static string LobEditorPdfViewCmdText { get { return "Lob editor pdf view cmd text"; } }
    public static string LobEditorPdfViewCmdToolTip { get { return "Lob editor pdf view cmd tool tip"; } }
    public static string LobEditorRichTextViewCmdText { get { return "Lob editor rich text view cmd text"; } }
    public static string LobEditorRichTextViewCmdToolTip { get { return "Lob editor rich text view cmd tool tip"; } }
    public static string LobEditorSaveCmdText { get { return "Lob editor save cmd text"; } }
    public static string LobEditorSaveCmdToolTip { get { return "Lob editor save cmd tool tip"; } }
    public static string LobEditorScaleCmdText { get { return "Lob editor scale cmd text"; } }
    public static string LobEditorScaleCmdToolTip { get { return "Lob editor scale cmd tool tip"; } }
    public static string LobEditorShowWhiteSpacesCmdText { get { return "Lob editor show white spaces cmd text"; } }
    public static string LobEditorShowWhiteSpacesCmdToolTip { get { return "Lob editor show white spaces cmd tool tip"; } }
    public static string LobEditorSpatialViewCmdText { get { return "Lob editor spatial view cmd text"; } }
    public static string LobEditorSpatialViewCmdToolTip { get { return "Lob editor spatial view cmd tool tip"; } }
    public static string LobEditorTextViewCmdText { get { return "Lob editor text view cmd text"; } }
    public static string LobEditorTextViewCmdToolTip { get { return "Lob editor text view cmd tool tip"; } }
    public static string LobEditorWordWrapCmdText { get { return "Lob editor word wrap cmd text"; } }
    public static string LobEditorWordWrapCmdTooltip { get { return "Lob editor word wrap cmd tooltip"; } }
    public static string LobEditorXmlViewCmdText { get { return "Lob editor xml view cmd text"; } }
    public static string LobEditorXmlViewCmdToolTip { get { return "Lob editor xml view cmd tool tip"; } }
    /// <summary>
    /// Has two placeholders. string.Format(LobSizeDisplayed, 10, 20) gives "Lob size displayed: 10
    /// 20".
    /// </summary>
    public static string LobSizeDisplayed { get { return "Lob size displayed: {0} {1}"; } }
    /// <summary>
    /// LongDate, LongTime, ShortDate, ShortTime, MounthDay, YearMounth and the sortable keys are
    /// display labels, not date or time format patterns.
    /// </summary>
    public static string LongDate { get { return "Long date"; } }
    public static string LongTime { get { return "Long time"; } }
    public static string MakeEditable { get { return "Make editable"; } }
    public static string MounthDay { get { return "Mounth day"; } }
    /// <summary>
    /// NavigatorTextFormat and NavigatorTextFormatPlus contain no placeholders, so string.Format
    /// with any arguments returns each text unchanged.
    /// </summary>
    public static string NavigatorTextFormat { get { return "Navigator text format"; } }
    public static string NavigatorTextFormatPlus { get { return "Navigator text format plus"; } }
    public static string NewRowCmdText { get { return "New row cmd text"; } }
    public static string NewRowCmdToolTip { get { return "New row cmd tool tip"; } }
    public static string NextPageCmdText { get { return "Next page cmd text"; } }
    public static string NextPageCmdToolTip { get { return "Next page cmd tool tip"; } }
    public static string NoColumnName { get { return "No column name"; } }
    public static string NotSpecified { get { return "Not specified"; } }
    public static string OdbcOptionsPage_Caption { get { return "Caption"; } }
    public static string OdbcOptionsPage_Description { get { return "Description"; } }
    public static string OutputOptionsPage_Caption { get { return "Caption"; } }
    public static string OutputOptionsPage_Description { get { return "Description"; } }
    public static string OverrideDataSource { get { return "Override data source"; } }
    public static string PageLength { get { return "Page length"; } }
    public static string PageLengthCmdToolTip { get { return "Page length cmd tool tip"; } }
    public static string PaginalModeCmdText { get { return "Paginal mode cmd text"; } }
    public static string PaginalModeCmdToolTip { get { return "Paginal mode cmd tool tip"; } }
    public static string PasteAsNewRecordsCmdText { get { return "Paste as new records cmd text"; } }
    public static string PasteAsNewRecordsCmdToolTip { get { return "Paste as new records cmd tool tip"; } }
    /// <summary>
    /// Has one placeholder. string.Format(PasteNRows, 3) gives "Paste n rows: 3"; the letter n
    /// stays in the text and is not replaced by the count.
    /// </summary>
    public static string PasteNRows { get { return "Paste n rows: {0}"; } }
    public static string PrevPageCmdText { get { return "Prev page cmd text"; } }
    public static string PrevPageCmdToolTip { get { return "Prev page cmd tool tip"; } }
    /// <summary>
    /// Has one placeholder. string.Format(PrintOptionsPageMarginsCaption, "u") gives "Print options
    /// page margins caption: u". The inch and millimeter texts below are separate plain labels.
    /// </summary>
    public static string PrintOptionsPageMarginsCaption { get { return "Print options page margins caption: {0}"; } }
    public static string PrintOptionsPageMarginsInch { get { return "Print options page margins inch"; } }
    public static string PrintOptionsPageMarginsMillimeter { get { return "Print options page margins millimeter"; } }
    public static string PrintOptionsPage_Caption { get { return "Caption"; } }
    public static string PrintOptionsPage_Description { get { return "Description"; } }
    /// <summary>
    /// The left-right and top-bottom margin error texts are fixed messages and carry none of the
    /// entered values.
    /// </summary>
    public static string PrintOptionsPage_LiftRightError { get { return "Lift right error"; } }
    public static string PrintOptionsPage_TopBottomError { get { return "Top bottom error"; } }
    /// <summary>
    /// Has two placeholders. string.Format(ProgressPage_Message, 3, 10) gives "Message: 3 10". The
    /// simple variant below takes one argument, so a second argument passed to it is silently
    /// dropped.
    /// </summary>
    public static string ProgressPage_Message { get { return "Message: {0} {1}"; } }
    public static string ProgressPage_MessageSimple { get { return "Message simple: {0}"; } }
    public static string QueryRecordCountFail { get { return "Query record count fail"; } }
    public static string QuickFilterMenu { get { return "Quick filter menu"; } }
    public static string ReadOnly { get { return "Read only"; } }
    public static string RefreshDataCmdText { get { return "Refresh data cmd text"; } }
    public static string RefreshDataCmdToolTip { get { return "Refresh data cmd tool tip"; } }
    public static string RowNumberColumnCaption { get { return "Row number column caption"; } }
    public static string RowNumberColumnTooltip { get { return "Row number column tooltip"; } }
    public static string RowNumberHeader { get { return "Row number header"; } }
    public static string SaveLeftDataDilaogTitle { get { return "Save left data dilaog title"; } }
    public static string SaveRightDataDilaogTitle { get { return "Save right data dilaog title"; } }
    /// <summary>
    /// Has one placeholder. string.Format(ServerSideFailed, "timeout") gives "Server side failed:
    /// timeout".
    /// </summary>
    public static string ServerSideFailed { get { return "Server side failed: {0}"; } }
    /// <summary>
    /// The set-value commands for empty string, now, null and zero each have a Text key and a
    /// ToolTip key, and all eight texts are fixed.
    /// </summary>
    public static string SetToEmptyStringCmdText { get { return "Set to empty string cmd text"; } }
    public static string SetToEmptyStringCmdToolTip { get { return "Set to empty string cmd tool tip"; } }
    public static string SetToNowCmdText { get { return "Set to now cmd text"; } }
    public static string SetToNowCmdToolTip { get { return "Set to now cmd tool tip"; } }
    public static string SetToNullCmdText { get { return "Set to null cmd text"; } }
    public static string SetToNullCmdToolTip { get { return "Set to null cmd tool tip"; } }
    public static string SetToZeroCmdText { get { return "Set to zero cmd text"; } }
    public static string SetToZeroCmdToolTip { get { return "Set to zero cmd tool tip"; } }
    public static string SetValueMenu { get { return "Set value menu"; } }
    public static string ShortDate { get { return "Short date"; } }
    public static string ShortTime { get { return "Short time"; } }
    public static string ShowGroupPanelCmdText { get { return "Show group panel cmd text"; } }
    public static string ShowGroupPanelCmdTooltip { get { return "Show group panel cmd tooltip"; } }
    public static string SortableDateTime { get { return "Sortable date time"; } }
    public static string SqlExportModeDeleteDescription { get { return "Sql export mode delete description"; } }
    public static string SqlExportModeInsertDescription { get { return "Sql export mode insert description"; } }
    public static string SqlExportModeMergeDescription { get { return "Sql export mode merge description"; } }
    public static string SqlExportModeUpdateDescription { get { return "Sql export mode update description"; } }
    public static string SqlOptionsPage_Description { get { return "Description"; } }
    public static string StopRefreshDataCmdText { get { return "Stop refresh data cmd text"; } }
    public static string StopRefreshDataCmdToolTip { get { return "Stop refresh data cmd tool tip"; } }
    public static string SwitchToCardViewCmdText { get { return "Switch to card view cmd text"; } }
    public static string SwitchToCardViewCmdToolTip { get { return "Switch to card view cmd tool tip"; } }
    public static string SwitchToGridViewCmdText { get { return "Switch to grid view cmd text"; } }
    public static string SwitchToGridViewCmdToolTip { get { return "Switch to grid view cmd tool tip"; } }
    /// <summary>
    /// TextOptionsPage_Left, TextOptionsPage_Center and TextOptionsPage_Right return only the
    /// alignment word.
    /// </summary>
    public static string TextOptionsPage_Center { get { return "Center"; } }
    public static string TextOptionsPage_Description { get { return "Description"; } }
    public static string TextOptionsPage_Left { get { return "Left"; } }
    public static string TextOptionsPage_Right { get { return "Right"; } }
    public static string TooManyRows { get { return "Too many rows"; } }
    public static string UniversalSortableDateTime { get { return "Universal sortable date time"; } }
    public static string ViewDataViewerAddInCmdText { get { return "View data viewer add in cmd text"; } }
    public static string ViewDataViewerAddInCmdToolTip { get { return "View data viewer add in cmd tool tip"; } }
    public static string ViewDataViewerCmdText { get { return "View data viewer cmd text"; } }
    public static string ViewDataViewerCmdToolTip { get { return "View data viewer cmd tool tip"; } }
    public static string ViewDataWindowCmdText { get { return "View data window cmd text"; } }
    public static string ViewDataWindowCmdToolTip { get { return "View data window cmd tool tip"; } }
    public static string VisibleColumnsCmdText { get { return "Visible columns cmd text"; } }
    public static string VisibleColumnsCmdToolTip { get { return "Visible columns cmd tool tip"; } }
    public static string WarningNoColumnNames { get { return "Warning no column names"; } }
    public static string XmlOptionsPage_Description { get { return "Description"; } }
    public static string YearMounth { get { return "Year mounth"; } }

    // Texts of the data editor that its attributes name (shortcut contexts, tool window, option pages, user settings)
    // rather than its code; missing resource data, written as plain English text.
    public static string ContextDataEditor { get { return "Data Editor"; } }
    /// <summary>
    /// ContextDataEditor, OptionsForm_DataEditor and UserSettings_DataEditorCaption all return Data
    /// Editor. They stay separate keys, so one can change without the others.
    /// </summary>
    public static string ContextLobEditor { get { return "LOB Editor"; } }
    public static string DataViewerCaption { get { return "Data Viewer"; } }
    public static string OptionsForm_Colors { get { return "Colors"; } }
    public static string OptionsForm_DataEditor { get { return "Data Editor"; } }
    public static string OptionsForm_Formatting { get { return "Formatting"; } }
    public static string OptionsForm_Print { get { return "Print"; } }
    public static string UserSettings_DataEditorCaption { get { return "Data Editor"; } }
    /// <summary>
    /// This is the only text in the class written as a full sentence that ends with a full stop.
    /// </summary>
    public static string UserSettings_DataEditorDescription { get { return "Settings of the data editor: editing, colours, formatting and printing."; } }
  }
}
