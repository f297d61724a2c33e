using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using DataImportWizards;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Html
{
    /// <summary>
    /// Provides methods to configure the HtmlExport component.
    /// </summary>
    public class HtmlOptions : PrintableFormatOptions<TableStyle<int>, HtmlPageOptions>
    {
        #region Fields

        private Encoding _textEncoding = Encoding.Default;

        private string _caption = "Export Data";
        private Color _bkgColor = Color.White;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the HtmlOptions class.
        /// </summary>
        public HtmlOptions()
        {
            // The table border defaults to 1 pixel wide.
            TableStyle.LineWidth = 1;
        }

        #endregion Constructors

        #region Public properties

        /// <summary>
        /// Gets or sets the HtmlPageOptions object.
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
        public override HtmlPageOptions PageOptions { get { return null; } set { } }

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
        [XmlElement("Encoding"), EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DisplayName("Encoding")]
        [Persistent]
        public string XmlEncoding
        {
            get { return ExportHelpers.ConvertToString(Encoding); }
            set { Encoding = (Encoding)ExportHelpers.ConvertFromString(value, typeof(Encoding)); }
        }

        /// <summary>
        /// Gets or sets specifies HTML caption.
        /// </summary>
        [Persistent]
        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether specifies whether to include the table header in the export.
        /// </summary>
        [Persistent]
        public bool ShowTableHeader { get { return TableStyle.PrintHeader; } set { TableStyle.PrintHeader = value; } }

        /// <summary>
        /// Gets or sets specifies the background color of the exported page.
        /// </summary>
        [Persistent]
        public Color BackgroundColor
        {
            get { return _bkgColor; }
            set { _bkgColor = value; }
        }

        #endregion Public properties
    }
}
