/*
 * Registers the same execution history option page for the SqlCompleteOptionsPage feature, with no
 * category attributes. Its behaviour comes from the base class.
 */
using Devart.SytaTor;
using Devart.Shell;

namespace ExecutionHistory
{
    [OptionPage(Id = "ExecutionHistoryOptionsPage", Order = 60, Name = "ExecutionHistoryOptionsBranch", Resource = typeof(ExecutionHistorySR), Feature = "SqlCompleteOptionsPage")]
    internal class SqlCompleteExecutionHistoryOptionPage : ExecutionHistoryOptionPage
    {
    }
}
