/*
 * Maps the options help keyword to the web topic "execution_warnings" and registers that table
 * with the shared help-keyword tables once, when the class is first touched.
 */
using System.Collections.Generic;
using Devart.Shell.Common;

namespace Devart.SytaTor.ExecutionWarnings
{
	internal static class ExecutionWarningsHelpKeywords
	{
		public static readonly string ExecutionWarningsOptions = "Devart.SytaTor.Options.ExecutionWarnings";

		static ExecutionWarningsHelpKeywords()
		{
			Dictionary<string, string> keywordTable = new Dictionary<string, string>
			{
				{ ExecutionWarningsOptions, "execution_warnings" },
			};
			CommonHelpKeywords.AddWebKeywordTable(keywordTable);
		}
	}
}
