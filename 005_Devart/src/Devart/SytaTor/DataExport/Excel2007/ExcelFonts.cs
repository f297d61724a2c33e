/*
 * Builds the font list of a stylesheet from System.Drawing fonts and colors and maps keys chosen
 * by the caller to font indices. The constructor replaces any existing Fonts with an empty list,
 * so the first font added gets index 0. Add appends the font, refreshes the count attribute, saves
 * the stylesheet and records the index. GetFontIndex throws InvalidOperationException for a key
 * that was never added.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Devart.SytaTor.DataExport.Excel2007
{
	internal class ExcelFonts
	{
		private Dictionary<string, uint> dictionary = new Dictionary<string, uint>();

		public ExcelFonts(Stylesheet stylesheet)
		{
			this.stylesheet = stylesheet;
			this.stylesheet.Fonts = new Fonts();
		}

		public void Add(string key, System.Drawing.Font font, System.Drawing.Color color)
		{
			this.stylesheet.Fonts.AppendChild(CreateFont(font, color));
			this.stylesheet.Fonts.Count = (uint)this.stylesheet.Fonts.Count();
			stylesheet.Save();

			this.dictionary.Add(key, (uint)(this.stylesheet.Fonts.Count() - 1));
		}

		public uint GetFontIndex(string key)
		{
			uint fontIndex;

			if (dictionary.TryGetValue(key, out fontIndex))
			{
				return fontIndex;
			}
			else
			{
				throw new InvalidOperationException(String.Format("Font '{0}' not found", key));
			}
		}

		private static DocumentFormat.OpenXml.Spreadsheet.Font CreateFont(System.Drawing.Font font, System.Drawing.Color color)
		{
			var output = new DocumentFormat.OpenXml.Spreadsheet.Font();
			output.FontName = new FontName() { Val = new StringValue(font.FontFamily.Name) };

			// An explicit color becomes uppercase ARGB hex; Color.Empty falls back to theme color
			// 1.
			if (color != System.Drawing.Color.Empty)
				output.Color = new DocumentFormat.OpenXml.Spreadsheet.Color() { Rgb = HexBinaryValue.FromString(String.Format("{0:x2}{1:x2}{2:x2}{3:x2}", color.A, color.R, color.G, color.B).ToUpper()) };
			else
				output.Color = new DocumentFormat.OpenXml.Spreadsheet.Color() { Theme = 1U };

			output.FontFamilyNumbering = new FontFamilyNumbering() { Val = 2 };
			// The size is taken in points whatever unit the System.Drawing font was created with.
			output.FontSize = new FontSize() { Val = font.SizeInPoints };

			// Bold, italic, underline and strike elements are added only when set, so a plain font
			// carries none of them.
			if (font.Bold)
				output.Bold = new Bold() { Val = font.Bold };

			if (font.Italic)
				output.Italic = new Italic() { Val = font.Italic };

			if (font.Underline)
				output.Underline = new Underline() { Val = font.Underline ? UnderlineValues.Single : UnderlineValues.None };

			if (font.Strikeout)
				output.Strike = new Strike() { Val = font.Strikeout };

			return output;
		}

		private Stylesheet stylesheet;
	}
}
