/*
 * Turns schema export attribute keys into command text. The main argument is written as a bare
 * attribute, and the project file is written through the file attribute path, with its value from
 * SchemaExportCommandLineParameters.ProjectFile. Every other key goes to the base generator.
 */
using System.Text;

using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
	public class SchemaExportCommandLineGenerator : ConnectableCommandLineGenerator
	{
		public virtual string MainArgument
		{
			get
			{
				return "backup";
			}
		}

		public SchemaExportCommandLineGenerator(IIocContainer container, ConnectableCommandLineParameters parameters) : base(container, parameters)
		{
		}

		protected override void AppendAttributeText(StringBuilder sb, string attributeName)
		{
			if (attributeName == this.MainArgument)
			{
				base.AppendFormatedAttributeText(sb, attributeName, null, false, false, false);
				return;
			}
			if (attributeName == "projectfile")
			{
				// The project file is appended as a file attribute only.
				base.AppendFileAttributeText(sb, attributeName);
				return;
			}
			base.AppendAttributeText(sb, attributeName);
		}

		/// <summary>
		/// Supplies the project file path for AppendFileAttributeText; other option names use the
		/// base lookup.
		/// </summary>
		protected override string GetFileAttributeValue(string optionName)
		{
			SchemaExportCommandLineParameters schemaExportCommandLineParameters = (SchemaExportCommandLineParameters)this.Parameters;
			if (optionName == "projectfile")
			{
				return schemaExportCommandLineParameters.ProjectFile;
			}
			return base.GetFileAttributeValue(optionName);
		}
	}
}
