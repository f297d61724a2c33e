using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.IO;
using System.Drawing;

namespace Devart.SytaTor.DataExport.Rtf
{
	/// <summary>
	/// Represents a rtf table header
	/// </summary>
	internal class RtfTableHeader
	{
		public RtfTableHeader()
		{
			// Indexes match RtfColorTable: 6 border, 7 header back, 8 body back.
			_rtfBorder = new RtfColor(6, Color.Black);
			_rtfBackColor = new RtfColor(7, Color.White);
			_rtfBackColor = new RtfColor(8, Color.White);
		}

		#region Public Properties

		/// <summary>
		/// Write a background color for rows to stream if true
		/// </summary>
		public bool UseBackColor
		{
			set { _useBackColor = value; }
		}

		public bool RepeatTableHeader
		{
			set { _repeatTableHeader = value; }
		}

		/// <summary>
		/// Gets or sets a list of cell widths (in twips)
		/// </summary>
		public int[] CellWidth
		{
			set
			{
				_cellWidth = value;
			}
		}

		public VerticalAlignment VerticalAlignment
		{
			set { _verticalAlignment = value; }
		}

		/// <summary>
		/// Gets or sets a border line in twips
		/// </summary>
		public int BorderWidth
		{
			set { _borderWidth = value; }
		}

		/// <summary>
		/// Gets or sets a border line color
		/// </summary>
		public RtfColor BorderColor
		{
			set { _rtfBorder = value; }
		}

		/// <summary>
		/// Gets or sets a background color
		/// </summary>
		public RtfColor BackColor
		{
			set { _rtfBackColor = value; }
		}
		#endregion

		#region Public members

		/// <summary>
		/// Writes a rtf table header into a stream
		/// </summary>
		/// <param name="writer">Writer to use</param>
		public void Write(StreamWriter writer)
		{
			// "\trowd" resets row defaults; these definitions must come before the row's cells are
			// written.
			writer.Write(@"\trowd");

			if (_repeatTableHeader)
			{
				// "\trhdr" marks the row as a header that word processors repeat on each page.
				writer.Write(@"\irow1 \irowband1 \trhdr ");
			}

			// Each "\cellx" gives the cell's right edge from the left margin, so the widths must
			// be cumulative and ascending.
			for (var i = 0; i < _cellWidth.GetLength(0); i++)
				WriteColumn(i, writer);

			writer.WriteLine();
		}
		#endregion

		#region Private members
		private void WriteColumn(int i, StreamWriter writer)
		{
			// Top is the RTF default, so nothing is written for it.
			if (_verticalAlignment != VerticalAlignment.Top)
			{
				writer.Write(@"\clvertal");
				if (_verticalAlignment == VerticalAlignment.Bottom)
					writer.Write(@"b");
				else if (_verticalAlignment == VerticalAlignment.Center)
					writer.Write(@"c");
			}

			if (_useBackColor)
			{
				writer.Write(@"\clcbpat");
				writer.Write(_rtfBackColor.ColorIndex);
			}

			writer.Write(@"\clbrdrt");
			WriteBorderElement(writer);
			writer.Write(@"\clbrdrl");
			WriteBorderElement(writer);
			writer.Write(@"\clbrdrb");
			WriteBorderElement(writer);
			writer.Write(@"\clbrdrr");
			WriteBorderElement(writer);
			writer.Write(@"\cellx");
			writer.Write(_cellWidth[i]);
		}

		private void WriteBorderElement(StreamWriter writer) 
		{
			writer.Write(@"\brdrs");

			// Widths of 0 or less write no "\brdrw", leaving the reader's default width.
			if (_borderWidth > 0) {
				writer.Write(@"\brdrw");
				writer.Write(_borderWidth);
			}

			// Black borders write no colour index and use the reader default; this compares full
			// Color values, so a named Black and an equal ARGB value differ.
			if (_rtfBorder.Color != Color.Black) {
				writer.Write(@"\brdrcf");
				writer.Write(_rtfBorder.ColorIndex);
			}
		}

		#endregion

		#region private fields

		private int[] _cellWidth;

		private RtfColor _rtfBorder;

		private RtfColor _rtfBackColor;

		private bool _useBackColor = true;

		private bool _repeatTableHeader = false;

		private VerticalAlignment _verticalAlignment = VerticalAlignment.Top;

		private int _borderWidth = 1;

		#endregion
	}

	/// <summary>
	/// Represents a rtf table row
	/// </summary>
	internal class RtfRow : ReadOnlyCollection<RtfCell>
	{
		/// <summary>
		/// The collection is read-only to callers; cells are added only here through Items, so the
		/// column count is fixed.
		/// </summary>
		public RtfRow(int colCount) : base(new List<RtfCell>())
		{
			for (int i = 0; i < colCount; i++)
			{
				Items.Add(new RtfCell());
			}
		}

		#region Public properties

		/// <summary>
		/// Gets or sets a row background color 
		/// </summary>
		public RtfColor BackColor
		{
			get { return _backColor; }
			set { _backColor = value; }
		}

		/// <summary>
		/// If true write a table body back color
		/// </summary>
		public bool UseBackColor
		{
			get { return _useBackColor; }
			set { _useBackColor = value; }
		}

		/// <summary>
		/// Gets or sets the row text color
		/// </summary>
		public RtfColor RtfForeColor
		{
			get { return _rtfForeColor; }
			set { _rtfForeColor = value; }
		}

		/// <summary>
		/// Gets or sets a <see cref="Devart.SytaTor.DataExport.Rtf.RtfFont"/> object
		/// that represents a row font
		/// </summary>
		public RtfFont RtfFont
		{
			get { return _rtfFont; }
			set { _rtfFont = value; }
		}
		#endregion

		#region Public members

		/// <summary>
		/// Writes a rtf table row in a stream
		/// </summary>
		/// <param name="writer">Writer to use</param>
		public void Write(StreamWriter writer)
		{
			// Row settings override each cell's colour and font on every write, so per-cell values
			// set earlier are lost.
			foreach (RtfCell cell in this)
			{
				if (UseBackColor)
				{
					cell.UseBackColor = true;
					cell.BackColor = BackColor;
				}
				else
				{
					cell.UseBackColor = false;
				}
				cell.RtfColor = RtfForeColor;
				cell.RtfFont = RtfFont;
				cell.Write(writer);
			}

			writer.Write(@"\row");
			writer.WriteLine();
		}
		#endregion

		#region Private Fields

		RtfColor _backColor;

		RtfColor _rtfForeColor;

		RtfFont _rtfFont;

		bool _useBackColor;
		#endregion
	}

	/// <summary>
	/// Represents a rtf table cell
	/// </summary>
	internal class RtfCell : RtfParagraph
	{
		#region public properties

		/// <summary>
		/// Gets or sets the cell background color
		/// </summary>
		public RtfColor BackColor
		{
			set
			{
				_backColor = value;
			}
		}

		/// <summary>
		/// If true write a background color to stream
		/// </summary>
		public bool UseBackColor
		{
			set { _useBackColor = value; }
		}
		#endregion

		#region Public members

		/// <summary>
		/// Writes a table cell into a stream
		/// </summary>
		/// <param name="writer">Writer to use</param>
		public override void Write(StreamWriter writer)
		{
			writer.Write(@"\pard\intbl");
			writer.Write(@"\li");
			writer.Write(cellMargin);
			writer.Write(@"\ri");
			writer.Write(cellMargin);

			if (_useBackColor)
			{
				// White is treated as no shading, so no "\cbpat" is written; ToArgb compares
				// colour values rather than names. Needs BackColor set whenever UseBackColor is
				// true.
				if (_backColor.Color.ToArgb() != Color.White.ToArgb())
				{
					writer.Write(@"\cbpat");
					writer.Write(_backColor.ColorIndex);
				}
			}

			// The cell's font index is never 1 or 2, so the base writes neither "\pard" nor a
			// closing "\par" or "}".
			base.Write(writer);

			writer.Write(@"\cell");
		}
		#endregion

		#region Private Fields

		/// <summary>
		/// Cell text indent on both sides, in twips.
		/// </summary>
		const int cellMargin = 30;

		RtfColor _backColor;

		bool _useBackColor;
		#endregion

	}
}
