/*
 * Brings a session's document back. An already open document is only activated; otherwise the
 * history service restores it. The command is always enabled, which overrides the ownership check
 * of DocumentCommandBase.
 */
using Devart.Shell.DocumentHistory.ViewModel;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal class RestoreDocumentCommand : DocumentCommandBase
	{
		private DocumentHistoryService historyService;
		public RestoreDocumentCommand(SessionViewModel sessionViewModel)
			: base(sessionViewModel)
		{
			historyService = (DocumentHistoryService)Devart.Shell.ServiceManager.GetService<IDocumentHistoryService>();
		}

		public override bool CanExecute(object parameter)
		{
			return true;
		}

		protected override void Execute(DocumentInfo documentInfo)
		{
			if (documentInfo.Restorable != null)
				documentInfo.Restorable.IsActive = true;
			else
				historyService.RestoreDocument(documentInfo);
		}
	}
}
