/*
 * Base for commands that act on individual documents of a session. It turns the command parameter
 * into a list of items and calls the abstract per-document Execute for each DocumentViewModel it
 * finds.
 */
using Devart.Shell.DocumentHistory.ViewModel;
using System.Collections;

namespace Devart.Shell.DocumentHistory.Commands
{
	internal abstract class DocumentCommandBase : SessionCommandBase
	{
		public DocumentCommandBase(SessionViewModel sessionViewModel)
			: base(sessionViewModel)
		{
		}

		protected abstract void Execute(DocumentInfo documentInfo);

		/// <summary>
		/// Only ownership and lending matter here, the same rule as SessionViewModel.CanManage, so
		/// unlike the base rule the current session is not excluded.
		/// </summary>
		public override bool CanExecute(object parameter)
		{
			return sessionViewModel.SessionInfo.IsOwned || !sessionViewModel.SessionInfo.IsLended;
		}

		public override void Execute(object parameter)
		{
			// A list parameter is copied, so the loop walks a snapshot. Null gives an empty list
			// and any other single object gives a list of one. Items that are not
			// DocumentViewModel, or that have no Document, are skipped.
			var selectedItems = parameter is IList ? new ArrayList((IList)parameter) : (parameter == null ? new ArrayList() : new ArrayList { parameter });
			for (int i = 0; i < selectedItems.Count; i++)
			{
				var doc = ((selectedItems[i] as DocumentViewModel)?.Document);
				if (doc != null)
					Execute(doc);
			}
		}
	}
}
