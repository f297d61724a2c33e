/*
 * Builds the RTF color table from the export options and gives each colored element a fixed slot,
 * so paragraphs and table parts can refer to it by index. The constructor fills the list in slot
 * order, the named properties read those slots back, and Write emits the \colortbl group in that
 * same order. A list position, its RtfColor's index and the RTF \cfN number therefore agree.
 */
using System.Collections.Generic;
using System.Drawing;
using System.IO;

namespace Devart.SytaTor.DataExport.Rtf
{
	internal class RtfColorTable
	{
		public RtfColorTable(RtfOptions Options)
		{
			_colors = new List<RtfColor>();
			RtfColor rtfColor = null;
			// Slot 0 stays null. RTF reserves entry 0 for the auto color, which a paragraph with
			// no color reaches through \cf0.
			_colors.Add(rtfColor);
			// Header and Footer share the paragraph color but keep separate slots 1 and 2.
			_colors.Add(new RtfColor(1, Options.Paragraph.Color));
			_colors.Add(new RtfColor(2, Options.Paragraph.Color));
			_colors.Add(new RtfColor(3, Options.TableStyle.HeaderForeColor));
			_colors.Add(new RtfColor(4, Options.TableStyle.ForeColor));
			_colors.Add(new RtfColor(5, Options.TableStyle.AlternatingForeColor));
			_colors.Add(new RtfColor(6, Options.TableStyle.BorderColor));
			_colors.Add(new RtfColor(7, Options.TableStyle.HeaderBackColor));
			_colors.Add(new RtfColor(8, Options.TableStyle.BackColor));
			_colors.Add(new RtfColor(9, Options.TableStyle.AlternatingBackColor));
			_colors.Add(new RtfColor(10, Options.PageOptions.PageHeader.Color));
			_colors.Add(new RtfColor(11, Options.PageOptions.PageFooter.Color));
		}

		public RtfColor Header
		{
			get { return _colors[1]; }
		}

		public RtfColor Footer
		{
			get { return _colors[2]; }
		}

		public RtfColor PageHeader
		{
			get { return _colors[10]; }
		}

		public RtfColor PageFooter
		{
			get { return _colors[11]; }
		}

		public RtfColor TableHeaderFore
		{
			get { return _colors[3]; }
		}

		public RtfColor TableBodyFore
		{
			get { return _colors[4]; }
		}

		public RtfColor TableAlternatingFore
		{
			get { return _colors[5]; }
		}

		public RtfColor TableBorder
		{
			get { return _colors[6]; }
		}

		public RtfColor TableHeaderBack
		{
			get { return _colors[7]; }
		}

		public RtfColor TableBodyBack
		{
			get { return _colors[8]; }
		}

		public RtfColor TableAlternatingBack
		{
			get { return _colors[9]; }
		}

		public void Write(StreamWriter writer)
		{
			// The ';' right after \colortbl is the empty entry 0. That is why the loop below
			// starts at 1 and never touches the null slot.
			writer.Write("{\\colortbl;");

			for (int i = 1; i < _colors.Count; i++)
				_colors[i].Write(writer);

			writer.Write("}");
			writer.WriteLine();
		}

		#region Private Fields

		List<RtfColor> _colors;

		#endregion
	}

	internal class RtfColor
	{
		public RtfColor(int colorIndex, Color color)
		{
			_colorIndex = colorIndex;
			_color = color;
		}

		public Color Color
		{
			get { return _color; }
		}

		public int ColorIndex
		{
			get { return _colorIndex; }
		}

		/// <summary>
		/// Writes one table entry. Pure red, for example, gives \red255\green0\blue0; and the
		/// semicolon ends the entry.
		/// </summary>
		public void Write(StreamWriter writer)
		{
			writer.Write("\\red");
			writer.Write(_color.R);
			writer.Write("\\green");
			writer.Write(_color.G);
			writer.Write("\\blue");
			writer.Write(_color.B);
			writer.Write(";");
		}

		#region Private Fields

		Color _color;
		int _colorIndex;

		#endregion
	}
}
