/*
 * Creates a new JsonFileReader from the options on each request and passes the row cap to it. No
 * state is kept, so Reset does nothing.
 */
using System.Data;

namespace Devart.SytaTor.DataImport
{
	internal class JsonImportDataAdapter : IImportDataAdapter
	{
		public JsonImportDataAdapter(JsonImportOptions options)
		{
			this.options = options;
			MaxAllowedReadsCount = -1;
		}

		public IDataReader GetReader()
		{
			return new JsonFileReader(options) {
				MaxAllowedReadsCount = this.MaxAllowedReadsCount
			};
		}

		public void Reset()
		{
		}

		public bool HasRealColumnNames
		{
			get { return true; }
		}

		public int MaxAllowedReadsCount { get; set; }

		private readonly JsonImportOptions options;
	}
}
