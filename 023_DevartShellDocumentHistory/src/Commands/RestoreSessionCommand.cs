/*
 * Makes the chosen session the current one by assigning it to the session service, then records
 * use of the feature. SessionServiceViewModel moves the IsCurrentSession flag when
 * CurrentSessionChanged is raised.
 */
using Devart.Shell.DocumentHistory.ViewModel;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal class RestoreSessionCommand : SessionCommandBase
	{
		private IDocumentHistoryService historyService;
		public RestoreSessionCommand(SessionViewModel sessionViewModel)
			: base(sessionViewModel)
		{
			historyService = ServiceManager.GetService<IDocumentHistoryService>();
		}

		public override void Execute(object parameter)
		{
			sessionService.CurrentSession = sessionViewModel.SessionInfo;
			ServiceManager.Analytics.TrackFeature("DocumentHistory.RestoreSession");
		}
	}
}
