/*
 * Registers the SQL Server execution-warnings options page for the standalone feature. The page
 * sits in the Documents category at order 65, is tagged with both the documents and environment
 * page categories, and sets no column captions or help keyword of its own.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using Devart.SytaTor;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
    using Devart.SytaTor.ExecutionWarnings;
    using Devart.Shell;
    using Devart.Shell.Common;

    [DocumentsOptionPageCategory]
    [EnvironmentOptionPageCategory]
    [OptionPage(Id = "ExecutionWarningsOptionsPage", Order = 65, Category = "Documents", Name = "ExecutionWarningsOptionsBranch", Resource = typeof(ExecutionWarningsSR), Feature = "SytaTorStudioExecutionWarningsOptionPageSqlCompleteStandalone")]
    internal class ExecutionWarningsStandaloneOptionPage : Devart.SytaTor.ExecutionListener.ExecutionWarnings.ExecutionWarningsOptionPage
    {
        public ExecutionWarningsStandaloneOptionPage()
            : base(Constants.SqlProviderId)
        {
        }
    }
}
