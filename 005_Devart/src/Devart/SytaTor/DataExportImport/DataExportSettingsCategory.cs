/*
 * Registers the "DataExport" user-settings category under "Options" at order 55, with its name and
 * description keys looked up in the DataExportImportSR resources.
 */
using Devart.Shell;

namespace Devart.SytaTor.DataExportImport
{
	public class DataExportSettingsCategory : UserSettingsCategoryAttribute
	{
		public const string Category = "DataExport";
		public DataExportSettingsCategory()
			: base("DataExport")
		{
			base.Name = "DataExportUserSettingName";
			base.Description = "DataExportUserSettingDescription";
			base.Resource = typeof(DataExportImportSR);
			base.Parent = "Options";
			base.Order = 55;
		}
	}
}
