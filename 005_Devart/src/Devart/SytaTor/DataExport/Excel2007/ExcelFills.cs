/*
 * Builds the fill list of a stylesheet and maps keys chosen by the caller to fill indices, so a
 * fill can later be looked up by key. The constructor replaces any existing Fills and seeds the
 * pattern fills None and Gray125. Fills from Add therefore get indices from 2 upward. Each append
 * updates the count attribute and saves the stylesheet.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Devart.SytaTor.DataExport.Excel2007
{
	internal class ExcelFills
	{
		private Dictionary<string, uint> dictionary = new Dictionary<string, uint>();

		public ExcelFills(Stylesheet stylesheet)
		{
			this.stylesheet = stylesheet;
			this.stylesheet.Fills = new Fills();
			AddBaseFill(PatternValues.None);
			AddBaseFill(PatternValues.Gray125);
		}

		public void Add(string key, System.Drawing.Color color)
		{
			var fill = new Fill();
			var patternFill = new PatternFill();
			patternFill.PatternType = PatternValues.Solid;

			// Color.Empty leaves out the foreground color; any other color is written as uppercase
			// ARGB hex, e.g. Color.Red becomes FFFF0000.
			if (color != System.Drawing.Color.Empty)
			{
				patternFill.ForegroundColor = new ForegroundColor();

				patternFill.ForegroundColor.Rgb = HexBinaryValue.FromString(string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", color.A, color.R, color.G, color.B).ToUpper());
			}

			patternFill.BackgroundColor = new BackgroundColor();
			patternFill.BackgroundColor.Rgb = HexBinaryValue.FromString("FFFFFFFF");

			fill.PatternFill = patternFill;

			this.stylesheet.Fills.AppendChild(fill);
			this.stylesheet.Fills.Count = (uint)fill.Parent.Elements<Fill>().Count();
			stylesheet.Save();

			// The new fill is the last child, so its index is the child count minus one; a key
			// already present makes Dictionary.Add throw.
			this.dictionary.Add(key, (uint)(this.stylesheet.Fills.Count() - 1));
		}

		private void AddBaseFill(PatternValues value)
		{
			var fill = new Fill();
			var patternFill = new PatternFill();
			patternFill.PatternType = value;
			fill.PatternFill = patternFill;

			this.stylesheet.Fills.AppendChild(fill);
			this.stylesheet.Fills.Count = (uint)fill.Parent.Elements<Fill>().Count();
			stylesheet.Save();
		}

		/// <summary>
		/// Unknown keys raise InvalidOperationException rather than returning a default index.
		/// </summary>
		public uint GetFillIndex(string key)
		{
			uint fillIndex;

			if (dictionary.TryGetValue(key, out fillIndex))
				return fillIndex;
			else
				throw new InvalidOperationException(String.Format("Fill '{0}' not found", key));
		}

		private Stylesheet stylesheet;
	}
}
