using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using DataImportWizards;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Xml
{
    /// <summary>
    /// Provides methods to configure the XmlExport component.
    /// </summary>
    public class XmlOptions : ExportOutputOptions
    {
        #region Constructors

        /// <summary>
        /// Intializes a new instance of the XmlOptions class.
        /// </summary>
        public XmlOptions()
        {

        }

        #endregion Constructors

        #region Fields

        private string _tagName;
        private string _tableName;
        private Encoding _textEncoding = Encoding.Default;

        #endregion Fields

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
        [Browsable(false), Persistent, XmlElement("Encoding"), EditorBrowsable(EditorBrowsableState.Never)]
        [DisplayName("Encoding")]
        public string XmlEncoding
        {
            get { return ExportHelpers.ConvertToString(Encoding); }
            set { Encoding = (Encoding)ExportHelpers.ConvertFromString(value, typeof(Encoding)); }
        }

        /// <summary>
        /// Gets or sets the target table name.
        /// </summary>
        [Persistent]
        public override string TargetTableName
        {
            get { return _tableName; }
            set
            {
                _tableName = value;

                if (!string.IsNullOrEmpty(_tableName))
                {
                    try
                    {
                        // A table name that is not a valid XML name is encoded, so TagName can
                        // always be used as an element name.
                        _tagName = XmlConvert.VerifyName(_tableName);
                    }
                    catch (XmlException)
                    {
                        _tagName = XmlConvert.EncodeName(_tableName);
                    }
                }
                else
                    _tagName = null;
            }
        }

        /// <summary>
        /// Gets the name for XML tag.
        /// </summary>
        public string TagName { get { return _tagName; } }

        #endregion Public properties
    }
}
