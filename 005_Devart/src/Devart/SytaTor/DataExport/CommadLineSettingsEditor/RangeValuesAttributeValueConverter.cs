/*
 * Reads and writes one range bound of the export parameters, Start or Length, chosen by the
 * RangeAttributeType given at construction. The builder creates a separate instance for each
 * bound.
 */
using DataExport.ConsoleMode;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
	public class RangeValuesAttributeValueConverter : IAttributeValueConverter
	{
		RangeAttributeType rangeAttributeType;

		public RangeValuesAttributeValueConverter(RangeAttributeType type)
		{
			rangeAttributeType = type;
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			var dataExportCommandLineParameters = (DataExportCommandLineParameters)model.Parameters;
			switch (rangeAttributeType)
			{
				case RangeAttributeType.Start:
					return dataExportCommandLineParameters.Start;
				case RangeAttributeType.Length:
					return dataExportCommandLineParameters.Length;
				default:
					// Any other RangeAttributeType reads as null and writes nothing in
					// SetValueToModel.
					return null;
			}
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			var dataExportCommandLineParameters = (DataExportCommandLineParameters)model.Parameters;
			var convertedVal = 0;
			// A failed parse leaves 0, so empty or non-numeric text such as "abc" stores 0, while
			// "25" stores 25.
			int.TryParse((string)value, out convertedVal);
			switch (rangeAttributeType)
			{
				case RangeAttributeType.Start:
					dataExportCommandLineParameters.Start = convertedVal;
					break;
				case RangeAttributeType.Length:
					dataExportCommandLineParameters.Length = convertedVal;
					break;
			}
		}
	}
}
