/*
 * Backs an encoding attribute in the command-line settings editor. It offers the system encodings
 * as a pick list and moves the chosen Encoding in and out of the ExecuteCommandLineParameters held
 * by the editor model.
 */
using System.Collections.ObjectModel;
using System.Text;

using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.UI.CommadLineSettingsEditor.Interfaces;
using Devart.SytaTor.UI.CommadLineSettingsEditor.ViewModels;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.SchemaTools
{
	internal class EncodingAttributeValueConverter : IAttributeEnumerableValueConverter, IAttributeValueConverter
	{
		public ObservableCollection<SourceItem> GetEnumerableSource(CmdEditorBuilderModel model)
		{
			ObservableCollection<SourceItem> observableCollection = new ObservableCollection<SourceItem>();
			// Each entry uses the Encoding object itself as its key and shows its display name
			// with its code page, for example a name followed by "- Codepage 1252".
			foreach (EncodingInfo current in FileUtils.GetSystemEncodings(true))
			{
				observableCollection.Add(new SourceItem
				{
					Key = current.GetEncoding(),
					Value = string.Format("{0} - Codepage {1}", current.DisplayName, current.CodePage)
				});
			}
			return observableCollection;
		}

		public object GetValueFromModel(CmdEditorBuilderModel model)
		{
			ExecuteCommandLineParameters executeCommandLineParameters = (ExecuteCommandLineParameters)model.Parameters;
			return executeCommandLineParameters.Encoding;
		}

		public void SetValueToModel(CmdEditorBuilderModel model, object value)
		{
			ExecuteCommandLineParameters executeCommandLineParameters = (ExecuteCommandLineParameters)model.Parameters;
			// A value that is not an Encoding becomes null through the as cast instead of
			// throwing.
			executeCommandLineParameters.Encoding = (value as Encoding);
		}
	}
}
