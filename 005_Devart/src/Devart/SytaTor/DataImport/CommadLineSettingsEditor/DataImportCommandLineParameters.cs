/*
 * Links command-line editor attributes for data import to the input table, target table and
 * template file in DataImportCommandLineParameters. Each converter reads or writes one property of
 * model.Parameters, which must be that parameters type or the cast throws.
 */
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataImport.ConsoleMode;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;

namespace Devart.SytaTor.DataImport.CommadLineSettingsEditor
{
	public class InputTableAttributeValueConverter : IAttributeValueConverter
	{
		#region IValueConverter Members

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			return ((DataImportCommandLineParameters)model.Parameters).InputTable;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			((DataImportCommandLineParameters)model.Parameters).InputTable = (string)value;
		}

		#endregion
	}

	public class TargetTableAttributeValueConverter : IAttributeValueConverter
	{
		#region IValueConverter Members

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			return ((DataImportCommandLineParameters)model.Parameters).TargetTable;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			((DataImportCommandLineParameters)model.Parameters).TargetTable = (string)value;
		}

		#endregion
	}

	public class TemplateAttributeDialogValueConverter : IAttributeDialogValueConverter
	{
		#region IValueConverter Members

		/// <summary>
		/// Opens a file dialog seeded with the current template path and filtered to import
		/// template files; the chosen value comes back through newValue.
		/// </summary>
		public bool GetDialogValue(out object newValue, CmdEditorBuilderModel model)
		{
			DataImportCommandLineParameters parameters = (DataImportCommandLineParameters)model.Parameters;
			return CmdSettingsEditorUtils.GetOpenFileDialogValue(out newValue, parameters.TemplateFile, DataExportImportSR.DataImportTemplateFileFilter);
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			return ((DataImportCommandLineParameters)model.Parameters).TemplateFile;
		}

		/// <summary>
		/// Because of the as cast, a non-string value sets the template path to null rather than
		/// throwing.
		/// </summary>
		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			((DataImportCommandLineParameters)model.Parameters).TemplateFile = value as string;
		}

		#endregion
	}
}
