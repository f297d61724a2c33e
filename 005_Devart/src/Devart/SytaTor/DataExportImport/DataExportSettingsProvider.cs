/*
 * Attribute-only provider that declares the "CsvExport" option group inside the DataExport
 * settings category. The class adds no members of its own.
 */
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.DataExportImport
{
	[UserSettingsOptionAttribute("CsvExport", Category = "DataExport", Name = "CsvOptions", Description = "CsvOptions", Resource = typeof(DataExportImportSR), Order = 0)]
	[OptionsUserSettingsCategory, UserSettingsProvider(Feature = "DataExport")]
	[DataExportSettingsCategory]
	public class DataExportSettingsProvider : UserSettingsProvider
	{
	}
}
