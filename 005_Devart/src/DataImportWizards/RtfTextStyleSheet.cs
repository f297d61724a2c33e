/*
 * Builds the RTF font table from the export options and gives out each font by role, for use as
 * \fN references. Entry 0 is a static default font shared by every table, and it matches \deff0 in
 * the document header. Entries 1 to 6 come from the paragraph, table and page header and footer
 * settings, and each list position equals its font index.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Devart.Shell;
using Devart.SytaTor;
using Devart.SytaTor.DataExport.Rtf;

namespace DataImportWizards
{
	internal class RtfFontTable
	{
		private List<RtfFont> textStyles;
		private static RtfFont def;

		static RtfFontTable()
		{
			def = new RtfFont(0, VisualStyleConstants.FontUI);
		}

		public static RtfFont GetDefaultFont()
		{
			return def;
		}

		public RtfFontTable(RtfOptions options)
		{
			IList<RtfFont> textStyles = new List<RtfFont>();
			
			textStyles.Add(def);
			textStyles.Add(new RtfFont(1, options.Paragraph.Font));
			textStyles.Add(new RtfFont(2, options.Paragraph.Font));
			textStyles.Add(new RtfFont(3, options.TableStyle.HeaderFont));
			textStyles.Add(new RtfFont(4, options.TableStyle.Font));
			textStyles.Add(new RtfFont(5, options.PageOptions.PageHeader.Font));
			textStyles.Add(new RtfFont(6, options.PageOptions.PageFooter.Font));

			this.textStyles = new List<RtfFont>(textStyles);
		}

		public RtfFont Header
		{
			get { return textStyles[1]; }
		}

		public RtfFont GetParagraphFont()
		{
			return textStyles[2];
		}

		public RtfFont GetPageHeaderFont()
		{
			return textStyles[5];
		}

		public RtfFont GetPageFooterFont()
		{
			return textStyles[6];
		}

		public RtfFont GetTableHeaderFont()
		{
			return textStyles[3];
		}

		public RtfFont GetTableFont()
		{
			return textStyles[4];
		}

		public void WriteFontTable(StreamWriter writer)
		{
			writer.Write(@"{\fonttbl");
			// Fonts are written in list order, which equals index order, so the \fN numbers match
			// the positions the getters use.
			foreach (RtfFont textStyle in textStyles)
			{
				textStyle.WriteFont(writer);
			}
			writer.Write("}");
			writer.WriteLine();
		}
	}

	internal class RtfFont
	{
		private Font font;
		private int index;

		public RtfFont(int index, Font font)
		{
			SetIndex(index);
			SetFont(font);
		}

		public Font GetFont()
		{
			return font;
		}

		public void SetFont(Font value)
		{
			font = value;
		}

		public int GetIndex()
		{
			return index;
		}

		private void SetIndex(int value)
		{
			index = value;
		}

		/// <summary>
		/// E.g. index 3 with a font named Arial gives "{\f3\fnil Arial;}". \fnil leaves the family
		/// unspecified, so only the name identifies the font.
		/// </summary>
		public void WriteFont(StreamWriter writer)
		{
			writer.Write(@"{\f");
			writer.Write(index);
			writer.Write(@"\fnil ");
			writer.Write(font.Name);
			writer.Write(";}");
		}
	}
}
