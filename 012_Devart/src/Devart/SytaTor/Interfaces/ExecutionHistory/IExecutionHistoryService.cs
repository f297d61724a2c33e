/*
 * Declares the execution history contracts: cloneable option settings, a unit enum for time
 * intervals, and a disposable service that returns executed queries within a date range and
 * optional search text, gives a query's full text and deletes the history.
 */
using System;
using System.Collections.Generic;
using Devart.Shell;

namespace Devart.SytaTor.Interfaces.ExecutionHistory
{
    enum TimeIntervalUnit
    {
        Day,
        Week,
        Month,
        Quarter,
    }

    interface IExecutionHistoryOptions : IOptionGroup, ICloneable
    {
        bool StoreExecutedQueries { get; set; }
        int StoreInterval { get; set; }
        int AvailableInterval { get; set; }
        int MaxScriptSizeToStore { get; set; }
        string FolderToStore { get; set; }
        TimeIntervalUnit InitialTimeInterval { get; set; }
    }

    interface IExecutionHistoryService : IDisposable
    {
        IEventAggregator EventAggregator { get; set; }
        IExecutionHistoryOptions Options { get; set; }

        IExecutedQueryInfo[] GetQueries(DateTime startDate, DateTime endDate, string searchCondition = null);
        /// <summary>
        /// Takes a given sequence of query infos in addition to the date range and optional search
        /// condition that GetQueries accepts.
        /// </summary>
        IExecutedQueryInfo[] GetMatches(IEnumerable<IExecutedQueryInfo> queryInfo, DateTime startDate, DateTime endDate,
            string searchCondition = null);

        string GetFullQueryText(IExecutedQueryInfo queryInfo);
        void DeleteHistory();
    }
}
