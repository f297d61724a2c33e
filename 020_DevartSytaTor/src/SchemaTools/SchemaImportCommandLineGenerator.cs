/*
 * Generates command text for schema import. It writes the restore argument as a bare attribute,
 * the same way SchemaExportCommandLineGenerator writes its main argument, and hands every other
 * attribute to ExecuteCommandLineGenerator.
 */
using System.Text;

using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
	public class SchemaImportCommandLineGenerator : ExecuteCommandLineGenerator
	{
		public SchemaImportCommandLineGenerator(IIocContainer container, ExecuteCommandLineParameters parameters) : base(container, parameters)
		{
		}

		protected override void AppendAttributeText(StringBuilder sb, string attributeName)
		{
			ExecuteCommandLineParameters executeCommandLineParameters = (ExecuteCommandLineParameters)this.Parameters;
			if (attributeName == "restore")
			{
				base.AppendFormatedAttributeText(sb, attributeName, null, false, false, false);
				return;
			}
			base.AppendAttributeText(sb, attributeName);
		}
	}
}
