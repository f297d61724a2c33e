/*
 * Connects the import input-file attribute of the command-line settings editor to the InputFile
 * property of the model's DataImportCommandLineParameters. For the browse action, it builds an
 * open-file dialog filter from the supported import formats plus an any-file entry. It passes the
 * current InputFile as the starting value.
 */
using System.Collections.Generic;
using System.Windows;
using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.CompoundFile;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.Shell;
using Devart.SytaTor.DataImport.ConsoleMode;

namespace DataImportWizards
{
	internal class InputFileDialogConverter : IAttributeDialogValueConverter
	{
		public bool GetDialogValue(out object value, CmdEditorBuilderModel model)
		{
			var typedParameters = (DataImportCommandLineParameters)model.Parameters;
			List<string> filter = new List<string>()
			{
				DataWizard.GetFilterForType(FileFormats.Csv),
				DataWizard.GetFilterForType(FileFormats.Excel),
				DataWizard.GetFilterForType(FileFormats.Json),
				DataWizard.GetFilterForType(FileFormats.Excel2007),
				DataWizard.GetFilterForType(FileFormats.Text),
				DataWizard.GetFilterForType(FileFormats.Xml),
				DataWizard.GetFilterForType(FileFormats.Html),
				GlossaryRes.AnyFileFilter
			};

			// The per-format filter strings are joined with "|", which is the separator an
			// open-file dialog filter expects between entries. The helper's bool result is passed
			// back unchanged.
			return CmdSettingsEditorUtils.GetOpenFileDialogValue(out value, typedParameters.InputFile, string.Join("|", filter));
		}
		public object GetValueFromModel(CmdEditorBuilderModel model) => ((DataImportCommandLineParameters)model.Parameters).InputFile;
		/// <summary>
		/// A value that is not a string becomes null through the as cast, which clears InputFile.
		/// </summary>
		public void SetValueToModel(CmdEditorBuilderModel model, object value) => ((DataImportCommandLineParameters)model.Parameters).InputFile = value as string;
	}
}
