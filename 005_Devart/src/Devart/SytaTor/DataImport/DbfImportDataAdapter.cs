/*
 * Builds a new DbfFileReader from validated options on each request and passes the row cap to it.
 * No state is kept between reads, so Reset does nothing.
 */
using System.Data;

namespace Devart.SytaTor.DataImport
{
	internal class DbfImportDataAdapter : IImportDataAdapter
	{
		public DbfImportDataAdapter(DbfImportOptions options)
		{
			this.options = options;
			MaxAllowedReadsCount = -1;
		}

		#region IImportDataAdapter Members

		public IDataReader GetReader()
		{
			options.CheckOptionsValidity();
			return new DbfFileReader(options) { MaxAllowedReadsCount = this.MaxAllowedReadsCount };
		}

		public void Reset()
		{
		}

		public bool HasRealColumnNames
		{
			get { return true; }
		}

		public int MaxAllowedReadsCount { get; set; }

		#endregion

		private readonly DbfImportOptions options;
	}
}
