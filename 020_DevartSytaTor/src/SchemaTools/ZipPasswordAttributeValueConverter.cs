/*
 * Moves the zip password between the settings editor and ExecuteCommandLineParameters.ZipPassword,
 * storing null for a value that is not a string. ExecuteCommandLineProvider rejects an empty zip
 * password on the command line.
 */
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;

namespace Devart.SytaTor.SchemaTools
{
	public class ZipPasswordAttributeValueConverter : IAttributeValueConverter
	{
		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			ExecuteCommandLineParameters executeCommandLineParameters = (ExecuteCommandLineParameters)model.Parameters;
			return executeCommandLineParameters.ZipPassword;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			ExecuteCommandLineParameters executeCommandLineParameters = (ExecuteCommandLineParameters)model.Parameters;
			executeCommandLineParameters.ZipPassword = (value as string);
		}
	}
}
