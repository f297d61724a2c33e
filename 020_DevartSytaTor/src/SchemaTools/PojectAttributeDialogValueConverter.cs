/*
 * Binds the project file attribute of the schema export editor to
 * SchemaExportCommandLineParameters.ProjectFile through an open-file dialog filtered for project
 * files. A non-empty project file makes SchemaExportCmdEditorBuilder disable the connection,
 * database and output file attributes.
 */
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
	public class PojectAttributeDialogValueConverter : IAttributeDialogValueConverter, IAttributeValueConverter
	{
		public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
		{
			SchemaExportCommandLineParameters schemaExportCommandLineParameters = (SchemaExportCommandLineParameters)model.Parameters;
			return CmdSettingsEditorUtils.GetOpenFileDialogValue(out newValue, schemaExportCommandLineParameters.ProjectFile, new object[]
			{
				ProviderSR.GenerateScriptProjectDialogFilter
			});
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			SchemaExportCommandLineParameters schemaExportCommandLineParameters = (SchemaExportCommandLineParameters)model.Parameters;
			return schemaExportCommandLineParameters.ProjectFile;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			SchemaExportCommandLineParameters schemaExportCommandLineParameters = (SchemaExportCommandLineParameters)model.Parameters;
			// A value that is not a string sets ProjectFile to null, which removes that block on
			// the other attributes.
			schemaExportCommandLineParameters.ProjectFile = (value as string);
		}
	}
}
