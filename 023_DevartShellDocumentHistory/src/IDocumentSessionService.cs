/*
 * Contract of the session store. It holds the current session and the list of sessions, creates,
 * backs up and reloads them, and adds, deletes, excludes or re-includes their documents. Excluded
 * documents can be brought back through IncludeDocuments, while deleted ones leave the session.
 * Each change is announced by an event, and SessionServiceViewModel subscribes to these events to
 * keep its view models in step. Deleting a session and undoing that deletion are done through the
 * concrete service, not through this interface.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Threading.Tasks;
using LiteDB;
using Devart.Shell.Common.Utils;
using System.Collections;
using Devart.Shell.Common;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

namespace Devart.Shell.DocumentHistory
{
	[Guid("456470E2-B493-405E-8B2E-7BD72070C14D")]
	internal interface IDocumentSessionService
	{
		DocumentSession CurrentSession { get; set; }
		IEnumerable<DocumentSession> Sessions { get; }


		void CreateCurrentSession();
		Task BackupSessionAsync(DocumentSession session);
		void RestoreSessions();
		DocumentInfo AddDocument(DocumentSession session, IStorableDocument restorableDocument);
		void DeleteDocument(DocumentSession session, DocumentInfo documentInfo);
		void ExcludeDocument(DocumentSession session, DocumentInfo documentInfo);
		void IncludeDocuments(DocumentSession session);


		event EventHandler<PropertyChangedArgs<DocumentSession>> CurrentSessionChanged;
		event EventHandler<SessionEventArgs> SessionBackuped;
		event EventHandler<SessionEventArgs> SessionCreated;
		event EventHandler<SessionEventArgs> SessionDeleted;
		event EventHandler<SessionEventArgs> SessionUndeleted;
		event EventHandler<EventArgs> SessionsLoaded;

		event EventHandler<DocumentSessionEventArgs> DocumentsAdded;
		event EventHandler<DocumentSessionEventArgs> DocumentsDeleted;
		event EventHandler<DocumentSessionEventArgs> DocumentsExcluded;
		event EventHandler<DocumentSessionEventArgs> DocumentsIncluded;
	}
}
