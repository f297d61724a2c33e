/*
 * Holds the PDF export settings on top of the shared printable-format options: a font encoding, a
 * text Encoding, and a string form of that Encoding for XML persistence. The constructor gives the
 * body and header table fonts the same 8-point regular Arial.
 */
using Devart.Shell;
using Devart.Shell.Common.Utils;
using DataImportWizards;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Xml.Serialization;

#nullable enable
namespace Devart.SytaTor.DataExport.Pdf
{
    /// <summary>Represents the options of the PdfExporter.</summary>
    public class PdfOptions :
    PrintableFormatOptions<PdfTableStyle, PdfPageOptions>
    {
        private PdfFontEncoding fontEncoding;
        /// <summary>
        /// Encoding.Default depends on the runtime: the system ANSI code page on .NET Framework and
        /// UTF-8 on .NET Core and later.
        /// </summary>
        private Encoding encoding = Encoding.Default;

        public PdfOptions()
        {
            WinUtils.FixFPU();
            // A single Font instance is assigned to both the header and body font.
            TableStyle.Font = (TableStyle.HeaderFont = new Font("Arial", 8f, FontStyle.Regular));
        }

        /// <summary>Represents PDF font encoding.</summary>
        [Description("Represents PDF font encoding.")]
        [Persistent]
        public PdfFontEncoding FontEncoding
        {
            get
            {
                return this.fontEncoding;
            }
            set
            {
                this.fontEncoding = value;
            }
        }

        /// <summary>Represents default ANSI code page.</summary>
        [XmlIgnore]
        public Encoding Encoding
        {
            get
            {
                return this.encoding;
            }
            set
            {
                this.encoding = value;
            }
        }

        /// <summary>
        /// XmlSerializer cannot write an Encoding, so Encoding carries XmlIgnore and this string
        /// stands in for it under the element name "Encoding". The setter converts the stored
        /// string back. The property is hidden from designers and IntelliSense.
        /// </summary>
        [XmlElement("Encoding")]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DisplayName("Encoding")]
        [Persistent]
        public string XmlEncoding
        {
            get
            {
                return ExportHelpers.ConvertToString(Encoding);
            }
            set
            {
                this.Encoding = (Encoding)ExportHelpers.ConvertFromString(value, typeof(Encoding));
            }
        }
    }
}
