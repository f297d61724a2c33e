/*
 * Creates an ExcelFileReader on each request from validated options and hands it the row cap and
 * any sheet table given through SetCache; Reset drops that table. Column names count as real
 * unless the options say there is no header.
 */
using System.Data;

namespace Devart.SytaTor.DataImport
{
	internal class ExcelImportDataAdapter : IImportDataAdapter
	{
		public ExcelImportDataAdapter(ExcelImportOptions options)
		{
			this.options = options;
			MaxAllowedReadsCount = -1;
		}

		public void SetCache(DataTable cachedSheet)
		{
			this.cachedSheet = cachedSheet;
		}

		#region IImportDataAdapter Members

		public IDataReader GetReader()
		{
			options.CheckOptionsValidity();
			return new ExcelFileReader(options) {CachedSheet = cachedSheet, MaxAllowedReadsCount = this.MaxAllowedReadsCount};
		}

		public void Reset()
		{
			cachedSheet = null;
		}

		public bool HasRealColumnNames
		{
			get { return (options.HeaderLocation != HeaderLocation.NoHeader); }
		}

		public int MaxAllowedReadsCount { get; set; }

		#endregion

		private readonly ExcelImportOptions options;
		private DataTable cachedSheet;
	}
}
