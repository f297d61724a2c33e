using System.Data;
using R = Devart.SytaTor.DataExportImportSR;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Provides methods for reading xml source file with the help of <see cref="XmlFileReader"/> and populating data.
	/// </summary>
	internal class XmlImportDataAdapter : IImportDataAdapter
	{
		private XmlImportOptions _options;
		private int _maxAllowedReadsCount;

		/// <summary>
		/// Whether the importing options source file has header? Always <b>true</b>.
		/// </summary>
		public bool HasRealColumnNames
		{
			// The XML source is always treated as carrying its own column names, unlike text,
			// where this depends on the header position.
			get { return true; }
		}

		/// <summary>
		/// Gets or sets the maximum allowed amount of rows for import.
		/// </summary>
		/// <value>The max allowed amount of rows for import.</value>
		public int MaxAllowedReadsCount
		{
			get { return _maxAllowedReadsCount; }
			set { _maxAllowedReadsCount = value; }
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="XmlImportDataAdapter"/> class with the specified options.
		/// </summary>
		/// <param name="options">The importing options.</param>
		public XmlImportDataAdapter(XmlImportOptions options)
		{
			_options = options;
			// -1 is the starting limit; it is copied into each new reader, so a later change does
			// not reach a reader already returned.
			MaxAllowedReadsCount = -1;
		}

		public IDataReader GetReader()
		{
			// Unlike the text adapter, options are not validated here before the reader is built.
			return new XmlFileReader(_options)
			{
				MaxAllowedReadsCount = MaxAllowedReadsCount
			};
		}

		/// <summary>
		/// Nothing is cached between reads, so there is nothing to clear.
		/// </summary>
		public void Reset()
		{
		}
	}
}
