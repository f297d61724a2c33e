using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using DataImportWizards;
using Devart.Shell;
using HorizontalAlignment = System.Windows.Forms.HorizontalAlignment;

namespace Devart.SytaTor.DataExport.Text
{
    /// <summary>
    /// Provides methods to configure the TextExport component.
    /// </summary>
    public class TextOptions : ExportOutputOptions
    {
        #region Private fields

        private string _headerText = string.Empty;
        private string _footerText = string.Empty;
        /// <summary>
        /// Default width of each grid column, in characters; Check rejects values below 1.
        /// </summary>
        private int _columnLenght = 50;
        private bool _showTableHeader = true;
        private HorizontalAlignment _alignment = HorizontalAlignment.Center;
        private bool _showGrid = true;
        /// <summary>
        /// A tab inside a value is replaced by this string unless the string is itself a tab.
        /// </summary>
        private string _tabString = "\t";
        /// <summary>
        /// A '\0' in any of these grid symbols suppresses the matching grid line.
        /// </summary>
        private char _veticalGridHeaderSymbol = '|';
        private char _horizontalGridHeaderSymbol = '=';
        private char _verticalGridSymbol = '|';
        private char _horizontalGridSymbol = '-';
        /// <summary>
        /// The encoding is stored through XmlEncoding as a name, because Encoding itself is
        /// excluded from XML serialization.
        /// </summary>
        private Encoding _textEncoding = Encoding.Default;

        #endregion Private fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the TextOptions class.
        /// </summary>
        public TextOptions()
        {
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Gets or sets the encoding to use when reading and writing the file content.
        /// </summary>
        [XmlIgnore]
        public Encoding Encoding
        {
            get { return _textEncoding; }
            set { _textEncoding = value; }
        }

        /// <summary>
        /// Gets or sets encoding name to use when reading and writing the file content.
        /// </summary>
        [XmlElement("Encoding"), System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.DisplayName("Encoding")]
        [Persistent]
        public string XmlEncoding
        {
            get { return ExportHelpers.ConvertToString(Encoding); }
            // Persisting the encoding as a string lets it round-trip through the options file.
            set { Encoding = (Encoding)ExportHelpers.ConvertFromString(value, typeof(Encoding)); }
        }

        /// <summary>
        /// Gets or sets the string to use when exporting indentation.
        /// </summary>
        [Persistent]
        public string TabString
        {
            get { return _tabString; }
            set { _tabString = value; }
        }

        /// <summary>
        /// Specifies the header text to be inserted at the top of the Text file.
        /// </summary>
        [Persistent]
        public string HeaderText
        {
            get { return _headerText; }
            set { _headerText = value; }
        }

        /// <summary>
        /// Specifies the footer text to be inserted at the bottom of the Text file.
        /// </summary>
        [Persistent]
        public string FooterText
        {
            get { return _footerText; }
            set { _footerText = value; }
        }

        /// <summary>
        /// Specifies the length (in characters) of each text column, if grid is used.
        /// </summary>
        [Persistent]
        public int ColumnLength
        {
            get { return _columnLenght; }
            set { _columnLenght = value; }
        }

        /// <summary>
        /// Specifies whether to include the table header in the export.
        /// </summary>
        [Persistent]
        public bool ShowTableHeader
        {
            get { return _showTableHeader; }
            set { _showTableHeader = value; }
        }

        /// <summary>
        /// Specifies the alignment of the exported data.
        /// The Alignment property can be one of the HorizontalAlignment values.
        /// </summary>
        [Persistent]
        public HorizontalAlignment Alignment
        {
            get { return _alignment; }
            set { _alignment = value; }
        }

        /// <summary>
        /// Specifies whether to draw the grid for the text export.
        /// </summary>
        [Persistent]
        public bool ShowGrid
        {
            get { return _showGrid; }
            set { _showGrid = value; }
        }

        /// <summary>
        /// Specifies the horizontal grid header line symbol in the exported file, if grid is used.
        /// Use 0 value to export withouth hortizontal header grid line.
        /// </summary>
        [Persistent]
        public char HorizontalGridHeaderSymbol
        {
            get { return _horizontalGridHeaderSymbol; }
            set { _horizontalGridHeaderSymbol = value; }
        }

        /// <summary>
        /// Specifies the vertical grid header line symbol in the exported file, if grid is used.
        /// Use 0 value to export withouth vertical header grid line.
        /// </summary>
        [Persistent]
        public char VerticalGridHeaderSymbol
        {
            get { return _veticalGridHeaderSymbol; }
            set { _veticalGridHeaderSymbol = value; }
        }

        /// <summary>
        /// Specifies the horizontal grid line symbol in the exported file, if grid is used.
        /// Use 0 value to export withouth hortizontal grid line.
        /// </summary>
        [Persistent]
        public char HorizontalGridSymbol
        {
            get { return _horizontalGridSymbol; }
            set { _horizontalGridSymbol = value; }
        }

        /// <summary>
        /// Specifies the vertical grid line symbol in the exported file, if grid is used.
        /// Use 0 value to export withouth vertical grid line.
        /// </summary>
        [Persistent]
        public char VerticalGridSymbol
        {
            get { return _verticalGridSymbol; }
            set { _verticalGridSymbol = value; }
        }

        #endregion Public properties

        #region Protected and internal methods

        /// <summary>
        /// Checks the options for invalid values.
        /// </summary>
        protected internal override void Check()
        {
            ExportHelpers.ValidateNotNull(_headerText, "Options.headerText");
            ExportHelpers.ValidateNotNull(_footerText, "Options.footerText");
            ExportHelpers.ValidateNotNull(_tabString, "Options.tabString");

            // Zero or negative widths would produce no room for wrapped text or padding.
            if(_columnLenght < 1)
                throw new System.ArgumentOutOfRangeException("ColumnLenght");
        }

        #endregion Protected and internal methods
    }
}
