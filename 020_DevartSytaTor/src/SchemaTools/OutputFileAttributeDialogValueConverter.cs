/*
 * Binds the output file attribute of the schema export editor to
 * SchemaExportCommandLineParameters.OutputFile. A save-file dialog starts from the current value
 * and filters for SQL files.
 */
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
	public class OutputFileAttributeDialogValueConverter : IAttributeDialogValueConverter, IAttributeValueConverter
	{
		public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
		{
			SchemaExportCommandLineParameters schemaExportCommandLineParameters = (SchemaExportCommandLineParameters)model.Parameters;
			return CmdSettingsEditorUtils.GetSaveFileDialogValue(out newValue, schemaExportCommandLineParameters.OutputFile, new object[]
			{
				DbStringsRes.SqlFileFilter
			});
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			SchemaExportCommandLineParameters schemaExportCommandLineParameters = (SchemaExportCommandLineParameters)model.Parameters;
			return schemaExportCommandLineParameters.OutputFile;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			SchemaExportCommandLineParameters schemaExportCommandLineParameters = (SchemaExportCommandLineParameters)model.Parameters;
			// A value that is not a string sets OutputFile to null, which leaves the outputfile
			// attribute disabled in SchemaExportCmdEditorBuilder.
			schemaExportCommandLineParameters.OutputFile = (value as string);
		}
	}
}
