/*
 * Lets the editor pick the single output file through a save dialog and splits the chosen path
 * across two parameters. GetValueFromModel returns only the file name. SetValueToModel also
 * overwrites OutputFolder, so picking a single file changes the folder shown by the output-folder
 * attribute too.
 */
using System.Collections.Generic;
using System.IO;
using DataExport.ConsoleMode;
using Devart.SytaTor;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
	public class SingleFileAttributeDialogValueConverter : IAttributeDialogValueConverter
	{
		public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
		{
			var parameters = (DataExportCommandLineParameters)model.Parameters;
			var filters = new List<string>()
				{
					DataWizard.GetFilterForType(FileFormats.Csv),
					DataWizard.GetFilterForType(FileFormats.Excel),
					DataWizard.GetFilterForType(FileFormats.Excel2007),
					DataWizard.GetFilterForType(FileFormats.Html),
					DataWizard.GetFilterForType(FileFormats.Text),
					DataWizard.GetFilterForType(FileFormats.Xml),
					DataWizard.GetFilterForType(FileFormats.Json),
					DataWizard.GetFilterForType(FileFormats.Pdf),
					DataWizard.GetFilterForType(FileFormats.Rtf),
					DataWizard.GetFilterForType(FileFormats.Sql),
				};
			// The filters are joined with "|" in the listed order, from CSV to SQL, and the dialog
			// receives the current SingleFile as its starting value.
			return CmdSettingsEditorUtils.GetSaveFileDialogValue(out newValue, parameters.SingleFile, string.Join("|", filters));
		}

		public object GetValueFromModel(CmdEditorBuilderModel model) => ((DataExportCommandLineParameters)model.Parameters).SingleFile;

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			var dataExportCommandLineParameters = (DataExportCommandLineParameters)model.Parameters;
			var path = (string)value;
			// For "C:\out\data.csv", OutputFolder becomes "C:\out" and SingleFile becomes
			// "data.csv".
			var folderName = Path.GetDirectoryName(path);
			var fileName = Path.GetFileName(path);
			dataExportCommandLineParameters.SingleFile = fileName;
			dataExportCommandLineParameters.OutputFolder = folderName;
		}
	}
}
