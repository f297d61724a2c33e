/*
 * Keeps the current document session in step with the open file documents and holds a
 * most-recent-first list of closed documents for reopening. Load wires the service to the
 * document, session, option and license services, and it has to run before StartCollectHistory.
 * StartCollectHistory then subscribes to document events and a 5-second timer, each of which
 * triggers a backup. A backup syncs the open documents into the current session and has the
 * session service persist it. The shared suppressEvents flag keeps the service's own opens and
 * closes from being backed up or recorded as closed documents.
 */
namespace Devart.Shell.DocumentHistory
{
	using System;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Timers;
	using Common;
	using LiteDB;
	using Microsoft.Win32;

	/// <summary>
	/// Specifies a document history service.
	/// </summary>
	internal class DocumentHistoryService : IDocumentHistoryService, IService
	{
		private const int Interval = 5000;
		/// <summary>
		/// Index 0 is the most recently closed document; the module's commands read entries from
		/// this list by index.
		/// </summary>
		private List<DocumentInfo> closedDocuments = new List<DocumentInfo>();
		/// <summary>
		/// Starts as true, so a first license event that reports licensed does nothing.
		/// </summary>
		private bool licensed = true;
		private System.Timers.Timer timer;
		private IDocumentService documents;
		private IOptionService options;
		private DocumentSessionService sessions;
		private volatile bool started;
		/// <summary>
		/// Remembers whether collection was requested while the option was off, so turning the
		/// option back on resumes it.
		/// </summary>
		private volatile bool wasStarted;
		/// <summary>
		/// Last seen value of the option, used to detect real changes.
		/// </summary>
		private volatile bool wasEnabled;
		/// <summary>
		/// Set by Restore; until then, external session changes are ignored.
		/// </summary>
		private bool restored;
		private bool suppressEvents;
		private IDocumentRestoreProvider restoreProvider;
		/// <summary>
		/// Last timer-started backup, kept so ticks don't start overlapping backups.
		/// </summary>
		private Task backuping;

		#region Implementation of IDocumentHistoryService

		public event EventHandler EnabledChanged;

		public bool Restoring { get; private set; }

		private void OnLoadLicense(LicenseInfoEventArgs obj)
		{
			// Acts only when the license state changes. Losing the license drops the sessions.
			// Gaining it reloads them and creates a current session with events suppressed, so
			// OnCurrentSessionChanged ignores that change.
			if (obj.IsLicensed == licensed)
				return;

			if (!obj.IsLicensed)
			{
				sessions.Drop();
			}
			else
			{
				sessions.RestoreSessions();
				suppressEvents = true;
				try
				{
					sessions.CreateCurrentSession();
				}
				finally
				{
					suppressEvents = false;
				}
			}
			licensed = obj.IsLicensed;
		}

		public IEnumerable<DocumentInfo> ClosedDocuments
		{
			get { return closedDocuments; }
		}

		public bool Enabled
		{
			get { return (bool) options.GetValue("RestoreDocuments", "RestoreOpenDocuments"); }
		}

		public void Backup()
		{
			// PrepareBackup returns false when the option is off, the product is unlicensed,
			// events are suppressed or the shell is unloading; otherwise the session has already
			// been synced.
			if (!PrepareBackup())
				return;

			sessions.BackupSession(sessions.CurrentSession);
		}

		public void Restore()
		{
			if (!Enabled)
				return;

			restored = true;
			sessions.RestoreSessions();
			sessions.FindOrCreateCurrent();
		}

		#endregion	

		internal bool Started
		{
			get { return started; }
		}

		private IDocumentRestoreProvider RestoreProvider
		{
			get
			{
				return restoreProvider ??
					(restoreProvider = ServiceManager.GetService<IDocumentRestoreProvider>());
			}
		}

		public void StartCollectHistory()
		{
			// A second start while running throws; a start made while the option is off leaves
			// started false, so it can be called again.
			if (started)
				throw new InvalidOperationException("Listening has been already started!");

			ServiceManager.Analytics.Track("DocumentHistory", new { Enabled = Enabled });

			started = true;

			if (!Enabled)
			{
				// Collection is not started now, but OnOptionsChanged starts it once the option is
				// turned on.
				wasStarted = true;
				started = false;
				return;
			}

			timer = new System.Timers.Timer();
			// With a SynchronizingObject, Elapsed is marshalled to that object's thread, so timer
			// backups run there.
			timer.SynchronizingObject = ServiceManager.SyncInvoke;
			timer.Interval = Interval;
			// Must follow creating the timer, because SubscribeEvents attaches to timer.Elapsed.
			SubscribeEvents(true);
			timer.Start();
		}

		public void StopCollectHistory()
		{
			if (timer != null)
				timer.Stop();

			SubscribeEvents(false);
			started = false;
		}

		/// <summary>
		/// Makes the session's entries match the open file documents. Example: the session holds A
		/// and B, which are loaded, and C, whose Restorable is null; open documents are A and D. C
		/// is deleted, A is matched, D is added and B is deleted, leaving A and D. Matching is by
		/// document instance.
		/// </summary>
		public void SyncDocumentsToSession(DocumentSession session)
		{
			var savedInfos = new Dictionary<IStorableDocument, DocumentInfo>();
			var invalidInfos = new List<DocumentInfo>();
			foreach (var info in session.Documents)
			{
				if (info.Restorable == null)
				{
					invalidInfos.Add(info);
				}
				else
				{
					savedInfos[info.Restorable] = info;
				}
			}

			foreach (DocumentInfo info in invalidInfos)
			{
				sessions.DeleteDocument(session, info);
			}

			// Every open document is expected to implement IStorableDocument; Cast throws
			// InvalidCastException otherwise. Documents that are not file documents are skipped.
			foreach (IStorableDocument doc in documents.Cast<IStorableDocument>())
			{
				if (!documents.IsFileDocument(doc.FileName))
					continue;

				if (savedInfos.ContainsKey(doc))
					savedInfos.Remove(doc);
				else
					sessions.AddDocument(session, doc);
			}

			foreach (var pair in savedInfos)
			{
				sessions.DeleteDocument(session, pair.Value);
			}
		}

		/// <summary>
		/// Compares entries by file name, ignoring case; the hash is taken from the lowercased name
		/// so it agrees with Equals.
		/// </summary>
		private class MonikerComparer : IEqualityComparer<DocumentInfo>
		{
			#region Implementation of IEqualityComparer<in DocumentInfo>

			public bool Equals(DocumentInfo x, DocumentInfo y)
			{
				return string.Compare(x.FileName, y.FileName, true) == 0;
			}

			public int GetHashCode(DocumentInfo obj)
			{
				return obj.FileName.ToLowerInvariant().GetHashCode();
			}

			#endregion
		}

		#region Implementation of IService

		public void Load()
		{
			documents = ServiceManager.Documents;

			sessions = (DocumentSessionService) ServiceManager.GetService<IDocumentSessionService>();
			sessions.CurrentSessionChanged += OnCurrentSessionChanged;
			sessions.ExternalSessionsChange += OnExternalChange;

			options = ServiceManager.Options;
			options.OptionsChanged += OnOptionsChanged;
			// Captures the starting option value so OnOptionsChanged can detect a change.
			wasEnabled = Enabled;

			ServiceManager.Events.GetEvent<LicenseInfoEvent>()
				.Subscribe(OnLoadLicense);
		}

		public void Unload()
		{
			SubscribeEvents(false);
			if (timer != null)
				timer.Dispose();
		}

		public async Task<IStorableDocument> RestoreDocument(DocumentInfo info)
		{
			suppressEvents = true;
			try
			{
				// An entry from another session is restored through a copy with the same
				// DocumentId, so the stored content is still found but the original entry's
				// Restorable is left alone.
				if (info.SessionId != sessions.CurrentSession.SessionId)
				{
					var newInfo = new DocumentInfo(info.DocumentId);
					newInfo.CopyFrom(info);
					info = newInfo;
				}

				var doc = await LoadContent(info);

				if (info.Restorable != null)
					info.Restorable.IsActive = true;

				return doc;
			}
			finally
			{
				suppressEvents = false;
			}
		}

		internal async void RestoreLastClosedDocument(int index)
		{
			if (closedDocuments.Count == 0)
				return;

			// Captured for the warning title. The entry is removed after the restore attempt
			// whether or not it succeeded.
			DocumentInfo docInfo = closedDocuments[index];
			var document = await RestoreDocument(closedDocuments[index]);
			closedDocuments.RemoveAt(index);
			if (document == null)
				ServiceManager.Messages.ShowWarning(null, ShellSR.UnableToRestoreDocument, docInfo.ShortTitle);
		}

		#endregion

		private void SubscribeEvents(bool subscribe)
		{
			if (subscribe)
			{				
				documents.DocumentDeactivated += OnDocumentEvent;
				documents.DocumentActivated += OnDocumentEvent;
				documents.DocumentReloaded += OnDocumentEvent;
				documents.DocumentSaved += OnDocumentSaved;
				documents.DocumentClosed += OnDocumentClosed;
				SystemEvents.PowerModeChanged += OnPowerModeChanged;
				timer.Elapsed += OnTimerElapsed;
			}
			else
			{
				documents.DocumentDeactivated -= OnDocumentEvent;
				documents.DocumentActivated -= OnDocumentEvent;
				documents.DocumentReloaded -= OnDocumentEvent;
				documents.DocumentSaved -= OnDocumentSaved;
				documents.DocumentClosed -= OnDocumentClosed;
				SystemEvents.PowerModeChanged -= OnPowerModeChanged;
				if (timer != null)
					timer.Elapsed -= OnTimerElapsed;
			}
		}

		private async Task LoadContent(DocumentSession session)
		{
			var tasks = new List<Task>();

			// Kept true across all the parallel loads; the per-document overload saves and
			// restores the outer value so it does not clear it early.
			Restoring = true;
			try
			{
				DocumentInfo activeDocument = null;
				foreach (DocumentInfo info in session.Documents)
				{
					if (info.IsActive)
						activeDocument = info;

					tasks.Add(LoadContent(info));
				}

				await Task.WhenAll(tasks);

				// The document recorded as active gets focus if it loaded; otherwise the shell's
				// current active document is marked active.
				if (activeDocument != null && activeDocument.Restorable != null)
				{
					activeDocument.Restorable.IsActive = true;
				}
				else if (documents.ActiveDocument != null)
				{
					((IStorableDocument) documents.ActiveDocument).IsActive = true;
				}
			}
			finally
			{
				Restoring = false;
			}
		}

		private async Task<IStorableDocument> LoadContent(DocumentInfo doc)
		{
			var restoring = Restoring;
			Restoring = true;
			try
			{
				suppressEvents = true;
				doc.Restorable = await RestoreProvider.LoadAsync(new RestoreInfo(doc));
				return doc.Restorable;
			}
			finally
			{
				Restoring = restoring;
			}
		}

		private Task BackupAsync()
		{
			if (!PrepareBackup())
				return Task.FromResult(0);

			return sessions.BackupSessionAsync(sessions.CurrentSession);
		}

		private bool PrepareBackup()
		{
			if (!Enabled || !licensed || suppressEvents || ServiceManager.IsUnloading)
				return false;

			// The current session is created on first backup if none exists.
			if (sessions.CurrentSession == null)
				sessions.CreateCurrentSession();

			SyncDocumentsToSession(sessions.CurrentSession);
			return true;
		}

		private async void OnCurrentSessionChanged(object sender, PropertyChangedArgs<DocumentSession> e)
		{
			// Ignores changes raised during its own or other suppressed work. The old session's
			// documents are closed without saving and unlinked, then the new session's documents
			// are loaded and synced. With events suppressed, those closes are not recorded as
			// closed documents.
			if (suppressEvents)
				return;

			suppressEvents = true;
			
			try
			{
				if (e.OldValue != null)
				{
					documents.CloseDocuments(e.OldValue.Documents.Select(f => f.Restorable).Cast<IDocument>(), SaveOptions.NoSave);
					foreach(var doc in e.OldValue.Documents)
						doc.Restorable = null;
				}

				await LoadContent(e.NewValue);
				SyncDocumentsToSession(e.NewValue);
			}
			catch (ObjectDisposedException)
			{
				return;
			}
			finally
			{
				suppressEvents = false;
			}
		}

		private void OnDocumentEvent(IDocument document)
		{
			BackupAsync();
		}

		private void OnExternalChange(object sender, EventArgs e)
		{
			// Reloads sessions only after Restore has run.
			if (restored)
				sessions.RestoreSessions();
		}

		private void OnDocumentSaved(IDocument document)
		{
			BackupAsync();
		}

		private void OnDocumentClosed(IDocument document)
		{
			var sw = Stopwatch.StartNew();
			Tracer.WriteLine(">>DocumentHistoryService.OnDocumentClosed");
			try
			{
				// Finds, across all sessions, the entry linked to this exact document instance.
				DocumentInfo info = sessions.Sessions.SelectMany(f => f.Documents).FirstOrDefault(f => f.Restorable == document);

				if (info != null)
				{
					// Clearing Restorable makes the following sync treat the entry as invalid and
					// delete it from the session.
					info.Restorable = null;

					// Closes caused by session switches or restores are not added to the closed
					// lists.
					if (!suppressEvents)
					{
						closedDocuments.Insert(0, info);
						sessions.AddClosedDocument(info);
					}
				}

				Tracer.WriteLine(">>>>Backup");
				try
				{
					Backup();
				}
				finally
				{
					Tracer.WriteLine("<<<<Backup");
				}
			}
			finally
			{
				sw.Stop();
				Tracer.WriteLine("<<DocumentHistoryService.OnDocumentClosed: " + sw.Elapsed);
			}
		}

		private void OnTimerElapsed(object sender, ElapsedEventArgs e)
		{
			// A tick is skipped while the previous backup task is still running.
			if (backuping == null || backuping.IsCompleted)
				backuping = BackupAsync();
		}

		private void OnPowerModeChanged(object sender, PowerModeChangedEventArgs e)
		{
			Action action = () =>
			{
				// On resume the timer restarts; on suspend it stops and a synchronous backup runs
				// before sleep. The action is dispatched to the SyncInvoke thread when the event
				// arrives on another thread.
				if (e.Mode == PowerModes.Resume)
				{
					timer.Start();
				}
				else if (e.Mode == PowerModes.Suspend)
				{
					timer.Stop();
					Backup();
				}
			};
			if (ServiceManager.SyncInvoke.InvokeRequired)
				ServiceManager.SyncInvoke.BeginInvoke(action, null);
			else
				action();
		}

		private void OnOptionsChanged(object sender, OptionsChangedEventArgs e)
		{
			// Reacts only to the RestoreDocuments group when the flag really changed. Example:
			// disabling while running sets wasStarted true and stops; re-enabling then restarts.
			// wasEnabled is updated afterwards, so repeated notifications do nothing.
			if (e.OptionGroupId == "RestoreDocuments" && Enabled != wasEnabled)
			{
				if (!Enabled)
				{
					wasStarted = started;
					StopCollectHistory();
				}
				else if (wasStarted)
				{
					StartCollectHistory();
				}

				wasEnabled = Enabled;
				if (EnabledChanged != null)
					EnabledChanged(this, EventArgs.Empty);
			}
		}
	}
}
