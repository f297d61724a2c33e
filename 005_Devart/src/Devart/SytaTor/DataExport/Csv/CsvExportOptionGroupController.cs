/*
 * Supplies the property-grid editors and value conversions for the CSV export options. Three
 * shared editor instances are created once and handed out by option name. The column-separator
 * combo box fills its items and display text through event handlers, and GetValue and SetValue
 * translate between the stored option types and what the editors show. Edit and HasSpecialEditor
 * return false, and every option is visible, enabled and allowed to change.
 */
using System.Linq;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors.Repository;

namespace Devart.SytaTor.DataExport.Csv
{

	internal class CsvExportOptionGroupController : IOptionGroupEditorController
	{
		private RepositoryItemCheckEdit checkEdit = new RepositoryItemCheckEdit();
		private RepositoryItemTextEdit edTextQuoteString = new RepositoryItemTextEdit();
		private RepositoryItemComboBox cbColumnSeparator = new RepositoryItemComboBox();

		public CsvExportOptionGroupController()
		{
			cbColumnSeparator.QueryPopUp += CbColumnSeparator_QueryPopUp;
			cbColumnSeparator.CustomItemDisplayText += CbColumnSeparator_CustomItemDisplayText;
			cbColumnSeparator.CustomDisplayText += CbColumnSeparator_CustomDisplayText;
		}

		public RepositoryItem GetEditor(object context, IOptionGroup group, string name)
		{
			switch (name)
			{
				case nameof(CsvOptions.Encoding):
				case nameof(CsvOptions.ShowTableHeader):
				case nameof(CsvOptions.ForceTextQuoting):
					return checkEdit;
				case nameof(CsvOptions.TextQuoteString):
					return edTextQuoteString;
				case nameof(CsvOptions.ColumnSeparator):
					return cbColumnSeparator;
			}
			
			// Names not matched above, including unknown ones, also get the check box editor.
			return checkEdit;
		}

		public bool Edit(object context, IOptionGroup group, string name, System.Collections.Generic.IList<string> optionsToRefresh)
		{
			return false;
		}

		public object GetDefaultValue(object context, IOptionGroup group, string name)
		{
			return group.GetDefaultValue(name);
		}

		public string GetDescription(object context, IOptionGroup group, string name)
		{
			return null;
		}

		public string GetDisplayText(object context, IOptionGroup group, string name)
		{
			if (name == nameof(CsvOptions.Encoding))
				return DataExportImportSR.CsvOptions_UseUnicode;

			return null;
		}

		public string GetName(object context, IOptionGroup group, string name)
		{
			return null;
		}

		public object GetValue(object context, IOptionGroup group, string name)
		{
			switch (name)
			{
				case nameof(CsvOptions.Encoding):
					// Encoding is shown as a check box that is true when the group's encoding
					// equals UTF-8; CsvOptions.Encoding returns UTF-8 while unset, so an unset
					// encoding shows as checked.
					return ((CsvOptions)group).Encoding == System.Text.Encoding.UTF8;
				case nameof(CsvOptions.ColumnSeparator):
					return ((CsvOptions)group).ColumnSeparator.ToString();
				default:
					return group.GetValue(name);
			}
		}

		public bool HasSpecialEditor(object context, IOptionGroup group, string name)
		{
			return false;
		}

		public bool IsEnabled(object context, IOptionGroup group, string name)
		{
			return true;
		}

		public bool IsVisible(object context, IOptionGroup group, string name)
		{
			return true;
		}

		public bool OnValueChanging(object context, IOptionGroup group, string name, object newValue, System.Collections.Generic.IList<string> optionsToRefresh)
		{
			return true;
		}

		public bool SetValue(object context, IOptionGroup group, string name, object value, System.Collections.Generic.IList<string> optionsToRefresh)
		{
			switch (name)
			{
				case nameof(CsvOptions.Encoding):
					// The check box maps back to UTF-8 when checked and to Encoding.Default when
					// cleared.
					value = (bool)value ? System.Text.Encoding.UTF8 : System.Text.Encoding.Default;
					break;
				case nameof(CsvOptions.ColumnSeparator):
					// Only the first character of the edited text is kept as the separator char,
					// and an empty string yields '\0'.
					value = ((string)value).FirstOrDefault();
					break;
			}

			group.SetValue(name, value);
			return true;
		}

		private string GetColumnSeparatorDisplayText(object value)
		{
			switch ((string)value)
			{
				// Tab and space have no visible glyph, so they are shown by name; other separators
				// show as themselves.
				case "\t":
					return "Tab";
				case " ":
					return "Space";
			}

			return (string)value;
		}

		private void CbColumnSeparator_CustomDisplayText(object sender, DevExpress.XtraEditors.Controls.CustomDisplayTextEventArgs e)
		{
			e.DisplayText = GetColumnSeparatorDisplayText(e.Value);
		}

		private void CbColumnSeparator_CustomItemDisplayText(object sender, DevExpress.XtraEditors.CustomItemDisplayTextEventArgs e)
		{
			e.DisplayText = GetColumnSeparatorDisplayText(e.Value);
		}

		void CbColumnSeparator_QueryPopUp(object sender, System.ComponentModel.CancelEventArgs e)
		{
			var cbBox = (DevExpress.XtraEditors.ComboBoxEdit)sender;
			// Items are cleared and refilled every time the list opens, so it always offers
			// exactly these four separators.
			cbBox.Properties.Items.Clear();
			cbBox.Properties.Items.AddRange(new[] { ";", ",", "\t", " " });
		}
	}

}
