/*
 * Describes one font resource for the PDF export and writes it as a font object with a width list.
 * FromGdi chooses between the two constructors. Arial, Courier New, Times New Roman and Wingdings
 * map to built-in Type1 base fonts whose widths come from fixed tables. Any other family becomes a
 * TrueType font whose widths are measured through GDI+. Two static tables, filled once by the
 * static constructor, link each Type1 value to its base font name and to a GDI+ template font,
 * which ToGdi uses to turn a PdfFont back into a Font.
 */
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.DataExport.Pdf
{
	internal class PdfFont : PdfObject
	{
		private int _fontSize;
		private string _subType;
		private string _name;
		private string _fontBase;
		private PdfFontEncoding _encoding;
		private int _charMax;
		private int[] _itemWidths;
		private Font _gdiFont;
		private PostScriptType1Font _psFontType;
		private bool _needFontDescriptor;

		/// <summary>
		/// Maps each Type1 value to its base font name. Symbol is present here but absent from
		/// _functions.
		/// </summary>
		private static Hashtable _fonts;
		/// <summary>
		/// Maps each Type1 value except Symbol to a GDI+ template font at size 8.25. Callers reuse
		/// only its family, style and unit.
		/// </summary>
		private static Hashtable _functions;

		static PdfFont()
		{
			InitFonts();
			InitFunctions();
		}

		/// <summary>
		/// Used for families with no Type1 match. The base name comes from the family and style.
		/// Widths are measured at once by CalcFontWidth, which reads _gdiFont, so that field must
		/// be set before the call.
		/// </summary>
		public PdfFont(Font fontgdi, string name, int size, PdfFontEncoding encoding)
		{
			_fontSize = size;
			Comment = "Pdf font";
			_subType = PdfConfigRes.FontTrueType;
			_name = name;
			_fontBase = FontToString(fontgdi);
			Type = PdfConfigRes.TypeFont;
			_charMax = 255;
			// Holds 256 entries, codes 0 to 255, matching LastChar 255.
			_itemWidths = new int[_charMax + 1];
			_encoding = encoding;
			_gdiFont = fontgdi;
			CalcFontWidth();
			// Only fonts built by this constructor get a descriptor, and ToGdi also uses this flag
			// to tell the two kinds apart.
			_needFontDescriptor = true;
		}

		/// <summary>
		/// Widths come from a fixed table instead of measurement. The array allocated first is
		/// replaced, so the number of widths written is that table's length, and no descriptor is
		/// written.
		/// </summary>
		public PdfFont(PostScriptType1Font font, string name, int size, PdfFontEncoding encoding)
		{
			_fontSize = size;
			_psFontType = font;
			Comment = "Pdf font";
			_subType = PdfConfigRes.FontType1;
			_name = name;
			_fontBase = NativeToString(font);
			Type = PdfConfigRes.TypeFont;
			_charMax = 255;
			_itemWidths = new int[_charMax];
			_encoding = encoding;
			// The GDI+ font takes the template's family at two units below the requested size.
			_gdiFont = NativeToGdi(font, size - 2);
			_itemWidths = GetNativeWidths(font);
		}

		public string Name
		{
			get { return _name; }
		}

		public Font FontGDI
		{
			get { return _gdiFont; }
		}

		public int Size
		{
			get { return _fontSize; }
		}

		public PostScriptType1Font NativeFont
		{
			get { return _psFontType; }
		}

		/// <summary>
		/// All styles of one family share one table. A value with no case returns null.
		/// </summary>
		public static int[] GetNativeWidths(PostScriptType1Font font)
		{
			switch (font)
			{
				case PostScriptType1Font.Helvetica:
				case PostScriptType1Font.HelveticaOblique:
				case PostScriptType1Font.HelveticaBold:
				case PostScriptType1Font.HelveticaBoldOblique:
					return PdfConfigRes.WidthsHelvetica;

				case PostScriptType1Font.Courier:
				case PostScriptType1Font.CourierOblique:
				case PostScriptType1Font.CourierBold:
				case PostScriptType1Font.CourierBoldOblique:
					return PdfConfigRes.WidthsCourier;

				case PostScriptType1Font.TimesRoman:
				case PostScriptType1Font.TimesItalic:
				case PostScriptType1Font.TimesBold:
				case PostScriptType1Font.TimesBoldItalic:
					return PdfConfigRes.WidthsTimes;

				case PostScriptType1Font.ZapfDingbats:
					return PdfConfigRes.WidthsZapf;

				case PostScriptType1Font.Symbol:
					return PdfConfigRes.WidthsZapf;
			}
			return null;
		}

		/// <summary>
		/// Only the template's family is used, so the result has regular style. A value missing
		/// from _functions, such as Symbol, has no template to read.
		/// </summary>
		public static Font NativeToGdi(PostScriptType1Font font, int size)
		{
			return new Font( ((Font)_functions[font]).FontFamily, size);
		}

		/// <summary>
		/// The family name must match exactly, so any other spelling falls through to TrueType.
		/// Within a family the style tests run in order, and the combined bold-and-italic test
		/// comes last so it overrides the single ones. For example, Times New Roman bold italic at
		/// 10.5 becomes TimesBoldItalic at size 10, because the size is truncated to int.
		/// </summary>
		public static PdfFont FromGdi(Font font, string name)
		{
			PdfFont pdfFont = null;
			int type = -1;

			if(font.FontFamily.Name == "Arial")
			{
				type = (int)PostScriptType1Font.Helvetica;

				if((font.Style & FontStyle.Bold) == FontStyle.Bold)
					type = (int)PostScriptType1Font.HelveticaBold;
				if((font.Style & FontStyle.Italic) == FontStyle.Italic)
					type = (int)PostScriptType1Font.HelveticaOblique;
				if((font.Style & FontStyle.Bold) == FontStyle.Bold &&
					(font.Style & FontStyle.Italic) == FontStyle.Italic)
					type = (int)PostScriptType1Font.HelveticaBoldOblique;
			}
			else if(font.FontFamily.Name == "Courier New")
			{
				type = (int)PostScriptType1Font.Courier;

				if((font.Style & FontStyle.Bold) == FontStyle.Bold)
					type = (int)PostScriptType1Font.CourierBold;
				if((font.Style & FontStyle.Italic) == FontStyle.Italic)
					type = (int)PostScriptType1Font.CourierOblique;
				if((font.Style & FontStyle.Bold) == FontStyle.Bold &&
					(font.Style & FontStyle.Italic) == FontStyle.Italic)
					type = (int)PostScriptType1Font.CourierBoldOblique;
			}
			else if(font.FontFamily.Name == "Times New Roman")
			{
				type = (int)PostScriptType1Font.TimesRoman;

				if((font.Style & FontStyle.Bold) == FontStyle.Bold)
					type = (int)PostScriptType1Font.TimesBold;
				if((font.Style & FontStyle.Italic) == FontStyle.Italic)
					type = (int)PostScriptType1Font.TimesItalic;
				if((font.Style & FontStyle.Bold) == FontStyle.Bold &&
					(font.Style & FontStyle.Italic) == FontStyle.Italic)
					type = (int)PostScriptType1Font.TimesBoldItalic;
			}
			else if (font.FontFamily.Name == "Wingdings")
				type = (int)PostScriptType1Font.ZapfDingbats;

			// Both paths use WinAnsi encoding.
			if (type == -1)
				pdfFont = new PdfFont(font, name, (int)font.Size, PdfFontEncoding.WinAnsiEncoding);
			else
				pdfFont = new PdfFont((PostScriptType1Font)type, name, (int)font.Size, PdfFontEncoding.WinAnsiEncoding);

			return pdfFont;
		}

		/// <summary>
		/// A GDI-built font returns a clone of its original, so the caller gets its own copy. A
		/// Type1 font is rebuilt from the template's family name, style and unit at this font's
		/// Size. Symbol has no template, so it returns null.
		/// </summary>
		public static Font ToGdi(PdfFont font)
		{
			if (font._needFontDescriptor)
			{
				return (Font)font.FontGDI.Clone();
			}
			if (_functions.ContainsKey(font.NativeFont))
			{
				Font f = (Font)_functions[font.NativeFont];
				return new Font(f.FontFamily.Name, font.Size, f.Style, f.Unit);
			}
			return null;
		}

		/// <summary>
		/// Returns null for a value missing from _fonts, since the Hashtable indexer gives null for
		/// an unknown key.
		/// </summary>
		public static string NativeToString(PostScriptType1Font font)
		{
			return (string)_fonts[font];
		}

		public void CalcFontWidth()
		{
			// Measures codes 32 to 255 with a size-12 copy of the font, drawn on a Graphics
			// obtained from a zero window handle.
			Font f = new Font(_gdiFont.FontFamily, 12, _gdiFont.Style);
			Graphics g = Graphics.FromHwnd(System.IntPtr.Zero);

			int maxWidth = 0;
			string s = string.Empty;
			int gWidth = 0;
			for (int i = 32; i < _itemWidths.Length; ++i)
			{
				s = System.Convert.ToChar(i).ToString();
				gWidth = (int)g.MeasureString(s, f).Width;
				_itemWidths[i] = gWidth;
				if (maxWidth < gWidth)
					maxWidth = gWidth;
			}

			// After measuring, widths are scaled so that the widest glyph maps to 1000, then
			// multiplied by 1.2 for bold.
			float k = f.Bold ? 1.2f : 1f;
			// Codes 0 to 32 get 300, which replaces the measured width of code 32. For example,
			// with a widest glyph of 20, a glyph of 7 gives 7*1000/20 = 350 by integer division,
			// or 420 when bold.
			for (int j = 0; j < _itemWidths.Length; ++j)
			{
				if (j <= 32)
					_itemWidths[j] = 300;
				else
					_itemWidths[j] = (int) ((double) (_itemWidths[j]*1000/maxWidth)*k);
			}
		}

        /// <summary>
        /// The encoding enum is written by its member name as a PDF name. Name must not start with
        /// a slash, since one is added here.
        /// </summary>
        public override void Write(StreamWriter writer)
		{
			WriteBegin(writer);

			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} /{1}", PdfConfigRes.FontSubtype, _subType) );
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} /{1}", PdfConfigRes.FontName, Name) );
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} /{1}", PdfConfigRes.FontBase, _fontBase) );
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} /{1}", PdfConfigRes.FontEncoding, _encoding) );
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} {1}", PdfConfigRes.FontFirstChar, 0) );
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} {1}", PdfConfigRes.FontLastChar, _charMax) );
			writer.WriteLine( string.Format(CultureInfo.InvariantCulture
                , "{0} [", PdfConfigRes.FontWidths));
			// A line break follows entries 20, 40, 60 and so on, so the first line holds 21 widths
			// and each later line holds 20.
			for(int i = 0; i < _itemWidths.Length; ++i)
			{
				writer.Write(_itemWidths[i] + " ");
				if (i % 20 == 0 && i > 0)
				{
					writer.Write(System.Environment.NewLine);
				}
			}
			writer.WriteLine("]");
			// The descriptor is written inline with fixed flags and box values rather than as a
			// separate object.
			if (_needFontDescriptor)
			{
				writer.WriteLine(@"/FontDescriptor");
				writer.WriteLine(@"<</Type /FontDescriptor");
				writer.WriteLine(@"/Flags 32");
				writer.WriteLine(@"/FontBBox [0 0 0 0]>>");
				writer.WriteLine(@">>");
			}
			WriteEnd(writer);
		}

		/// <summary>
		/// Removes spaces from the family name and appends a style suffix. For example, a bold
		/// family "My Font" gives "MyFont,Bold". Underline and strikeout are dropped.
		/// </summary>
		private static string FontToString(Font font)
		{
			string basefont = font.FontFamily.Name.Replace(" ", "");
			if(font.Bold && font.Italic)
				return basefont + ",BoldItalic";
			else if(font.Bold)
				return basefont + ",Bold";
			else if(font.Italic)
				return basefont + ",Italic";
			else
				return basefont;
		}

		/// <summary>
		/// Each template is built at size 8.25. ZapfDingbats uses Wingdings bold italic, and Symbol
		/// gets no entry.
		/// </summary>
		private static void InitFunctions()
		{
			_functions = new Hashtable();

			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.Helvetica, new Font("Arial", 8.25f));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.HelveticaBold, new Font("Arial", 8.25f, FontStyle.Bold));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.HelveticaOblique, new Font("Arial", 8.25f, FontStyle.Italic));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.HelveticaBoldOblique, new Font("Arial", 8.25f, FontStyle.Bold | FontStyle.Italic));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.Courier, new Font("Courier New", 8.25f));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.CourierBold, new Font("Courier New", 8.25f, FontStyle.Bold));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.CourierOblique, new Font("Courier New", 8.25f, FontStyle.Italic));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.CourierBoldOblique, new Font("Courier New", 8.25f, FontStyle.Bold | FontStyle.Italic));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.TimesRoman, new Font("Times New Roman", 8.25f));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.TimesBold, new Font("Times New Roman", 8.25f, FontStyle.Bold));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.TimesItalic, new Font("Times New Roman", 8.25f, FontStyle.Italic));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.TimesBoldItalic, new Font("Times New Roman", 8.25f, FontStyle.Bold | FontStyle.Italic));
			WinUtils.FixFPU();
			_functions.Add(PostScriptType1Font.ZapfDingbats, new Font("Wingdings", 8.25f, FontStyle.Bold | FontStyle.Italic));
		}

		/// <summary>
		/// NativeToString reads this table, and its names are written as the font's base name.
		/// </summary>
		private static void InitFonts()
		{
			_fonts = new Hashtable();
			_fonts.Add(PostScriptType1Font.Helvetica, "Helvetica");
			_fonts.Add(PostScriptType1Font.HelveticaBold, "Helvetica-Bold");
			_fonts.Add(PostScriptType1Font.HelveticaOblique, "Helvetica-Oblique");
			_fonts.Add(PostScriptType1Font.HelveticaBoldOblique, "Helvetica-BoldOblique");
			_fonts.Add(PostScriptType1Font.TimesRoman, "Times-Roman");
			_fonts.Add(PostScriptType1Font.TimesBold, "Times-Bold");
			_fonts.Add(PostScriptType1Font.TimesItalic, "Times-Italic");
			_fonts.Add(PostScriptType1Font.TimesBoldItalic, "Times-BoldItalic");
			_fonts.Add(PostScriptType1Font.Courier, "Courier");
			_fonts.Add(PostScriptType1Font.CourierBold, "Courier-Bold");
			_fonts.Add(PostScriptType1Font.CourierOblique, "Courier-Oblique");
			_fonts.Add(PostScriptType1Font.CourierBoldOblique, "Courier-BoldOblique");
			_fonts.Add(PostScriptType1Font.Symbol, "Symbol");
			_fonts.Add(PostScriptType1Font.ZapfDingbats, "ZapfDingbats");
		}
	}
}
