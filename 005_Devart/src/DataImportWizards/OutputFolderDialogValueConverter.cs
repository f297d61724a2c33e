/*
 * Reads, writes and browses the export output folder for the command-line settings editor. The
 * folder dialog starts from the current OutputFolder of the export parameters.
 */
using DataExport.ConsoleMode;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;

namespace DataImportWizards
{
	internal class OutputFolderDialogValueConverter : IAttributeDialogValueConverter
	{
		public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
		{
			var parameters = (DataExportCommandLineParameters)model.Parameters;
			return CmdSettingsEditorUtils.GetFolderBrowserDialogValue(out newValue, parameters.OutputFolder);
		}

		public object GetValueFromModel(CmdEditorBuilderModel model) => ((DataExportCommandLineParameters)model.Parameters).OutputFolder;

		/// <summary>
		/// A value that is not a string stores null instead of throwing.
		/// </summary>
		public void SetValueToModel(CmdEditorBuilderModel model, object value) => ((DataExportCommandLineParameters)model.Parameters).OutputFolder = value as string;
	}
}
