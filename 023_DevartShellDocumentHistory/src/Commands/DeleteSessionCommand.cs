/*
 * Deletes a whole session through the concrete session service and records use of the feature.
 * Availability follows the base rule: the session must not be current and must be manageable.
 */
using Devart.Shell.DocumentHistory.ViewModel;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal class DeleteSessionCommand : SessionCommandBase
	{
		public DeleteSessionCommand(SessionViewModel sessionViewModel)
			: base(sessionViewModel)
		{
		}

		public override void Execute(object parameter)
		{
			sessionService.DeleteSession(sessionViewModel.SessionInfo);
			ServiceManager.Analytics.TrackFeature("DocumentHistory.DeleteSession");
		}
	}
}
