/*
 * Lets the settings editor pick and store the input file for an execute command. The open-file
 * dialog starts from the current InputFile, and values flow to and from
 * ExecuteCommandLineParameters in the model.
 */
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools
{
	public class InputFileAttributeDialogValueConverter : IAttributeDialogValueConverter, IAttributeValueConverter
	{
		public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
		{
			ExecuteCommandLineParameters executeCommandLineParameters = (ExecuteCommandLineParameters)model.Parameters;
			// When the ZipSupport feature is available the dialog uses the schema import filter;
			// otherwise it uses the plain SQL filter.
			return CmdSettingsEditorUtils.GetOpenFileDialogValue(out newValue, executeCommandLineParameters.InputFile, new object[]
			{
				ServiceManager.Features.IsAvailable("ZipSupport") ? DbStringsRes.SchemaImportFileFilter : DbStringsRes.SqlFileFilter
			});
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			ExecuteCommandLineParameters executeCommandLineParameters = (ExecuteCommandLineParameters)model.Parameters;
			return executeCommandLineParameters.InputFile;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			ExecuteCommandLineParameters executeCommandLineParameters = (ExecuteCommandLineParameters)model.Parameters;
			// A value that is not a string sets InputFile to null.
			executeCommandLineParameters.InputFile = (value as string);
		}
	}
}
