/*
 * Backs an execution-history view. It holds a date range and a search string, loads the matching
 * executed-query records from the history service into a bindable list, and loads the full text of
 * the selected record. Each load runs on a cold background task, and its continuations apply the
 * result on the synchronization context that was current when the load was requested. A
 * per-request version counter discards results from a load that a newer call has overtaken.
 * Service events for added, removed and deleted records patch the list in place, and the
 * constructor subscribes to them while Dispose unsubscribes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.ExecutionHistory
{
    internal class ExecutionHistoryViewModel : ViewModelBase, IDisposable
    {
        /// <summary>
        /// Converts the configured initial interval into a look-back span. Month and Quarter are
        /// fixed at 30 and 90 days, and any unit missing from this table makes GetStartDate throw
        /// KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<TimeIntervalUnit, TimeSpan> TimeIntervalUnitsToTimeSpan = new Dictionary<TimeIntervalUnit, TimeSpan>
        {
            {TimeIntervalUnit.Day, new TimeSpan(1, 0, 0, 0)},
            {TimeIntervalUnit.Week, new TimeSpan(7, 0, 0, 0)},
            {TimeIntervalUnit.Month, new TimeSpan(30, 0, 0, 0)},
            {TimeIntervalUnit.Quarter, new TimeSpan(90, 0, 0, 0)},
        };

        private readonly IExecutionHistoryService service = ServiceManager.Container.Resolve<IExecutionHistoryService>();

        private readonly BindingList<ExecutedQueryInfoViewModel> executedQueries = new BindingList<ExecutedQueryInfoViewModel>();

        private DateTime startDate;
        private DateTime endDate;
        private string searchCondition;
        private ExecutedQueryInfoViewModel activeQueryInfo;
        private string queryText;
        /// <summary>
        /// Incremented by each UpdateQueries call. A continuation applies its result only while its
        /// captured value still equals this field, so the latest request wins.
        /// </summary>
        private int queriesRequestVersion;
        private int queryTextRequestVersion;

        public const string StartDatePropertyName = "StartDate";
        public const string EndDatePropertyName = "EndDate";
        public const string SearchConditionPropertyName = "SearchCondition";
        public const string QueryTextPropertyName = "QueryText";

        public const string ActiveQueryInfoPropertyName = "ActiveQueryInfo";
        public const string ExecutedQueriesPropertyName = "ExecutedQueries";

        public event EventHandler BeginDataUpdate;
        public event EventHandler EndDataUpdate;

        public BindingList<ExecutedQueryInfoViewModel> ExecutedQueries => executedQueries;

        public DateTime StartDate
        {
            get =>  startDate;
            set => SetPropertyValue(ref startDate, value, null, StartDatePropertyName);

        }

        public DateTime EndDate
        {
            get => endDate;
            set => SetPropertyValue(ref endDate, value, null, EndDatePropertyName);
        }

        public string SearchCondition
        {
            get => searchCondition;
            set => SetPropertyValue(ref searchCondition, value, null, SearchConditionPropertyName);
        }

        public ExecutedQueryInfoViewModel ActiveQueryInfo
        {
            get => activeQueryInfo;
            // Unlike the other setters, this one passes ReferenceEquals as the comparison, so the
            // selected row is tracked by instance.
            set => SetPropertyValue(ref activeQueryInfo, value, ReferenceEquals, ActiveQueryInfoPropertyName);
        }

        public string QueryText
        {
            get => queryText;
            set => SetPropertyValue(ref queryText, value, null, QueryTextPropertyName);
        }

        public ExecutionHistoryViewModel()
        {
            // GetStartDate casts the group to ExecutionHistoryOptionGroup, so a group of another
            // type throws InvalidCastException here.
            this.startDate = GetStartDate(ServiceManager.Options.GetOptionGroup("ExecutionHistoryOptions"));
            this.endDate = GetEndDate();
            SubscribeServiceEvents(true);
        }

        public static DateTime GetStartDate(IOptionGroup options)
        {
            // Returns midnight of a past day. For example, Week gives midnight seven days before
            // today.
            return DateTime.Today - TimeIntervalUnitsToTimeSpan[((ExecutionHistoryOptionGroup)options).InitialTimeInterval];
        }

        public static DateTime GetEndDate()
        {
            DateTime today = DateTime.Today;
            today = today.AddDays(1);
            // Midnight tomorrow minus one tick is the last instant of today, so an inclusive range
            // ending here covers all of today.
            return today.AddTicks(-1);
        }

        public void UpdateQueries()
        {
            IEnumerable<IExecutedQueryInfo> queries = null;
            var requestVersion = ++queriesRequestVersion;
            var tokenSource = new CancellationTokenSource();
            // The task is created unstarted so every continuation is attached before it runs.
            // StartDate, EndDate and SearchCondition are read when the task executes, not when
            // this method is called.
            var task = new Task(() => queries = service.GetQueries(StartDate, EndDate, SearchCondition));
            // All continuations use FromCurrentSynchronizationContext, which throws when the
            // calling thread has no synchronization context, so this method must be called on the
            // UI thread.
            task.ContinueWith(t => TaskUtils.HandleException(t, this), tokenSource.Token, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
            
            var updateTask = task.ContinueWith(t =>
                {
                    // A newer UpdateQueries call has started since this one, so this now-stale
                    // result is dropped.
                    if (requestVersion != queriesRequestVersion)
                    {
                        return;
                    }
                    OnBeginDataUpdate();
                    try
                    {
                        // Replaces the whole list. Listeners see a single Begin/End pair, and End
                        // is raised even if building the rows throws.
                        executedQueries.Clear();
                        queries.ForEach(queryInfo=>executedQueries.Add(new ExecutedQueryInfoViewModel(queryInfo)));
                    }
                    finally
                    {
                        OnEndDataUpdate();
                    }
                }, tokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext()
            );
            updateTask.ContinueWith(t => TaskUtils.HandleException(t, this), tokenSource.Token, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

            // Has no continuation options, so it runs however updateTask ends: completed, skipped
            // by the version check, or canceled because the load faulted. ExecutedQueries is
            // therefore announced once per call.
            updateTask.ContinueWith((t, state) => OnPropertyChanged(ExecutedQueriesPropertyName), tokenSource.Token, TaskScheduler.FromCurrentSynchronizationContext());
            task.Start();

        }

        public void OpenInNewSqlDocument(ExecutedQueryInfoViewModel queryInfo, string text)
        {
            var openDocumentProvider = ServiceManager.GetContainer(queryInfo.Provider).Resolve<IOpenDocumentProvider>();
            openDocumentProvider.OpenSqlDocumentAsync(text, queryInfo.ConnectionString, queryInfo.Provider, queryInfo.Database);
        }

        public void CopyToClipboard(string text)
        {
            try
            {
                Clipboard.SetText(text);
            }
            catch
            {
                //ignore exceptions
            }
        }

        public void UpdateQueryText()
        {
            // The field is cleared without notification. The version is bumped before the null
            // check, so clearing the selection also makes any pending text load for the previous
            // row stale.
            queryText = string.Empty;
            var requestVersion = ++queryTextRequestVersion;
            if (ActiveQueryInfo == null)
            {
                OnPropertyChanged(QueryTextPropertyName);
                return;
            }
            var tokenSource = new CancellationTokenSource();
            string text = string.Empty;
            // ActiveQueryInfo is read when the task runs on the background thread, not at the time
            // of the call.
            var task = new Task(() => text = service.GetFullQueryText(ActiveQueryInfo.QueryInfo));

            task.ContinueWith(t => TaskUtils.HandleException(t, this), tokenSource.Token, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());
            // Runs on fault as well as on success. After a fault, text is still empty, so a
            // current request publishes an empty QueryText.
            task.ContinueWith((t, state) =>
                {
                    if (requestVersion != queryTextRequestVersion)
                    {
                        return;
                    }
                    queryText = text;
                    OnPropertyChanged(QueryTextPropertyName);
                }, tokenSource.Token, TaskScheduler.FromCurrentSynchronizationContext());

            task.Start();
        }

        /// <summary>
        /// Filters newly added records against the current range and search on a background task,
        /// then inserts the matches at the top of the list. No version check applies here.
        /// </summary>
        private void OnNewQueryInfoAdded(IEnumerable<IExecutedQueryInfo> queries)
        {
            IExecutedQueryInfo[] matches = null;
            var tokenSource = new CancellationTokenSource();
            var task = new Task(() => matches = service.GetMatches(queries, StartDate, EndDate, SearchCondition));

            task.ContinueWith(t =>
            {
                // This continuation is canceled when the filter task faults, so matches is only
                // read after a successful run. An empty result raises no update events.
                if (matches.Length == 0)
                {
                    return;
                }
                OnBeginDataUpdate();
                try
                {
                    // Inserting each match at index 0 reverses their order: matches A then B end
                    // up with B first and A second.
                    matches.ForEach(queryInfo => executedQueries.Insert(0, new ExecutedQueryInfoViewModel(queryInfo)));
                }
                finally
                {
                    OnEndDataUpdate();
                }
            }, tokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());
            
            task.ContinueWith(t => TaskUtils.HandleException(t, this), tokenSource.Token, TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

            task.Start();
        }
        
        private void OnQueryInfoRemoved(IEnumerable<IExecutedQueryInfo> queries)
        {
            // Rows to remove are copied into an array first, so the BindingList is not changed
            // while it is being enumerated. Each row is compared to every removed record with
            // Equals.
            var removedQueries = ExecutedQueries.Where(executedQuery=> queries.Any(removedQuery=>executedQuery.QueryInfo.Equals(removedQuery))).ToArray();
            if (removedQueries.Length == 0)
            {
                return;
            }
            OnBeginDataUpdate();
            try
            {
                removedQueries.ForEach(queryInfo => ExecutedQueries.Remove(queryInfo));
            }
            finally
            {
                OnEndDataUpdate();
            }
        }

        /// <summary>
        /// Clears every row, whatever the current filter, inside one Begin/End pair.
        /// </summary>
        private void OnExecutionHistoryDeleted(EventArgs obj)
        {
            OnBeginDataUpdate();
            try
            {
                ExecutedQueries.Clear();
            }
            finally
            {
                OnEndDataUpdate();
            }
        }
        
        /// <summary>
        /// BeginDataUpdate and EndDataUpdate are always raised as a pair around a batch of list
        /// changes. The callers use try/finally so that End follows Begin even when a change
        /// throws.
        /// </summary>
        private void OnBeginDataUpdate()
        {
            BeginDataUpdate?.Invoke(this, EventArgs.Empty);
        }

        private void OnEndDataUpdate()
        {
            EndDataUpdate?.Invoke(this, EventArgs.Empty);
        }

        private void SubscribeServiceEvents(bool subscribe)
        {
            if (subscribe)
            {
                // The add and remove handlers are requested on the UI thread because they modify
                // the BindingList and create continuations on the current synchronization context.
                ServiceManager.Events.GetEvent<QueryInfoAddedEvent>().Subscribe(OnNewQueryInfoAdded, ThreadOption.UIThread);
                ServiceManager.Events.GetEvent<QueryInfoRemovedEvent>().Subscribe(OnQueryInfoRemoved, ThreadOption.UIThread);
                ServiceManager.Events.GetEvent<ExecutionHistoryDeleted>().Subscribe(OnExecutionHistoryDeleted);
            }
            else
            {
                ServiceManager.Events.GetEvent<QueryInfoAddedEvent>().Unsubscribe(OnNewQueryInfoAdded);
                ServiceManager.Events.GetEvent<QueryInfoRemovedEvent>().Unsubscribe(OnQueryInfoRemoved);
                ServiceManager.Events.GetEvent<ExecutionHistoryDeleted>().Unsubscribe(OnExecutionHistoryDeleted);
            }
        }

        /// <summary>
        /// Removes the three handlers the constructor registered. Loads that are already running
        /// still complete and apply their results.
        /// </summary>
        public void Dispose()
        {
            SubscribeServiceEvents(false);
        }
    }
}
