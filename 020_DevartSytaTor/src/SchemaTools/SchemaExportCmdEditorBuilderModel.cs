/*
 * Produces the command text for schema export. The generator is resolved from the container with
 * the same container and parameters. GetCmdText passes it the main argument followed by every
 * attribute key whose enabled flag is true.
 */
using System.Collections.Generic;
using System.Linq;

using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
	public class SchemaExportCmdEditorBuilderModel : CmdEditorBuilderModel
	{
		private SchemaExportCommandLineGenerator generator;

		public SchemaExportCmdEditorBuilderModel(IIocContainer container, SchemaExportCommandLineParameters parameters) : base(container, parameters)
		{
			this.generator = container.Resolve<SchemaExportCommandLineGenerator>(new object[]
			{
				container,
				parameters
			});
		}

		public override string GetGeneratorType()
		{
			return "SchemaExport";
		}

		public override string GetCmdText()
		{
			List<string> list = new List<string>();
			list.Add(this.generator.MainArgument);
			// For example, with only projectfile and password enabled, the list holds the main
			// argument, projectfile and password.
			list.AddRange(from el in base.AttributesToEnabledStatus
				where el.Value
				select el.Key);
			return this.generator.GetCommandLineText(list);
		}
	}
}
