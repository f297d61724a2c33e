/*
 * Records executed queries in an embedded storage file and serves them back for browsing and
 * search. Query events from the event aggregator pass a filter and are queued without locking. A
 * two-second timer drains the queue into storage and publishes the added entries. A ten-second
 * timer prunes entries older than the store interval, at most once per calendar day. All storage
 * access, option swaps and disposal run under one lock, and a corrupted-storage error leads to a
 * restore attempt, a warning and a prompt to edit the options.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.Concurrent;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.Interfaces.ExecutionHistory;

namespace Devart.SytaTor.ExecutionHistory
{
	internal class ExecutionHistoryService : IExecutionHistoryService, IDisposable
	{
		#region Private fields

		private IEventAggregator eventAggregator;
		private IExecutionHistoryOptions options;
		private bool disposed;
		private Timer flushTimer;
		private Timer cleanUpTimer;
		private DateTime lastCleanUpDate = DateTime.MinValue;

		/// <summary>
		/// Filled by the aggregator callback on any thread and drained by the flush timer, so
		/// enqueuing never waits for _sync.
		/// </summary>
		private readonly ConcurrentQueue<QueryExecutedEventArgs> pendingEvents = new ConcurrentQueue<QueryExecutedEventArgs>();
		/// <summary>
		/// Guards file access, option swaps and disposal. InvokeWithoutLock releases it for a
		/// while.
		/// </summary>
		private object _sync = new object();

		#endregion

		#region Constructors & destructors

		public ExecutionHistoryService(IExecutionHistoryOptions options)
		{
			this.options = options;

			EventAggregator = new EventAggregator();

			// Both timers start inside the constructor, so callbacks can run as soon as the due
			// times pass, on thread-pool threads.
			flushTimer = new Timer(FlushHistory, null, TimeSpan.FromSeconds(2), TimeSpan.FromSeconds(2));
			cleanUpTimer = new Timer(CleanUpHistory, null, TimeSpan.FromSeconds(10), TimeSpan.FromSeconds(10));
		}

		~ExecutionHistoryService()
		{
			Dispose();
		}

		#endregion

		#region IDisposable members

		public void Dispose()
		{
			lock (_sync)
			{
				if (disposed) { return; }

				flushTimer?.Dispose();
				flushTimer = null;

				cleanUpTimer?.Dispose();
				cleanUpTimer = null;

				// Going through the property setter unsubscribes the handler, so no new events are
				// queued after disposal.
				EventAggregator = null;
				disposed = true;
			}
		}

		#endregion


		#region Internal methods

		internal ConcurrentQueue<QueryExecutedEventArgs> PendingEvents { get { return pendingEvents; } }

		#endregion


		#region Private methods

		private string DBFilename
		{
			get
			{
				return FileUtils.GetFullPhysicalPath(Options.FolderToStore, "ExecutedQueries.db");
			}
		}

		private int MaxCachedQuerySize
		{
			get
			{
				// This value is compared with QueryText.Length and also passed to DeleteQueries.
				// For example, a setting of 64 gives 64 * 1024 / 2 = 32768.
				return Options.MaxScriptSizeToStore * 1024 / 2;
			}
		}

		private DateTime OldestQueryDate
		{
			// Measured from midnight today: with StoreInterval 30, entries dated before the day 30
			// days ago are candidates for deletion.
			get { return DateTime.Today - TimeSpan.FromDays(Options.StoreInterval); }
		}

		private DateTime EarliestDate
		{
			get
			{
				// Without the feature, the visible window is fixed at three days back from
				// midnight today.
				int interval = ServiceManager.Features.IsAvailable("ExtendedDisplayInterval") ? Options.AvailableInterval : 3;
				return DateTime.Today - TimeSpan.FromDays(interval);
			}
		}

		private LiteDbClient GetDbClient()
		{
			return new LiteDbClient(Options.FolderToStore, "ExecutedQueries.db");
		}

		private bool QueryExecutedFilter(object sender, QueryExecutedEventArgs e)
		{
			// The aggregator checks this filter before the handler runs. When storing is off, or
			// the text is too long, the event never reaches the queue.
			return Options.StoreExecutedQueries && !(e.QueryText.Length > MaxCachedQuerySize);
		}

		private void appEvent_QueryExecuted(QueryExecutedEventArgs e)
		{
			PendingEvents.Enqueue(e);
		}

		internal void FlushHistory(object state)
		{
			List<QueryExecutedEventArgs> events = new List<QueryExecutedEventArgs>();

			QueryExecutedEventArgs evt = null;
			// The queue is drained before the lock is taken, so producers are never blocked.
			// Events that arrive after the loop wait for the next tick.
			while (PendingEvents.TryDequeue(out evt))
			{
				events.Add(evt);
			}

			// An idle tick returns here without locking or opening the storage file.
			if (events.Count == 0) { return; }

			lock (_sync)
			{
				try
				{
					IExecutedQueryInfo[] addedQueries = null;
					using (LiteDbClient storage = GetDbClient())
					{
						addedQueries = storage.Insert(events);
					}
					if (addedQueries != null && addedQueries.Length > 0)
					{
						// Only the entries that storage reports as inserted are published.
						EventAggregator.GetEvent<QueryInfoAddedEvent>().Publish(this, addedQueries);
					}
				}
				catch (CorruptedEmbeddedStorageException ex)
				{
					CorruptHistoryProcessor(ex);
				}
				catch (Exception ex) { ServiceManager.HandleExceptionThreadSafe(this, ex); }
			}
		}

		private void CleanUpHistory(object state)
		{
			// After a cleanup today, lastCleanUpDate is later than today's midnight, so later
			// ticks return early until the date changes.
			if (lastCleanUpDate > DateTime.Today || !Options.StoreExecutedQueries) { return; }
			lock (_sync)
			{
				try
				{
					IExecutedQueryInfo[] deletedQueries = CleanUpHistoryInternal();
					if (deletedQueries.Length > 0)
					{
						EventAggregator.GetEvent<QueryInfoRemovedEvent>().Publish(this, deletedQueries);
					}
				}
				catch (CorruptedEmbeddedStorageException ex)
				{
					CorruptHistoryProcessor(ex);
				}
				catch (Exception ex) { ServiceManager.HandleExceptionThreadSafe(this, ex); }
			}
		}

		private IExecutedQueryInfo[] CleanUpHistoryInternal()
		{
			IExecutedQueryInfo[] deletedQueries = new IExecutedQueryInfo[0];
			using (LiteDbClient storage = GetDbClient())
			{
				// The time is recorded before the date check, so a file that is already up to date
				// still counts as cleaned today.
				lastCleanUpDate = DateTime.Now;
				// StoreQueriesFrom holds the last cutoff that was applied. If it is later than the
				// current cutoff, nothing older can remain, so no deletion runs.
				if (storage.StoreQueriesFrom > OldestQueryDate) { return deletedQueries; }
				deletedQueries = storage.DeleteQueries(OldestQueryDate, MaxCachedQuerySize);
				storage.StoreQueriesFrom = OldestQueryDate;
			}
			return deletedQueries;
		}

		private void CorruptHistoryProcessor(CorruptedEmbeddedStorageException ex)
		{
			try
			{
				string location;
				using (LiteDbClient storage = GetDbClient())
				{
					storage.Restore();
				}
				// The message names the storage path with " corrupted" appended.
				location = string.Format(ExecutionHistorySR.PreviouslyExecutedQueriesLocation, DBFilename +
					" corrupted");
				ShowWarningMessage(ExecutionHistorySR.StorageFileRestoredSuccessfully + Environment.NewLine + location);
				// The options editor opens after the warning. If the edit is accepted, a fresh
				// copy of the options is adopted.
				RevertOptionsIfCancelled();
			}
			catch (RestoreEmbeddedStorageException)
			{
				string location = string.Format(ExecutionHistorySR.PreviouslyExecutedQueriesLocation, DBFilename);
				ShowWarningMessage(ExecutionHistorySR.StorageFileRestoreFailed + Environment.NewLine + location);
				RevertOptionsIfCancelled();
			}
			catch (Exception ex2)
			{
				ServiceManager.HandleExceptionThreadSafe(this, ex2);
			}
		}

		private void RevertOptionsIfCancelled()
		{
			bool updatedSuccessfully = false;
			Action action = () =>
			{
				updatedSuccessfully = ServiceManager.Options.EditOptions("ExecutionHistoryOptions");
			};

			// Off the UI thread, the edit is marshalled through InvokeWithoutLock so that _sync is
			// not held while the dialog waits.
			if (ServiceManager.SyncInvoke.InvokeRequired) { InvokeWithoutLock(action); }
			else { action(); }

			if (updatedSuccessfully)
			{
				// The field is assigned directly, which bypasses the Options setter, so no file
				// move or cleanup happens here.
				options = (IExecutionHistoryOptions)((ICloneable)ServiceManager.Options.GetOptionGroup("ExecutionHistoryOptions")).Clone();
			}
		}

		private void ShowWarningMessage(string message)
		{
			Action action = () => ServiceManager.Messages.ShowError(null, message);
			if (ServiceManager.SyncInvoke.InvokeRequired) { InvokeWithoutLock(action); }
			else { action(); }
		}

		private void InvokeWithoutLock(Action action)
		{
			// _sync is released while waiting for the UI thread, which may itself need _sync.
			bool held = Monitor.IsEntered(_sync);
			// Monitor.IsEntered reports only the calling thread's ownership. The finally block
			// re-enters the lock even if Invoke throws, so the caller's lock statement still exits
			// cleanly.
			if (held) { Monitor.Exit(_sync); }
			try { ServiceManager.SyncInvoke.Invoke(action, null); }
			finally { if (held) { Monitor.Enter(_sync); } }
		}

		#endregion

		#region IExecutionHistoryService Members

		public IEventAggregator EventAggregator
		{
			get { return eventAggregator; }
			set
			{
				if (eventAggregator == value) { return; }
				// The handler is removed from the old aggregator before the new one is stored, so
				// it is never subscribed to both.
				eventAggregator?.GetEvent<QueryExecutedEvent>().Unsubscribe(appEvent_QueryExecuted);
				eventAggregator = value;
				eventAggregator?.GetEvent<QueryExecutedEvent>().Subscribe(appEvent_QueryExecuted, QueryExecutedFilter);
			}
		}

		public IExecutionHistoryOptions Options
		{
			get { return options; }
			set
			{
				lock (_sync)
				{
					if (value == options) { return; }
					// DBFilename is derived from Options, so the old path must be read before the
					// field changes.
					string dbFileName = DBFilename;
					options = value;
					using (LiteDbClient storage = GetDbClient())
					{
						// The move sits outside the try, so its exceptions reach the caller of the
						// setter.
						storage.MoveFile(dbFileName, DBFilename);
					}
					try
					{
						IExecutedQueryInfo[] deletedQueries = CleanUpHistoryInternal();
						if (deletedQueries.Length > 0)
						{
							EventAggregator.GetEvent<QueryInfoRemovedEvent>().Publish(this, deletedQueries);
						}
					}
					catch (CorruptedEmbeddedStorageException ex)
					{
						CorruptHistoryProcessor(ex);
					}
					catch (Exception ex) { ServiceManager.HandleExceptionThreadSafe(this, ex); }
				}
			}
		}

		public IExecutedQueryInfo[] GetQueries(DateTime startDate, DateTime endDate, string searchCondition = null)
		{
			lock (_sync)
			{
				try
				{
					DateTime sDate = startDate;
					DateTime eDate = endDate;
					// A reversed range is swapped rather than rejected.
					if (startDate > endDate)
					{
						sDate = endDate;
						eDate = startDate;
					}

					using (LiteDbClient storage = GetDbClient())
					{
						// The start is clamped to EarliestDate. With a three-day window, a request
						// starting a week ago begins three days back instead.
						return storage.GetQueries(EarliestDate > sDate ? EarliestDate : sDate, eDate, searchCondition);
					}
				}
				catch (CorruptedEmbeddedStorageException ex)
				{
					CorruptHistoryProcessor(ex);
					// After recovery, callers get a cancellation instead of partial results.
					throw new OperationCanceledException();
				}
			}
		}

		public string GetFullQueryText(IExecutedQueryInfo queryInfo)
		{
			var eqInfo = (ExecutedQueryInfo)queryInfo;
			// An untruncated preview already holds the full text, so storage is not opened.
			if (!eqInfo.IsPreviewTextTruncated) { return queryInfo.PreviewText; }
			lock (_sync)
			{
				try
				{
					using (LiteDbClient storage = GetDbClient())
					{
						return storage.GetFullText(eqInfo);
					}
				}
				catch (CorruptedEmbeddedStorageException ex)
				{
					CorruptHistoryProcessor(ex);
					throw new OperationCanceledException();
				}
			}
		}

		public IExecutedQueryInfo[] GetMatches(IEnumerable<IExecutedQueryInfo> queryInfo, DateTime startDate, DateTime endDate, string searchCondition = null)
		{
			lock (_sync)
			{
				try
				{
					using (LiteDbClient storage = GetDbClient())
					{
						// Unlike GetQueries, the dates are passed through unchanged, with no swap
						// or clamp.
						return storage.GetMatches(queryInfo, startDate, endDate, searchCondition);
					}
				}
				catch (CorruptedEmbeddedStorageException ex)
				{
					CorruptHistoryProcessor(ex);
					throw new OperationCanceledException();
				}
			}
		}

		public void DeleteHistory()
		{
			lock (_sync)
			{
				try
				{
					using (GetDbClient())
					{
						// DBFilename is deleted while the client opened above is still in its
						// using block.
						FileUtils.TryDeleteFile(DBFilename);
					}
				}
				catch (CorruptedEmbeddedStorageException ex)
				{
					CorruptHistoryProcessor(ex);
					throw new OperationCanceledException();
				}
				// This is reached only when no corruption occurred, because the catch above
				// rethrows as a cancellation.
				EventAggregator.GetEvent<ExecutionHistoryDeleted>().Publish(this, EventArgs.Empty);
			}
		}
		#endregion
	}
}
