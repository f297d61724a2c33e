/*
 * Passes the editor's plain-text source-table value straight to and from SourceTables of the
 * export parameters, with no parsing.
 */
using DataExport.ConsoleMode;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
	public class SourceTableAttributeValueConverter : IAttributeValueConverter
	{
		public object GetValueFromModel(CmdEditorBuilderModel model) => ((DataExportCommandLineParameters)model.Parameters).SourceTables;

		/// <summary>
		/// A value that is not a string throws InvalidCastException.
		/// </summary>
		public void SetValueToModel(CmdEditorBuilderModel model, object value) => ((DataExportCommandLineParameters)model.Parameters).SourceTables = (string)value;
	}
}
