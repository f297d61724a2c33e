/*
 * Registers the SQL Server "SchemaExport" command group under the SqlSchemaToolsModule GUID after
 * the base command setup; this module carries the same GUID and the same group registration as
 * SqlSchemaToolsModule but belongs to the "ExecuteScript" feature.
 */
using Devart.SytaTor;
using Devart.Shell;
using System;
using System.Runtime.InteropServices;

namespace Devart.SytaTor.SchemaTools.SqlServer
{
	/// <exclude />
	[Module("5C0A6A59-42F7-43FE-9FA1-76B09A8861E0", false, Feature = "ExecuteScript")]
	[Guid("5C0A6A59-42F7-43FE-9FA1-76B09A8861E0")]
	internal class SqlExecuteScriptModule : SchemaToolsModule
	{
		public override void InitializeCommands()
		{
			base.InitializeCommands();
			ICommandService commands = ServiceManager.Commands;
			commands.RegisterCommandGroup("SchemaExport", typeof(SqlSchemaToolsModule).GUID);
		}

		protected override Guid ProviderId => Constants.SqlProviderId;
	}
}
