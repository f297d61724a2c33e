/*
 * Defines the SQL Server execution-warnings options page for the add-in feature. It uses the same
 * page Id as the standalone page but order 90, and it renames the category column to an
 * environment column.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System.Globalization;
    using Devart.SytaTor;
    using Devart.SytaTor.ExecutionListener.ExecutionWarnings;
    using Devart.SytaTor.ExecutionWarnings;
    using Devart.SytaTor.SqlServer;
    using Devart.Shell;
    using Devart.Shell.Common;

    [OptionPage(Id = "ExecutionWarningsOptionsPage", Order = 90, Name = "ExecutionWarningsOptionsBranch", Resource = typeof(ExecutionWarningsSR), Feature = "SytaTorStudioExecutionWarningsOptionPageSqlCompleteAddin")]
    internal class ExecutionWarningsAddinOptionPage : Devart.SytaTor.ExecutionListener.ExecutionWarnings.ExecutionWarningsOptionPage
    {
        public ExecutionWarningsAddinOptionPage()
            : base(Constants.SqlProviderId)
        {
            CategoryColumnCaption = ExecutionWarningsSR.EnvironmentColumnDisplayName;
            // The tabs colour caption is passed as the format argument of the environment column's
            // description text.
            CategoryColumnDescription = string.Format(CultureInfo.CurrentCulture, ExecutionWarningsSR.EnvironmentColumnDescription, SqlCompleteAddinSR.TabsColorCaption);
        }

        public override string HelpKeyword
        {
            // Returns the keyword that HelpKeywords maps to a web help topic.
            get { return HelpKeywords.ExecutionWarningsKeyword; }
        }
    }
}
