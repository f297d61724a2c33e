using System.Data;
using R = Devart.SytaTor.DataExportImportSR;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Provides methods for reading source file with the help of <see cref="TextFileReader"/> and populating data.
	/// </summary>
	internal class TextImportDataAdapter : IImportDataAdapter
	{
		private TextImportOptions _options;
		private int _maxAllowedReadsCount;

		/// <summary>
		/// Determines whether the importing options source file has header.
		/// </summary>
		public bool HasRealColumnNames
		{
			get { return _options.HeaderPosition > 0; }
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
		/// Initializes a new instance of the <see cref="TextImportDataAdapter"/> class with the specified options.
		/// </summary>
		/// <param name="options">The importing options.</param>
		public TextImportDataAdapter(TextImportOptions options)
		{
			_options = options;
			// -1 is the starting limit; the value is copied into each reader at creation, so
			// changing it later affects only readers created afterwards.
			MaxAllowedReadsCount = -1;
		}

		public IDataReader GetReader()
		{
			// Options are validated before a reader exists, so invalid settings fail here rather
			// than partway through reading.
			_options.CheckOptionsValidity();
			return new TextFileReader(_options)
			{
				MaxAllowedReadsCount = MaxAllowedReadsCount
			};
		}

		public void Reset()
		{
			// Clearing the markers placed from the width or the delimiter makes the next reader start
			// without markers left over from an earlier pass; markers the user placed for custom
			// splitting are the columns and stay.
			if (_options.ColumnSplittingType != TextImportColumnSplitting.Custom)
				_options.Markers = null;
		}
	}
}
