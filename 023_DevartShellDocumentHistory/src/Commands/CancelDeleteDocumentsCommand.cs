/*
 * Puts every excluded document of a session back into it. It is enabled only when the session has
 * excluded documents and also passes the base session-command checks.
 */
using Devart.Shell.DocumentHistory.ViewModel;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal class CancelDeleteDocumentsCommand : SessionCommandBase
	{
		public CancelDeleteDocumentsCommand(SessionViewModel sessionViewModel)
			: base(sessionViewModel)
		{
		}

		public override bool CanExecute(object parameter)
		{
			return sessionViewModel.HasDeletedFiles && base.CanExecute(parameter);
		}
		public override void Execute(object parameter)
		{
			sessionService.IncludeDocuments(sessionViewModel.SessionInfo);
		}
	}
}
