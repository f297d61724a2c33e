/*
 * Builds the RTF color table from the export options and hands out its entries by role, so that
 * text, table cells and page header and footer can refer to a color by its index. The position of
 * an entry in the list is its index. Slot 0 stays null because RTF reserves entry 0 for the
 * automatic color, which WriteTable writes as the lone semicolon after \colortbl. The table must
 * be written before any content that uses an index.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

using Devart.SytaTor.DataExport.Rtf;

namespace DataImportWizards
{
	internal class RtfColorTable
	{
		/// <summary>
		/// Each list position equals the index stored in its RtfColor, and every getter below
		/// relies on that numbering.
		/// </summary>
		private List<RtfColor> colors;
		public RtfColorTable(RtfOptions options)
		{
			colors = new List<RtfColor>();

			RtfColor nullColor = null;
			colors.Add(nullColor);
			colors.Add(new RtfColor(1, options.Paragraph.Color));
			// The paragraph color appears twice so that the title text (index 1) and the closing
			// paragraph (index 2) each get their own entry.
			colors.Add(new RtfColor(2, options.Paragraph.Color));
			colors.Add(new RtfColor(3, options.TableStyle.HeaderForeColor));
			colors.Add(new RtfColor(4, options.TableStyle.ForeColor));
			colors.Add(new RtfColor(5, options.TableStyle.AlternatingForeColor));
			colors.Add(new RtfColor(6, options.TableStyle.BorderColor));
			colors.Add(new RtfColor(7, options.TableStyle.HeaderBackColor));
			colors.Add(new RtfColor(8, options.TableStyle.BackColor));
			colors.Add(new RtfColor(9, options.TableStyle.AlternatingBackColor));
			colors.Add(new RtfColor(10, options.PageOptions.PageHeader.Color));
			colors.Add(new RtfColor(11, options.PageOptions.PageFooter.Color));
		}

		public RtfColor Header
		{
			get { return colors[1]; }
		}
		public RtfColor GetParagraphColor()
		{
			return colors[2];
		}
		public RtfColor GetPageHeaderColor()
		{
			return colors[10];
		}

		public RtfColor GetPageFooterColor()
		{
			return colors[11];
		}

		public RtfColor GetTableHeaderColor()
		{
			return colors[3];
		}
		public RtfColor GetTableForeColor()
		{
			return colors[4];
		}
		public RtfColor GetAlternatingForeColor()
		{
			return colors[5];
		}
		public RtfColor GetBorderColor()
		{
			return colors[6];
		}
		public RtfColor GetHeaderBackColor()
		{
			return colors[7];
		}
		public RtfColor GetBackColor()
		{
			return colors[8];
		}
		public RtfColor GetAlternatingBackColor()
		{
			return colors[9];
		}

		public void WriteTable(StreamWriter writer)
		{
			writer.Write(@"{\colortbl;");

			// The loop starts at 1 to skip the null placeholder, whose slot the semicolon above
			// already fills.
			for (int i = 1; i < colors.Count; i++)
			{
				colors[i].WriteColor(writer);
			}

			writer.Write("}");
			writer.WriteLine();
		}
	}

	internal class RtfColor
	{
		private Color color;
		private int index;

		public RtfColor(int index, Color color)
		{
			this.index = index;
			this.color = color;
		}

		public Color GetColor()
		{
			return this.color;
		}

		public int GetIndex()
		{
			return this.index;
		}

		/// <summary>
		/// Writes one entry, e.g. Color.Red gives "\red255\green0\blue0;". Alpha is ignored.
		/// </summary>
		public void WriteColor(StreamWriter writer)
		{
			writer.Write(@"\red");
			writer.Write(color.R);
			writer.Write(@"\green");
			writer.Write(color.G);
			writer.Write(@"\blue");
			writer.Write(color.B);
			writer.Write(";"); // Terminating semicolon is required
		}
	}
}
