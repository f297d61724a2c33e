/*
 * Gathers the shared values for the executed-query history: storage file and folder names, option
 * identifiers, limits on the store and display intervals, the preview text length and a default
 * script size limit.
 */
namespace Devart.SytaTor.ExecutionHistory
{
    public static class ExecutionHistoryConstants
    {
        public const string DatabaseName = "ExecutedQueries.db";
        public const string ExecutionHistoryOptions = "ExecutionHistoryOptions";
        public const string ExecutionHistoryOptionsPage = "ExecutionHistoryOptionsPage";
        /// <summary>
        /// The leading space is part of the value, so appending it keeps a space between it and the
        /// name before it.
        /// </summary>
        public const string CorruptedFileSuffix = " corrupted";

        public const string DefaultStoreDirectoryName = "ExecutedQueries";
        public const bool StoreExecutedQueriesDefaultValue = true;
        public const int MaxPreviewTextLength = 200;

        /// <summary>
        /// Each interval group sets a minimum, a default and a maximum. The defaults lie within
        /// those bounds, for example 30 ≤ 60 ≤ 365.
        /// </summary>
        public const int MinStoreInterval = 30;
        public const int DefaultStoreInterval = 60;
        public const int MaxStoreInterval = 365;

        public const int MinDisplayInterval = 1;
        public const int DefaultDisplayInterval = 60;
        public const int RestrictedDisplayInterval = 3;
        public const int MaxDisplayInterval = 365;

        public const int DefaultMaxScriptSizeToStore = 1024;
    }
}
