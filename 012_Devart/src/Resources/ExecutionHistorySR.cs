/*
 * Fixed English texts for the execution history, each an expression-bodied property that builds
 * its string anew on every read. ExecutionHistorySR holds command, option, column and status
 * texts, and ExecutionHistoryRes holds the labels of the history view and its options page, named
 * as view, control and property.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the execution history (missing resource classes: plain text, with the placeholders their
  /// callers format).
  /// </summary>
  public static class ExecutionHistorySR
  {
    /// <summary>
    /// These four properties return the same text but are separate, so changing one leaves the
    /// others as they are.
    /// </summary>
    public static string ExecutionHistoryCaption => "Execution History";
    public static string ExecutionHistoryCmdText => "Execution History";
    public static string ExecutionHistoryOptionsBranch => "Execution History";
    public static string ExecutionHistoryShortcutContext => "Execution History";
    public static string ExecutionHistoryCmdToolTip => "Show the history of executed queries";
    public static string ExecutionHistoryOptionsDescription => "Where and how long executed queries are kept";
    public static string ExecutedOn => "Executed On";
    public static string QuerySize => "Size";
    public static string QueryText => "Query Text";
    /// <summary>
    /// The four interval texts match the names of the HistoryTimeInterval values: Day, Week, Month
    /// and Quarter.
    /// </summary>
    public static string DayIntervalOptionText => "Day";
    public static string WeekIntervalOptionText => "Week";
    public static string MonthIntervalOptionText => "Month";
    public static string QuarterIntervalOptionText => "Quarter";
    /// <summary>
    /// The caller fills {0} with string.Format; used without formatting, the braces show as
    /// written.
    /// </summary>
    public static string PreviouslyExecutedQueriesLocation => "The previously executed queries are in {0}.";
    /// <summary>
    /// This message and the next one are the two outcomes for a damaged history file: a new file
    /// was started, or the damaged one could not be set aside.
    /// </summary>
    public static string StorageFileRestoredSuccessfully => "The execution history file was damaged; a new one was started.";
    public static string StorageFileRestoreFailed => "The execution history file is damaged and could not be set aside.";
  }

  public static class ExecutionHistoryRes
  {
    public static string ExecutionHistoryView_btEdit_ToolTip => "Open the query in a new document";
    public static string ExecutionHistoryView_btExportToCsv_Text => "Export to CSV";
    public static string ExecutionHistoryView_lciFrom_Text => "From:";
    public static string ExecutionHistoryView_lciTo_Text => "To:";
    public static string ExecutionHistoryView_lciQueryExecutionsFound_Text => "Query executions found:";
    public static string ExecutionHistoryView_miCopyToClipboard_Caption => "Copy to Clipboard";
    public static string ExecutionHistoryView_miEditQuery_Caption => "Edit Query";
    public static string ExecutionHistoryOptionView_btClearHistory_Text => "Clear History";
    public static string ExecutionHistoryOptionView_chkEnableHistory_Properties_Caption => "Keep the history of executed queries";
    public static string ExecutionHistoryOptionView_lbDays_Text => "days";
    public static string ExecutionHistoryOptionView_lbFolder_Text => "Folder:";
    public static string ExecutionHistoryOptionView_lbKb_Text => "KB";
    /// <summary>
    /// This label and the "days" and "KB" labels are sentence fragments with no placeholders, so
    /// each is shown as written.
    /// </summary>
    public static string ExecutionHistoryOptionView_lbScriptSize_Text => "Do not keep queries larger than";
    public static string ExecutionHistoryOptionView_lbShowFrom_Text => "Show queries of the last";
    public static string ExecutionHistoryOptionView_lbStoreWithin_Text => "Keep queries for";
  }
}
