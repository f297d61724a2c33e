/*
 * Holds the options help keyword and maps it to its web help topic name.
 */
namespace Devart.SytaTor.ExecutionWarnings.SqlServer
{
    using System.Collections.Generic;
    using Devart.Shell.Common;

    internal static class HelpKeywords
    {
        public static readonly string ExecutionWarningsKeyword;

        static HelpKeywords()
        {
            ExecutionWarningsKeyword = "Devart.SytaTor.Options.ExecutionWarnings";
            // The static constructor runs on first access to any member, so the mapping is
            // registered once, before any caller reads the keyword.
            RegisterHelpKeywords();
        }

        private static void RegisterHelpKeywords()
        {
            CommonHelpKeywords.AddWebKeywordTable(new Dictionary<string, string>
            {
                { ExecutionWarningsKeyword, "execution_warnings" }
            });
        }
    }
}
