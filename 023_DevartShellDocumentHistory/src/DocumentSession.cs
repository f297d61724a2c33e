/*
 * Groups document records under one SessionId and marks whether a process holds the session
 * through a named mutex built from the class name and the id. Lend creates that mutex, or only
 * counts again when this process already owns it, and returns an object whose Dispose calls
 * Release; the mutex is disposed when the count returns to zero. All records live in one
 * dictionary: excluded ones stay stored with SessionId set to Empty, so Documents and
 * ExcludedDocuments split the dictionary by SessionId, and IncludeDocuments moves them back.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using LiteDB;

namespace Devart.Shell.DocumentHistory
{
	internal class DocumentSession : IIdentifiable
	{
		private ConcurrentDictionary<ObjectId, DocumentInfo> documents = new ConcurrentDictionary<ObjectId, DocumentInfo>();
		/// <summary>
		/// Number of lends taken through this instance and not yet released; the mutex stays
		/// created while it is above zero.
		/// </summary>
		private int lendCount;

		public DocumentSession( ObjectId sessionId, IdeInfo ideInfo )
		{
			SessionId = sessionId;
			IdeInfo = ideInfo;
		}

		#region Serualized

		internal ObjectId SessionId{ get; private set; }

		ObjectId IIdentifiable.Id
		{
			get { return SessionId; }
		}

		public IdeInfo IdeInfo{ get; private set; }

		public DateTime BackupTime{ get; set; }

		#endregion

		public IEnumerable<DocumentInfo> Documents
		{
			get { return documents.Values.Where( document => document.SessionId == SessionId ); }
		}

		public IEnumerable<DocumentInfo> ExcludedDocuments
		{
			get { return documents.Values.Where( document => document.SessionId != SessionId ); }
		}

		/// <summary>
		/// Counts included and excluded records alike.
		/// </summary>
		public int DocumentsCount
		{
			get { return documents.Count; }
		}
		
		
		public bool IsLended
		{
			get { return MutexHelper.IsCreated( WaitName ); }
		}

		public bool IsOwned
		{
			get { return MutexHelper.IsOwnedByCurrentProcess( WaitName ); }
		}

		public bool IsDeleted{ get; internal set; }

		private string WaitName
		{
			get { return string.Format( "{0}_{1}", typeof( DocumentSession ).Name, SessionId );}
		}

		public IDisposable Lend()
		{
			if( IsLended )
			{
				if( !IsOwned )
				{
					// The mutex exists but belongs to another process, so the session is in use
					// elsewhere.
					throw new SessionAlreadyLendedException();
				}
			} else
			{
				// just skip error in case if session was lended by this process
				MutexHelper.Create( WaitName );
			}
			// Nested lends in the owning process each raise the count, so every returned object
			// must be disposed before the mutex goes away.
			lendCount++;
			return new SessionLendObject( this );
		}

		public void Release()
		{
			lendCount--;
			if( lendCount == 0 )
			{
				MutexHelper.Dispose( WaitName );
			}
		}

		internal void AddDocument( DocumentInfo document )
		{
			document.SessionId = SessionId;
			// remove document by same filename, may be it was renamed or save as result
			var doc = documents.Values.FirstOrDefault( f => f.FileName == document.FileName );
			if( doc != null )
				documents.TryRemove( doc.DocumentId, out doc );

			// The indexer adds the record, or overwrites one with the same id.
			documents[ document.DocumentId ] = document;
		}

		internal DocumentInfo GetDocument( ObjectId documentId )
		{
			DocumentInfo document;
			return documents.TryGetValue( documentId, out document ) ? document : null;
		}

		internal void DeleteDocument( ObjectId documentId )
		{
			DocumentInfo removed;
			documents.TryRemove( documentId, out removed );
		}

		internal void ExcludeDocument( ObjectId documentId )
		{
			DocumentInfo document;
			// An unknown id is ignored.
			if( documents.TryGetValue( documentId, out document ) )
			{
				// set empty sessionId to exclude document from session
				document.SessionId = ObjectId.Empty;
			}
		}

		// Includes documents to session
		internal IEnumerable<DocumentInfo> IncludeDocuments()
		{
			// Copied to a list because ExcludedDocuments is lazy: once SessionId is reset it would
			// yield nothing, and the caller needs the moved records.
			var result = new List<DocumentInfo>( ExcludedDocuments );
			result.ForEach( document => { document.SessionId = SessionId;} );

			return result;;
		}

		/// <summary>
		/// Ties the lifetime of one lend to a using block or a stored IDisposable.
		/// </summary>
		private class SessionLendObject : IDisposable
		{
			private DocumentSession session;

			public SessionLendObject( DocumentSession session )
			{
				this.session = session;
			}

			public void Dispose()
			{
				session.Release();
			}
		}
	}
}
