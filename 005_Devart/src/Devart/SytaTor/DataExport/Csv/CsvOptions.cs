using System.ComponentModel;
using System.Text;
using System.Xml.Serialization;
using DataImportWizards;
using Devart.Shell;
using Devart.Shell.Common.ObjectSerializer;

namespace Devart.SytaTor.DataExport.Csv
{
	/// <summary>
	/// Provides options that can be set to tune the performance of the CSV export operation.
	/// </summary>
	[OptionGroupController(typeof(CsvExportOptionGroupController))]
	[CategoryInfo("DataExport", typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions), 73)]
	[OptionGroup(Name = "CsvExport", Feature = "DataExport")]
	public class CsvOptions : ExportOutputOptions
	{

		#region Fields

		System.Text.Encoding _encoding;
		bool _showTableHeader;
		string _quoteString;
		bool _forceQuoting;
		char _columnSeparator;

		#endregion Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="CsvOptions" /> class.
		/// </summary>
		public CsvOptions()
		{
			// The fields take the [DefaultValue]s of their properties, as the options service gives a stored group them.
			SetDefaults();
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets or sets the character set encoding to use when writing a CSV and TXT file. Defaults to <see cref="Encoding.UTF8"/>.
		/// </summary>
		/// <example>
		/// <code>
		///		using System.IO;
		///		
		///		using (CsvExport cvsExport = new CsvExport())
		///		{
		///			cvsExport.Options.Encoding = Encoding.UTF8;
		///		}
		/// </code>
		/// </example>
		[Persistent]
		[Category("DataExport")]
		[XmlIgnore]
		[DisplayName("FileEncoding")]
		[DefaultValue(null)]
		[SortOrder(0)]
		[StringResource(typeof(DataExportImportSR),nameof(DataExportImportSR.CsvOptions_UseUnicode))]
		[FullDescription(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_UseUnicodeDesc))]
		public System.Text.Encoding Encoding
		{
			get
			{
				// A null encoding reads as UTF-8, so the getter never returns null.
				return _encoding == null ? Encoding.UTF8 : _encoding;
			}
			set
			{
				_encoding = value;
			}
		}

		/// <summary>
		/// String form of Encoding for XML storage, since Encoding itself is XML-ignored; it is
		/// saved under the element name "Encoding".
		/// </summary>
		[Persistent]
		[Browsable(false)]
		[XmlElement(nameof(Encoding))]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DisplayName(nameof(Encoding))]
		public string XmlEncoding
		{
			get
			{
				return ExportHelpers.ConvertToString(Encoding);
			}
			set
			{
				Encoding = (Encoding)ExportHelpers.ConvertFromString(value, typeof(Encoding));
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether an output file have a table header.
		/// </summary>
		/// <example>
		/// <code>
		///		Exporter.Options.ShowTableHeader = true;
		/// </code>
		/// </example>
		[Persistent]
		[Category("DataExport")]
		[DefaultValue(true)]
		[SortOrder(10)]
		[StringResource(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_ShowTableHeader))]
		[FullDescription(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_ShowTableHeaderDesc))]
		public bool ShowTableHeader
		{
			get
			{
				return _showTableHeader;
			}
			set
			{
				_showTableHeader = value;
			}
		}

		/// <summary>
		/// Gets or sets text delimiter characters and its combinations.
		/// </summary>
		/// <example>
		/// <code>
		///		Exporter.Options.TextQuoteString = "$";
		/// </code>
		/// </example>
		[Persistent]
		[Category("DataExport")]
		[DefaultValue("\"")]
		[SortOrder(20)]
		[StringResource(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_QuoteString))]
		[FullDescription(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_QuoteStringDesc))]
		public string TextQuoteString
		{
			get
			{
				return _quoteString;
			}
			set
			{
				_quoteString = value;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether every value of text data should be explicitly enclosed in quotes.
		/// </summary>
		/// <example>
		/// <code>
		///		Exporter.Options.ForceTextQuoting = true;
		/// </code>
		/// </example>
		[Persistent]
		[Category("DataExport")]
		[DefaultValue(false)]
		[SortOrder(30)]
		[StringResource(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_ForceQuote))]
		[FullDescription(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_ForceQuoteDesc))]
		public bool ForceTextQuoting
		{
			get
			{
				return _forceQuoting;
			}
			set
			{
				_forceQuoting = value;
			}
		}

		/// <summary>
		/// Gets or sets a character that has to be used as a separator for column values.
		/// </summary>
		/// <example>
		/// <code>
		///		Exporter.Options.ColumnSeparator = 't';
		/// </code>
		/// </example>
		[Persistent]
		[Category("DataExport")]
		[DefaultValue(',')]
		[SortOrder(40)]
		[StringResource(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_FieldSeparator))]
		[FullDescription(typeof(DataExportImportSR), nameof(DataExportImportSR.CsvOptions_FieldSeparatorDesc))]
		public char ColumnSeparator
		{
			get
			{
				return _columnSeparator;
			}
			set
			{
				_columnSeparator = value;
			}
		}

		#endregion Properties

	}

}
