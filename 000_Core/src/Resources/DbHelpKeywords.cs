/*
 * Maps named help topics to keyword strings through static read-only properties, and every getter
 * returns a literal identical to its own property name. Callers can therefore name a topic through
 * a compile-checked member instead of a bare string, and nameof on any property gives the same
 * text the property returns. The class holds no state, so calls can come in any order.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Help keywords (the key names themselves) of parts 003, 005, 010, 020, 021 (missing resource data: each keyword is its own name).
  /// </summary>
  public static class DbHelpKeywords
  {
    /// <summary>
    /// These are property getters rather than const fields, so a caller compiled against this class
    /// reads the text at run time instead of having it copied into its own assembly. Changing a
    /// literal here therefore takes effect without recompiling callers.
    /// </summary>
    public static string DataEditor { get { return "DataEditor"; } }
    /// <summary>
    /// The literal and the property name are separate tokens. Renaming the property alone leaves
    /// "DataExportCommandLine" as the returned value, which breaks the rule that each value equals
    /// its name.
    /// </summary>
    public static string DataExportCommandLine { get { return "DataExportCommandLine"; } }
    public static string DataImportCommandLine { get { return "DataImportCommandLine"; } }
    /// <summary>
    /// Values keep their exact casing and abbreviations, such as DBF, XML and Odbc below; the
    /// getter returns the characters as written, with no normalisation.
    /// </summary>
    public static string DataImportCustomQueryDialog { get { return "DataImportCustomQueryDialog"; } }
    public static string DataImportDBFOptions { get { return "DataImportDBFOptions"; } }
    public static string DataImportDataFormatsPage { get { return "DataImportDataFormatsPage"; } }
    public static string DataImportDestinationTableDbPage { get { return "DataImportDestinationTableDbPage"; } }
    public static string DataImportDestinationTablePage { get { return "DataImportDestinationTablePage"; } }
    public static string DataImportErrorsPage { get { return "DataImportErrorsPage"; } }
    public static string DataImportExcelOptions { get { return "DataImportExcelOptions"; } }
    public static string DataImportFinishPage { get { return "DataImportFinishPage"; } }
    public static string DataImportMappingPage { get { return "DataImportMappingPage"; } }
    public static string DataImportMappingTextPage { get { return "DataImportMappingTextPage"; } }
    public static string DataImportModesPage { get { return "DataImportModesPage"; } }
    public static string DataImportOdbcOptions { get { return "DataImportOdbcOptions"; } }
    public static string DataImportProgressPage { get { return "DataImportProgressPage"; } }
    public static string DataImportSourcePage { get { return "DataImportSourcePage"; } }
    public static string DataImportTextOptions { get { return "DataImportTextOptions"; } }
    public static string DataImportXMLOptions { get { return "DataImportXMLOptions"; } }
    /// <summary>
    /// Keywords are listed in ordinal order by name throughout the class, with uppercase letters
    /// sorting before lowercase, as with DataImportDBFOptions before DataImportDataFormatsPage.
    /// Nothing in the code depends on that order.
    /// </summary>
    public static string DataViewToolWindow { get { return "DataViewToolWindow"; } }
    public static string DebugWizardCompilingPage { get { return "DebugWizardCompilingPage"; } }
    public static string DebugWizardSelectionPage { get { return "DebugWizardSelectionPage"; } }
    public static string ExecuteScriptCommandLine { get { return "ExecuteScriptCommandLine"; } }
    public static string ExecuteScriptFilePage { get { return "ExecuteScriptFilePage"; } }
    public static string ExportAccessOptionsPage { get { return "ExportAccessOptionsPage"; } }
    public static string ExportColumnsPage { get { return "ExportColumnsPage"; } }
    public static string ExportCsvOptionsPage { get { return "ExportCsvOptionsPage"; } }
    public static string ExportDbfOptionsPage { get { return "ExportDbfOptionsPage"; } }
    public static string ExportErrorHandlingPage { get { return "ExportErrorHandlingPage"; } }
    public static string ExportFileFormatPage { get { return "ExportFileFormatPage"; } }
    public static string ExportFinishPage { get { return "ExportFinishPage"; } }
    public static string ExportHtmlOptionsPage { get { return "ExportHtmlOptionsPage"; } }
    public static string ExportOdbcOptionsPage { get { return "ExportOdbcOptionsPage"; } }
    public static string ExportOutputOptionsPage { get { return "ExportOutputOptionsPage"; } }
    public static string ExportPdfOptionsPage { get { return "ExportPdfOptionsPage"; } }
    public static string ExportPrintOptionsPage { get { return "ExportPrintOptionsPage"; } }
    public static string ExportProgressPage { get { return "ExportProgressPage"; } }
    public static string ExportRangePage { get { return "ExportRangePage"; } }
    public static string ExportRtfOptionsPage { get { return "ExportRtfOptionsPage"; } }
    public static string ExportSqlColumnsPage { get { return "ExportSqlColumnsPage"; } }
    public static string ExportSqlOptionsPage { get { return "ExportSqlOptionsPage"; } }
    public static string ExportTableSelectPage { get { return "ExportTableSelectPage"; } }
    public static string ExportTargetPage { get { return "ExportTargetPage"; } }
    public static string ExportTxtOptionsPage { get { return "ExportTxtOptionsPage"; } }
    public static string ExportXlsOptionsPage { get { return "ExportXlsOptionsPage"; } }
    public static string ExportXmlOptionsPage { get { return "ExportXmlOptionsPage"; } }
    public static string GenerateScripts { get { return "GenerateScripts"; } }
    public static string OpenMSAccessDatabase { get { return "OpenMSAccessDatabase"; } }
    /// <summary>
    /// For example, OptionsDataEditorColors returns "OptionsDataEditorColors", 23 characters, the
    /// same as nameof(DbHelpKeywords.OptionsDataEditorColors).
    /// </summary>
    public static string OptionsDataEditorColors { get { return "OptionsDataEditorColors"; } }
    public static string OptionsDataEditorFormat { get { return "OptionsDataEditorFormat"; } }
    public static string OptionsDataEditorGeneral { get { return "OptionsDataEditorGeneral"; } }
    public static string OptionsDataEditorPrint { get { return "OptionsDataEditorPrint"; } }
    public static string OptionsGenerateDdlObjects { get { return "OptionsGenerateDdlObjects"; } }
  }
}
