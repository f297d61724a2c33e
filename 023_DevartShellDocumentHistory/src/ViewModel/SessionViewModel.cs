/*
 * View model of one document session. It wraps the DocumentSession, keeps an observable list of
 * DocumentViewModels for the documents still in the session, and owns six commands that act on
 * this view model. SessionServiceViewModel calls its mutators when the service reports added,
 * deleted, excluded or included documents, a backup, or a deletion change. Update swaps in a new
 * session object and compares its documents by id. Excluded documents are not in the visible list;
 * they are exposed separately as DeletedFiles.
 */
using DevExpress.Data.Extensions;
using DevExpress.Mvvm;
using Devart.Shell.DocumentHistory.Commands;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace Devart.Shell.DocumentHistory.ViewModel
{
	internal class SessionViewModel : BindableBase
	{
		private DocumentSession sessionInfo;
		private ObservableCollection<DocumentViewModel> documents;
		private bool isDocumentsExpanded;
		private bool isCurrentSession;

		/// <summary>
		/// The commands are created first because the IsCurrentSession setter below calls
		/// DeleteSession and RestoreSession, which would still be null otherwise.
		/// </summary>
		public SessionViewModel(DocumentSession sessionInfo, bool isCurrentSession)
		{
			this.sessionInfo = sessionInfo;
			DeleteDocument = new DeleteDocumentCommand(this);
			RestoreDocument = new RestoreDocumentCommand(this);
			DeleteSession = new DeleteSessionCommand(this);
			RestoreSession = new RestoreSessionCommand(this);
			CancelDeleteSession = new CancelDeleteSessionCommand(this);
			CancelDeleteDocuments = new CancelDeleteDocumentsCommand(this);
			documents = new ObservableCollection<DocumentViewModel>();
			// Every add, remove or insert refreshes DocumentsCount and ShowHint.
			documents.CollectionChanged += (a, b) =>
			{
				RaisePropertiesChanged(nameof(DocumentsCount));
				RaisePropertyChanged(nameof(ShowHint));
			};
			AddDocuments(sessionInfo.Documents);
			// The current session starts expanded and the others start collapsed.
			IsDocumentsExpanded = IsCurrentSession = isCurrentSession;
			PropertyChanged += SessionViewModel_PropertyChanged;
		}

		private void SessionViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		internal DocumentSession SessionInfo { get { return sessionInfo; } }

		public bool IsSessionActive { get { return sessionInfo.IsLended || sessionInfo.IsDeleted; } }

		public DeleteDocumentCommand DeleteDocument { get; private set; }

		public RestoreDocumentCommand RestoreDocument { get; private set; }

		public DeleteSessionCommand DeleteSession { get; private set; }

		public RestoreSessionCommand RestoreSession { get; private set; }

		public CancelDeleteSessionCommand CancelDeleteSession { get; private set; }

		public CancelDeleteDocumentsCommand CancelDeleteDocuments { get; private set; }

		public string HeaderText { get { return sessionInfo.IdeInfo.DisplayName; } }

		public string BackupTime { get { return TimeUtil.ToPrettyString(sessionInfo.BackupTime); } }

		public int DocumentsCount { get { return documents.Count; } }

		/// <summary>
		/// Owned sessions are always manageable; other sessions only while they are not lended.
		/// DocumentCommandBase applies the same rule.
		/// </summary>
		public bool CanManage { get { return sessionInfo.IsOwned || !sessionInfo.IsLended; } }

		public bool IsDocumentsExpanded
		{
			get { return isDocumentsExpanded; }
			set { SetProperty(ref isDocumentsExpanded, value, nameof(IsDocumentsExpanded)); }
		}

		public bool IsCurrentSession
		{
			get { return isCurrentSession; }
			// The dependent properties are raised and the session commands are queried again even
			// when the value is unchanged. Both of these commands refuse the current session in
			// CanExecute.
			set
			{
				SetProperty(ref isCurrentSession, value, nameof(IsCurrentSession));
				RaisePropertiesChanged(nameof(IsSessionActive));
				RaisePropertiesChanged(nameof(SortPriority));
				RaisePropertyChanged(nameof(ShowHint));
				DeleteSession.OnCanExecuteChanged();
				RestoreSession.OnCanExecuteChanged();
			}
		}

		/// <summary>
		/// 9223372036854775807L - CurrentSession
		/// 9223372036854775806L - Session can't be managed
		/// backup time          - Other Sessions
		/// </summary>
		public long SortPriority
		{
			get
			{
				if (IsCurrentSession)
					return long.MaxValue;
				// Example: a manageable session backed up later has more ticks, so it gets a
				// larger value than one backed up earlier, and both stay below the two fixed
				// values.
				return !CanManage ? long.MaxValue - 1 : SessionInfo.BackupTime.Ticks;
			}
		}

		public bool IsDeletedSession { get { return sessionInfo.IsDeleted; } }

		/// <summary>
		/// A null ExcludedDocuments counts as having no deleted files.
		/// </summary>
		public bool HasDeletedFiles { get { return sessionInfo.ExcludedDocuments?.Any() ?? false; } }

		/// <summary>
		/// Example: with no visible documents but some excluded ones, the result is true for
		/// another session and false for the current one.
		/// </summary>
		public bool ShowHint { get { return documents.Count > 0 || (HasDeletedFiles && !IsCurrentSession); } }

		public IEnumerable<DocumentViewModel> Files { get { return documents; } }

		/// <summary>
		/// New DocumentViewModels are built on every read, so bindings see a changed
		/// ExcludedDocuments only after DeletedFiles is raised again.
		/// </summary>
		public IEnumerable<DocumentViewModel> DeletedFiles { get { return sessionInfo.ExcludedDocuments.Select(f => new DocumentViewModel(this, f)); } }

		/// <summary>
		/// Called for both deletion and undeletion. It only re-raises IsDeletedSession and queries
		/// the cancel command again.
		/// </summary>
		public void SessionDeletedUndeleted()
		{
			RaisePropertyChanged(nameof(IsDeletedSession));
			CancelDeleteSession.OnCanExecuteChanged();
		}

		/// <summary>
		/// Appends one view model per info, then refreshes the deleted-files properties.
		/// </summary>
		public void AddDocuments(IEnumerable<DocumentInfo> documentsInfo)
		{
			foreach (var documentInfo in documentsInfo)
				documents.Add(new DocumentViewModel(this, documentInfo));
			RaiseDeletedFilesChange();
		}

		/// <summary>
		/// Removes the first view model holding each given DocumentInfo instance, compared by
		/// reference, and ignores unknown documents. The deleted-files properties are not raised
		/// here.
		/// </summary>
		public void RemoveDocuments(IEnumerable<DocumentInfo> documentsInfo)
		{
			using (var enumerator = documentsInfo.GetEnumerator())
				while (enumerator.MoveNext())
				{
					var info = enumerator.Current;
					var index = documents.FindIndex(model => model.Document == info);
					if (index >= 0)
						documents.RemoveAt(index);
				}
		}

		/// <summary>
		/// Removal works as in RemoveDocuments, but the deleted-files properties are raised
		/// afterwards, so DeletedFiles and HasDeletedFiles include the newly excluded documents.
		/// </summary>
		public void ExcludeDocuments(IEnumerable<DocumentInfo> documentsInfo)
		{
			using (var enumerator = documentsInfo.GetEnumerator())
				while (enumerator.MoveNext())
				{
					var info = enumerator.Current;
					var index = documents.FindIndex(model => model.Document == info);
					if (index >= 0)
					{
						documents.RemoveAt(index);
					}
				}
			RaiseDeletedFilesChange();
		}

		/// <summary>
		/// Each document goes back at its position in the session's Documents list, found by
		/// IndexOf. Example: with Documents a, b, c, including b gives index 1; a document not
		/// found there is appended at the end.
		/// </summary>
		public void IncludeDocuments(IEnumerable<DocumentInfo> documentsInfo)
		{
			var list = sessionInfo.Documents.ToList();
			foreach (var info in documentsInfo)
			{
				int index = list.IndexOf(info);
				if (index < 0)
					index = documents.Count;
				documents.Insert(index, new DocumentViewModel(this, info));
			}
			RaiseDeletedFilesChange();
		}

		/// <summary>
		/// Refreshes the session's backup time and the displayed values of every visible document.
		/// </summary>
		public void SessionBackuped()
		{
			RaisePropertyChanged(() => BackupTime);
			foreach (var document in documents)
				document.DocumentBackuped();
		}

		/// <summary>
		/// The model is replaced first, then the shown documents are compared by id with the new
		/// model's Documents.
		/// </summary>
		public void Update(DocumentSession newModel)
		{
			var oldModel = sessionInfo;
			sessionInfo = newModel;
			// ToRemove items come from the shown side, so the reference match in RemoveDocuments
			// finds them. ToUpdate items come from the new side, so below they are located by
			// DocumentId and swapped in.
			var updateInfo = UpdateInfo.GetInfo(Files.Select(f => f.Document), newModel.Documents);
			AddDocuments(updateInfo.ToAdd);
			RemoveDocuments(updateInfo.ToRemove);
			if (oldModel.DocumentsCount != DocumentsCount)
				RaisePropertiesChanged(nameof(DocumentsCount));
			if (oldModel.BackupTime != newModel.BackupTime)
				RaisePropertiesChanged(nameof(DocumentsCount));
			if (!oldModel.Equals(newModel.IdeInfo))
				RaisePropertiesChanged(nameof(HeaderText));
			DocumentViewModel model;
			foreach (var docInfo in updateInfo.ToUpdate)
				if (TryGetViewModel(docInfo, out model))
					model.Update(docInfo);
			// A change of lending state changes CanManage, and with it the enabled state of the
			// commands and the sort position.
			if (oldModel.IsLended != newModel.IsLended)
			{
				RaisePropertiesChanged(nameof(CanManage));
				UpdateCommands();
			}
			if (oldModel.IsDeleted != newModel.IsDeleted)
				SessionDeletedUndeleted();
			// BackupTime is raised on every update.
			RaisePropertiesChanged(nameof(BackupTime));
		}

		/// <summary>
		/// Queries all six commands again and refreshes IsSessionActive and SortPriority. It is
		/// called after a lending change and after any session backup.
		/// </summary>
		public void UpdateCommands()
		{
			DeleteDocument.OnCanExecuteChanged();
			RestoreDocument.OnCanExecuteChanged();
			DeleteSession.OnCanExecuteChanged();
			RestoreSession.OnCanExecuteChanged();
			CancelDeleteSession.OnCanExecuteChanged();
			CancelDeleteDocuments.OnCanExecuteChanged();
			RaisePropertiesChanged(nameof(IsSessionActive));
			RaisePropertiesChanged(nameof(SortPriority));
		}

		private class DocumentComparer : IComparer<DocumentInfo>
		{
			public int Compare(DocumentInfo x, DocumentInfo y)
			{
				return x.DocumentId.CompareTo(y.DocumentId);
			}
		}

		private void RaiseDeletedFilesChange()
		{
			RaisePropertyChanged(nameof(HasDeletedFiles));
			RaisePropertyChanged(nameof(DeletedFiles));
			RaisePropertyChanged(nameof(ShowHint));
		}

		/// <summary>
		/// Matches by DocumentId, unlike RemoveDocuments, so a new DocumentInfo instance still
		/// finds its existing view model.
		/// </summary>
		private bool TryGetViewModel(DocumentInfo document, out DocumentViewModel model)
		{
			return (model = documents.FirstOrDefault(f => f.Document.DocumentId == document.DocumentId)) != null;
		}
	}
}
