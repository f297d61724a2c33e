/*
 * Connects the data export output-folder setting to the command-line settings editor by reading it
 * from the model, writing an edited value back, or offering a folder browser. Each method casts
 * model.Parameters to DataExportCommandLineParameters, so a model holding another parameter type
 * throws InvalidCastException.
 */
using System.Runtime.CompilerServices;
using DataExport.ConsoleMode;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
	internal class OutputFolderAttributeDialogValueConverter : IAttributeDialogValueConverter, IAttributeValueConverter
	{
		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
		{
			DataExportCommandLineParameters dataExportCommandLineParameters = (DataExportCommandLineParameters)model.Parameters;
			// The return value and newValue both come from
			// CmdSettingsEditorUtils.GetFolderBrowserDialogValue, which is given the current
			// OutputFolder.
			return CmdSettingsEditorUtils.GetFolderBrowserDialogValue(out newValue, dataExportCommandLineParameters.OutputFolder);
		}

		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			return ((DataExportCommandLineParameters)model.Parameters).OutputFolder;
		}

		/// <summary>
		/// Because of the "as string" cast, a null or non-string value sets OutputFolder to null
		/// instead of throwing.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(MethodImplOptions.NoInlining)]
		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			((DataExportCommandLineParameters)model.Parameters).OutputFolder = (value as string);
		}
	}
}
