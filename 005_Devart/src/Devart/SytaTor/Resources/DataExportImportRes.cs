/*
 * Supplies fixed English texts for the export and import options pages, wizard pages and controls,
 * one read-only static property per text. Each getter returns a string literal, so each call gives
 * the same interned instance, and the text does not depend on the UI culture. The class is
 * partial: the Import part adds the CSV options captions, and the two parts share one set of
 * member names, so a key added in both would not compile. Keys read as owner, control and
 * property. "lb" labels end with a colon; check box, radio button, group box and tab captions do
 * not.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of data export and import (missing resource data, written as plain English text with the
  /// placeholders that the callers format).
  /// </summary>
  public static partial class DataExportImportRes
  {
    /// <summary>
    /// The one key with no control part: a form title, not a caption of a field on a page.
    /// </summary>
    public static string OptionsForm_DataExport { get { return "Data Export"; } }
    /// <summary>
    /// Labels of the Access options page. Like every "lb" key below, they end in a colon because
    /// each one names the input that follows it. OdbcOptionsPage and OutputOptionsPage each keep
    /// their own "Password:" key, so editing this one changes only the Access page.
    /// </summary>
    public static string AccessOptionsPage_lbDescription_Text { get { return "Description:"; } }
    public static string AccessOptionsPage_lbPassword_Text { get { return "Password:"; } }
    /// <summary>
    /// Captions of the CSV options page's check boxes and radio buttons have no colon. "Use
    /// unicode" recurs under the RTF, text and XML pages as separate keys, so each page's wording
    /// can change alone.
    /// </summary>
    public static string CsvOptionsPage_chShowTableHeader_Properties_Caption { get { return "Show table header"; } }
    public static string CsvOptionsPage_chUseUnicode_Properties_Caption { get { return "Use unicode"; } }
    public static string CsvOptionsPage_chkForceQuote_Properties_Caption { get { return "Force quote"; } }
    public static string CsvOptionsPage_gbSplitting_Text { get { return "Splitting"; } }
    /// <summary>
    /// The only label in the CSV options page group; the captions around it belong to buttons and a
    /// group box, so it alone ends with a colon.
    /// </summary>
    public static string CsvOptionsPage_lbQuoteString_Text { get { return "Quote string:"; } }
    public static string CsvOptionsPage_rbComma_Properties_Caption { get { return "Comma"; } }
    public static string CsvOptionsPage_rbCustomDelimiter_Properties_Caption { get { return "Custom delimiter"; } }
    public static string CsvOptionsPage_rbSpace_Properties_Caption { get { return "Space"; } }
    public static string CsvOptionsPage_rbTab_Properties_Caption { get { return "Tab"; } }
    /// <summary>
    /// Label of the export-side CSV control. It is a separate key from the CSV options page
    /// captions above, though both describe CSV output.
    /// </summary>
    public static string DataExportCsvOptionsControl_lbCaption_Text { get { return "Caption:"; } }
    /// <summary>
    /// Finish page button captions: the same words as the actions the buttons perform, with no
    /// colon and no ellipsis.
    /// </summary>
    public static string DataExportFinishPage_btOpenFile_Text { get { return "Open file"; } }
    public static string DataExportFinishPage_btOpenFolder_Text { get { return "Open folder"; } }
    /// <summary>
    /// Two radio captions on the export target page: a new table or an existing table.
    /// </summary>
    public static string DataExportTargetTablePage_rbNewTable_Properties_Caption { get { return "New table"; } }
    public static string DataExportTargetTablePage_rbTable_Properties_Caption { get { return "Table"; } }
    /// <summary>
    /// Labels of the import file format page. The Google field is named as a URL here, while the
    /// export destination control at ExportDestinationOptionsControl_lbGoogleSpreadsheetId_Text
    /// asks for an id, so the two texts are not interchangeable.
    /// </summary>
    public static string DataImportFileFormatPage_lbFileName_Text { get { return "File name:"; } }
    public static string DataImportFileFormatPage_lbGoogleSpreadsheetsUrl_Text { get { return "Google spreadsheets url:"; } }
    /// <summary>
    /// Import formats page. The "Column" labels (DateTimeColumn, NullStringColumn) are distinct
    /// keys from the plain DateTime and NullString labels, so the per-column and common fields can
    /// be worded apart.
    /// </summary>
    public static string DataImportFormatsOptionsPage_cbDateTimeAutodetect_Properties_Caption { get { return "Date time autodetect"; } }
    public static string DataImportFormatsOptionsPage_lbBoolean_Text { get { return "Boolean:"; } }
    public static string DataImportFormatsOptionsPage_lbDateTimeColumn_Text { get { return "Date time column:"; } }
    public static string DataImportFormatsOptionsPage_lbDateTime_Text { get { return "Date time:"; } }
    public static string DataImportFormatsOptionsPage_lbDecimalSeparator_Text { get { return "Decimal separator:"; } }
    public static string DataImportFormatsOptionsPage_lbLeftQuote_Text { get { return "Left quote:"; } }
    public static string DataImportFormatsOptionsPage_lbNullStringColumn_Text { get { return "Null string column:"; } }
    public static string DataImportFormatsOptionsPage_lbNullString_Text { get { return "Null string:"; } }
    public static string DataImportFormatsOptionsPage_lbRightQuote_Text { get { return "Right quote:"; } }
    public static string DataImportFormatsOptionsPage_lbThousandSeparator_Text { get { return "Thousand separator:"; } }
    /// <summary>
    /// Tab captions of the same formats page; as tab titles they carry no colon, unlike the labels
    /// above.
    /// </summary>
    public static string DataImportFormatsOptionsPage_tabColumns_Text { get { return "Columns"; } }
    public static string DataImportFormatsOptionsPage_tabCommon_Text { get { return "Common"; } }
    /// <summary>
    /// Each mapping control button has a Caption key and a Hint key with the same text. They stay
    /// separate properties, so a longer tooltip can be given without changing the button's caption.
    /// </summary>
    public static string DataImportMappingControl_btAdd_Caption { get { return "Add"; } }
    public static string DataImportMappingControl_btAdd_Hint { get { return "Add"; } }
    public static string DataImportMappingControl_btClear_Caption { get { return "Clear"; } }
    public static string DataImportMappingControl_btClear_Hint { get { return "Clear"; } }
    public static string DataImportMappingControl_btEdit_Caption { get { return "Edit"; } }
    public static string DataImportMappingControl_btEdit_Hint { get { return "Edit"; } }
    public static string DataImportMappingControl_btFillMapping_Caption { get { return "Fill mapping"; } }
    public static string DataImportMappingControl_btFillMapping_Hint { get { return "Fill mapping"; } }
    public static string DataImportMappingControl_btMoveDown_Caption { get { return "Move down"; } }
    public static string DataImportMappingControl_btMoveDown_Hint { get { return "Move down"; } }
    public static string DataImportMappingControl_btMoveUp_Caption { get { return "Move up"; } }
    public static string DataImportMappingControl_btMoveUp_Hint { get { return "Move up"; } }
    public static string DataImportMappingControl_btRemove_Caption { get { return "Remove"; } }
    public static string DataImportMappingControl_btRemove_Hint { get { return "Remove"; } }
    /// <summary>
    /// The tool bar and wait control texts are the control names split into words; the wait
    /// control's caption and description are two keys with one text.
    /// </summary>
    public static string DataImportMappingControl_toolBar_Text { get { return "Tool bar"; } }
    public static string DataImportMappingControl_waitControl_Caption { get { return "Wait control"; } }
    public static string DataImportMappingControl_waitControl_Description { get { return "Wait control"; } }
    /// <summary>
    /// Import modes page. The check box captions come first; then come the "lb" labels, one per
    /// mode, ending in colons.
    /// </summary>
    public static string DataImportModesPage_chkUseBulkInsert_Properties_Caption { get { return "Use bulk insert"; } }
    public static string DataImportModesPage_chkUseSingleTransaction_Properties_Caption { get { return "Use single transaction"; } }
    public static string DataImportModesPage_lbAppend_Text { get { return "Append:"; } }
    public static string DataImportModesPage_lbBulkInsert_Text { get { return "Bulk insert:"; } }
    public static string DataImportModesPage_lbDelete_Text { get { return "Delete:"; } }
    public static string DataImportModesPage_lbReplace_Text { get { return "Replace:"; } }
    public static string DataImportModesPage_lbRepopulate_Text { get { return "Repopulate:"; } }
    public static string DataImportModesPage_lbUpdate_Text { get { return "Update:"; } }
    public static string DataImportModesPage_lbWarning_Text { get { return "Warning:"; } }
    /// <summary>
    /// Radio captions of the same modes: the same words as the labels above without their colons,
    /// as separate keys, so label and button can be worded apart.
    /// </summary>
    public static string DataImportModesPage_rbAppend_Properties_Caption { get { return "Append"; } }
    public static string DataImportModesPage_rbDelete_Properties_Caption { get { return "Delete"; } }
    public static string DataImportModesPage_rbReplace_Properties_Caption { get { return "Replace"; } }
    public static string DataImportModesPage_rbRepopulate_Properties_Caption { get { return "Repopulate"; } }
    public static string DataImportModesPage_rbUpdate_Properties_Caption { get { return "Update"; } }
    /// <summary>
    /// Import output page. chkOpenScriptInEditor and rbOpenScriptInEditor return the same text
    /// under two keys, one for a check box and one for a radio button.
    /// </summary>
    public static string DataImportOutputPage_chkAddTimespampToFileName_Properties_Caption { get { return "Add timespamp to file name"; } }
    public static string DataImportOutputPage_chkOpenScriptInEditor_Properties_Caption { get { return "Open script in editor"; } }
    public static string DataImportOutputPage_rbExecuteToDatabase_Properties_Caption { get { return "Execute to database"; } }
    public static string DataImportOutputPage_rbOpenScriptInEditor_Properties_Caption { get { return "Open script in editor"; } }
    public static string DataImportOutputPage_rbSaveToFile_Properties_Caption { get { return "Save to file"; } }
    /// <summary>
    /// Source and target page: a refresh button and its wait control's description.
    /// </summary>
    public static string DataImportSourceTargetPage_btnRefresh_Text { get { return "Refresh"; } }
    public static string DataImportSourceTargetPage_waitControl_Description { get { return "Wait control"; } }
    /// <summary>
    /// Text mapping control. The tooltips of btMap and btUnmap have their own SetToolTip keys,
    /// apart from the buttons' Text keys, so tooltip and caption can differ.
    /// </summary>
    public static string DataImportTextMappingControl_btMap_Text { get { return "Map"; } }
    public static string DataImportTextMappingControl_btUnmap_Text { get { return "Unmap"; } }
    public static string DataImportTextMappingControl_panelInfo_Text { get { return "Info"; } }
    public static string DataImportTextMappingControl_toolTip_SetToolTip_btMap { get { return "Bt map"; } }
    public static string DataImportTextMappingControl_toolTip_SetToolTip_btUnmap { get { return "Bt unmap"; } }
    /// <summary>
    /// DBF import control check box, then DBF export page labels, each with a colon.
    /// </summary>
    public static string DbfOptionsControl_chkReadDeletedRows_Properties_Caption { get { return "Read deleted rows"; } }
    public static string DbfOptionsPage_lbDescription_Text { get { return "Description:"; } }
    public static string DbfOptionsPage_lbEncoding_Text { get { return "Encoding:"; } }
    public static string DbfOptionsPage_lbScale_Text { get { return "Scale:"; } }
    /// <summary>
    /// The encoding label of the shared encoding control, separate from the DBF page's own
    /// "Encoding:" key just above.
    /// </summary>
    public static string EncodingControl_lbEncoding_Text { get { return "Encoding:"; } }
    /// <summary>
    /// Excel import options control. GoogleSheetsOptionsControl further down has a key for each of
    /// these with the same text, so the two sources show the same wording while each can be changed
    /// alone.
    /// </summary>
    public static string ExcelOptionsControl_chkAutoDetect_Properties_Caption { get { return "Auto detect"; } }
    public static string ExcelOptionsControl_chkBlankAsNull_Properties_Caption { get { return "Blank as null"; } }
    public static string ExcelOptionsControl_gbDataLocation_Text { get { return "Data location"; } }
    public static string ExcelOptionsControl_gbHeader_Text { get { return "Header"; } }
    public static string ExcelOptionsControl_lbDataDirection_Text { get { return "Data direction:"; } }
    public static string ExcelOptionsControl_lbLeftTop_Text { get { return "Left top:"; } }
    public static string ExcelOptionsControl_lbRightBottom_Text { get { return "Right bottom:"; } }
    public static string ExcelOptionsControl_lbSheet_Text { get { return "Sheet:"; } }
    public static string ExcelOptionsControl_rbFirstRowInRange_Properties_Caption { get { return "First row in range"; } }
    public static string ExcelOptionsControl_rbInColumns_Properties_Caption { get { return "In columns"; } }
    public static string ExcelOptionsControl_rbInRows_Properties_Caption { get { return "In rows"; } }
    public static string ExcelOptionsControl_rbNoHeader_Properties_Caption { get { return "No header"; } }
    public static string ExcelOptionsControl_rbPosition_Properties_Caption { get { return "Position"; } }
    /// <summary>
    /// Excel export page border width label; GraphicsBaseOptionsPage_lbBorderWidth_Text holds the
    /// same text as a separate key.
    /// </summary>
    public static string ExcelOptionsPage_lbBorderWidth_Text { get { return "Border width:"; } }
    /// <summary>
    /// Labels of the export columns page's format fields, one per value kind (binary, boolean,
    /// currency, dates and times, numbers, null), each ending in a colon.
    /// </summary>
    public static string ExportColumnsPage_lbBinEncoding_Text { get { return "Bin encoding:"; } }
    public static string ExportColumnsPage_lbBoolean_Text { get { return "Boolean:"; } }
    public static string ExportColumnsPage_lbCurrency_Text { get { return "Currency:"; } }
    public static string ExportColumnsPage_lbDateTime_Text { get { return "Date time:"; } }
    public static string ExportColumnsPage_lbDate_Text { get { return "Date:"; } }
    public static string ExportColumnsPage_lbFloat_Text { get { return "Float:"; } }
    public static string ExportColumnsPage_lbInteger_Text { get { return "Integer:"; } }
    public static string ExportColumnsPage_lbNullString_Text { get { return "Null string:"; } }
    public static string ExportColumnsPage_lbTime_Text { get { return "Time:"; } }
    public static string ExportColumnsPage_lbWarningText_Text { get { return "Warning text:"; } }
    /// <summary>
    /// Tab page captions and the wait control text of the export columns page; none has a colon.
    /// </summary>
    public static string ExportColumnsPage_tpColumns_Text { get { return "Columns"; } }
    public static string ExportColumnsPage_tpFormats_Text { get { return "Formats"; } }
    public static string ExportColumnsPage_waitControl_Text { get { return "Wait control"; } }
    /// <summary>
    /// Export destination control: a single-file check box and labels for the file name and the
    /// Google spreadsheet id.
    /// </summary>
    public static string ExportDestinationOptionsControl_chkSingleFile_Properties_Caption { get { return "Single file"; } }
    public static string ExportDestinationOptionsControl_lbFileName_Text { get { return "File name:"; } }
    public static string ExportDestinationOptionsControl_lbGoogleSpreadsheetId_Text { get { return "Google spreadsheet id:"; } }
    /// <summary>
    /// Export range page: three button captions for the choice of rows, then the Start and Count
    /// labels for the range fields.
    /// </summary>
    public static string ExportRangePage_btAll_Properties_Caption { get { return "All"; } }
    public static string ExportRangePage_btRange_Properties_Caption { get { return "Range"; } }
    public static string ExportRangePage_btSelected_Properties_Caption { get { return "Selected"; } }
    public static string ExportRangePage_lbCount_Text { get { return "Count:"; } }
    public static string ExportRangePage_lbStart_Text { get { return "Start:"; } }
    /// <summary>
    /// Google Sheets export view. Its "lc" and "lci" texts have no colon, unlike the "lb" labels
    /// elsewhere, so a trailing colon on these would show on screen as well.
    /// </summary>
    public static string GoogleSheetsExportOptionsView_chkAppendHeaders_Properties_Caption { get { return "Append headers"; } }
    public static string GoogleSheetsExportOptionsView_lcOptions_Text { get { return "Options"; } }
    public static string GoogleSheetsExportOptionsView_lciSheet_Text { get { return "Sheet"; } }
    public static string GoogleSheetsExportOptionsView_lciStartCell_Text { get { return "Start cell"; } }
    /// <summary>
    /// Google Sheets import control: the same key set and texts as ExcelOptionsControl above, one
    /// for one.
    /// </summary>
    public static string GoogleSheetsOptionsControl_chkAutoDetect_Properties_Caption { get { return "Auto detect"; } }
    public static string GoogleSheetsOptionsControl_gbDataLocation_Text { get { return "Data location"; } }
    public static string GoogleSheetsOptionsControl_gbHeader_Text { get { return "Header"; } }
    public static string GoogleSheetsOptionsControl_lbDataDirection_Text { get { return "Data direction:"; } }
    public static string GoogleSheetsOptionsControl_lbLeftTop_Text { get { return "Left top:"; } }
    public static string GoogleSheetsOptionsControl_lbRightBottom_Text { get { return "Right bottom:"; } }
    public static string GoogleSheetsOptionsControl_lbSheet_Text { get { return "Sheet:"; } }
    public static string GoogleSheetsOptionsControl_rbFirstRowInRange_Properties_Caption { get { return "First row in range"; } }
    public static string GoogleSheetsOptionsControl_rbInColumns_Properties_Caption { get { return "In columns"; } }
    public static string GoogleSheetsOptionsControl_rbInRows_Properties_Caption { get { return "In rows"; } }
    public static string GoogleSheetsOptionsControl_rbNoHeader_Properties_Caption { get { return "No header"; } }
    public static string GoogleSheetsOptionsControl_rbPosition_Properties_Caption { get { return "Position"; } }
    /// <summary>
    /// Graphics base options page: font buttons, group boxes without colons, then color and width
    /// labels with them.
    /// </summary>
    public static string GraphicsBaseOptionsPage_btHeaderFont_Text { get { return "Header font"; } }
    public static string GraphicsBaseOptionsPage_btRowFont_Text { get { return "Row font"; } }
    public static string GraphicsBaseOptionsPage_gbBorders_Text { get { return "Borders"; } }
    public static string GraphicsBaseOptionsPage_gbHeader_Text { get { return "Header"; } }
    public static string GraphicsBaseOptionsPage_gbPreview_Text { get { return "Preview"; } }
    public static string GraphicsBaseOptionsPage_gbRows_Text { get { return "Rows"; } }
    public static string GraphicsBaseOptionsPage_lbBorderColor_Text { get { return "Border color:"; } }
    public static string GraphicsBaseOptionsPage_lbBorderWidth_Text { get { return "Border width:"; } }
    public static string GraphicsBaseOptionsPage_lbHeaderBackColor_Text { get { return "Header back color:"; } }
    public static string GraphicsBaseOptionsPage_lbHeaderTextColor_Text { get { return "Header text color:"; } }
    public static string GraphicsBaseOptionsPage_lbRowAltBackColor_Text { get { return "Row alt back color:"; } }
    public static string GraphicsBaseOptionsPage_lbRowAltTextColor_Text { get { return "Row alt text color:"; } }
    public static string GraphicsBaseOptionsPage_lbRowBackColor_Text { get { return "Row back color:"; } }
    public static string GraphicsBaseOptionsPage_lbRowTextColor_Text { get { return "Row text color:"; } }
    /// <summary>
    /// ODBC options page. Besides captions it holds three messages, ConnectionSuccess, DSNError and
    /// NoProperties, written as full sentences ending with a period.
    /// </summary>
    public static string OdbcOptionsPage_lbPassword_Text { get { return "Password:"; } }
    public static string OdbcOptionsPage_ConnectionSuccess { get { return "Test connection succeeded."; } }
    public static string OdbcOptionsPage_DSNError { get { return "Can't read the ODBC data sources."; } }
    public static string OdbcOptionsPage_NoProperties { get { return "The connection has no properties."; } }
    /// <summary>
    /// Button captions of the ODBC page; "Build..." ends with an ellipsis and the other two do not.
    /// </summary>
    public static string OdbcOptionsPage_bnBuild_Text { get { return "Build..."; } }
    public static string OdbcOptionsPage_bnRefresh_Text { get { return "Refresh"; } }
    public static string OdbcOptionsPage_bnTestConnection_Text { get { return "Test Connection"; } }
    /// <summary>
    /// ODBC group box captions, with no colon, followed by the user name label and the two radio
    /// captions for the two ways of naming a data source.
    /// </summary>
    public static string OdbcOptionsPage_gbLogin_Text { get { return "Login"; } }
    public static string OdbcOptionsPage_gbSpecification_Text { get { return "Data source specification"; } }
    public static string OdbcOptionsPage_lbName_Text { get { return "User name:"; } }
    public static string OdbcOptionsPage_rbConnectionString_Properties_Caption { get { return "Use connection string"; } }
    public static string OdbcOptionsPage_rbSystem_Properties_Caption { get { return "Use system or user data source name"; } }
    /// <summary>
    /// The shared options control: its preview label and its wait control's caption and
    /// description.
    /// </summary>
    public static string OptionsControl_lbPreview_Text { get { return "Preview:"; } }
    public static string OptionsControl_waitControl_Caption { get { return "Wait control"; } }
    public static string OptionsControl_waitControl_Description { get { return "Wait control"; } }
    /// <summary>
    /// Output options page. Several texts are the control names split into words, so they read as
    /// the identifiers do.
    /// </summary>
    public static string OutputOptionsPage_ckBoxAppendTimeSpantToTheFileName_Properties_Caption { get { return "Ck box append time spant to the file name"; } }
    public static string OutputOptionsPage_gbAutodelete_Text { get { return "Autodelete"; } }
    public static string OutputOptionsPage_gbCompression_Text { get { return "Compression"; } }
    public static string OutputOptionsPage_lbCompressionComment_Text { get { return "Compression comment:"; } }
    public static string OutputOptionsPage_lbCompressionLevel_Text { get { return "Compression level:"; } }
    public static string OutputOptionsPage_lbEcnryption_Text { get { return "Ecnryption:"; } }
    public static string OutputOptionsPage_lbFileName_Text { get { return "File name:"; } }
    public static string OutputOptionsPage_lbFilesOlder_Text { get { return "Files older:"; } }
    public static string OutputOptionsPage_lbPassword_Text { get { return "Password:"; } }
    public static string OutputOptionsPage_lbQuantityMore_Text { get { return "Quantity more:"; } }
    public static string OutputOptionsPage_lblDays_Text { get { return "Days:"; } }
    public static string OutputOptionsPage_lblPath_Text { get { return "Path:"; } }
    public static string OutputOptionsPage_lblexportedFilesPreview_Text { get { return "Lblexported files preview:"; } }
    /// <summary>
    /// Radio captions of the output page for one file or separate files, without colons.
    /// </summary>
    public static string OutputOptionsPage_rbExportDataIntoSingleFile_Properties_Caption { get { return "Export data into single file"; } }
    public static string OutputOptionsPage_rbExportDataIntoseparatedFiles_Properties_Caption { get { return "Export data intoseparated files"; } }
    /// <summary>
    /// Print options page: a check box caption, group boxes without colons, then page size and
    /// margin labels with them.
    /// </summary>
    public static string PrintOptionsPage_chkRepeateHeader_Properties_Caption { get { return "Repeate header"; } }
    public static string PrintOptionsPage_gbFooterHeader_Text { get { return "Footer header"; } }
    public static string PrintOptionsPage_gbMargins_Text { get { return "Margins"; } }
    public static string PrintOptionsPage_gbOrientation_Text { get { return "Orientation"; } }
    public static string PrintOptionsPage_gbPreview_Text { get { return "Preview"; } }
    public static string PrintOptionsPage_lbBottom_Text { get { return "Bottom:"; } }
    public static string PrintOptionsPage_lbFooter_Text { get { return "Footer:"; } }
    public static string PrintOptionsPage_lbHeader_Text { get { return "Header:"; } }
    public static string PrintOptionsPage_lbLeft_Text { get { return "Left:"; } }
    public static string PrintOptionsPage_lbPageSize_Text { get { return "Page size:"; } }
    public static string PrintOptionsPage_lbRight_Text { get { return "Right:"; } }
    public static string PrintOptionsPage_lbTop_Text { get { return "Top:"; } }
    /// <summary>
    /// Orientation radio captions of the print page, without colons.
    /// </summary>
    public static string PrintOptionsPage_rbLandscape_Properties_Caption { get { return "Landscape"; } }
    public static string PrintOptionsPage_rbPortrait_Properties_Caption { get { return "Portrait"; } }
    /// <summary>
    /// The RTF export page's one caption, kept apart from the other pages' "Use unicode" keys.
    /// </summary>
    public static string RtfOptionsPage_chkUseUnicode_Properties_Caption { get { return "Use unicode"; } }
    /// <summary>
    /// SQL options control: a check box, the table name label, the panel's text and four radio
    /// captions for the statement kinds.
    /// </summary>
    public static string SqlOptionsControl_chkDatabasePrefix_Properties_Caption { get { return "Database prefix"; } }
    public static string SqlOptionsControl_lbTableName_Text { get { return "Table name:"; } }
    public static string SqlOptionsControl_pnMode_Text { get { return "Pn mode"; } }
    public static string SqlOptionsControl_rbDelete_Properties_Caption { get { return "Delete"; } }
    public static string SqlOptionsControl_rbInsert_Properties_Caption { get { return "Insert"; } }
    public static string SqlOptionsControl_rbMerge_Properties_Caption { get { return "Merge"; } }
    public static string SqlOptionsControl_rbUpdate_Properties_Caption { get { return "Update"; } }
    /// <summary>
    /// Text import control: a check box and three radio captions, none with a colon.
    /// </summary>
    public static string TextOptionsControl_chkImportEvenLinesOnly_Properties_Caption { get { return "Import even lines only"; } }
    public static string TextOptionsControl_rbDelimiter_Properties_Caption { get { return "Delimiter"; } }
    public static string TextOptionsControl_rbFixedWidth_Properties_Caption { get { return "Fixed width"; } }
    public static string TextOptionsControl_rbManual_Properties_Caption { get { return "Manual"; } }
    /// <summary>
    /// Text export page: check box and group captions first, then the layout labels with colons,
    /// then the two tab handling radio captions.
    /// </summary>
    public static string TextOptionsPage_chShowTableHeader_Properties_Caption { get { return "Show table header"; } }
    public static string TextOptionsPage_chUseUnicode_Properties_Caption { get { return "Use unicode"; } }
    public static string TextOptionsPage_gbShowGrid_Text { get { return "Show grid"; } }
    public static string TextOptionsPage_gbTab_Text { get { return "Tab"; } }
    public static string TextOptionsPage_lbColumnLength_Text { get { return "Column length:"; } }
    public static string TextOptionsPage_lbHorizontalHeader_Text { get { return "Horizontal header:"; } }
    public static string TextOptionsPage_lbHorizontal_Text { get { return "Horizontal:"; } }
    public static string TextOptionsPage_lbSample_Text { get { return "Sample:"; } }
    public static string TextOptionsPage_lbTextAlignment_Text { get { return "Text alignment:"; } }
    public static string TextOptionsPage_lbVerticalHeader_Text { get { return "Vertical header:"; } }
    public static string TextOptionsPage_lbVertical_Text { get { return "Vertical:"; } }
    public static string TextOptionsPage_rbInsertSpaces_Properties_Caption { get { return "Insert spaces"; } }
    public static string TextOptionsPage_rbKeepTabs_Properties_Caption { get { return "Keep tabs"; } }
    /// <summary>
    /// XML import control caption and label, then the XML export page's caption and comment label.
    /// </summary>
    public static string XmlOptionsControl_chkReadAttributes_Properties_Caption { get { return "Read attributes"; } }
    public static string XmlOptionsControl_lbTags_Text { get { return "Tags:"; } }
    public static string XmlOptionsPage_chUseUnicode_Properties_Caption { get { return "Use unicode"; } }
    public static string XmlOptionsPage_lbComment_Text { get { return "Comment:"; } }
  }
}
