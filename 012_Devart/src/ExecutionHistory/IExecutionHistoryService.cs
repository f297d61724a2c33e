/*
 * Declares the disposable query history service. Callers can replace its event aggregator and
 * options, list stored queries by date range and optional search word, fetch the full script, or
 * clear everything.
 */
using System;
using Devart.SytaTor.ExecutionHistory;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;

namespace ExecutionHistory
{
    internal interface IExecutionHistoryService : IDisposable
    {
        IEventAggregator GetEventAggregator();

        void SetEventAggregator(IEventAggregator value);

        IExecutionHistoryOptions GetOptions();

        void SetOptions(IExecutionHistoryOptions value);

        /// <summary>
        /// Because searchWord defaults to null, callers can filter by dates alone.
        /// </summary>
        IExecutedQueryInfo[] GetExecutedQueries(DateTime selectedDate, DateTime rangeDate, string searchWord = null);

        string GetScriptText(IExecutedQueryInfo queryInfo);

        void ClearHistory();
    }
}
