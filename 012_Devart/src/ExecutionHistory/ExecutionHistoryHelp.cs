/*
 * Maps the options type name to the "execution_history" web help keyword; the static constructor
 * registers this table once, before the class is first used.
 */
using System.Collections.Generic;
using Devart.Shell.Common;

namespace ExecutionHistory
{
    internal static class ExecutionHistoryHelp
    {
        /// <summary>
        /// Used as the HelpKeyword of the options page.
        /// </summary>
        public static readonly string OptionsTypeName = "Devart.SytaTor.ExecutionHistory.ExecutionHistoryOptions";

        static ExecutionHistoryHelp()
        {
            RegisterHelpKeywords();
        }

        private static void RegisterHelpKeywords()
        {
            CommonHelpKeywords.AddWebKeywordTable(new Dictionary<string, string>
            {
                { OptionsTypeName, "execution_history" }
            });
        }
    }
}
