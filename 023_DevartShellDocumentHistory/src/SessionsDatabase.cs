/*
 * Stores document sessions in a LiteDB file in the shell's user folder. It uses a session
 * collection, a document collection whose parent field holds the owning session id, and file
 * storage that keeps each document's content under its document id string. A cross-process
 * read/write lock named after the file guards access. Each instance takes a read or write lock
 * when built and holds it until Dispose, so callers must dispose it. Nearly every public method
 * traces exceptions and then returns empty, null or false, or does nothing. Documents whose parent
 * is ObjectId.Empty are orphans that belong to no session.
 */
using Devart.Shell.Common;
using LiteDB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Devart.Shell.DocumentHistory
{
	/// <summary>
	/// Reads livebackup from database
	/// </summary>
	internal class SessionsDatabase : IDisposable
	{
		#region Db declaration

		/// <summary>
		/// The same name is used for the file and for the lock, so every process that opens this
		/// database waits on the same lock.
		/// </summary>
		private const string DbName = "docsessions.db";
		// collections names
		private const string SessionCollection = "SessionCollection";
		private const string DocumentCollection = "DocumentCollection";

		// columns names
		private const string IdCol = "_id";
		private const string BackupTimeCol = "backup_time";
		private const string IdeName = "ide_info_name";
		private const string IdeType = "ide_info_type";
		private const string IdeVersion = "ide_info_version";
		private const string ParentCol = "parent";
		private const string SizeCol = "size";
		private const string TitleCol = "title";
		private const string ShortTitleCol = "short_title";
		private const string FileNameCol = "file_name";
		private const string IsActiveCol = "is_active";
		private const string IsModifiedCol = "is_modified";
		private const string IsSavedCol = "is_saved";
		private const string PropertiesCol = "properties";
		private const string ProcessId = "process_id";
		private const string ProcessStartTime = "process_start_time";	
		private const string IsDeleted = "is_deleted";

		private static readonly Devart.Shell.Common.MultiprocessReadWriteLock @lock = new MultiprocessReadWriteLock(DbName);
		/// <summary>
		/// Resolved once when the type is initialised and shared by all instances; UpdateProperties
		/// hands each document to it.
		/// </summary>
		private static readonly IDocumentRestoreProvider restoreProvider = ServiceManager.GetService<IDocumentRestoreProvider>();

		// The shell's user folder is read as the database opens: the add-in started again in a process may keep its
		// sessions in another.
		private static string Connection => Path.Combine(ServiceManager.Shell.GetDirectory(ShellDirectoryType.User), DbName);
		#endregion

		/// <summary>
		/// Runs once per process. If the database file does not exist yet, it deletes a journal
		/// left beside it, under the write lock. Exceptions are traced, so a failure here does not
		/// make the type unusable.
		/// </summary>
		static SessionsDatabase()
		{
			try
			{
				using (@lock.WriteLock())
				{
					//first initialization
					if (!File.Exists(Connection))
					{
						DropJournal();
					}
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}
		#region IDisposable Members

		private IDisposable lockToken;
		public SessionsDatabase(DatabaseAccess access)
		{
			// The lock is taken before the database is opened and is released only by Dispose or
			// by the catch below.
			lockToken = access == DatabaseAccess.Read
				? @lock.ReadLock()    //read-access is enough for most cases

				//firts instance should be initialized, so creating
				//database file and journal file must be atomic
				: @lock.WriteLock();

			try
			{
				var conn = new ConnectionString
				{
					Filename = SessionsDatabase.Connection,
					Upgrade = true,
				};

				// The folder is created and the database opened while the write lock is held;
				// Upgrade lets LiteDB convert a file kept in an older format.
				using (@lock.WriteLock())
				{
					// The shell's user folder is not made before something is kept there.
					Directory.CreateDirectory(Path.GetDirectoryName(Connection));
					db = new LiteDatabase(conn);
				}
			}
			catch
			{
				// A database that fails to open releases the lock it took: no Dispose will.
				lockToken.Dispose();
				throw;
			}
		}

		/// <summary>
		/// The database is closed before the lock is released, so no other process opens the file
		/// while this instance still has it.
		/// </summary>
		public void Dispose()
		{
			try
			{
				// disposing database might fail *BadImageFormatException* if file created by old internal schema
				db.Dispose();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}

			lockToken.Dispose();
		}
		#endregion
		#region Public methods

		private LiteDatabase db;

		/// <summary>
		/// The try covers the whole loop, so a failure on one document skips every document after
		/// it.
		/// </summary>
		public void SaveContent(DocumentSession session)
		{
			try // try-catch to hide LiteDB exception caused by files in database / filesystem
			{
				foreach (var doc in session.Documents)
				{
					SaveContentInternal(doc);
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		public void SaveContent(DocumentInfo doc)
		{
			try
			{
				SaveContentInternal(doc);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}	

		/// <summary>
		/// Writes the session row and its documents with one shared backup time, after
		/// UpdateProperties has filled each document's properties.
		/// </summary>
		public void UpdateSessionToDb(DocumentSession session)
		{
			try
			{
				DateTime now = DateTime.Now;

				session.BackupTime = now;
				foreach (var doc in session.Documents)
				{
					UpdateProperties(doc, now);
				}

				Sessions.Update(session.SessionId, SerializeSession(session));

				// updated sync - replace orphan docs with orphan,
				// insert new docs, replace existing docs
				// Sync points:
				// same session id inside session
				// same session id in orphan
				// document id equals id of orphan document
				var orphans = GetDocuments(session.SessionId).Concat(GetDocuments(ObjectId.Empty)).ToDictionary(f => f.DocumentId);

				// Database documents of this session and the orphans are matched by id. For
				// example, the database holds A and B under the session plus orphan C, and the
				// session now holds A and D: A is updated, D is inserted, and B and C are left
				// over. A document id found twice makes ToDictionary throw, and the catch then
				// ends the update.
				foreach (var doc in session.Documents)
				{
					if (orphans.ContainsKey(doc.DocumentId))
					{
						orphans.Remove(doc.DocumentId);
						Documents.Update(doc.DocumentId, SerializeDocument(doc));
					}
					else
					{
						Documents.Insert(SerializeDocument(doc));
					}
				}

				// Stored documents that are no longer in the session are kept as orphans rather
				// than deleted.
				foreach (var pair in orphans)
				{
					// in this case document might be open in IDE
					// document should edit state (this is important for VS)
					pair.Value.SessionId = ObjectId.Empty;
					Documents.Update(SerializeDocument(pair.Value));
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		/// <summary>
		/// Used for a session that has no row yet; the session and its documents get the same
		/// backup time.
		/// </summary>
		public void InsertSession(DocumentSession session)
		{
			try
			{
				DateTime now = DateTime.Now;
				session.BackupTime = now;
				Sessions.Insert(SerializeSession(session));
				foreach (var doc in session.Documents)
				{
					UpdateProperties(doc, now);
					Documents.Insert(SerializeDocument(doc));
				}
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		/// <summary>
		/// Documents go first, each through DeleteDocument, which traces its own failures, so the
		/// session row is still removed when one document fails.
		/// </summary>
		public void DeleteSession(DocumentSession session)
		{
			try
			{
				foreach (var doc in session.Documents)
				{
					DeleteDocument(doc.DocumentId);
				}

				Sessions.Delete(session.SessionId);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		public IEnumerable<DocumentInfo> GetDocuments(ObjectId sessionId)
		{
			try
			{
				// ToList runs inside the try so that errors while deserializing are caught too.
				// Passing ObjectId.Empty returns the orphans.
				return Documents.Find(Query.EQ(ParentCol, sessionId)).Select(doc => DeserializeDocument(doc)).ToList();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return Enumerable.Empty<DocumentInfo>();
			}
		}

		/// <summary>
		/// The document id string is the file id. The method returns null when no content is
		/// stored; the caller owns the returned stream.
		/// </summary>
		public Stream OpenFile(ObjectId fileId)
		{
			try
			{
				return db.FileStorage.FindById(fileId.ToString())?.OpenRead(); //do not throw exceptions
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return null;
			}
		}

		/// <summary>
		/// Deletes the database file and its journal from disk.
		/// </summary>
		public void Drop()
		{
			try
			{
				if (File.Exists(Connection))
				{
					File.Delete(Connection);
				}

				DropJournal();
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		/// <summary>
		/// Removes the document row and its stored content.
		/// </summary>
		public void DeleteDocument(ObjectId documentId)
		{
			try // try-catch to hide LiteDB exception caused by corrupted file in database / filesystem
			{
				Documents.Delete(documentId);
				DeleteFile(documentId);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		public IEnumerable<DocumentSession> GetSessions()
		{
			try
			{
				var sessions = Sessions.FindAll().Select(doc => DeserializeSession(doc));
				sessions = sessions ?? new List<DocumentSession>(0);

				// The list is built once so that UpdateSessionFromDb fills the same objects that
				// are returned.
				sessions = sessions.ToList();
				// calculate sessions content in this thread (session is syncable type)
				foreach (var session in sessions)
				{
					UpdateSessionFromDb(session);
				}
				return sessions;
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return new List<DocumentSession>(0);
			}
		}

		public bool ContainsSession(ObjectId sessionId)
		{
			try
			{
				return Sessions.FindById(sessionId) != null; //do not throw exceptions
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				return false;
			}
		}

		public void UpdateSessionFromDb(DocumentSession session)
		{
			try
			{
				UpdateSessionFromDbInternal(session);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}

		/// <summary>
		/// The parent is cleared first, so the closed document is kept as an orphan together with
		/// its content.
		/// </summary>
		public void SaveClosedDocument(DocumentInfo info)
		{
			try
			{
				info.SessionId = ObjectId.Empty;
				Documents.Update(SerializeDocument(info));
				SaveContent(info);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
			}
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Documents that are not ready are skipped. The first branch is the exact opposite of the
		/// second one below, so per call the stored content is either rewritten or dropped.
		/// </summary>
		private void SaveContentInternal(DocumentInfo doc)
		{
			if (!doc.IsReady)
			{
				return;
			}

			if (doc.NeedSaveContent)
			{
				if (doc.IsModified || !doc.IsSaved || !File.Exists(doc.FileName))
				{
					try
					{
						// Old content is removed first, because OpenWrite is called under the same
						// id.
						DeleteFile(doc.DocumentId);

						using (var stream = db.FileStorage.OpenWrite(doc.DocumentId.ToString(), doc.FileName))
						{
							var container = new StoreContent(stream);
							doc.Restorable.SaveContent(container);
							stream.Flush();
							// DataSize is the stored byte count here; the branch below sets it
							// from the file on disk instead.
							doc.DataSize = stream.Length;
						}
					}
					catch (UnableToParseException)
					{
						//ignored
					}
					catch (LiteException e)
					{
						Tracer.WriteException(e);
					}
				}
			}

			// An unmodified, saved document whose file is on disk is restored from that file, so the
			// stored copy is dropped. Its size is read from the file, and an IO error or bad path
			// leaves DataSize unchanged.
			if (!doc.IsModified && doc.IsSaved && File.Exists(doc.FileName))
			{
				try
				{
					doc.DataSize = new FileInfo(doc.FileName).Length;
				}
				catch (IOException)
				{
					//ignored
				}
				catch (ArgumentException)
				{
					//ignored
				}

				DeleteFile(doc.DocumentId);
			}
		}

		/// <summary>
		/// New records get ObjectId keys when no _id is given.
		/// </summary>
		private ILiteCollection<BsonDocument> Sessions => db.GetCollection(SessionCollection, BsonAutoId.ObjectId);
		private ILiteCollection<BsonDocument> Documents => db.GetCollection(DocumentCollection, BsonAutoId.ObjectId);
		#endregion

		#region Static methods

		/// <summary>
		/// Syncs an in-memory session with the database. Example: the session holds A and B and the
		/// database holds A and C; A is copied from the database, C is added and B is deleted. If
		/// the session row is missing, newInfo is null, and the exception reaches the caller's
		/// catch before any document changes.
		/// </summary>
		private void UpdateSessionFromDbInternal(DocumentSession session)
		{
			var newInfo = DeserializeSession(Sessions.FindById(session.SessionId));
			session.BackupTime = newInfo.BackupTime;

			//copy of ids to remove
			var docsToRemove = new HashSet<ObjectId>(session.Documents.Select(doc => doc.DocumentId));

			foreach (var document in GetDocuments(session.SessionId)) //do not throw exceptions
			{
				var doc = session.GetDocument(document.DocumentId);
				if (doc != null)
				{
					doc.CopyFrom(document);
					docsToRemove.Remove(document.DocumentId);
				}
				else
				{
					session.AddDocument(document);
				}
			}

			// Documents of the session that were not found in the database are removed.
			foreach (var docToRemove in docsToRemove)
			{
				session.DeleteDocument(docToRemove);
			}
		}

		private void DeleteFile(ObjectId fileId)
		{
			db.FileStorage.Delete(fileId.ToString());
		}

		/// <summary>
		/// For "docsessions.db" the journal is "docsessions-journal.db" in the same folder.
		/// </summary>
		private static void DropJournal()
		{
			string journal = Path.Combine(Path.GetDirectoryName(Connection), Path.GetFileNameWithoutExtension(Connection) + "-journal" + Path.GetExtension(Connection));
			if (File.Exists(journal))
			{
				File.Delete(journal);
			}
		}

		/// <summary>
		/// The IDE type is stored as an int and the version as a string, which DeserializeSession
		/// parses back with new Version.
		/// </summary>
		private static BsonDocument SerializeSession(DocumentSession session)
		{
			var ideBson = new BsonDocument
			{
				[IdCol] = session.SessionId,
				[BackupTimeCol] = session.BackupTime,
				[IdeName] = session.IdeInfo.Name,
				[IdeType] = (int)session.IdeInfo.Type,
				[IdeVersion] = session.IdeInfo.Version.ToString(),
				[IsDeleted] = session.IsDeleted
			};
			return ideBson;
		}

		/// <summary>
		/// Returns null when the value is not a BsonDocument, for example when FindById found
		/// nothing.
		/// </summary>
		private static DocumentSession DeserializeSession(BsonValue value)
		{
			DocumentSession session = null;

			var doc = value as BsonDocument;
			if (doc != null)
			{
				var id = (ObjectId)doc[IdCol];

				var name = (string)doc[IdeName];
				var type = (Devart.Shell.IdeType)(int)doc[IdeType];
				var version = (string)doc[IdeVersion];
				var isDeleted = (bool)doc[IsDeleted];

				var ide = new IdeInfo(name, type, new Version(version));
				session = new DocumentSession(id, ide) { IsDeleted = isDeleted };

				session.BackupTime = (DateTime)doc[BackupTimeCol];
				
			}
			return session;
		}

		/// <summary>
		/// A null dictionary is stored as an empty document.
		/// </summary>
		private static BsonDocument SerializeProperties(Dictionary<string, object> properties)
		{
			var doc = new BsonDocument();
			if (properties != null)
			{
				foreach (var prop in properties)
				{
					doc[prop.Key] = new BsonValue(prop.Value);
				}
			}

			return doc;
		}

		/// <summary>
		/// Each value is read back as its raw value; anything that is not a document gives an empty
		/// dictionary.
		/// </summary>
		private static Dictionary<string, object> DeserializeProperties(BsonValue value)
		{
			var properties = new Dictionary<string, object>();

			var document = value as BsonDocument;
			if (document != null)
			{
				foreach (var item in document.RawValue)
				{
					properties[item.Key] = item.Value.RawValue;
				}
			}

			return properties;
		}

		/// <summary>
		/// Null strings are stored as empty strings, so they come back as "" and never as null. The
		/// process id is split into its id and its start time.
		/// </summary>
		private static BsonDocument SerializeDocument(DocumentInfo document)
		{
			var doc = new BsonDocument
			{
				[IdCol] = document.DocumentId,
				[ParentCol] = document.SessionId,
				[BackupTimeCol] = document.BackupTime,
				[SizeCol] = document.DataSize,
				[TitleCol] = document.Title ?? string.Empty,
				[ShortTitleCol] = document.ShortTitle ?? string.Empty,
				[FileNameCol] = document.FileName ?? string.Empty,
				[IsActiveCol] = document.IsActive,
				[IsModifiedCol] = document.IsModified,
				[IsSavedCol] = document.IsSaved,
				[PropertiesCol] = SerializeProperties(document.Properties),
				[ProcessId] = document.ProcessId.Id,
				[ProcessStartTime] = document.ProcessId.StartTime,
			};

			return doc;
		}

		/// <summary>
		/// The reverse of SerializeDocument. The cast throws if the value is not a document;
		/// callers catch that.
		/// </summary>
		private static DocumentInfo DeserializeDocument(BsonValue value)
		{
			var doc = (BsonDocument)value;

			return new DocumentInfo(doc[IdCol])
			{
				SessionId = doc[ParentCol],
				BackupTime = (DateTime)doc[BackupTimeCol],
				DataSize = (long)doc[SizeCol],
				Title = (string)doc[TitleCol],
				ShortTitle = (string)doc[ShortTitleCol],
				FileName = (string)doc[FileNameCol],
				IsActive = (bool)doc[IsActiveCol],
				IsModified = (bool)doc[IsModifiedCol],
				IsSaved = (bool)doc[IsSavedCol],
				ProcessId = new UniqueProcessId
				{
					Id = (int)doc[ProcessId],
					StartTime = (DateTime)doc[ProcessStartTime]
				},
				Properties = DeserializeProperties(doc[PropertiesCol]),
			};
		}

		/// <summary>
		/// Stamps the backup time, computes the properties, then lets the restore provider add
		/// values through StoreInfo into doc.Properties.
		/// </summary>
		static void UpdateProperties(DocumentInfo doc, DateTime backupTime)
		{
			doc.BackupTime = backupTime;
			doc.UpdateProperties(); // calculate properties in this thread

			var valueProvider = doc.Restorable;
			if (valueProvider != null)
			{
				var container = new StoreInfo(doc); // thread-safe, because doc.Properties instance belongs this thread
				restoreProvider.SaveProperties(valueProvider, container);
			}
		}
		#endregion
	}

	#region IDocumentStoreContext method realizations

	/// <summary>
	/// Passed to the restore provider so that it can write named values into a document's property
	/// dictionary.
	/// </summary>
	internal class StoreInfo : IStoreInfo
	{
		private DocumentInfo documentInfo;

		public StoreInfo(DocumentInfo documentInfo)
		{
			this.documentInfo = documentInfo;
		}

		/// <summary>
		/// Creates the dictionary when it is first needed; a second value under the same name
		/// replaces the first.
		/// </summary>
		public void SetValue<T>(string valueName, T value)
		{
			if (documentInfo.Properties == null)
			{
				documentInfo.Properties = new Dictionary<string, object>();
			}
			documentInfo.Properties[valueName] = value;
		}
	}

	/// <summary>
	/// Gives the restorable document the LiteDB write stream. SaveContentInternal owns the stream
	/// and closes it when SaveContent returns.
	/// </summary>
	internal class StoreContent : IStoreContent
	{
		private Stream writeStream;
		public StoreContent(Stream writeStream)
		{
			this.writeStream = writeStream;
		}

		public Stream GetWriteStream()
		{
			return writeStream;
		}
	}

	#endregion
}
