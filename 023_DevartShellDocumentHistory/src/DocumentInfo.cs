/*
 * Holds the metadata kept for one document in the history: its id, owning session and process,
 * title, file name, state flags and a property bag. Assigning Restorable copies title, file name
 * and flags from the live document at once, and UpdateProperties repeats that copy when the live
 * document changes later. The internal CopyFrom copies stored metadata from another record and
 * gives the copy its own dictionary.
 */
using System;
using System.Collections.Generic;
using LiteDB;

namespace Devart.Shell.DocumentHistory
{
	internal class DocumentInfo : IIdentifiable
	{
		private IStorableDocument restorableDocument;

		
		public DocumentInfo( ObjectId documentId )
		{
			DocumentId = documentId;
		}

		
		internal ObjectId DocumentId{ get; private set; }
		ObjectId IIdentifiable.Id
		{
			get { return DocumentId; }
		}

		internal UniqueProcessId ProcessId{ get; set; }

		internal ObjectId SessionId{ get; set; }

		internal IStorableDocument Restorable
		{
			get { return restorableDocument; }
			set
			{
				restorableDocument = value;
				
				UpdateProperties();
			}
		}

		
		internal bool IsReady
		{
			get
			{
				// A record with no live document attached counts as ready, so records without a
				// live document never hold anything up.
				return Restorable == null || Restorable.IsReady;
			}
		}

		
		internal bool NeedSaveContent
		{
			get
			{
				// Needs a live document; if it is not an IVersionableDocument the null-conditional
				// yields null, which is not false, so content is saved. Example: NeedSaveAgain
				// false gives false, a non-versionable document gives true.
				return Restorable != null && ( Restorable as IVersionableDocument )?.NeedSaveAgain != false;
			}
		}

		// public properties
		public DateTime BackupTime{ get; internal set; }
		public long DataSize{ get; internal set; }
		public string Title{ get; internal set; }
		public string ShortTitle{ get; internal set; }
		public string FileName{ get; internal set; }
		public bool IsModified{ get; internal set; }
		public bool IsActive{ get; internal set; }
		public bool IsSaved{ get; internal set; }
		internal Dictionary<string, object> Properties{ get; set; }

		internal void CopyFrom( DocumentInfo source )
		{
			BackupTime = source.BackupTime;
			DataSize = source.DataSize;
			Title = source.Title;
			ShortTitle = source.ShortTitle;
			FileName = source.FileName;
			IsModified = source.IsModified;
			IsActive = source.IsActive;
			IsSaved = source.IsSaved;
			ProcessId = source.ProcessId;
			// A new dictionary keeps later key changes on one record out of the other, though the
			// values themselves are shared; DocumentId, SessionId and Restorable are not copied.
			Properties = source.Properties != null ? new Dictionary<string, object>( source.Properties ) : null;
		}
		
		/// <summary>
		/// Leaves BackupTime, DataSize and Properties untouched, since the live document does not
		/// supply them.
		/// </summary>
		private void CopyFrom( IStorableDocument restorable )
		{
			Title = restorable.Title;
			ShortTitle = restorable.ShortTitle;
			FileName = restorable.FileName;

			IsModified = restorable.Modified;
			IsActive = restorable.IsActive;
			IsSaved = restorable.SavedToFileSystem;
		}

		// Must be called when Restorable was unavailable during properties assignment
		// or when there are side effect on Restorable properties after his creation
		internal void UpdateProperties()
		{
			if( Restorable != null )
			{
				CopyFrom( Restorable );
			}
		}
	}
}
