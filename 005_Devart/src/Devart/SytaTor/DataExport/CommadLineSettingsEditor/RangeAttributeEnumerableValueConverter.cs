/*
 * Supplies the range choices for the export command-line editor and moves the selection to and
 * from the Range of the export parameters. Selecting RangeType.Range is what makes the builder's
 * dependency checker return true for the start and length attributes.
 */
using System.Collections.ObjectModel;
using DataExport.ConsoleMode;
using Devart.SytaTor;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
	public class RangeAttributeEnumerableValueConverter : IAttributeEnumerableValueConverter
	{
		public ObservableCollection<SourceItem> GetEnumerableSource(CmdEditorBuilderModel model)
		{
			return new ObservableCollection<SourceItem>()
				   {
					   new SourceItem()
					   {
						   Key = RangeType.All,
						   Value = RangeType.All
					   },
					   new SourceItem()
					   {
						   Key = RangeType.Range,
						   Value = RangeType.Range
					   }
				   };
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
            DataExportCommandLineParameters dataExportCommandLineParameters = (DataExportCommandLineParameters)model.Parameters;
			return dataExportCommandLineParameters.Range;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			DataExportCommandLineParameters dataExportCommandLineParameters = (DataExportCommandLineParameters)model.Parameters;
			// Expects a boxed RangeType, and any other type throws InvalidCastException when
			// unboxed.
			dataExportCommandLineParameters.Range = (RangeType)value;
		}
	}
}
