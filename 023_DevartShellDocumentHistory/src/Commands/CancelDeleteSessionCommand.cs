/*
 * Undoes the deletion of a whole session through the concrete session service. It is enabled for
 * any deleted session, without the base checks for the current session or ownership.
 */
using Devart.Shell.DocumentHistory.ViewModel;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal class CancelDeleteSessionCommand : SessionCommandBase
	{
		public CancelDeleteSessionCommand(SessionViewModel sessionViewModel)
			: base(sessionViewModel)
		{
		}

		public override bool CanExecute(object parameter)
		{
			return sessionViewModel.IsDeletedSession;
		}

		public override void Execute(object parameter)
		{
			sessionService.CancelDeleteSession(sessionViewModel.SessionInfo);
		}
	}
}
