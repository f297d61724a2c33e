/*
 * Provides fixed English texts for data import and export: wizard pages, file-format choices, CSV
 * options, command-line options, settings editors, errors, warnings, progress lines and log lines.
 * Each text is a static getter returning one string literal, with no state between calls, no
 * culture lookup and no null result. Texts containing {0}, {1} or {2} are composite-format
 * patterns whose arguments string.Format fills by position; the others are labels used as they
 * stand. The closing group shares six key suffixes and their wording with the
 * DataImportCmdSettingsEditor texts.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the data editor and the data export and import (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class DataExportImportSR
  {
    /// <summary>
    /// Each getter returns the same literal on every call. The class has no setters, so a text
    /// changes only by editing its literal.
    /// </summary>
    public static string AutoDetectDateTime { get { return "Auto detect date time"; } }
    public static string ButtonQuery { get { return "Button query"; } }
    /// <summary>
    /// Has two placeholders. string.Format(CannotConvert, "abc", "Int32") gives "Cannot convert:
    /// abc Int32"; with one argument, string.Format throws FormatException.
    /// </summary>
    public static string CannotConvert { get { return "Cannot convert: {0} {1}"; } }
    public static string CannotInsert { get { return "Cannot insert"; } }
    public static string CannotLoadOptions { get { return "Cannot load options"; } }
    /// <summary>
    /// Has two placeholders. string.Format(CannotOpenOleDb, "x", "y") gives "Cannot open ole db: x
    /// y".
    /// </summary>
    public static string CannotOpenOleDb { get { return "Cannot open ole db: {0} {1}"; } }
    public static string CannotSaveOptions { get { return "Cannot save options"; } }
    public static string CannotUpdate { get { return "Cannot update"; } }
    /// <summary>
    /// DataEditorSR declares a key with the same name and text; the two are independent copies.
    /// CategoryUserDescription below exists only here.
    /// </summary>
    public static string CategoryEmbeddedDescription { get { return "Category embedded description"; } }
    public static string CategoryUserDescription { get { return "Category user description"; } }
    /// <summary>
    /// Has one placeholder. string.Format(CmdLineOptionNotSupportedByFormat, "/range") gives "Cmd
    /// line option not supported by format: /range".
    /// </summary>
    public static string CmdLineOptionNotSupportedByFormat { get { return "Cmd line option not supported by format: {0}"; } }
    /// <summary>
    /// This key and RowLogTemplate each take one argument. Formatting them with 7 gives "Column log
    /// template: 7" and "Row log template: 7".
    /// </summary>
    public static string ColumnLogTemplate { get { return "Column log template: {0}"; } }
    public static string CommandLineDataExportArgument { get { return "Command line data export argument"; } }
    public static string CommandLineImportArgument { get { return "Command line import argument"; } }
    /// <summary>
    /// Export-side and import-side command-line option texts are separate keys even where their
    /// suffixes match, such as SourceTableName. Changing one side leaves the other unchanged, and
    /// none of them has a placeholder.
    /// </summary>
    public static string CommandLineOptionExportOutputFile { get { return "Command line option export output file"; } }
    public static string CommandLineOptionExportRange { get { return "Command line option export range"; } }
    public static string CommandLineOptionExportRangeLength { get { return "Command line option export range length"; } }
    public static string CommandLineOptionExportRangeStart { get { return "Command line option export range start"; } }
    public static string CommandLineOptionExportSourceTableName { get { return "Command line option export source table name"; } }
    public static string CommandLineOptionExportTargetTableName { get { return "Command line option export target table name"; } }
    public static string CommandLineOptionImportCreateTableKey { get { return "Command line option import create table key"; } }
    public static string CommandLineOptionImportInputFile { get { return "Command line option import input file"; } }
    public static string CommandLineOptionImportSourceTableName { get { return "Command line option import source table name"; } }
    public static string CommandLineOptionImportTargetTableName { get { return "Command line option import target table name"; } }
    /// <summary>
    /// Has two placeholders. string.Format(CommandLineProgressTemplateRows, 50, 200) gives "Command
    /// line progress template rows: 50 200". ProgressTemplateRowsConsole below has no placeholder
    /// and cannot show those numbers.
    /// </summary>
    public static string CommandLineProgressTemplateRows { get { return "Command line progress template rows: {0} {1}"; } }
    public static string CsvOptions { get { return "Csv options"; } }
    /// <summary>
    /// Each CSV option has a caption key and a matching Desc key, and both hold plain text.
    /// </summary>
    public static string CsvOptions_FieldSeparator { get { return "Field separator"; } }
    public static string CsvOptions_FieldSeparatorDesc { get { return "Field separator desc"; } }
    public static string CsvOptions_ForceQuote { get { return "Force quote"; } }
    public static string CsvOptions_ForceQuoteDesc { get { return "Force quote desc"; } }
    public static string CsvOptions_QuoteString { get { return "Quote string"; } }
    public static string CsvOptions_QuoteStringDesc { get { return "Quote string desc"; } }
    public static string CsvOptions_ShowTableHeader { get { return "Show table header"; } }
    public static string CsvOptions_ShowTableHeaderDesc { get { return "Show table header desc"; } }
    public static string CsvOptions_UseUnicode { get { return "Use unicode"; } }
    public static string CsvOptions_UseUnicodeDesc { get { return "Use unicode desc"; } }
    public static string DataImportCanceled { get { return "Data import canceled"; } }
    /// <summary>
    /// The import settings-editor labels return only the word or words after the underscore.
    /// </summary>
    public static string DataImportCmdSettingsEditor_Connection { get { return "Connection"; } }
    public static string DataImportCmdSettingsEditor_CreateTable { get { return "Create table"; } }
    public static string DataImportCmdSettingsEditor_ErrorHandlingMode { get { return "Error handling mode"; } }
    public static string DataImportCmdSettingsEditor_InputFile { get { return "Input file"; } }
    public static string DataImportCmdSettingsEditor_Password { get { return "Password"; } }
    public static string DataImportCmdSettingsEditor_SourceTable { get { return "Source table"; } }
    public static string DataImportCmdSettingsEditor_TargetTable { get { return "Target table"; } }
    public static string DataImportCmdSettingsEditor_TemplateFile { get { return "Template file"; } }
    public static string DataImportCmdText { get { return "Data import cmd text"; } }
    public static string DataImportCmdToolTip { get { return "Data import cmd tool tip"; } }
    public static string DataImportDbfInvalidFile { get { return "Data import dbf invalid file"; } }
    public static string DataImportDbfInvalidMemo { get { return "Data import dbf invalid memo"; } }
    public static string DataImportDbfInvalidType { get { return "Data import dbf invalid type"; } }
    public static string DataImportFileFormatError { get { return "Data import file format error"; } }
    public static string DataImportFinished { get { return "Data import finished"; } }
    /// <summary>
    /// Has one placeholder, as does the target variant below.
    /// string.Format(DataImportImportingSource, "s") gives "Data import importing source: s".
    /// </summary>
    public static string DataImportImportingSource { get { return "Data import importing source: {0}"; } }
    public static string DataImportImportingTarget { get { return "Data import importing target: {0}"; } }
    public static string DataImportMenuCmdText { get { return "Data import menu cmd text"; } }
    /// <summary>
    /// Has one placeholder, while the five mode texts below it are plain labels.
    /// string.Format(DataImportMode, DataImportModeAppend) gives "Data import mode: Data import
    /// mode append".
    /// </summary>
    public static string DataImportMode { get { return "Data import mode: {0}"; } }
    public static string DataImportModeAppend { get { return "Data import mode append"; } }
    public static string DataImportModeAppendUpdate { get { return "Data import mode append update"; } }
    public static string DataImportModeDelete { get { return "Data import mode delete"; } }
    public static string DataImportModeRepopulate { get { return "Data import mode repopulate"; } }
    public static string DataImportModeUpdate { get { return "Data import mode update"; } }
    public static string DataImportStarted { get { return "Data import started"; } }
    public static string DataImportTemplateFileFilter { get { return "Data import template file filter"; } }
    public static string DataImportWizardAction { get { return "Data import wizard action"; } }
    public static string DataImportWizardCaption { get { return "Data import wizard caption"; } }
    public static string DataSetHasNoTables { get { return "Data set has no tables"; } }
    /// <summary>
    /// Has one placeholder. string.Format(DateConvertError, "31/02") gives "Date convert error:
    /// 31/02".
    /// </summary>
    public static string DateConvertError { get { return "Date convert error: {0}"; } }
    public static string DateFormatFullDateTime { get { return "Date format full date time"; } }
    public static string DateFormatShortDateLongTime { get { return "Date format short date long time"; } }
    public static string DateFormatSortableDateTime { get { return "Date format sortable date time"; } }
    public static string DateFormatUniversalSortableDateTime { get { return "Date format universal sortable date time"; } }
    /// <summary>
    /// Has one placeholder. string.Format(DbfHasUnsupportedVersion, 9) gives "Dbf has unsupported
    /// version: 9".
    /// </summary>
    public static string DbfHasUnsupportedVersion { get { return "Dbf has unsupported version: {0}"; } }
    public static string DefaultValue { get { return "Default value"; } }
    public static string DoubleClickMessage { get { return "Double click message"; } }
    public static string ErrorCannotAutoMapColumns { get { return "Error cannot auto map columns"; } }
    public static string ErrorColumnZeroWidth { get { return "Error column zero width"; } }
    public static string ErrorDatabaseNotSelected { get { return "Error database not selected"; } }
    /// <summary>
    /// Has one placeholder. string.Format(ErrorDuringCreateTable, "T") gives "Error during create
    /// table: T".
    /// </summary>
    public static string ErrorDuringCreateTable { get { return "Error during create table: {0}"; } }
    public static string ErrorFormatNotSelected { get { return "Error format not selected"; } }
    /// <summary>
    /// Has one placeholder. string.Format(ErrorIncorrectNumericValue, "1,2,3") gives "Error
    /// incorrect numeric value: 1,2,3".
    /// </summary>
    public static string ErrorIncorrectNumericValue { get { return "Error incorrect numeric value: {0}"; } }
    public static string ErrorNoColumnsMapped { get { return "Error no columns mapped"; } }
    public static string ErrorNoDelimiter { get { return "Error no delimiter"; } }
    public static string ErrorNoGoogleSheetToExport { get { return "Error no google sheet to export"; } }
    public static string ErrorNoMarkersInText { get { return "Error no markers in text"; } }
    /// <summary>
    /// Has two placeholders. string.Format(ErrorNonNullColumnNoDefault, "Id", "T") gives "Error non
    /// null column no default: Id T".
    /// </summary>
    public static string ErrorNonNullColumnNoDefault { get { return "Error non null column no default: {0} {1}"; } }
    public static string ErrorOccurred { get { return "Error occurred"; } }
    /// <summary>
    /// This is the only text with three placeholders. string.Format(ErrorParseDataTime, "a", "b",
    /// "c") gives "Error parse data time: a b c", and passing only two arguments throws
    /// FormatException for {2}.
    /// </summary>
    public static string ErrorParseDataTime { get { return "Error parse data time: {0} {1} {2}"; } }
    public static string ErrorSourceNotSelected { get { return "Error source not selected"; } }
    public static string ErrorTableNotSelected { get { return "Error table not selected"; } }
    /// <summary>
    /// Returns only the word Text, the same as FileFormatPage_rbText_Text below, so the two are
    /// indistinguishable when shown.
    /// </summary>
    public static string ExcelOptionsControl_FirstColumnInRange_Text { get { return "Text"; } }
    public static string ExcelSheetSizeException { get { return "Excel sheet size exception"; } }
    /// <summary>
    /// Has one placeholder. string.Format(ExpectedOdbcError, "e") gives "Expected odbc error: e".
    /// </summary>
    public static string ExpectedOdbcError { get { return "Expected odbc error: {0}"; } }
    public static string ExportWizard_NameText { get { return "Name text"; } }
    /// <summary>
    /// Has one placeholder. string.Format(ExportingTableDataProgress, 40) gives "Exporting table
    /// data progress: 40".
    /// </summary>
    public static string ExportingTableDataProgress { get { return "Exporting table data progress: {0}"; } }
    public static string ExpressCannotLoadCustomTemplate { get { return "Express cannot load custom template"; } }
    public static string ExpressLimitation { get { return "Express limitation"; } }
    public static string FileFormatPage_FolderNameText { get { return "Folder name text"; } }
    /// <summary>
    /// The file-format texts are the format names as displayed, not the names of the radio buttons.
    /// </summary>
    public static string FileFormatPage_rbAccess_Text { get { return "MS Access"; } }
    public static string FileFormatPage_rbCsv_Text { get { return "CSV"; } }
    public static string FileFormatPage_rbDbf_Text { get { return "DBF"; } }
    public static string FileFormatPage_rbExcel_Text { get { return "MS Excel"; } }
    public static string FileFormatPage_rbGoogleSheets_Text { get { return "Google Sheets"; } }
    public static string FileFormatPage_rbHtml_Text { get { return "HTML"; } }
    public static string FileFormatPage_rbJson_Text { get { return "JSON"; } }
    public static string FileFormatPage_rbOdbc_Text { get { return "ODBC"; } }
    public static string FileFormatPage_rbPdf_Text { get { return "PDF"; } }
    public static string FileFormatPage_rbRtf_Text { get { return "RTF"; } }
    public static string FileFormatPage_rbSql_Text { get { return "SQL"; } }
    public static string FileFormatPage_rbText_Text { get { return "Text"; } }
    public static string FileFormatPage_rbXml_Text { get { return "XML"; } }
    public static string FinishPageCaption { get { return "Finish page caption"; } }
    public static string FinishPage_ImportAborted { get { return "Import aborted"; } }
    public static string FinishPage_ImportFailed { get { return "Import failed"; } }
    public static string FinishPage_ImportSucceeded { get { return "Import succeeded"; } }
    public static string FinishPage_ImportSucceededWithErrors { get { return "Import succeeded with errors"; } }
    /// <summary>
    /// Has one placeholder. string.Format(FinishPage_MessageRowsImported, 120) gives "Message rows
    /// imported: 120".
    /// </summary>
    public static string FinishPage_MessageRowsImported { get { return "Message rows imported: {0}"; } }
    /// <summary>
    /// These descriptions match those on DataEditorSR with the same names. This class has no Html,
    /// Pdf, Rtf or Sql description.
    /// </summary>
    public static string FormatDescriptionAccess { get { return "Format description access"; } }
    public static string FormatDescriptionCsv { get { return "Format description csv"; } }
    public static string FormatDescriptionDbf { get { return "Format description dbf"; } }
    public static string FormatDescriptionExcel { get { return "Format description excel"; } }
    public static string FormatDescriptionExcel2007 { get { return "Format description excel2007"; } }
    public static string FormatDescriptionGoogleSheets { get { return "Format description google sheets"; } }
    public static string FormatDescriptionJson { get { return "Format description json"; } }
    public static string FormatDescriptionOdbc { get { return "Format description odbc"; } }
    public static string FormatDescriptionText { get { return "Format description text"; } }
    public static string FormatDescriptionXml { get { return "Format description xml"; } }
    public static string GoogleCmdNotSupported { get { return "Google cmd not supported"; } }
    public static string GoogleSpreadsheetsExportTooManySources { get { return "Google spreadsheets export too many sources"; } }
    public static string ImportFileHasLongLinesForPreview { get { return "Import file has long lines for preview"; } }
    /// <summary>
    /// The import page keys return only Caption or Description, so pages share identical wording.
    /// </summary>
    public static string ImportFormatPage_Caption { get { return "Caption"; } }
    public static string ImportFormatPage_Description { get { return "Description"; } }
    public static string ImportFormatsOptionsPage_Caption { get { return "Caption"; } }
    public static string ImportFormatsOptionsPage_Description { get { return "Description"; } }
    public static string ImportMappingPage_Caption { get { return "Caption"; } }
    public static string ImportModesPage_Caption { get { return "Caption"; } }
    public static string ImportModesPage_Description { get { return "Description"; } }
    public static string ImportOptionsPage_Caption { get { return "Caption"; } }
    public static string ImportOptionsPage_Description { get { return "Description"; } }
    public static string ImportOutputPage_Caption { get { return "Caption"; } }
    /// <summary>
    /// Has two placeholders. string.Format(ImportProgress, 30, 100) gives "Import progress: 30
    /// 100".
    /// </summary>
    public static string ImportProgress { get { return "Import progress: {0} {1}"; } }
    public static string ImportProgressPage_Caption { get { return "Caption"; } }
    public static string ImportSourceTargetPage_Caption { get { return "Caption"; } }
    public static string ImportSourceTargetPage_Description { get { return "Description"; } }
    public static string ImportTextMappingPage_Description { get { return "Description"; } }
    public static string Importing { get { return "Importing"; } }
    public static string IncompatibleColumnType { get { return "Incompatible column type"; } }
    public static string InvalidColumnBooleanMapping { get { return "Invalid column boolean mapping"; } }
    public static string InvalidColumnNamesMapping { get { return "Invalid column names mapping"; } }
    public static string InvalidCulture { get { return "Invalid culture"; } }
    public static string InvalidDataMember { get { return "Invalid data member"; } }
    public static string InvalidDataSource { get { return "Invalid data source"; } }
    public static string InvalidExcelFile { get { return "Invalid excel file"; } }
    /// <summary>
    /// Has one placeholder. string.Format(InvalidExcelFileVersion, 2) gives "Invalid excel file
    /// version: 2".
    /// </summary>
    public static string InvalidExcelFileVersion { get { return "Invalid excel file version: {0}"; } }
    public static string InvalidListItemType { get { return "Invalid list item type"; } }
    public static string InvalidRange { get { return "Invalid range"; } }
    public static string InvalidSpreadsheetIdOrUrl { get { return "Invalid spreadsheet id or url"; } }
    /// <summary>
    /// Has two placeholders. string.Format(InvalidValueSize, 300, 255) gives "Invalid value size:
    /// 300 255".
    /// </summary>
    public static string InvalidValueSize { get { return "Invalid value size: {0} {1}"; } }
    /// <summary>
    /// Has two placeholders. string.Format(JsonImportFileBroken, "f", 4) gives "Json import file
    /// broken: f 4".
    /// </summary>
    public static string JsonImportFileBroken { get { return "Json import file broken: {0} {1}"; } }
    public static string KeyColumnToolTip { get { return "Key column tool tip"; } }
    public static string LengthColumnCaption { get { return "Length column caption"; } }
    public static string LoadTemplateDescription { get { return "Load template description"; } }
    public static string LoadTemplateDisplayText { get { return "Load template display text"; } }
    /// <summary>
    /// The three Log_ texts each take one argument. string.Format(Log_SuccessCountFormat, 8) gives
    /// "Success count format: 8".
    /// </summary>
    public static string Log_SuccessCountFormat { get { return "Success count format: {0}"; } }
    public static string Log_TargetDatabaseFormat { get { return "Target database format: {0}"; } }
    public static string Log_TargetTableFormat { get { return "Target table format: {0}"; } }
    public static string LongDoubleValue { get { return "Long double value"; } }
    public static string MappingChanged { get { return "Mapping changed"; } }
    public static string NameColumnCaption { get { return "Name column caption"; } }
    public static string None { get { return "None"; } }
    public static string NoteFormatAutodetect { get { return "Note format autodetect"; } }
    /// <summary>
    /// Takes one argument, unlike NoteFormatAutodetect above. string.Format(NoteFormatManual, "m")
    /// gives "Note format manual: m".
    /// </summary>
    public static string NoteFormatManual { get { return "Note format manual: {0}"; } }
    public static string NullableHasNulls { get { return "Nullable has nulls"; } }
    public static string OdbcDriverError { get { return "Odbc driver error: {0}"; } }
    public static string OdbcOptionsPage_Caption { get { return "Caption"; } }
    public static string OdbcOptionsPage_Description { get { return "Description"; } }
    public static string PasswordFormCaption { get { return "Password form caption"; } }
    public static string PositionColumnCaption { get { return "Position column caption"; } }
    /// <summary>
    /// The four progress template texts contain no placeholders, so string.Format returns each one
    /// unchanged whatever arguments it is given.
    /// </summary>
    public static string ProgressTemplatePercents { get { return "Progress template percents"; } }
    public static string ProgressTemplatePercentsConsole { get { return "Progress template percents console"; } }
    public static string ProgressTemplateRows { get { return "Progress template rows"; } }
    public static string ProgressTemplateRowsConsole { get { return "Progress template rows console"; } }
    public static string QuestionRemoveCustomTemplate { get { return "Question remove custom template"; } }
    public static string RFC1123 { get { return "RFC1123"; } }
    public static string RowLogTemplate { get { return "Row log template: {0}"; } }
    public static string SelectSource { get { return "Select source"; } }
    public static string SheetNotFound { get { return "Sheet not found"; } }
    public static string SourceColumnCaption { get { return "Source column caption"; } }
    public static string SourceQuery { get { return "Source query"; } }
    public static string SourceQueryMessage { get { return "Source query message"; } }
    public static string Splitting { get { return "Splitting"; } }
    /// <summary>
    /// This key and TemplatesUser each take one argument. string.Format(TemplatesEmbedded, 3) gives
    /// "Templates embedded: 3".
    /// </summary>
    public static string TemplatesEmbedded { get { return "Templates embedded: {0}"; } }
    public static string TemplatesUser { get { return "Templates user: {0}"; } }
    public static string TypeColumnCaption { get { return "Type column caption"; } }
    public static string UnknownDataType { get { return "Unknown data type"; } }
    public static string UnknownErrorOdbcConnect { get { return "Unknown error odbc connect"; } }
    public static string UnknownErrorOdbcRead { get { return "Unknown error odbc read"; } }
    public static string ViewCaption { get { return "View caption"; } }
    public static string ViewHint { get { return "View hint"; } }
    /// <summary>
    /// Has two placeholders. string.Format(WarningDateTimeOffsetNotSupported, "c", "t") gives
    /// "Warning date time offset not supported: c t".
    /// </summary>
    public static string WarningDateTimeOffsetNotSupported { get { return "Warning date time offset not supported: {0} {1}"; } }
    /// <summary>
    /// WarningTruncationFact and WarningTruncationPossible are separate keys, each taking two
    /// arguments. Formatting them with "c" and 5 gives "Warning truncation fact: c 5" and "Warning
    /// truncation possible: c 5".
    /// </summary>
    public static string WarningTruncationFact { get { return "Warning truncation fact: {0} {1}"; } }
    public static string WarningTruncationPossible { get { return "Warning truncation possible: {0} {1}"; } }
    public static string XmlPreviewError { get { return "Xml preview error"; } }

    // Texts of the "dataexport" command's settings editor (missing resource data, written as plain English text).
    public static string DataExportCmdSettingsEditor_TemplateFile { get { return "Template file"; } }
    /// <summary>
    /// Connection, Password, SourceTable, TargetTable, TemplateFile and ErrorHandlingMode repeat
    /// the wording of the import editor keys. They remain separate properties, so editing one side
    /// leaves the other unchanged.
    /// </summary>
    public static string DataExportCmdSettingsEditor_Connection { get { return "Connection"; } }
    public static string DataExportCmdSettingsEditor_Password { get { return "Password"; } }
    public static string DataExportCmdSettingsEditor_SourceTable { get { return "Source table"; } }
    /// <summary>
    /// The range label and its start and length labels are plain words. RangeLenght must be written
    /// with that spelling wherever it is read.
    /// </summary>
    public static string DataExportCmdSettingsEditor_Range { get { return "Range"; } }
    public static string DataExportCmdSettingsEditor_RangeStartIndex { get { return "Start index"; } }
    public static string DataExportCmdSettingsEditor_RangeLenght { get { return "Length"; } }
    /// <summary>
    /// OutputFile and SingleFile have no counterpart among the import editor keys.
    /// </summary>
    public static string DataExportCmdSettingsEditor_OutputFile { get { return "Output file"; } }
    public static string DataExportCmdSettingsEditor_SingleFile { get { return "Single file"; } }
    public static string DataExportCmdSettingsEditor_TargetTable { get { return "Target table"; } }
    public static string DataExportCmdSettingsEditor_ErrorHandlingMode { get { return "Error handling mode"; } }
  }
}
