/*
 * Declares the cloneable option group for the query history: whether to store queries, intervals,
 * size limit, storage folder and initial view interval.
 */
using System;
using Devart.Shell;

namespace ExecutionHistory
{
    internal interface IExecutionHistoryOptions : IOptionGroup, ICloneable
    {
        bool StoreExecutedQueries { get; set; }

        int StoreInterval { get; set; }

        int AvailableInterval { get; set; }

        int MaxScriptSizeToStore { get; set; }

        string FolderToStore { get; set; }

        HistoryTimeInterval InitialTimeInterval { get; set; }
    }
}
