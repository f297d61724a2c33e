/*
 * Describes a font resource for the PDF output in one of two forms. A standard EvTP kind takes its
 * base name from baseFontNames, its widths from fixed PdfObjectIds tables and its System.Drawing
 * font from standardFonts. Any other font is treated as TrueType: it is named from its family and
 * style, and its widths are measured on screen by CalculateWidths. FromFont picks the form by
 * family name, and ToFont turns either form back into a System.Drawing.Font. Both static tables
 * are filled by the static constructor before any instance exists, and WriteContent emits the font
 * dictionary.
 */
namespace DataImportWizards
{
    using System.IO;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using Devart.SytaTor.DataExport.Pdf;
    using Devart.Shell.Common.Utils;

    /// <summary>
    /// Represents the font information for pdf.
    /// </summary>
    internal class PdfFont : PdfObject
    {
        #region Field

        private int fontSize;
        private string subtype;
        private string resourceName;
        private string baseFontName;
        private PdfFontEncoding encoding;
        private int lastChar;
        private int[] widths;
        private Font font;
        private EvTP kind;
        private bool isTrueType;
        /// <summary>
        /// Keyed by EvTP; maps every kind, Symbol included, to the base font name written into the
        /// PDF.
        /// </summary>
        private static Hashtable baseFontNames;
        /// <summary>
        /// Keyed by EvTP; holds a System.Drawing font for every kind except Symbol and supplies
        /// family and style to CreateStandardFont and ToFont.
        /// </summary>
        private static Hashtable standardFonts;

        #endregion

        #region Constructor

        static PdfFont()
        {
            InitBaseFontNames();
            InitStandardFonts();
        }

        /// <summary>
        /// TrueType form. Widths are measured from the font itself, and isTrueType makes
        /// WriteContent add a FontDescriptor and makes ToFont return a clone.
        /// </summary>
        public PdfFont(Font font, string objectName, int fontSize, PdfFontEncoding fontEncoding)
        {
            this.fontSize = fontSize;
            base.SetLabel("Pdf font");
            this.subtype = PdfObjectIds.Wv1m;
            this.resourceName = objectName;
            this.baseFontName = GetTrueTypeFontName(font);
            this.SetTypeName(PdfObjectIds.Nv18);
            this.lastChar = 255;
            this.widths = new int[255];
            this.encoding = fontEncoding;
            this.font = font;
            // Must follow the assignment of this.font, which CalculateWidths reads.
            this.CalculateWidths();
            this.isTrueType = true;
        }

        /// <summary>
        /// Standard form: the kind selects the base name and the width table, and isTrueType stays
        /// false.
        /// </summary>
        public PdfFont(EvTP type, string objectName, int fontSize, PdfFontEncoding fontEncoding)
        {
            this.fontSize = fontSize;
            this.kind = type;
            base.SetLabel("Pdf font");
            this.subtype = PdfObjectIds.pv1C;
            this.resourceName = objectName;
            this.baseFontName = GetBaseFontName(type);
            this.SetTypeName(PdfObjectIds.Nv18);
            this.lastChar = 255;
            this.widths = new int[255];
            this.encoding = fontEncoding;
            // The screen font is two units smaller than fontSize, so 10 gives 8; ToFont uses the
            // full fontSize instead.
            this.font = CreateStandardFont(type, fontSize - 2);
            // Replaces the array created above; for a kind outside the switch in GetStandardWidths
            // the result is null.
            this.widths = GetStandardWidths(type);
        }

        #endregion

        public string GetResourceName()
        {
            return this.resourceName;
        }

        public Font GetFont()
        {
            return this.font;
        }

        public int GetFontSize()
        {
            return this.fontSize;
        }

        public EvTP GetKind()
        {
            return this.kind;
        }

        /// <summary>
        /// The four Helvetica, Courier and Times variants each share one table regardless of style.
        /// Wingdings and Symbol share another table, and any other kind yields null.
        /// </summary>
        public static int[] GetStandardWidths(EvTP type)
        {
            switch (type)
            {
                case EvTP.Helvetica:
                case EvTP.HelveticaOblique:
                case EvTP.HelveticaBold:
                case EvTP.HelveticaBoldOblique:
                    return PdfObjectIds.Vv1X;
                case EvTP.Courier:
                case EvTP.CourierOblique:
                case EvTP.CourierBold:
                case EvTP.CourierBoldOblique:
                    return PdfObjectIds.Xv1M;
                case EvTP.TimesNewRoman:
                case EvTP.TimesNewRomanOblique:
                case EvTP.TimesNewRomanBold:
                case EvTP.TimesNewRomanBoldOblique:
                    return PdfObjectIds.Av1a;
                case EvTP.Wingdings:
                    return PdfObjectIds.zv1K;
                case EvTP.Symbol:
                    return PdfObjectIds.zv1K;
                default:
                    return null;
            }
        }

        public static Font CreateStandardFont(EvTP type, int sizeEmSquare)
        {
            // Lookup is by kind; a kind with no entry, such as Symbol, yields null, and reading
            // FontFamily then throws NullReferenceException.
            return new Font(((Font)standardFonts[type]).FontFamily, sizeEmSquare);
        }

        /// <summary>
        /// Matches the family name exactly against Arial, Courier New, Times New Roman and
        /// Wingdings; any other family goes to the TrueType constructor. Font.Size is truncated to
        /// int, so 8.25 becomes 8, and the encoding is always WinAnsiEncoding.
        /// </summary>
        public static PdfFont FromFont(Font font, string name)
        {
            PdfFont result = null;

            int pdfFontType = -1;
            if (font.FontFamily.Name == "Arial")
            {
                // The style tests run in order and each later match overrides the earlier one. For
                // Arial bold italic the kind goes Helvetica, HelveticaBold, HelveticaOblique and
                // ends at HelveticaBoldOblique.
                pdfFontType = (int)EvTP.Helvetica;
                if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
                {
                    pdfFontType = (int)EvTP.HelveticaBold;
                }
                if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    pdfFontType = (int)EvTP.HelveticaOblique;
                }
                if ((font.Style & FontStyle.Bold) == FontStyle.Bold && (font.Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    pdfFontType = (int)EvTP.HelveticaBoldOblique;
                }
            }
            else if (font.FontFamily.Name == "Courier New")
            {
                pdfFontType = (int)EvTP.Courier;
                if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
                {
                    pdfFontType = (int)EvTP.CourierBold;

                }
                if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    pdfFontType = (int)EvTP.CourierOblique;
                }
                if ((font.Style & FontStyle.Bold) == FontStyle.Bold && (font.Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    pdfFontType = (int)EvTP.CourierBoldOblique;
                }
            }
            else if (font.FontFamily.Name == "Times New Roman")
            {
                pdfFontType = (int)EvTP.TimesNewRoman;
                if ((font.Style & FontStyle.Bold) == FontStyle.Bold)
                {
                    pdfFontType = (int)EvTP.TimesNewRomanBold;
                }
                if ((font.Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    pdfFontType = (int)EvTP.TimesNewRomanOblique;
                }
                if ((font.Style & FontStyle.Bold) == FontStyle.Bold && (font.Style & FontStyle.Italic) == FontStyle.Italic)
                {
                    pdfFontType = (int)EvTP.TimesNewRomanBoldOblique;
                }
            }
            else if (font.FontFamily.Name == "Wingdings")
            {
                // Style is ignored for Wingdings.
                pdfFontType = (int)EvTP.Wingdings;
            }

            if (pdfFontType == -1)
            {
                result = new PdfFont(font, name, (int)font.Size, PdfFontEncoding.WinAnsiEncoding);
            }
            else
            {
                result = new PdfFont((EvTP)pdfFontType, name, (int)font.Size, PdfFontEncoding.WinAnsiEncoding);
            }

            return result;
        }

        /// <summary>
        /// A TrueType font comes back as a clone of the stored font. A standard kind gets a new
        /// font with the table entry's family, style and unit at the full fontSize. A standard kind
        /// absent from standardFonts returns null.
        /// </summary>
        public static Font ToFont(PdfFont font)
        {
            if (font.isTrueType)
            {
                return (Font)font.GetFont().Clone();
            }

            if (standardFonts.ContainsKey(font.GetKind()))
            {
                Font temp = (Font)standardFonts[font.GetKind()];
                return new Font(temp.FontFamily.Name, font.GetFontSize(), temp.Style, temp.Unit);
            }

            return null;
        }

        public static string GetBaseFontName(EvTP type)
        {
            return (string)baseFontNames[type];
        }

        /// <summary>
        /// Measures each character from code 32 up at 12 points on a screen Graphics, then scales
        /// so the widest character becomes 1000. Integer division runs before the bold factor: a
        /// width of 6 with a maximum of 12 gives 500, and 600 for a bold font.
        /// </summary>
        public void CalculateWidths()
        {
            Font helvetica = new Font(this.font.FontFamily, 12, this.font.Style);
            Graphics graph = Graphics.FromHwnd(System.IntPtr.Zero);
            int maxWidth = 0;
            string ss = string.Empty;
            int currWidth = 0;
            for (int i = 32; i < this.widths.Length; i++)
            {
                ss = System.Convert.ToChar(i).ToString();
                currWidth = (int)graph.MeasureString(ss, helvetica).Width;
                this.widths[i] = currWidth;
                if (maxWidth < currWidth)
                {
                    maxWidth = currWidth;
                }
            }

            //I have to do this to correct computed widths
            float correctBold = helvetica.Bold ? 1.2f : 1;
            // The test is i <= 32, so code 32's measured width is also replaced by 300.
            for (int i = 0; i < this.widths.Length; i++)
            {
                if (i <= 32)
                {
                    this.widths[i] = 300;
                }
                else
                {
                    this.widths[i] = (int)((((this.widths[i])) * 1000 / maxWidth) * correctBold);
                }
            }
        }

        public override void WriteContent(StreamWriter sw)
        {
            this.WriteHeader(sw);
            // Each entry is a name/value pair inside the dictionary opened by WriteHeader; the
            // encoding value is the enum member's name.
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} /{1}", PdfObjectIds.fv1Z, this.subtype));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} /{1}", PdfObjectIds.ev1P, this.GetResourceName()));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} /{1}", PdfObjectIds.bv1q, this.baseFontName));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} /{1}", PdfObjectIds.Yv12, this.encoding));
            // The first character code is 0, so widths[i] is the width of code i.
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}", PdfObjectIds.ev1A, 0));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} {1}", PdfObjectIds.Wv1F, this.lastChar));
            sw.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} [", PdfObjectIds.Tv1c));
            for (int i = 0; i < this.widths.Length; i++)
            {
                sw.Write(this.widths[i].ToString() + " ");
                // A line break follows index 20 and every 20th index after it, so the first line
                // holds 21 numbers and later lines hold 20.
                if (i % 20 == 0 && i > 0)
                {
                    sw.Write(System.Environment.NewLine);
                }
            }

            sw.WriteLine("]");
            // The descriptor is the same for every TrueType font: flags 32 and a bounding box of
            // four zeros.
            if (this.isTrueType)
            {
                sw.WriteLine("/FontDescriptor");
                sw.WriteLine("<</Type /FontDescriptor");
                sw.WriteLine("/Flags 32");
                sw.WriteLine("/FontBBox [0 0 0 0]>>");
            }

            this.WriteFooter(sw);
        }

        /// <summary>
        /// Strips spaces from the family name and appends the style. Times New Roman bold gives
        /// TimesNewRoman,Bold, and bold italic appends ,BoldItalic.
        /// </summary>
        private static string GetTrueTypeFontName(Font helvetica)
        {
            string common = helvetica.FontFamily.Name.Replace(" ", "");

            if (helvetica.Bold && helvetica.Italic)
            {
                return common + ",BoldItalic";
            }
            else
            {
                if (helvetica.Bold)
                {
                    return common + ",Bold";
                }
                else
                {
                    if (helvetica.Italic)
                    {
                        return common + ",Italic";
                    }
                    else
                    {
                        return common;
                    }
                }
            }
        }

        /// <summary>
        /// Each entry is an 8.25-point font. Wingdings is stored as bold italic, and ToFont carries
        /// that style over.
        /// </summary>
        private static void InitStandardFonts()
        {
            standardFonts = new Hashtable();
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.Helvetica, new Font("Arial", 8.25f));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.HelveticaBold, new Font("Arial", 8.25f, FontStyle.Bold));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.HelveticaOblique, new Font("Arial", 8.25f, FontStyle.Italic));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.HelveticaBoldOblique, new Font("Arial", 8.25f, FontStyle.Bold | FontStyle.Italic));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.Courier, new Font("Courier New", 8.25f));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.CourierBold, new Font("Courier New", 8.25f, FontStyle.Bold));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.CourierOblique, new Font("Courier New", 8.25f, FontStyle.Italic));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.CourierBoldOblique, new Font("Courier New", 8.25f, FontStyle.Bold | FontStyle.Italic));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.TimesNewRoman, new Font("Times New Roman", 8.25f));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.TimesNewRomanBold, new Font("Times New Roman", 8.25f, FontStyle.Bold));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.TimesNewRomanOblique, new Font("Times New Roman", 8.25f, FontStyle.Italic));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.TimesNewRomanBoldOblique, new Font("Times New Roman", 8.25f, FontStyle.Bold | FontStyle.Italic));
            WinUtils.FixFPU();
            standardFonts.Add(EvTP.Wingdings, new Font("Wingdings", 8.25f, FontStyle.Bold | FontStyle.Italic));
        }

        /// <summary>
        /// Wingdings maps to ZapfDingbats, and the Times oblique kinds map to Times-Italic and
        /// Times-BoldItalic. Symbol is the only key here that standardFonts lacks.
        /// </summary>
        private static void InitBaseFontNames()
        {
            baseFontNames = new Hashtable();
            baseFontNames.Add(EvTP.Helvetica, "Helvetica");
            baseFontNames.Add(EvTP.HelveticaBold, "Helvetica-Bold");
            baseFontNames.Add(EvTP.HelveticaOblique, "Helvetica-Oblique");
            baseFontNames.Add(EvTP.HelveticaBoldOblique, "Helvetica-BoldOblique");
            baseFontNames.Add(EvTP.TimesNewRoman, "Times-Roman");
            baseFontNames.Add(EvTP.TimesNewRomanBold, "Times-Bold");
            baseFontNames.Add(EvTP.TimesNewRomanOblique, "Times-Italic");
            baseFontNames.Add(EvTP.TimesNewRomanBoldOblique, "Times-BoldItalic");
            baseFontNames.Add(EvTP.Courier, "Courier");
            baseFontNames.Add(EvTP.CourierBold, "Courier-Bold");
            baseFontNames.Add(EvTP.CourierOblique, "Courier-Oblique");
            baseFontNames.Add(EvTP.CourierBoldOblique, "Courier-BoldOblique");
            baseFontNames.Add(EvTP.Symbol, "Symbol");
            baseFontNames.Add(EvTP.Wingdings, "ZapfDingbats");
        }
    }
}
