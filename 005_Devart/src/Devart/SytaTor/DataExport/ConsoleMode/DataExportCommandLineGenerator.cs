/*
 * Builds the command-line text for a data export run from DataExportCommandLineParameters. For
 * each attribute name it is asked about, it appends the export-specific attribute from the
 * parameters and then always passes the same name on to the base generator. It also supplies the
 * template and output file paths when the base class asks for file attribute values.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.ConsoleMode
{
	public class DataExportCommandLineGenerator : ConnectableCommandLineGenerator
	{

		public DataExportCommandLineGenerator(IIocContainer container, global::DataExport.ConsoleMode.DataExportCommandLineParameters parameters) : base(container, parameters)
		{
		}

		protected override void AppendAttributeText(StringBuilder sb, string attributeName)
		{
			global::DataExport.ConsoleMode.DataExportCommandLineParameters toolParam = (global::DataExport.ConsoleMode.DataExportCommandLineParameters)Parameters;
			switch (attributeName)
			{
				case "dataexport":
					AppendFormatedAttributeText(sb, attributeName, null, false, false, false);
					break;
				case "table":
					{
						// Commas and semicolons become spaces and runs of whitespace are
						// collapsed, so "a, b;c" becomes "a b c"; a null SourceTables stays null
						// through the ?. chain.
						string tables = toolParam.SourceTables?.Replace(',', ' ').Replace(';', ' ');
						if (!string.IsNullOrEmpty(tables))
							tables = Regex.Replace(tables, @"\s+", " ", RegexOptions.Multiline);
						AppendFormatedAttributeText(sb, attributeName, tables, false, true, false);
					}
					break;
				case "outputtable":
					AppendFormatedAttributeText(sb, attributeName, toolParam.TargetTable, false, false, false);
					break;
				case "templatefile":
					AppendFileAttributeText(sb, attributeName);
					break;
				case "errormode":
					AppendFormatedAttributeText(sb, attributeName, LowerCaseName(toolParam.ErrorAction), false, false, false);
					break;
				case "range":
					// When Range is RangeType.Range, the range attribute carries no value and
					// start and length follow; any other Range is written by its enum name, and
					// start and length are skipped.
					if (toolParam.Range == RangeType.Range)
						AppendFormatedAttributeText(sb, attributeName, null, false, false, false);
					else
						AppendFormatedAttributeText(sb, attributeName, toolParam.Range.ToString(), false, false, false);
					break;
				case "start":
					if (toolParam.Range == RangeType.Range)
						AppendFormatedAttributeText(sb, attributeName, toolParam.Start.ToString(), false, false, true);
					break;
				case "length":
					if (toolParam.Range == RangeType.Range)
						AppendFormatedAttributeText(sb, attributeName, toolParam.Length.ToString(), false, false, true);
					break;
                case "singlefile":
                    AppendFormatedAttributeText(sb, attributeName, null, false, false, false);
                    break;
			}
			base.AppendAttributeText(sb, attributeName);
		}

		protected override string GetFileAttributeValue(string optionName)
		{
			global::DataExport.ConsoleMode.DataExportCommandLineParameters toolParam = (global::DataExport.ConsoleMode.DataExportCommandLineParameters)Parameters;
			switch (optionName)
			{
				case "templatefile":
					return toolParam.TemplateFile;
                case "outputfile":
                    return toolParam.OutputFile;
                default:
					return base.GetFileAttributeValue(optionName);
			}
		}

		private string LowerCaseName(object value)
		{
			// Gives the enum member's name in lower case, so the error action is written as a
			// lower-case word.
			return Enum.GetName(value.GetType(), value).ToLower();
		}

	}

}
