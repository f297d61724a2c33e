/*
 * Records executed queries into a history file and serves them back for browsing, search and
 * cleanup. Subscribed query events are filtered by IsScriptAdmissibleForStore and queued without
 * locking. A two-second timer drains the queue into storage and publishes the stored texts, and a
 * ten-second timer prunes outdated entries. Storage access from the timers, option changes and
 * readers is serialized on _lockObject. A storage fault routes to RecoverStorage, which restores
 * the file and reports to the user on the UI thread.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using Devart.SytaTor;
using Devart.SytaTor.ExecutionHistory;
using Devart.SytaTor.Interfaces.ExecutionHistory;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace ExecutionHistory
{
	internal class ExecutionHistoryRecorder : IExecutionHistoryService, IDisposable
	{
		#region Constructors & Destructors

		public ExecutionHistoryRecorder(IExecutionHistoryOptions options)
		{
			_options = options;
			SetEventAggregator(new EventAggregator());
			// Timer callbacks run on thread-pool threads and can overlap each other, which is why
			// storage work below takes _lockObject.
			_writeToStorageTimer = new Timer(FlushPendingQueries, null, new TimeSpan(0, 0, 2), new TimeSpan(0, 0, 2));
			_removeOldScriptsFromStorageTimer = new Timer(OnRemoveOldScriptsFromStorage, null, new TimeSpan(0, 0, 10), new TimeSpan(0, 0, 10));
		}

		~ExecutionHistoryRecorder()
		{
			Dispose();
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			// Dispose is idempotent: the _disposed flag under the lock lets the finalizer and an
			// explicit call both run it safely, and SetEventAggregator(null) unsubscribes the
			// query handler.
			lock (_lockObject)
			{
				if (_disposed)
					return;
				_writeToStorageTimer?.Dispose();
				_writeToStorageTimer = null;
				_removeOldScriptsFromStorageTimer?.Dispose();
				_removeOldScriptsFromStorageTimer = null;
				SetEventAggregator(null);
				_disposed = true;
			}
		}

		#endregion

		#region Helpers

		internal ConcurrentQueue<QueryExecutedEventArgs> GetPendingQueue()
		{
			return _eventQueue;
		}

		string ExecutedQueriesDatabase
		{
			get { return FileUtils.GetFullPhysicalPath(GetOptions().FolderToStore, "ExecutedQueries.db"); }
		}

		int MaxScriptLengthToStore
		{
			// The option is scaled by 1024 and halved, then compared with QueryText.Length in
			// characters; an option value of 64 gives 65536 / 2 = 32768 characters.
			get { return (GetOptions().MaxScriptSizeToStore << 10) / 2; }
		}

		private DateTime ScriptsFromDate
		{
			get { return DateTime.Today - new TimeSpan(GetOptions().StoreInterval, 0, 0, 0); }
		}

		private DateTime ScriptsToDate
		{
			get
			{
				// Without the feature the visible window is fixed at three days, so a search
				// starting ten days ago is clamped to start three days ago.
				int intervalInDays = ServiceManager.Features.IsAvailable("ExtendedDisplayInterval") ? GetOptions().AvailableInterval : 3;
				return DateTime.Today - new TimeSpan(intervalInDays, 0, 0, 0);
			}
		}

		HistoryStore OpenStorage()
		{
			return new HistoryStore(GetOptions().FolderToStore, "ExecutedQueries.db");
		}

		private bool IsScriptAdmissibleForStore(object sender, QueryExecutedEventArgs e)
		{
			return GetOptions().StoreExecutedQueries && e.QueryText.Length <= MaxScriptLengthToStore;
		}

		void OnQueryExecuted(QueryExecutedEventArgs queryExecutedEventArgs)
		{
			_eventQueue.Enqueue(queryExecutedEventArgs);
		}

		#endregion

		internal void FlushPendingQueries(object obj)
		{
			var queries = new List<QueryExecutedEventArgs>();
			QueryExecutedEventArgs item = null;
			// Draining happens outside the lock so producers are never blocked; after disposal,
			// drained items are dropped by the check below.
			while (_eventQueue.TryDequeue(out item))
			{
				queries.Add(item);
			}
			if (queries.Count == 0) return;

			lock (_lockObject)
			{
				try
				{
					IExecutedQueryInfo[] eqi = null;

					if (_disposed) return;

					using (HistoryStore storage = OpenStorage())
						eqi = storage.RecordExecutedQueries(queries);

					var kvps = new KeyValuePair<IExecutedQueryInfo, string>[eqi.Length];

					// Stored infos are paired with query texts by index, so RecordExecutedQueries
					// must return one entry per query, in order.
					for (int i = 0; i < kvps.Length; i++)
						kvps[i] = new KeyValuePair<IExecutedQueryInfo, string>(eqi[i], queries[i].QueryText);

					GetEventAggregator().GetEvent<ExecutedQueryTextsEvent>().Publish(this, kvps);
				}
				catch (ExecutionHistoryFaultException exc)
				{
					RecoverStorage(exc);
				}
				catch (Exception exc)
				{
					if (!_disposed)
						ServiceManager.HandleExceptionThreadSafe(this, exc);
				}
			} //end lock
		}

		void OnRemoveOldScriptsFromStorage(object obj)
		{
			// _lastChecked is set to DateTime.Now on each cleanup attempt, so after the first
			// attempt today it exceeds DateTime.Today and later ticks return early until the next
			// day. The MinValue start lets the first tick run.
			if (_lastChecked > DateTime.Today || !GetOptions().StoreExecutedQueries)
				return;

			lock (_lockObject)
			{
				try
				{
					IExecutedQueryInfo[] eqi = RemoveOldScriptsFromStorage();

					if (eqi.Length > 0)
						GetEventAggregator().GetEvent<ExecutedQueriesEvent>().Publish(this, eqi);
				}
				catch (ExecutionHistoryFaultException exc)
				{
					RecoverStorage(exc);
				}
				catch (Exception exc)
				{
					if (!_disposed)
						ServiceManager.HandleExceptionThreadSafe(this, exc);
				}
			} //end lock
		}

		IExecutedQueryInfo[] RemoveOldScriptsFromStorage()
		{
			IExecutedQueryInfo[] removedItems = new IExecutedQueryInfo[0];
			using (HistoryStore storage = OpenStorage())
			{
				_lastChecked = DateTime.Now;
				// If the stored cutoff is already later than the retention start, nothing has aged
				// out yet; _lastChecked is still updated above.
				if (storage.StoreQueriesFrom > ScriptsFromDate)
					return removedItems;
				removedItems = storage.RemoveOutdatedQueries(ScriptsFromDate, MaxScriptLengthToStore);
				// Recording the new cutoff lets the next check skip the removal until the
				// retention window advances.
				storage.StoreQueriesFrom = ScriptsFromDate;
			}
			return removedItems;
		}

		private void RecoverStorage(ExecutionHistoryFaultException exc)
		{
			try
			{
				using (HistoryStore storage = OpenStorage())
				{
					storage.RestoreCorruptedFile();
				}
				// The corrupted file's path is shown to the user with a suffix marking it
				// corrupted.
				string errorMessage = string.Format(ExecutionHistorySR.PreviouslyExecutedQueriesLocation, ExecutedQueriesDatabase + " corrupted");
				ShowError(ExecutionHistorySR.StorageFileRestoredSuccessfully + Environment.NewLine + errorMessage);
				ShowOptionsDialog();
			}
			catch (ExecutionHistoryMessageException)
			{
				string errorMessage = string.Format(ExecutionHistorySR.PreviouslyExecutedQueriesLocation, ExecutedQueriesDatabase);
				ShowError(ExecutionHistorySR.StorageFileRestoreFailed + Environment.NewLine + errorMessage);
				ShowOptionsDialog();
			}
			catch (Exception exc2)
			{
				ServiceManager.HandleExceptionThreadSafe(this, exc2);
			}
		}

		private void ShowOptionsDialog()
		{
			bool editOptionsResult = false;

			Action act = new Action(() =>
			{
				editOptionsResult = ServiceManager.Options.EditOptions("ExecutionHistoryOptions");
			});

			// Both dialogs must run on the UI thread; off it, the lock is released during the
			// blocking invoke.
			if (ServiceManager.SyncInvoke.InvokeRequired)
                InvokeWithoutLock(act);
			else
				act();

			if (editOptionsResult)
			{
				// The edited group is cloned and assigned directly, bypassing SetOptions, so no
				// history file move or cleanup happens here.
				_options = (IExecutionHistoryOptions)ServiceManager.Options.GetOptionGroup("ExecutionHistoryOptions").Clone();
			}
		}

		private void ShowError(string message)
		{
			Action act = new Action(() =>
			{
				ServiceManager.Messages.ShowError(null, message);
			});
			if (ServiceManager.SyncInvoke.InvokeRequired)
                InvokeWithoutLock(act);
			else
				act();
		}

		private void InvokeWithoutLock(Action act)
		{
			// _lockObject is released while waiting for the UI thread, which may itself need it.
			bool held = Monitor.IsEntered(_lockObject);
			if (held)
				Monitor.Exit(_lockObject);
			try { ServiceManager.SyncInvoke.Invoke(act, null); }
			finally
			{
				// Re-entering in finally restores the lock so the caller's lock block exits
				// balanced even if the invoke throws.
				if (held)
					Monitor.Enter(_lockObject);
			}
		}
		#region Event aggregator
		public IEventAggregator GetEventAggregator()
		{
			return m_EventAggregator;
		}

		public void SetEventAggregator(IEventAggregator value)
		{
			// Unsubscribing from the previous aggregator first keeps the handler attached to one
			// aggregator at most.
			if (m_EventAggregator == value)
				return;
			if (GetEventAggregator() != null)
				GetEventAggregator().GetEvent<QueryExecutedEvent>().Unsubscribe(OnQueryExecuted);

			m_EventAggregator = value;

			if (GetEventAggregator() != null)
				GetEventAggregator().GetEvent<QueryExecutedEvent>().Subscribe(OnQueryExecuted, IsScriptAdmissibleForStore);
		}
		#endregion
		#region Options
		public IExecutionHistoryOptions GetOptions()
		{
			return _options;
		}

		public void SetOptions(IExecutionHistoryOptions value)
		{
			lock (_lockObject)
			{
				if (_options == value)
					return;
				// The old path must be captured before _options is replaced, because
				// ExecutedQueriesDatabase is derived from the current options.
				string prevDbName = ExecutedQueriesDatabase;
				_options = value;

				using (HistoryStore storage = OpenStorage())
				{
					storage.MoveHistoryFile(prevDbName, ExecutedQueriesDatabase);
				}

				try
				{
					// Cleanup runs directly here, ignoring the once-per-day check, because the new
					// options may shorten the retention interval.
					IExecutedQueryInfo[] eqi = RemoveOldScriptsFromStorage();

					if (eqi.Length > 0)
						GetEventAggregator().GetEvent<ExecutedQueriesEvent>().Publish(this, eqi);
				}
				catch (ExecutionHistoryFaultException exc)
				{
					RecoverStorage(exc);
				}
				catch (Exception exc)
				{
					ServiceManager.HandleExceptionThreadSafe(this, exc);
				}
			} //end lock
		}

		#endregion

		#region History access
		public IExecutedQueryInfo[] GetExecutedQueries(DateTime dateStart, DateTime dateEnd, string filter = null)
		{
			lock (_lockObject)
			{
				try
				{
					var start = dateStart;
					var end = dateEnd;

					// A reversed range is swapped rather than rejected, and the start is then
					// clamped to ScriptsToDate.
					if (dateStart > dateEnd)
					{
						start = dateEnd;
						end = dateStart;
					}

					using (HistoryStore storage = OpenStorage())
					{
						return storage.SearchQueries(ScriptsToDate > start ? ScriptsToDate : start, end, filter);
					}
				}
				catch (ExecutionHistoryFaultException exc)
				{
					RecoverStorage(exc);
					// Callers receive OperationCanceledException instead of the storage fault once
					// recovery has been attempted.
					throw new OperationCanceledException();
				}
			}
		}

		public string GetScriptText(IExecutedQueryInfo iExecutedQueryInfo)
		{
			var executedQueryInfo = (ExecutedQueryInfo)iExecutedQueryInfo;
			// Untruncated previews already hold the full text, so storage is not opened; the cast
			// requires the concrete ExecutedQueryInfo type.
			if (!executedQueryInfo.IsPreviewTextTruncated)
				return iExecutedQueryInfo.PreviewText;

			lock (_lockObject)
			{
				try
				{
					using (HistoryStore storage = OpenStorage())
					{
						return storage.GetFullQueryText(executedQueryInfo);
					}
				}
				catch (ExecutionHistoryFaultException exc)
				{
					RecoverStorage(exc);
					throw new OperationCanceledException();
				}
			}
		}

		public void ClearHistory()
		{
			lock (_lockObject)
			{
				try
				{
					using (HistoryStore storage = OpenStorage())
					{
						FileUtils.TryDeleteFile(ExecutedQueriesDatabase);
					}
				}
				catch (ExecutionHistoryFaultException exc)
				{
					RecoverStorage(exc);
					throw new OperationCanceledException();
				}
			}
			// The notification is published after the lock is released, so subscribers may call
			// back into this service.
			GetEventAggregator().GetEvent<ExecutionHistoryNotifyEvent>().Publish(this, EventArgs.Empty);
		}
		#endregion

		IEventAggregator m_EventAggregator;
		IExecutionHistoryOptions _options;
		private bool _disposed;

		private readonly ConcurrentQueue<QueryExecutedEventArgs> _eventQueue = new ConcurrentQueue<QueryExecutedEventArgs>();

		//locking on _lockobject
		private Timer _writeToStorageTimer;
		private Timer _removeOldScriptsFromStorageTimer;
		private DateTime _lastChecked = DateTime.MinValue;

		/// <summary>
		/// Guards storage access, the timers, _disposed and option replacement; InvokeWithoutLock
		/// may release it temporarily.
		/// </summary>
		private object _lockObject = new object();
	}
}
