/*
 * Registers the execution history option page under the Documents and Environment categories. All
 * of its behaviour comes from ExecutionHistoryOptionPage.
 */
using Devart.SytaTor;
using Devart.Shell;

namespace ExecutionHistory
{
    [DocumentsOptionPageCategory]
    [EnvironmentOptionPageCategory]
    [OptionPage(Id = "ExecutionHistoryOptionsPage", Order = 60, Category = "Documents", Name = "ExecutionHistoryOptionsBranch", Resource = typeof(ExecutionHistorySR), Feature = "SytaTorStudioOptionsPage")]
    internal class DocumentsExecutionHistoryOptionPage : ExecutionHistoryOptionPage
    {
    }
}
