/*
 * Coordinates document sessions for the running IDE. Load builds a single-threaded task factory,
 * the IDE identity and Storage, and purges stale database entries, so it must run before anything
 * that touches storage. FindOrCreateCurrent picks the newest stored session for this IDE, or makes
 * one, and sets it as current, which lends it and backs up both the old and new session. Document
 * and session operations change the in-memory session, write it through Storage and raise events,
 * marshalled through ServiceManager.SyncInvoke when needed. Lends held here keep a session's mutex
 * alive so other instances treat it as in use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading.Tasks.Schedulers;
using Devart.Shell.Common;
using Devart.Shell.UI;
using LiteDB;

namespace Devart.Shell.DocumentHistory
{
	internal class DocumentSessionService : IDocumentSessionService, IService
	{
		/// <summary>
		/// Holds a lend taken in the CurrentSession setter, released when another session replaces
		/// it.
		/// </summary>
		DocumentSession currentSession;
		/// <summary>
		/// Null until RestoreSessions or CreateCurrentSession fills it.
		/// </summary>
		List<DocumentSession> sessions;
		/// <summary>
		/// Runs on a scheduler with one worker, so async backups execute one after another.
		/// </summary>
		TaskFactory factory;
		IdeInfo currentIde;
		Storage storage;
		// The lend that the first document deleted from a session takes, released when IncludeDocuments brings the
		// documents back; a document closed in its tab is excluded with no lend, so bringing it back releases none.
		readonly Dictionary<DocumentSession, IDisposable> exclusionLends = new Dictionary<DocumentSession, IDisposable>();

		public event EventHandler<PropertyChangedArgs<DocumentSession>> CurrentSessionChanged;
		public event EventHandler<SessionEventArgs> SessionBackuped;
		public event EventHandler<EventArgs> SessionsLoaded;
		public event EventHandler<SessionEventArgs> SessionCreated;
		public event EventHandler<SessionEventArgs> SessionDeleted;
		public event EventHandler<SessionEventArgs> SessionUndeleted;
		public event EventHandler<DocumentSessionEventArgs> DocumentsAdded;
		public event EventHandler<DocumentSessionEventArgs> DocumentsDeleted;
		public event EventHandler<DocumentSessionEventArgs> DocumentsExcluded;
		public event EventHandler<DocumentSessionEventArgs> DocumentsIncluded;
		/// <summary>
		/// Subscription is forwarded to storage, so subscribe only after Load has created it.
		/// </summary>
		public event EventHandler ExternalSessionsChange
		{
			add
			{
				storage.ExternalSessionsChange += value;
			}
			remove
			{
				storage.ExternalSessionsChange -= value;
			}
		}

		public DocumentSessionService()
		{
		}

		/// <summary>
		/// The in-memory list is cleared and listeners notified before the database drop, so a
		/// failing drop still leaves an empty history.
		/// </summary>
		internal void Drop()
		{
			sessions?.Clear();
			RaiseEvent( SessionsLoaded, EventArgs.Empty );

			try
			{
				storage.Drop();
			} catch
			{
				// if something wrong with history database, just skip, continue with empty session history
			}
		}

		public DocumentSession CurrentSession
		{
			get => currentSession;
			set
			{
				if( !ReferenceEquals( currentSession, value ) )
				{
					var oldSession = currentSession;
					var newSession = value;
					// The new session is lent first: if another process holds it,
					// SessionAlreadyLendedException leaves CurrentSession unchanged, which
					// FindOrCreateCurrent relies on.
					newSession.Lend();

					if( oldSession != null )
					{
						// Saved before release so its last state is stored before other instances
						// may take it.
						BackupSession( oldSession );
						oldSession.Release();
					}

					// Handlers run while CurrentSession still returns the old session, because the
					// field is set afterwards.
					CurrentSessionChanged?.Invoke( this, new PropertyChangedArgs<DocumentSession>( oldSession, newSession ) );

					currentSession = newSession;
					BackupSession( currentSession );
				}
			}
		}

		public IEnumerable<DocumentSession> Sessions
		{
			get
			{
				return sessions == null ? Enumerable.Empty<DocumentSession>() : sessions.AsReadOnly();
			}
			private set
			{
				sessions = new List<DocumentSession>( value );
			}
		}

		public void FindOrCreateCurrent()
		{
			try
			{
				// find current
				var sorted = Sessions.OrderByDescending( s => s.BackupTime );
				// Newest backup first; only the first match is tried, and if it is lent elsewhere
				// the setter throws into the catch below.
				CurrentSession = sorted.FirstOrDefault( s => s.IdeInfo.Equals( currentIde ) );

				// alt version search for old VS16
				if( CurrentSession == null )
				{
					var shellParameters = ServiceManager.Shell.InitParameters as IIdeVersionParameters;
					if( shellParameters != null && shellParameters.GetLegacyVersion() != shellParameters.IdeVersion.Major )
					{
						// Keeps the current minor version with the legacy major, e.g. legacy major
						// 15 with IDE version 16.3 searches for 15.3.
						var legacyVersion = new Version( shellParameters.GetLegacyVersion(), shellParameters.IdeVersion.Minor );
						var legacyIdeInfo = new IdeInfo( currentIde.Name, currentIde.Type, legacyVersion );
						CurrentSession = sorted.FirstOrDefault( s => s.IdeInfo.Equals( legacyIdeInfo ) );
					}
				}


				// or create new
				if( CurrentSession == null )
					CreateCurrentSession();
			} catch( SessionAlreadyLendedException )
			{
				// The session found is lent by another instance: one is made, unless one is current already.
				if( CurrentSession == null )
					CreateCurrentSession();
			}

		}

		public void CreateCurrentSession()
		{
			var session = new DocumentSession( ObjectId.NewObjectId(), currentIde);

			// Trace of the lend count: Lend here gives 1, the CurrentSession setter lends again
			// for 2, leaving the using block gives 1, held by the setter.
			using( session.Lend() )
			{
				storage.SaveSession( session );
				( sessions ?? ( sessions = new List<DocumentSession>() ) ).Add( session );
				RaiseEvent( SessionCreated, new SessionEventArgs( session ) );
				CurrentSession = session;
			}
		}

		public void BackupSession( DocumentSession session )
		{
			storage.SaveSession( session );
			RaiseEvent( SessionBackuped, new SessionEventArgs( session ) );
		}

		public Task BackupSessionAsync( DocumentSession session )
		{
			// Exceptions go to Tracer instead of faulting the returned task.
			var task = factory.StartNew( () =>
			{
				try
				{
					BackupSession( session );
				} catch( Exception e )
				{
					Tracer.WriteException( e );
				}
			} );
			return task;
		}

		public void RestoreSessions()
		{
			var newSessions = storage.GetSessionsList();
			foreach( var oldSession in ( sessions ?? Enumerable.Empty<DocumentSession>() ) )
			{
				// Sessions this process owns replace the freshly read copies, so their in-memory
				// records and live documents survive a reload.
				if( oldSession.IsOwned )
				{
					// Restore current process data
					var index = newSessions.FindIndex( f => f.SessionId == oldSession.SessionId );

					if( index >= 0 )
					{
						newSessions[ index ] = oldSession;
					} else
					{
						// An owned session is kept even when storage returned no copy of it.
						newSessions.Add( oldSession );
					}
				}
			}

			sessions = newSessions;
			RaiseEvent( SessionsLoaded, EventArgs.Empty );
		}

		public void DeleteSession( DocumentSession session )
		{
			// This lend is not disposed here; it is held until CancelDeleteSession releases it, so
			// the session stays marked as lent while deleted.
			session.Lend();
			session.IsDeleted = true;
			BackupSession( session );
			
			RaiseEvent( SessionDeleted, new SessionEventArgs( session ) );
		}

		public void CancelDeleteSession( DocumentSession session )
		{
			// Expects a prior DeleteSession, whose lend it releases after saving.
			session.IsDeleted = false;
			BackupSession( session );
			session.Release();

			RaiseEvent( SessionUndeleted, new SessionEventArgs( session ) );
		}

		public DocumentInfo AddDocument( DocumentSession session, IStorableDocument restorableDocument )
		{
			// Restorable is set in the initializer so the file name is copied before AddDocument
			// matches on it.
			var newDocument = new DocumentInfo( ObjectId.NewObjectId() )
			{
				Restorable = restorableDocument
			};

			session.AddDocument( newDocument );
			RaiseEvent( DocumentsAdded, new DocumentSessionEventArgs( session, new[] { newDocument } ) );

			return newDocument;
		}

		public void ExcludeDocument( DocumentSession session, DocumentInfo documentInfo )
		{
			// Only the first exclusion for a session takes a lend; while held the session counts
			// as lent, so another instance's CleanLostEntities skips it.
			if( !exclusionLends.ContainsKey( session ) )
				exclusionLends[ session ] = session.Lend();
			session.ExcludeDocument( documentInfo.DocumentId );
			BackupSession( session );

			RaiseEvent( DocumentsExcluded, new DocumentSessionEventArgs( session, new[ ] { documentInfo } ) );
		}

		public void DeleteDocument( DocumentSession session, DocumentInfo documentInfo )
		{
			// The lend covers the removal and save and is released before listeners run.
			using( session.Lend() )
			{
				session.DeleteDocument( documentInfo.DocumentId );
				BackupSession( session );
			}

			RaiseEvent( DocumentsDeleted, new DocumentSessionEventArgs( session, new[] { documentInfo } ) );
		}


		public void IncludeDocuments( DocumentSession session )
		{
			var documents = session.IncludeDocuments();

			// Listeners get the moved records before the session is saved and the exclusion lend
			// released.
			RaiseEvent( DocumentsIncluded, new DocumentSessionEventArgs( session, documents ) );

			BackupSession( session );
			IDisposable lend;
			// The lend is disposed only when one was stored for this session.
			if( exclusionLends.TryGetValue( session, out lend ) && exclusionLends.Remove( session ) )
				lend.Dispose();
		}

		public void Load()
		{
			// Concurrency level 1 serialises every task the factory starts.
			var scheduler = new LimitedConcurrencyLevelTaskScheduler( 1 );
			factory = new TaskFactory( scheduler );
			currentIde = CreateIdeInfo();
			storage = new Storage();
			storage.CleanLostEntities();
		}

		public void Unload()
		{
			storage?.Dispose();
		}

		public void AddClosedDocument( DocumentInfo document )
		{
			// The document's session must be in Sessions, otherwise First throws; the event is
			// raised before the record is stored.
			RaiseEvent( DocumentsDeleted, new DocumentSessionEventArgs( Sessions.First( f => f.SessionId == document.SessionId ), new[] { document } ));

			storage.SaveClosedDocument( document );
		}

		private IdeInfo CreateIdeInfo()
		{
			var shell = ServiceManager.Shell;
			var appName = shell.ApplicationName;
			// SSMS and Visual Studio get short names, other IDE types keep ApplicationName; the
			// version is left null.
			switch( shell.IdeType )
			{
				case IdeType.Ssms: appName = "SSMS"; break;
				case IdeType.VisualStudio: appName = "VS"; break;
			}

			return new IdeInfo( appName, shell.IdeType, null );
		}

		private void RaiseEvent<TEventArgs>( EventHandler<TEventArgs> handler, TEventArgs eventArgs )
		{
			if( handler != null )
			{
				var dispatcher = ServiceManager.SyncInvoke;
				if( dispatcher != null && dispatcher.InvokeRequired )
				{
					// BeginInvoke queues the call, so handlers may run after this method returns;
					// otherwise they run inline on the caller's thread.
					dispatcher.BeginInvoke( handler, new object[] { this, eventArgs } );
				} else
				{
					handler( this, eventArgs );
				}
			}
		}
	}
}
