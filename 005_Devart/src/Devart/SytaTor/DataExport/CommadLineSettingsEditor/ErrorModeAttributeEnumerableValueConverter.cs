/*
 * Supplies the error-handling choices for the export command-line editor and moves the selected
 * value between the editor and the ErrorAction of the export parameters. The list offers Abort,
 * then Ignore, and each item uses the same enum value as its key and its value.
 */
using System.Collections.ObjectModel;
using DataExport.ConsoleMode;
using Devart.SytaTor;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
	public class ErrorModeAttributeEnumerableValueConverter : IAttributeEnumerableValueConverter
	{
		public ObservableCollection<SourceItem> GetEnumerableSource(CmdEditorBuilderModel model)
		{
			return new ObservableCollection<SourceItem>()
				   {
					   new SourceItem()
					   {
						   Key = ErrorAction.Abort,
						   Value = ErrorAction.Abort
					   },
					   new SourceItem()
					   {
						   Key = ErrorAction.Ignore,
						   Value = ErrorAction.Ignore
					   }
				   };
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
            DataExportCommandLineParameters dataExportCommandLineParameters = (DataExportCommandLineParameters)model.Parameters;
			return dataExportCommandLineParameters.ErrorAction;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			DataExportCommandLineParameters dataExportCommandLineParameters = (DataExportCommandLineParameters)model.Parameters;
			// Expects a boxed ErrorAction, and any other type throws InvalidCastException when
			// unboxed.
			dataExportCommandLineParameters.ErrorAction = (ErrorAction)value;
		}
	}
}
