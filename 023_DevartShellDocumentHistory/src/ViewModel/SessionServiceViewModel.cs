/*
 * Top-level view model of the session list. It builds one SessionViewModel per session held by the
 * session service, then follows the service's events. Each handler finds the affected
 * SessionViewModel by session id and forwards the change to it, or ignores the event if there is
 * no match. A reload of all sessions is merged by id, so existing view models are kept and updated
 * rather than rebuilt. Enabled mirrors the history service.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DevExpress.Mvvm;
using Devart.Shell.Common.Utils;
using Devart.Shell.DocumentHistory.Commands;
using System.Windows.Input;

namespace Devart.Shell.DocumentHistory.ViewModel
{
	internal class SessionServiceViewModel : BindableBase, IDisposable
	{
		private IDocumentSessionService sessionService;
		private IDocumentHistoryService historyService;
		/// <summary>
		/// Bound list of session view models. The helper methods below read and change it under a
		/// lock on this collection.
		/// </summary>
		private ObservableCollection<SessionViewModel> sessions;

		/// <summary>
		/// The collection is created before FillSessions uses it, and the service handlers are
		/// attached only after the first fill.
		/// </summary>
		public SessionServiceViewModel()
		{
			sessions = new ObservableCollection<SessionViewModel>();
			sessionService = ServiceManager.GetService<IDocumentSessionService>();
			historyService = ServiceManager.GetService<IDocumentHistoryService>();
			historyService.EnabledChanged += HistoryService_EnabledChanged;
			EnableCommand = new EnableCommand();
			FillSessions();
			SubsribeEvents(true);
		}

		public bool Enabled { get { return historyService.Enabled; } }

		public System.Windows.Input.ICommand EnableCommand { get; private set; }

		public IEnumerable<SessionViewModel> Sessions { get { return sessions; } }

		/// <summary>
		/// The two branches attach and detach the same ten handlers. Keep them matched so that
		/// Dispose removes each handler this method added.
		/// </summary>
		private void SubsribeEvents(bool subscribe)
		{
			if (subscribe)
			{
				sessionService.CurrentSessionChanged += SessionService_CurrentSessionChanged;
				sessionService.DocumentsAdded += SessionService_DocumentAdded;
				sessionService.DocumentsDeleted += SessionService_DocumentsDeleted;
				sessionService.DocumentsIncluded += SessionService_DocumentsIncluded;
				sessionService.DocumentsExcluded += SessionService_DocumentsExcluded;
				sessionService.SessionBackuped += SessionService_SessionBackuped;
				sessionService.SessionCreated += SessionService_SessionCreated;
				sessionService.SessionsLoaded += SessionService_SessionsRestored;
				sessionService.SessionDeleted += SessionService_SessionDeleted;
				// Undeletion shares the deletion handler, because SessionDeletedUndeleted only
				// re-raises the deleted flag and queries the cancel command again.
				sessionService.SessionUndeleted += SessionService_SessionDeleted;
			}
			else
			{
				sessionService.CurrentSessionChanged -= SessionService_CurrentSessionChanged;
				sessionService.DocumentsAdded -= SessionService_DocumentAdded;
				sessionService.DocumentsDeleted -= SessionService_DocumentsDeleted;
				sessionService.DocumentsIncluded -= SessionService_DocumentsIncluded;
				sessionService.DocumentsExcluded -= SessionService_DocumentsExcluded;
				sessionService.SessionBackuped -= SessionService_SessionBackuped;
				sessionService.SessionCreated -= SessionService_SessionCreated;
				sessionService.SessionsLoaded -= SessionService_SessionsRestored;
				sessionService.SessionDeleted -= SessionService_SessionDeleted;
				sessionService.SessionUndeleted -= SessionService_SessionDeleted;
			}
		}

		private void HistoryService_EnabledChanged(object sender, EventArgs e)
		{
			RaisePropertyChanged(nameof(Enabled));
		}

		/// <summary>
		/// Either value can be null or a session without a view model. TryGetViewModel returns
		/// false for both, so only known sessions change their flag.
		/// </summary>
		private void SessionService_CurrentSessionChanged(object sender, PropertyChangedArgs<DocumentSession> e)
		{
			SessionViewModel model;
			if (TryGetViewModel(e.OldValue, out model))
				model.IsCurrentSession = false;
			if (TryGetViewModel(e.NewValue, out model))
				model.IsCurrentSession = true;
		}

		private void SessionService_DocumentAdded(object sender, DocumentSessionEventArgs e)
		{
			SessionViewModel model;
			if (TryGetViewModel(e.Session, out model))
				model.AddDocuments(e.Documents);
		}

		private void SessionService_DocumentsDeleted(object sender, DocumentSessionEventArgs e)
		{
			SessionViewModel model;
			if (TryGetViewModel(e.Session, out model))
				model.RemoveDocuments(e.Documents);
		}

		private void SessionService_DocumentsIncluded(object sender, DocumentSessionEventArgs e)
		{
			SessionViewModel model;
			if (TryGetViewModel(e.Session, out model))
				model.IncludeDocuments(e.Documents);
		}

		private void SessionService_DocumentsExcluded(object sender, DocumentSessionEventArgs e)
		{
			SessionViewModel model;
			if (TryGetViewModel(e.Session, out model))
				model.ExcludeDocuments(e.Documents);
		}

		/// <summary>
		/// Besides refreshing the backed-up session, this queries every session's commands again
		/// and refreshes their IsSessionActive and SortPriority.
		/// </summary>
		private void SessionService_SessionBackuped(object sender, SessionEventArgs e)
		{
			SessionViewModel model;
			if (TryGetViewModel(e.Session, out model))
				model.SessionBackuped();
			foreach (var viewModel in sessions)
				viewModel.UpdateCommands();
		}

		private void SessionService_SessionCreated(object sender, SessionEventArgs e)
		{
			AddViewModel(e.Session);
		}

		private void SessionService_SessionDeleted(object sender, SessionEventArgs e)
		{
			SessionViewModel model;
			if (TryGetViewModel(e.Session, out model))
				model.SessionDeletedUndeleted();
		}

		private void SessionService_SessionsRestored(object sender, EventArgs e)
		{
			FillSessions();
		}

		/// <summary>
		/// A new view model is marked current when its session equals the service's CurrentSession
		/// under ==.
		/// </summary>
		private void AddViewModel(DocumentSession session)
		{
			lock (sessions)
				sessions.Add(new SessionViewModel(session, session == sessionService.CurrentSession));
		}

		/// <summary>
		/// Sessions match on SessionId, not on the instance, so a reloaded DocumentSession still
		/// finds the view model built for the older object. A null session returns false without
		/// taking the lock.
		/// </summary>
		private bool TryGetViewModel(DocumentSession session, out SessionViewModel model)
		{
			model = null;
			if(session == null)
				return false;
			lock (sessions)
				return (model = sessions.FirstOrDefault(f => f.SessionInfo.SessionId == session.SessionId)) != null;
		}

		private void RemoveViewModel(SessionViewModel model)
		{
			lock (sessions)
				sessions.Remove(model);
		}

		/// <summary>
		/// Merges the service's sessions into the list by id. Example: with A and B shown and the
		/// service now holding B and C, C is added, A is removed and B's view model receives the
		/// new B object. The helpers take the same lock again, which Monitor allows on the same
		/// thread.
		/// </summary>
		private void FillSessions()
		{
			lock (sessions)
			{
				// GetInfo turns its three results into arrays before the loops below change the
				// collection, so those loops do not enumerate sessions while it is being modified.
				var updateInfo = UpdateInfo.GetInfo(sessions.Select(f => f.SessionInfo), sessionService.Sessions);
				foreach (var session in updateInfo.ToAdd)
					AddViewModel(session);
				SessionViewModel model;
				foreach (var session in updateInfo.ToRemove)
					if (TryGetViewModel(session, out model))
						RemoveViewModel(model);
				foreach (var session in updateInfo.ToUpdate)
					if(TryGetViewModel(session, out model))
						model.Update(session);
			}
		}

		/// <summary>
		/// Detaches the session service handlers attached in the constructor.
		/// </summary>
		public void Dispose()
		{
			SubsribeEvents(false);
		}
	}
}
