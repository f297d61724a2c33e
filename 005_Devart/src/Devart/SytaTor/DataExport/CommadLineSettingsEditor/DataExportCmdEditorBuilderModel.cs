/*
 * Turns the export parameters and the editor's enabled-attribute map into command-line text,
 * leaving the formatting to a DataExportCommandLineGenerator built once over the same parameters
 * object. GetCmdText writes IsSingleFile and OutputFile into that shared object before formatting,
 * so the generator sees the updated values.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Shell;
using DataExport.ConsoleMode;
using Devart.SytaTor;
using Devart.SytaTor.UI.CommadLineSettingsEditor;

namespace Devart.SytaTor.DataExport.CommadLineSettingsEditor
{
	public class DataExportCmdEditorBuilderModel : CmdEditorBuilderModel
	{
		private ConsoleMode.DataExportCommandLineGenerator DataExportCommandLineGenerator;

		public DataExportCmdEditorBuilderModel(IIocContainer container, DataExportCommandLineParameters parameters)
			: base(container, parameters)
		{
			this.DataExportCommandLineGenerator = new ConsoleMode.DataExportCommandLineGenerator(container, parameters);
		}

		public override string GetCmdText()
		{
			List<string> attributeList = new List<string>();
			attributeList.Add("dataexport");
			var dataExportCommandLineParameters = Parameters as DataExportCommandLineParameters;
			// The map must contain a "singlefile" entry, otherwise the indexer throws
			// KeyNotFoundException.
			dataExportCommandLineParameters.IsSingleFile = AttributesToEnabledStatus["singlefile"];
			// With a single file chosen, folder "C:\out" and file "data.csv" give OutputFile
			// "C:\out\data.csv". In every other case OutputFile is just the folder, which may be
			// null or empty.
			if (dataExportCommandLineParameters.IsSingleFile && !string.IsNullOrEmpty(dataExportCommandLineParameters.OutputFolder) && !string.IsNullOrEmpty(dataExportCommandLineParameters.SingleFile))
			{
				dataExportCommandLineParameters.OutputFile = Path.Combine(dataExportCommandLineParameters.OutputFolder, dataExportCommandLineParameters.SingleFile);
			}
			else
			{
				dataExportCommandLineParameters.OutputFile = dataExportCommandLineParameters.OutputFolder;
			}
			// The root word stays first, and the enabled keys follow in the map's enumeration
			// order.
			attributeList.AddRange(AttributesToEnabledStatus.Where(el => el.Value).Select(el => el.Key));

			return DataExportCommandLineGenerator.GetCommandLineText(attributeList);
		}

		public override string GetGeneratorType()
		{
			return "DataExport";
		}

		protected override void InitializeDescriptions()
		{
			base.InitializeDescriptions();

			attributeDescriptions.Add("start", DataExportImportSR.CommandLineOptionExportRangeStart);
			attributeDescriptions.Add("length", DataExportImportSR.CommandLineOptionExportRangeLength);
		}
	}
}
