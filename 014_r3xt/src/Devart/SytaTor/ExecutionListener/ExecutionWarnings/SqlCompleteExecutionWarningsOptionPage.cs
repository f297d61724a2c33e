/*
 * Registers an execution-warnings option page for the SQL provider, ordered 90 and tied to the
 * feature named in its attribute. The constructor renames the page's category column to an
 * environment column. Its description is formatted around the tabs-color caption. The help keyword
 * points to the shared execution-warnings options topic.
 */
using System.Globalization;
using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using Devart.Shell;
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	[OptionPage(Id = "ExecutionWarningsOptionsPage", Order = 90, Name = "ExecutionWarningsOptionsBranch", 
		Resource = typeof(ExecutionWarningsSR),
		Feature = "SqlCompleteExecutionWarningsOptionPage")]
	class SqlCompleteExecutionWarningsOptionPage : ExecutionWarningsOptionPage
	{
		public SqlCompleteExecutionWarningsOptionPage()
			: base(Constants.SqlProviderId)
		{
			CategoryColumnCaption = ExecutionWarningsSR.EnvironmentColumnDisplayName;
			CategoryColumnDescription = string.Format(CultureInfo.CurrentCulture, ExecutionWarningsSR.EnvironmentColumnDescription,
				SqlCompleteAddinSR.TabsColorCaption);
		}

		public override string HelpKeyword
		{
			get { return Devart.SytaTor.ExecutionWarnings.ExecutionWarningsHelpKeywords.ExecutionWarningsOptions; }
		}
	}
}
