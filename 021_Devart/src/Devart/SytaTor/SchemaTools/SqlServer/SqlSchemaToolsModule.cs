/*
 * Wires the SQL Server schema-export commands into the shell. InitializeCommands declares the
 * commands, and Attach binds each command name to a handler. Two commands open the export wizard
 * through SchemaExport_Invoke. The other twelve call the inherited GenerateScriptAs with a script
 * kind (Create, Drop, CreateOrAlter, DropAndCreate) and an output target (Query, File, Clipboard).
 * Before a script is generated, the option group named by GenerateScriptAsOptionsName passes
 * through PrepareGenerateScriptAsOptions, where the SQL Server defaults for each script kind are
 * applied.
 */
using Devart.SytaTor;
using Devart.SytaTor.SqlServer;
using Devart.Shell;
using SqlSchemaExport;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.SchemaTools.SqlServer
{
	/// <exclude />
	[Module("5C0A6A59-42F7-43FE-9FA1-76B09A8861E0", false, Feature = "SchemaTools")]
	[Guid("5C0A6A59-42F7-43FE-9FA1-76B09A8861E0")]
	internal class SqlSchemaToolsModule : SchemaToolsModule
	{
		protected override Guid ProviderId => Constants.SqlProviderId;

		/// <summary>
		/// Names the option set that the generate-script-as commands read;
		/// SqlGenerateScriptOptionPage offers it only when the "SchemaTools" feature is available.
		/// </summary>
		protected override string GenerateScriptAsOptionsName => "SqlServerGenerateScriptAs";

		/// <summary>
		/// Handlers are registered for all fourteen command names whatever features are on. The two
		/// wizard commands only exist when InitializeCommands added them, so their registrations
		/// may point at commands that were never created.
		/// </summary>
		public override void Attach()
		{
			base.Attach();
			// "SchemaExport" and "SchemaExportMenu" share one handler, so the toolbar and menu
			// entries behave identically.
			RegisterCommandHandlers("SchemaExport", "SchemaExport", SchemaExport_Invoke, null);
			RegisterCommandHandlers("SchemaExportMenu", "SchemaExport", SchemaExport_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsCreate", "SchemaExport", GenerateScriptAsCreateNewDocument_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsCreateToNewFile", "SchemaExport", GenerateScriptAsCreateNewFile_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsCreateClipboard", "SchemaExport", GenerateScriptAsCreateClipboard_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsDrop", "SchemaExport", GenerateScriptAsDropNewDocument_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsDropToNewFile", "SchemaExport", GenerateScriptAsDropNewFile_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsDropClipboard", "SchemaExport", GenerateScriptAsDropClipboard_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsCreateOrAlter", "SchemaExport", GenerateScriptAsCreateOrAlterNewDocument_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsCreateOrAlterToNewFile", "SchemaExport", GenerateScriptAsCreateOrAlterNewFile_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsCreateOrAlterClipboard", "SchemaExport", GenerateScriptAsCreateOrAlterClipboard_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsDropAndCreate", "SchemaExport", GenerateScriptAsDropAndCreateNewDocument_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsDropAndCreateToNewFile", "SchemaExport", GenerateScriptAsDropAndCreateNewFile_Invoke, null);
			RegisterCommandHandlers("SchemaExportGenerateScriptAsDropAndCreateClipboard", "SchemaExport", GenerateScriptAsDropAndCreateClipboard_Invoke, null);
		}

		public override void InitializeCommands()
		{
			base.InitializeCommands();
			ICommandService commands = ServiceManager.Commands;
			// The group is registered before any AddCommand call that names it, so every command
			// below can join the "SchemaExport" group.
			commands.RegisterCommandGroup("SchemaExport", typeof(SqlSchemaToolsModule).GUID);
			// The twelve generate-script-as commands get empty text and tooltip and are added
			// unconditionally; each name must match a handler name in Attach.
			commands.AddCommand("SchemaExportGenerateScriptAsCreate", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsCreateToNewFile", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsCreateClipboard", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsDrop", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsDropToNewFile", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsDropClipboard", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsCreateOrAlter", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsCreateOrAlterToNewFile", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsCreateOrAlterClipboard", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsDropAndCreate", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsDropAndCreateToNewFile", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			commands.AddCommand("SchemaExportGenerateScriptAsDropAndCreateClipboard", "SchemaExport", "Database", string.Empty, string.Empty, 1306);
			// The wizard entry points, with visible menu text and tooltip, exist only when the
			// "SchemaExportWizard" feature is available.
			if (ServiceManager.Features.IsAvailable("SchemaExportWizard"))
			{
				commands.AddCommand("SchemaExport", "SchemaExport", "Database", MsSqlSR.GenerateScriptMenuText, MsSqlSR.GenerateScriptMenuTooltip, 1306);
				commands.AddCommand("SchemaExportMenu", "SchemaExport", "Database", MsSqlSR.GenerateScriptMenuText, MsSqlSR.GenerateScriptMenuTooltip, 1306);
			}
		}

		/// <summary>
		/// Works out which database the wizard should start on. An IDbObject passed as the instance
		/// is used as is. Otherwise the database of the first node selected in the explorer
		/// hierarchy is used. If neither exists, null goes to the wizard together with whatever
		/// connection the instance supplied.
		/// </summary>
		private void SchemaExport_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			IDataConnectionSupport dataConnection = instance as IDataConnectionSupport;
			IDbObject dbObject = instance as IDbObject;
			IList<INode> nodes = null;
			// The explorer is consulted only when the instance is not a database object and the
			// service is registered, so a direct object always takes precedence over the tree
			// selection.
			if (dbObject == null && ServiceManager.Container.IsRegistered<IExplorerService>())
			{
				IExplorerService explorerService = ServiceManager.Container.Resolve<IExplorerService>();
				if (explorerService.HierarchyWindow != null)
				{
					nodes = explorerService.HierarchyWindow.SelectedNodes;
				}
			}
			// With several nodes selected, only the first decides the database: selecting a table
			// from database A and a view from database B starts the wizard on A.
			if (nodes != null && nodes.Count > 0)
			{
				dbObject = PopupProviderUtils.GetDatabase(nodes[0]);
			}
			ExportSchema(new SqlExportWizard(), dbObject, dataConnection);
		}

		/// <summary>
		/// Each handler below is a fixed pairing of script kind and output. "NewDocument" maps to
		/// OutputType.Query, "NewFile" to OutputType.File and "Clipboard" to OutputType.Clipboard;
		/// the command, status and instance pass straight through to GenerateScriptAs.
		/// </summary>
		private void GenerateScriptAsCreateNewDocument_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.Create, instance, OutputType.Query);
		}

		private void GenerateScriptAsCreateNewFile_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.Create, instance, OutputType.File);
		}

		private void GenerateScriptAsCreateClipboard_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.Create, instance, OutputType.Clipboard);
		}

		private void GenerateScriptAsDropNewDocument_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.Drop, instance, OutputType.Query);
		}

		private void GenerateScriptAsDropNewFile_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.Drop, instance, OutputType.File);
		}

		private void GenerateScriptAsDropClipboard_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.Drop, instance, OutputType.Clipboard);
		}

		private void GenerateScriptAsDropAndCreateNewDocument_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.DropAndCreate, instance, OutputType.Query);
		}

		private void GenerateScriptAsDropAndCreateNewFile_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.DropAndCreate, instance, OutputType.File);
		}

		private void GenerateScriptAsDropAndCreateClipboard_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.DropAndCreate, instance, OutputType.Clipboard);
		}

		private void GenerateScriptAsCreateOrAlterNewDocument_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.CreateOrAlter, instance, OutputType.Query);
		}

		private void GenerateScriptAsCreateOrAlterNewFile_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.CreateOrAlter, instance, OutputType.File);
		}

		private void GenerateScriptAsCreateOrAlterClipboard_Invoke(ICommand command, ref CommandStatus status, object instance)
		{
			GenerateScriptAs(GeneateScriptType.CreateOrAlter, instance, OutputType.Clipboard);
		}

		/// <summary>
		/// Runs the base preparation first, so the values set here override anything the base
		/// applied for the same keys.
		/// </summary>
		protected override void PrepareGenerateScriptAsOptions(IOptionGroup options, GeneateScriptType action, IEnumerable<IDbObject> objects)
		{
			base.PrepareGenerateScriptAsOptions(options, action, objects);
			// The guard avoids setting an option that this option group does not define; when it
			// is supported, it is forced off for every script kind.
			if (options.IsOptionSupported("SetNoExecOff"))
			{
				options.SetValue("SetNoExecOff", value: false);
			}
			// Create and Drop keep whatever the base and user options produced; only the two
			// combined kinds are adjusted.
			switch (action)
			{
			// For DropAndCreate, the USE-database scripting and the CREATE OR ALTER form are both
			// turned off, whatever the user had configured.
			case GeneateScriptType.DropAndCreate:
				options.SetValue("ScriptUseDatabase", value: false);
				options.SetValue("UseCreateOrAlter", value: false);
				break;
			// For CreateOrAlter, UseCreateOrAlter is forced on, so this command produces that form
			// even if the stored option says otherwise.
			case GeneateScriptType.CreateOrAlter:
				options.SetValue("UseCreateOrAlter", value: true);
				break;
			}
		}
	}
}
