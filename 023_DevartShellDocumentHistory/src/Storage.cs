/*
 * Wraps the sessions database and tells running processes about each other's writes. Every write
 * goes through DoWrite, which opens the database read-write, runs the action, then under a named
 * mutex increments a counter shared through SharedInteger. A background task polls that counter
 * every 500 ms and raises ExternalSessionsChange when it differs from the value this instance last
 * knew. DoWrite advances the known value as well when it was current, so a process is not told
 * about its own writes. Dispose stops the polling and frees the shared objects once the task ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using LiteDB;

namespace Devart.Shell.DocumentHistory
{
	internal class Storage : IDisposable
	{
		/// <summary>
		/// One string names the mutex and, parsed as a Guid, the shared integer.
		/// </summary>
		private const string StorageName = "{ABD261D3-0443-4997-97BC-EFFFE319237C}";

		private readonly Mutex versionLock = new Mutex( false, StorageName );
		private readonly Task changesNotifier;
		private readonly SharedInteger storageVersion;
		private int knownStorageVersion;
		private readonly CancellationTokenSource cancelationTokenSource;

		public Storage()
		{
			cancelationTokenSource = new CancellationTokenSource();
			storageVersion = new SharedInteger( new Guid( StorageName ) );
			// Starting from the current value means changes made before this instance existed are
			// not reported.
			knownStorageVersion = storageVersion.Value;
			changesNotifier = Task.Run( () =>
			{
				do
				{
					int actualVesion;
					versionLock.WaitOne();
					try
					{
						actualVesion = storageVersion.Value;
						if( knownStorageVersion != actualVesion )
						{
							knownStorageVersion = actualVesion;
						} else
						{
							// Continue in a do-while jumps to the condition, so the 500 ms wait
							// still applies and finally still releases the mutex.
							continue;
						}
					} finally
					{
						versionLock.ReleaseMutex();
					}

					// Raised outside the mutex on the polling thread; one event can cover several
					// writes made between polls.
					ExternalSessionsChange?.Invoke( this, EventArgs.Empty );
				} while( !cancelationTokenSource.Token.WaitHandle.WaitOne( 500 ) );
			} );
		}

		public void Dispose()
		{
			cancelationTokenSource.Cancel();
			// Cleanup waits for the polling task so the accessor and mutex are not disposed while
			// it uses them; Dispose itself returns at once.
			changesNotifier.ContinueWith( antecedent =>
			{
				storageVersion.Dispose();
				cancelationTokenSource.Dispose();
				versionLock.Dispose();
			} );
		}

		public event EventHandler ExternalSessionsChange;

		public List<DocumentSession> GetSessionsList()
		{
			using( var database = new SessionsDatabase( DatabaseAccess.Read ) )
			{
				return database.GetSessions()
					.Where( f =>
					{
						// skip deleted sessions, except those owned by current process
						return !f.IsDeleted || f.IsOwned;
					} )
					.ToList();
			}
		}

		public void DeleteSession( DocumentSession session )
		{
			DoWrite( database =>
			{
				database.DeleteSession( session );
			} );
		}

		public void SaveSession( DocumentSession session )
		{
			DoWrite( database =>
			{
				// Inserts or updates the session record, then stores its content.
				if( database.ContainsSession( session.SessionId ) )
				{
					database.UpdateSessionToDb( session );
				} else
				{
					database.InsertSession( session );
				}

				database.SaveContent( session );
			} );
		}

		internal void Drop()
		{
			DoWrite( database =>
			{
				database.Drop();
			} );
		}

		public void SaveClosedDocument( DocumentInfo info )
		{
			DoWrite( database =>
			{
				database.SaveClosedDocument( info );
			} );
		}

		public void CleanLostEntities()
		{
			DoWrite( database =>
			 {
				// clean sessions with no documents and document with deleted contents
				foreach( var session in database.GetSessions().Where( f =>
				{
					// Only sessions that are empty or deleted and held by no process are removed.
					return ( f.DocumentsCount == 0 || f.IsDeleted ) && !f.IsLended && !f.IsOwned;
				} ) )
				 {
					 try
					 {
						 // Another process may lend the session after the check; that session is
						 // then skipped.
						 using( session.Lend() )
						 {
							 database.DeleteSession( session );
						 }
					 } catch( SessionAlreadyLendedException )
					 {
					 }
				 }

				// clean documents owned by dead processes
				foreach( var document in database.GetDocuments( ObjectId.Empty )
					.Where( f => !f.ProcessId.IsAlive ) )
				 {
					 database.DeleteDocument( document.DocumentId );
				 }
			 } );
		}

		private void DoWrite( Action<SessionsDatabase> writeAction )
		{
			using( var database = new SessionsDatabase( DatabaseAccess.ReadWrite ) )
			{
				writeAction( database );
			}

			// The version moves only after the database has been written and closed, so pollers
			// read completed data.
			versionLock.WaitOne();
			try
			{
				var lastVersion = storageVersion.Value;
				// Example: known 5 and shared 5 become known 6 and shared 6, so the poller sees no
				// change. If another process already set shared to 6, known stays 5 and shared
				// becomes 7, and one event reports both writes.
				if( knownStorageVersion == lastVersion )
				{
					// commit version for this process
					knownStorageVersion++;
				}

				// increment version for other processes
				storageVersion.Value = lastVersion + 1;
			} finally
			{
				versionLock.ReleaseMutex();
			}
		}
	}
}
