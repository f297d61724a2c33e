/*
 * Removes documents from a session's visible list. An open document is closed first, with the user
 * prompted to save, and then excluded, so the session can include it again later.
 */
using Devart.Shell.DocumentHistory.ViewModel;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal class DeleteDocumentCommand : DocumentCommandBase
	{
		public DeleteDocumentCommand(SessionViewModel sessionViewModel)
			: base(sessionViewModel)
		{
		}

		protected override void Execute(DocumentInfo documentInfo)
		{
			if (documentInfo.Restorable != null)
				Devart.Shell.ServiceManager.Documents.CloseDocument(documentInfo.Restorable, SaveOptions.Prompt);
			sessionService.ExcludeDocument(sessionViewModel.SessionInfo, documentInfo);
		}
	}
}
