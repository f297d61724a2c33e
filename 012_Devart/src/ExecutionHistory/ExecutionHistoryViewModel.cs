/*
 * Backs the execution history window with a BindingList of executed queries. The list is filtered
 * by a date range and a case-insensitive search text. Loads run on a worker task, and the results
 * are applied on the caller's synchronization context, so loads must start from a thread that has
 * one. Each load stores a fresh request object, so only the latest request's results are applied.
 * From construction until Dispose, the instance listens for events that add newly executed
 * queries, remove queries and clear the list. Every bulk change to the list is wrapped in Changing
 * and Changed, with Changed raised in a finally block.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Csv;
using Devart.SytaTor.ExecutionHistory;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;

namespace ExecutionHistory
{
    /// <summary>
    /// Represents view model for the execution history window.
    /// </summary>
    [SuppressMessage("ReSharper", "FieldCanBeMadeReadOnly.Local")]
    internal class ExecutionHistoryViewModel : Devart.Shell.Common.ViewModelBase, IDisposable
    {
        /// <summary>
        /// Sets how far back the initial start date reaches. Month and Quarter are fixed 30 and 90
        /// days, not calendar periods. An interval missing from this table makes GetStartDate throw
        /// KeyNotFoundException.
        /// </summary>
        private static System.Collections.Generic.Dictionary<HistoryTimeInterval, TimeSpan> _intervals = new System.Collections.Generic.Dictionary<HistoryTimeInterval, TimeSpan>
        {
            { HistoryTimeInterval.Day, TimeSpan.FromDays(1) },
            { HistoryTimeInterval.Week, TimeSpan.FromDays(7) },
            { HistoryTimeInterval.Month, TimeSpan.FromDays(30) },
            { HistoryTimeInterval.Quarter, TimeSpan.FromDays(90) }
        };

        private DateTime _startDate;
        private DateTime _endDate;
        private string _searchCondition;
        private ExecutedQueryItem _activeQueryInfo;
        private string _queryText;
        /// <summary>
        /// Request tokens: each load stores a new object here, and its completion compares the
        /// object it captured. If another load has started since, the older result is dropped.
        /// </summary>
        private object _queryTextRequest;
        private object _executedQueriesRequest;

        private readonly BindingList<ExecutedQueryItem> _executedQueries = new BindingList<ExecutedQueryItem>();

        private IExecutionHistoryService executionHistoryService = ServiceManager.Container.Resolve<IExecutionHistoryService>();

        #region constructor, destructor

        /// <summary>Initializes a new instance of the ExecutionHistoryViewModel class.</summary>
        public ExecutionHistoryViewModel()
        {
            // The initial range runs from today's midnight minus the configured interval to the
            // last tick of today. For example, Week covers the seven days before today plus all of
            // today.
            _startDate = GetStartDate(ServiceManager.Options.GetOptionGroup("ExecutionHistoryOptions"));
            _endDate = GetEndOfToday();

            // Dispose must be called to undo these subscriptions.
            Subscribe(true);
        }

        /// <summary>Releases all resources used by this instance of the ExecutionHistoryViewModel class.</summary>
        public void Dispose()
        {
            Subscribe(false);
        }

        #endregion

        #region public membres

        /// <summary>Gets the executed queries.</summary>
        public BindingList<ExecutedQueryItem> ExecutedQueries => _executedQueries;

        /// <summary>Gets or sets the start date.</summary>
        public DateTime StartDate
        {
            get => _startDate;
            set => SetPropertyValue(ref _startDate, value);
        }

        /// <summary>Gets or sets the end date.</summary>
        public DateTime EndDate
        {
            get => _endDate;
            set => SetPropertyValue(ref _endDate, value);
        }

        /// <summary>Gets or sets the search condition.</summary>
        public string SearchCondition
        {
            get => _searchCondition;
            set => SetPropertyValue(ref _searchCondition, value);
        }

        /// <summary>Gets or sets the active query info.</summary>
        public ExecutedQueryItem ActiveQueryInfo
        {
            get => _activeQueryInfo;
            // Compared by reference, so assigning a different item that compares equal still
            // counts as a change.
            set => SetPropertyValue(ref _activeQueryInfo, value, ReferenceEquals);
        }

        /// <summary>Gets the query text.</summary>
        public string QueryText
        {
            get => _queryText;
            set => SetPropertyValue(ref _queryText, value);
        }

        /// <summary>Begins an asynchronous operation that loads executed queries from service.</summary>
        public void LoadExecutedQueries()
        {
            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            IEnumerable<IExecutedQueryInfo> _uploadedQueryInfos = null;
            object request = new object();
            // Replacing the token before the task starts turns any earlier load that is still
            // running into a stale one.
            _executedQueriesRequest = request;
            var task = new Task(() =>
            {
                // StartDate, EndDate and SearchCondition are read when the task runs, not when
                // this method is called.
                _uploadedQueryInfos = executionHistoryService.GetExecutedQueries(StartDate, EndDate, SearchCondition);
            });
            // A fault in the query goes to TaskUtils.HandleException on the UI context. The fill
            // continuation below then does not run, because it requires RanToCompletion.
            task.ContinueWith(t => TaskUtils.HandleException(t, this), cancellationTokenSource.Token,
                TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

            Task t1 = task.ContinueWith(t =>
            {
                // A newer load has replaced this one, so its results are discarded.
                if (!ReferenceEquals(request, _executedQueriesRequest))
                    return;
                Changing?.Invoke(this, EventArgs.Empty);
                try
                {
                    // Replaces the whole list. The finally block guarantees Changed even if
                    // building an item throws.
                    _executedQueries.Clear();
                    _uploadedQueryInfos.ForEach(queryInfo => _executedQueries.Add(new ExecutedQueryItem(queryInfo)));
                }
                finally
                {
                    Changed?.Invoke(this, EventArgs.Empty);
                }

            },
                cancellationTokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

            t1.ContinueWith(t => TaskUtils.HandleException(t, this), cancellationTokenSource.Token,
                TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

            // Has no continuation options, so it runs whether t1 completed, faulted, was cancelled
            // or returned early as stale. ExecutedQueries is therefore announced after every load.
            t1.ContinueWith((t, o) => OnPropertyChanged(nameof(ExecutedQueries)), cancellationTokenSource.Token,
                TaskScheduler.FromCurrentSynchronizationContext());

            // The task is created cold so that every continuation is attached before it can
            // finish. Start uses the default scheduler.
            task.Start();
        }

        /// Opens document with query.
        public void OpenQuery(ExecutedQueryItem queryInfo, string scriptTItle)
        {
            // The document service comes from the container for the query's provider. The async
            // open is not awaited here.
            ServiceManager.GetContainer(queryInfo.Provider).Resolve<IOpenDocumentProvider>().OpenSqlDocumentAsync(scriptTItle, queryInfo.ConnectionString, queryInfo.Provider, queryInfo.Database);
        }

        /// <summary>Copies the script to the clipboard.</summary>
        public void CopyToClipboard(string script)
        {
            // Any exception from the clipboard is discarded, so the caller gets no sign that
            // copying failed.
            try { Clipboard.SetText(script); }
            catch { }
        }

        /// <summary>Loads the text of the active query.</summary>
        public void LoadQueryText()
        {
            // The backing field is cleared without a notification. Listeners see the change either
            // just below, when nothing is selected, or when the loaded text arrives.
            _queryText = string.Empty;
            object request = new object();
            // The token is taken before the null check, so clearing the selection also invalidates
            // a pending load, and older text cannot overwrite the cleared value.
            _queryTextRequest = request;

            if (ActiveQueryInfo == null)
            {
                OnPropertyChanged(nameof(QueryText));
                return;
            }

            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
            string text = string.Empty;

            Task task = new Task(() =>
            {
                // ActiveQueryInfo is read when the task runs, not when this method is called.
                text = executionHistoryService.GetScriptText(ActiveQueryInfo.GetQueryInfo());
            });

            task.ContinueWith(t => TaskUtils.HandleException(t, this), cancellationTokenSource.Token,
                TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

            // Runs on every outcome. After a fault, text is still empty, so QueryText becomes
            // empty if this request is still the current one.
            task.ContinueWith((t, o) =>
            {
                if (!ReferenceEquals(request, _queryTextRequest))
                    return;
                _queryText = text;
                OnPropertyChanged(nameof(QueryText));
            }, cancellationTokenSource.Token,
                TaskScheduler.FromCurrentSynchronizationContext());

            task.Start();
        }

        /// <summary>
        /// Export data in CSV format.
        /// </summary>
        /// <param name="items">List of export items.</param>
        /// <param name="columns">List of fields that should be exported.</param>
        public void ExportToCsv(IEnumerable<ExecutedQueryItem> items, IEnumerable<string> columns)
        {
            // Feature availability is checked first and the input second. Both failures are raised
            // as MessageException for the user.
            if (!ServiceManager.Features.IsAvailable("ExportToCsv"))
                throw new MessageException(ErrorsRes.FeatureNotSupported);
            if (columns.IsNullOrEmpty() || items.IsNullOrEmpty())
                throw new MessageException(DbStringsRes.NoObjectsToExport);

            using (SaveFileDialog sdlg = new SaveFileDialog())
            {
                sdlg.Filter = GlossaryRes.CsvFileFilter;
                // If the dialog is cancelled, the method returns without writing anything.
                if (sdlg.ShowDialog() != DialogResult.OK)
                    return;

                // Each requested column is mapped through _headers. An unknown name throws
                // KeyNotFoundException before any file is created.
                var history = new ExecutedQueryItemList(columns.Select(c => _headers[c]));
                foreach (var item in items)
                    history.Add(new ExecutedQueryDisplayItem(item.GetQueryInfo(), executionHistoryService));
                var exporter = new CsvExport
                {
                    DataSource = history
                };

                // StreamWriter with only a path creates the file or overwrites an existing one.
                using (StreamWriter stream = new StreamWriter(sdlg.FileName))
                    exporter.Execute(stream, DestinationSequence.First | DestinationSequence.Last);
            }
        }

        public static DateTime GetStartDate(IOptionGroup optionGroup)
        {
            // The group must be an ExecutionHistoryOptionGroup, otherwise the cast throws
            // InvalidCastException.
            return DateTime.Today - _intervals[((ExecutionHistoryOptionGroup)optionGroup).InitialTimeInterval];
        }

        public static DateTime GetEndOfToday()
        {
            // Midnight tomorrow minus one tick, so every timestamp from today falls inside the
            // range.
            return DateTime.Today.AddDays(1).AddTicks(-1);
        }

        /// <summary>
        /// Raised before each bulk change to ExecutedQueries, with Changed raised afterward, so
        /// listeners can pause updates.
        /// </summary>
        public event EventHandler Changing;

        public event EventHandler Changed;

        #endregion

        #region Private

        /// <summary>
        /// Keys are the column names ExportToCsv accepts, and values are the header names given to
        /// the export list.
        /// </summary>
        private static readonly Dictionary<string, string> _headers = new Dictionary<string, string>
        {
            { "ExecutionStatus", "Status"},
            { "PreviewText", "QueryText"},
            { "SizeInBytes", "Size"},
            { "ExecutedOn", "ExecutedOn"},
            { "Duration", "Duration"},
            { "File", "File"},
            { "Server", "Server"},
            { "User", "User"},
            { "Database", "Database"},
        };

        private void Subscribe(bool subscribe)
        {
            if (subscribe)
            {
                // The first two handlers change the list or start UI-context continuations, so
                // they are delivered on the UI thread. The clear event is subscribed with no
                // ThreadOption.
                ServiceManager.Events.GetEvent<ExecutedQueryTextsEvent>().Subscribe(OnQueryInfoEvent, ThreadOption.UIThread);
                ServiceManager.Events.GetEvent<ExecutedQueriesEvent>().Subscribe(OnQueriesInfoEvent, ThreadOption.UIThread);
                ServiceManager.Events.GetEvent<ExecutionHistoryNotifyEvent>().Subscribe(OnClearEvent);
            }
            else
            {
                ServiceManager.Events.GetEvent<ExecutedQueryTextsEvent>().Unsubscribe(OnQueryInfoEvent);
                ServiceManager.Events.GetEvent<ExecutedQueriesEvent>().Unsubscribe(OnQueriesInfoEvent);
                ServiceManager.Events.GetEvent<ExecutionHistoryNotifyEvent>().Unsubscribe(OnClearEvent);
            }
        }

        private void OnQueryInfoEvent(KeyValuePair<IExecutedQueryInfo, string>[] eventData)
        {
            IEnumerable<IExecutedQueryInfo> queries = null;

            CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();

            // The search text is escaped, so it matches as a literal, case-insensitive substring.
            // Null turns the text filter off, and an empty string matches everything.
            Regex searchRegEx = SearchCondition != null ? new Regex(Regex.Escape(SearchCondition), RegexOptions.IgnoreCase) : null;

            Task t1 = new Task(() =>
            {
                // Both date bounds are strict, so an item executed exactly at StartDate is left
                // out. Where and Select are deferred, so the filter actually runs when the
                // continuation enumerates it, once for Any and again for ForEach.
                queries = eventData.Where(val => val.Key.ExecutedOn < EndDate && val.Key.ExecutedOn > StartDate &&
                    (searchRegEx == null || searchRegEx.IsMatch(val.Value))).Select(val => val.Key);
            });

            t1.ContinueWith(t =>
            {
                // When nothing matches, no Changing or Changed event is raised.
                if (!queries.Any())
                    return;
                Changing?.Invoke(this, EventArgs.Empty);
                try
                {
                    // Each item is inserted at index 0 in turn, so a batch's order is reversed.
                    // For example, A then B ends up as B, A at the top.
                    queries.ForEach(queryInfo => _executedQueries.Insert(0, new ExecutedQueryItem(queryInfo)));
                }
                finally
                {
                    Changed?.Invoke(this, EventArgs.Empty);
                }
            }, cancellationTokenSource.Token, TaskContinuationOptions.OnlyOnRanToCompletion, TaskScheduler.FromCurrentSynchronizationContext());

            t1.ContinueWith(t => TaskUtils.HandleException(t, this), cancellationTokenSource.Token,
                TaskContinuationOptions.OnlyOnFaulted, TaskScheduler.FromCurrentSynchronizationContext());

            t1.Start();
        }

        private void OnQueriesInfoEvent(IEnumerable<IExecutedQueryInfo> removedQueries)
        {
            // Items are matched by Equals on the underlying query info. ToArray builds the list
            // first, so the BindingList is not changed while it is being enumerated.
            var queriesToRemove = _executedQueries.Where(executedQuery => removedQueries.Any(removedQuery => executedQuery.GetQueryInfo().Equals(removedQuery))).ToArray();

            if (queriesToRemove.Length == 0)
                return;

            Changing?.Invoke(this, EventArgs.Empty);
            try
            {
                queriesToRemove.ForEach(queryInfo => _executedQueries.Remove(queryInfo));
            }
            finally
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        private void OnClearEvent(EventArgs arg)
        {
            // The events fire even if the list is already empty.
            Changing?.Invoke(this, EventArgs.Empty);
            try
            {
                ExecutedQueries.Clear();
            }
            finally
            {
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion
    }
}
