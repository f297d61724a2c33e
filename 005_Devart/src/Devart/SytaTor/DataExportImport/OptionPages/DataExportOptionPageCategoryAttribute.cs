using Devart.Shell;

namespace Devart.SytaTor.DataExportImport.OptionPages
{
	/// <summary>
	/// The "DataExport" category of the options dialog, where the data export option pages stand.
	/// </summary>
	public class DataExportOptionPageCategoryAttribute : OptionPageCategoryAttribute
	{
		public const string Category = "DataExport";

		public DataExportOptionPageCategoryAttribute() : base(Category)
		{
			Name = "OptionsForm_DataExport";
			Resource = typeof(DataExportImportRes);
		}
	}
}
