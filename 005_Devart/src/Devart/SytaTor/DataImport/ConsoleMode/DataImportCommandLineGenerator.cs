/*
 * Writes the data-import attributes into command-line text. For each attribute name, it appends
 * that name with the matching value from DataImportCommandLineParameters. It then always calls the
 * base class for the same name. Names outside the switch add nothing in this method and rely on
 * that base call.
 */
using Devart.SytaTor.Wizards;
using Devart.Shell;
using System.Text;

namespace Devart.SytaTor.DataImport.ConsoleMode
{
	public class DataImportCommandLineGenerator : ConnectableCommandLineGenerator
	{
		public DataImportCommandLineGenerator(IIocContainer container, DataImportCommandLineParameters parameters) :
			base(container, parameters)
		{
		}

		protected override void AppendAttributeText(StringBuilder sb, string attributeName)
		{
			var typedParameters = Parameters as DataImportCommandLineParameters;
			switch (attributeName)
			{
				case "dataimport":
					AppendFormatedAttributeText(sb, attributeName, null);
					break;
				case "inputtable":
					AppendFormatedAttributeText(sb, attributeName, typedParameters.InputTable);
					break;
				case "table":
					AppendFormatedAttributeText(sb, attributeName, typedParameters.TargetTable, true);
					break;
				// "create" is written only when CreateTable is true, even when the attribute is
				// requested.
				case "create":
					if (typedParameters.CreateTable == true)
						AppendFormatedAttributeText(sb, attributeName, null);
					break;
				case "templatefile":
					// The template file goes through the file-attribute path, and
					// GetFileAttributeValue below supplies TemplateFile for it.
					AppendFileAttributeText(sb, attributeName);
					break;
				case "errormode":
					AppendFormatedAttributeText(sb, attributeName, ToFormatedString(typedParameters.ErrorAction));
					break;
				default:
					break;
			}

			base.AppendAttributeText(sb, attributeName);
		}

		protected override string GetFileAttributeValue(string optionName)
		{
			if (optionName == "templatefile")
			{
				var typedParameters = Parameters as DataImportCommandLineParameters;
				return typedParameters.TemplateFile;
			}
			return base.GetFileAttributeValue(optionName);
		}

		/// <summary>
		/// Gives the lowercased enum member name; for example, ErrorAction.IgnoreAndProceed becomes
		/// "ignoreandproceed".
		/// </summary>
		private string ToFormatedString(object value)
		{
			return System.Enum.GetName(value.GetType(), value).ToLower();
		}
	}
}
