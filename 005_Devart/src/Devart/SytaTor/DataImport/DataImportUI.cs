/*
 * Registers the DataImport command group with two Database commands sharing one tooltip and image
 * number, and attaches execute and status handlers to DataImportMenu. RegisterCommandHandlers
 * stores the provider id in a static field that the execute handler falls back on, so the last
 * registration wins.
 */
using System;
using Devart.Shell;
using Devart.SytaTor;
using R = Devart.SytaTor.DataExportImportSR;

namespace Devart.SytaTor.DataImport
{
	internal static class DataImportUI
	{
		#region privou const & vars
		private const string GroupName = "DataImport";
		#endregion

		#region statics
		internal static void SetupUI(Guid moduleId)
		{
			ICommandService commands = ServiceManager.Commands;
			commands.RegisterCommandGroup(GroupName, moduleId);
			commands.AddCommand("DataImport", GroupName, "Database", R.DataImportCmdText
				, R.DataImportCmdToolTip, 2303, default(CommandBehaviour));
			commands.AddCommand("DataImportMenu", GroupName, "Database", R.DataImportMenuCmdText
				, R.DataImportCmdToolTip, 2303, default(CommandBehaviour));
		}

		private static Guid ProviderId = Guid.Empty;
		internal static void RegisterCommandHandlers(ICommandTarget commandTarget, Guid providerId)
		{
			ProviderId = providerId;
			const string groupName = "DataImport";
			commandTarget.RegisterCommandHandlers("DataImportMenu", groupName
				, delegate (ICommand command, ref CommandStatus commandStatus, object parameter)
				{
					// A Guid parameter picks the provider; anything else uses the stored
					// ProviderId, and Guid.Empty there makes the service pick the first provider.
					ShowImportWizard(parameter is Guid ? (Guid)parameter : ProviderId);
				}
				, delegate (ICommand command, ref CommandStatus commandStatus, object parameter)
				{
					IDatabaseProviderService service = ServiceManager.GetService<IDatabaseProviderService>();
					// The command is enabled only while at least one database provider is
					// registered.
					command.Enabled = service.Count > 0;
				});
		}
		#endregion

		#region privates
		private static void ShowImportWizard(Guid provider)
		{
			IDataImportService service = ServiceManager.GetService<IDataImportService>();
			service.ShowImportWizard(provider);
		}
		#endregion
	}
}
