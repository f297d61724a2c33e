namespace SqlSchemaExport
{
  /// <summary>Texts of the SQL Server Generate Script wizard's pages: a property per key the code uses.</summary>
  internal static class SqlSchemaExportRes
  {
    public static string SqlSchemaExportObjectsPage_lbWarning_Text =>
      "Using the following object types in the script is limited: asymmetric key, symmetric key, certificate.";
  }

  /// <summary>The help topics of the Generate Script wizard's pages.</summary>
  internal static class HelpKeywords
  {
    public const string SchemaExportConnectionPage = "Devart.SytaTor.SchemaExport.ConnectionPage";
    public const string SchemaExportObjectsPage = "Devart.SytaTor.SchemaExport.ObjectsPage";
    public const string SchemaExportOptionsPage = "Devart.SytaTor.SchemaExport.OptionsPage";
    public const string SchemaExportErrorsPage = "Devart.SytaTor.SchemaExport.ErrorsPage";
    public const string SchemaExportProgressPage = "Devart.SytaTor.SchemaExport.ProgressPage";
    public const string SchemaExportFinishPage = "Devart.SytaTor.SchemaExport.FinishPage";
  }
}

namespace Devart.SytaTor.ScriptExecution.SqlServer
{
  /// <summary>A SQL Server connection given on the command line (copydatabase's /source and /target).</summary>
  internal class SqlCommandLineConnectionReader : Devart.SytaTor.SchemaTools.CopyDatabase.CommandLineConnectionReader
  {
    protected override System.Guid Provider => Devart.Shell.Constants.SqlProviderId;
  }
}
