/*
 * Common base of the session commands. Each command is bound to one SessionViewModel and uses the
 * concrete session service resolved at construction. SessionViewModel calls OnCanExecuteChanged
 * when session state changes, so that bound controls query CanExecute again.
 */
using Devart.Shell.DocumentHistory.ViewModel;
using System;
using System.Windows.Input;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal abstract class SessionCommandBase : System.Windows.Input.ICommand
	{
		protected SessionViewModel sessionViewModel;
		protected DocumentSessionService sessionService;

		public SessionCommandBase(SessionViewModel sessionViewModel)
		{
			this.sessionViewModel = sessionViewModel;
			sessionService = (DocumentSessionService)ServiceManager.GetService<IDocumentSessionService>();
		}

		public void OnCanExecuteChanged()
		{
			CanExecuteChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler CanExecuteChanged;

		/// <summary>
		/// By default a command is disabled for the current session and for sessions that cannot be
		/// managed here.
		/// </summary>
		public virtual bool CanExecute(object parameter)
		{
			return !sessionViewModel.IsCurrentSession && sessionViewModel.CanManage;
		}

		public abstract void Execute(object state);
	}
}
