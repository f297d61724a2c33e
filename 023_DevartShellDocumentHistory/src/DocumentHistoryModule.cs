/*
 * Sets up document history for the shell: it registers the session and history services, adds
 * three commands in a "DocumentSession" group, and supplies the session tool window. The command
 * handlers read state from the history service and pass their actions to it. On each update, the
 * "RecentTabs" list command is rebuilt from the service's closed documents. On invoke, its
 * selected index is passed back to the service, so the positions in the list and in the
 * closed-document list have to match.
 */
namespace Devart.Shell.DocumentHistory
{
	using System;
	using System.Drawing;
	using System.Linq;
	using System.Runtime.InteropServices;
	using System.Windows.Forms;
	using Common;
	using Common.ImageRepository;
	using DocumentHistory.View;

	/// <summary>
	/// Specifies a document history module.
	/// </summary>
	[Guid("6128779D-E084-49CA-B6F6-9C185BE041F3"), Module("6128779D-E084-49CA-B6F6-9C185BE041F3", false, Feature = "DocumentHistory")]
	internal class DocumentHistoryModule : CommandTargetHelper, IModule
	{
		/// <summary>
		/// Caps how many closed documents the recent-tabs list shows; older entries are skipped by
		/// Take but stay in the service.
		/// </summary>
		private const int LastClosedDocumentsMenuCount = 20;
		private DocumentHistoryService historyService;

		/// <summary>
		/// Resolves the service once and caches it; the cast to the concrete class is needed to
		/// reach the internal Started and RestoreLastClosedDocument members.
		/// </summary>
		private DocumentHistoryService HistoryService
		{
			get
			{
				return historyService ?? (historyService = (DocumentHistoryService) ServiceManager.GetService<IDocumentHistoryService>());
			}
		}

		#region Implementation of IModule

		public void Attach()
		{
			// ShowDocHistory has no update handler, so its enabled state comes from no code in
			// this module.
			RegisterCommandHandlers("ShowDocHistory", "DocumentSession",
				ShowDocumentHistory_Invoke, null);
			RegisterCommandHandlers("RestoreLastClosedTab", "DocumentSession",
				RestoreLastClosedTab_Invoke, RestoreLastClosedTab_Update);
			RegisterCommandHandlers("RecentTabs", "DocumentSession",
				RecentTabs_Invoke, RecentTabs_Update);
		}

		public void Detach()
		{
		}

		public IToolWindowControl CreateToolWindowControl(Guid windowId)
		{
			if (ShellToolWindows.DocumentSession == windowId)
			{
				return new DocumentSessionToolWindow();
			}

			// Any other window id is not supplied by this module.
			return null;
		}

		#endregion

		#region Implementation of IModuleSetup

		public void Setup()
		{
			ServiceManager.RegisterService<IDocumentSessionService, DocumentSessionService>();
			ServiceManager.RegisterService<IDocumentHistoryService, DocumentHistoryService>();
		}

		#endregion	

		public void InitializeCommands()
		{
			ICommandService commands = ServiceManager.Commands;
			ICommandBarService nativeCommands = ServiceManager.CommandBars;

			// The group is keyed by the GUID from this class's Guid attribute.
			commands.RegisterCommandGroup("DocumentSession", GetType().GUID);

			commands.AddCommand("ShowDocHistory", "DocumentSession",
				"Tools", ShellSR.ViewDocSessionCmdText,
				ShellSR.ViewDocSessionCmdTooltip,
				253, CommandBehaviour.None);
			
			commands.AddCommand("RestoreLastClosedTab", "DocumentSession",
				"View", ShellSR.RestoreLastClosedTabCmdText,
				ShellSR.RestoreLastClosedTabCmdTooltip, -1, CommandBehaviour.Favorite );
			commands.AddCommand("RecentTabs", "DocumentSession",
				"Tools", ShellSR.RecentlyClosedDocumentsCmdText,
				ShellSR.RecentlyClosedDocumentsCmdText, -1, CommandBehaviour.Favorite );
		}

		private void RestoreLastClosedTab_Update(ICommand command, ref CommandStatus status, 
			object instance = null)
		{
			// Enabled only while the option is on, collection is running and at least one closed
			// document is held.
			command.Enabled = HistoryService.Enabled && HistoryService.Started && HistoryService.ClosedDocuments.Any();
		}

		private void RecentTabs_Invoke(ICommand command, ref CommandStatus status,
			object instance = null)
		{
			var listCommand = (IListCommand) command;
			if (HistoryService.Started)
			{
				// SelectedIndex is used directly as an index into the closed-document list, which
				// works because RecentTabs_Update filled the items in the same order.
				HistoryService.RestoreLastClosedDocument(listCommand.SelectedIndex);
			}

			ServiceManager.Analytics.TrackFeature("DocumentHistory.RecentTabs");
		}

		private void RecentTabs_Update(ICommand command, ref CommandStatus status,
			Object instance = null)
		{
			bool enabled = HistoryService.Enabled && HistoryService.Started && HistoryService.ClosedDocuments.Any();
			var listCommand = (IListCommand) command;
			// The list is cleared and refilled on every update so it tracks the current closed
			// documents; the selection is reset to none.
			listCommand.Clear();
			listCommand.Visible = true;
			listCommand.FillItems = true;
			listCommand.SelectedIndex = -1;

			if (!enabled)
			{
				// A single disabled placeholder item is shown when there is nothing to restore.
				listCommand.AddItem(ShellSR.NoClosedDocuments, -1);
				listCommand.Enabled = false;
				return;
			}

			// A fresh image collection per update keeps image indices starting at zero.
			listCommand.ImageList = new ImageCollection();

			var provider = ServiceManager.GetService<IDocumentRestoreProvider>();

			foreach (DocumentInfo info in HistoryService.ClosedDocuments.Take(LastClosedDocumentsMenuCount))
			{
				ICategory category = provider.GetCategory(new RestoreInfo(info));
				Image image = category?.GetImage(16, 16);
				int imageIndex = -1;
				if (image != null)
				{
					// The index is read before Add so it equals the new image's position; for
					// example, the first document with an icon gets 0, and items without an icon
					// use -1.
					imageIndex = listCommand.ImageList.Count;
					listCommand.ImageList.Add(image);
				}

				listCommand.AddItem(info.Title, imageIndex);
			}

			listCommand.Enabled = true;
		}

		private void RestoreLastClosedTab_Invoke(ICommand command, ref CommandStatus status,
			object instance = null)
		{
			if (HistoryService.Started)
			{
				// Index 0 is the most recently closed document, since the service inserts each
				// closed document at the front.
				HistoryService.RestoreLastClosedDocument(0);
			}

			ServiceManager.Analytics.TrackFeature("DocumentHistory.RestoreLastClosedTab");
		}

		private void ShowDocumentHistory_Invoke(ICommand command, ref CommandStatus status,
			object instance = null)
		{
			ServiceManager.Windows.FindToolWindow(ShellToolWindows.DocumentSession).Activate();
			ServiceManager.Analytics.TrackFeature("DocumentHistory.Show");
		}

	}
}
