/*
 * Registers the SQL-provider execution-warnings page in the Documents category with order 65,
 * marked with both the documents and environment category attributes. It keeps the base class's
 * column captions and help keyword.
 */
using Devart.SytaTor;
using Devart.Shell;
using Devart.SytaTor.ExecutionListener.ExecutionWarnings;

namespace Devart.SytaTor.ExecutionListener.ExecutionWarnings
{
	[OptionPage(Id = "ExecutionWarningsOptionsPage", 
		Order = 65, Category = "Documents", 
		Name = "ExecutionWarningsOptionsBranch", 
		Resource = typeof(ExecutionWarningsSR),
		Feature = "SytaTorStudioExecutionWarningsOptionPage")]
	[DocumentsOptionPageCategoryAttribute]
	[EnvironmentOptionPageCategoryAttribute]
	class SqlStudioExecutionWarningsOptionPage : ExecutionWarningsOptionPage
	{
		public SqlStudioExecutionWarningsOptionPage()
			: base(Constants.SqlProviderId)
		{
		}
	}
}
