/*
 * Draws a schematic preview of a table grid. The grid has a drop shadow along its bottom and right
 * edges, an optional header row, and data rows in alternating even/odd colors. Each cell shows its
 * format string filled with the 1-based column number. Every appearance property stores its value
 * and calls Invalidate, so OnPaint redraws from the fields. OnPaint paints the shadow and calls
 * DrawRow once per row, and DrawRow takes its border pen from either BorderWidth or CreatePen. The
 * shadow color comes from the shell's visual style service, which the constructor subscribes to
 * and Dispose unsubscribes from.
 */
namespace DataImportWizards
{
	using Devart.SytaTor.DataExport.Excel;
	using Devart.Shell;
	using Devart.Shell.Common.Utils;
	using Devart.Shell.Controls;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Globalization;
	using System.Windows.Forms;

	internal class TablePreviewControl : ScalableControl
	{
		private Font cellFont;

		private Font headerFont;

		/// <summary>
		/// Used only when useLineStyle is true; otherwise borders use borderColor and borderWidth.
		/// </summary>
		private LineStyles lineStyle;

		private bool useLineStyle;

		private bool showHeader;

		private string headerText;

		private string rowFormat;

		private Color evenRowBackColor = Color.White;

		private Color oddRowBackColor = Color.White;

		private Color evenRowForeColor = Color.Black;

		private Color oddRowForeColor = Color.Black;

		private Color headerBackColor = Color.White;

		private Color headerForeColor = Color.Black;

		private Color borderColor = Color.Black;

		/// <summary>
		/// Not exposed as a property; ApplyVisualStyle sets it from the visual style service.
		/// </summary>
		private Color shadowColor = Color.Gray;

		private int borderWidth = 1;

		/// <summary>
		/// Counts all rows, including the header row when showHeader is true; OnPaint and DrawRow
		/// divide the client height by it, so it must be nonzero.
		/// </summary>
		private int rowCount = 5;

		/// <summary>
		/// OnPaint and DrawRow divide the client width by it, so it must be nonzero.
		/// </summary>
		private int columnCount = 2;

		/// <summary>
		/// Pixels reserved at the right and bottom of the client area for the shadow strips.
		/// </summary>
		private int gridPadding = 4;

		[Category("Properties")]
		public string HeaderText
		{
			get
			{
				return headerText;
			}
			set
			{
				headerText = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public string RowFormat
		{
			get
			{
				return rowFormat;
			}
			set
			{
				rowFormat = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public bool UseLineStyle
		{
			get
			{
				return useLineStyle;
			}
			set
			{
				useLineStyle = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public bool ShowHeader
		{
			get
			{
				return showHeader;
			}
			set
			{
				showHeader = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public LineStyles LineStyle
		{
			get
			{
				return lineStyle;
			}
			set
			{
				lineStyle = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public Color EvenRowBackColor
		{
			get
			{
				return evenRowBackColor;
			}
			set
			{
				evenRowBackColor = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public Color OddRowBackColor
		{
			get
			{
				return oddRowBackColor;
			}
			set
			{
				oddRowBackColor = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public Color EvenRowForeColor
		{
			get
			{
				return evenRowForeColor;
			}
			set
			{
				evenRowForeColor = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public Color OddRowForeColor
		{
			get
			{
				return oddRowForeColor;
			}
			set
			{
				oddRowForeColor = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public Color HeaderForeColor
		{
			get
			{
				return headerForeColor;
			}
			set
			{
				headerForeColor = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public Color HeaderBackColor
		{
			get
			{
				return headerBackColor;
			}
			set
			{
				headerBackColor = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public Color BorderColor
		{
			get
			{
				return borderColor;
			}
			set
			{
				borderColor = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public int BorderWidth
		{
			get
			{
				return borderWidth;
			}
			set
			{
				// Values above 3 are ignored and leave the width unchanged; there is no lower
				// bound here.
				if (value <= 3)
				{
					borderWidth = value;
					Invalidate();
				}
			}
		}

		[Category("Properties")]
		public Font CellFont
		{
			get
			{
				return cellFont;
			}
			set
			{
				cellFont = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public Font HeaderFont
		{
			get
			{
				return headerFont;
			}
			set
			{
				headerFont = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public int RowCount
		{
			get
			{
				return rowCount;
			}
			set
			{
				rowCount = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public int ColumnCount
		{
			get
			{
				return columnCount;
			}
			set
			{
				columnCount = value;
				Invalidate();
			}
		}

		[Category("Properties")]
		public int GridPadding
		{
			get
			{
				return gridPadding;
			}
			set
			{
				gridPadding = value;
				Invalidate();
			}
		}

		public TablePreviewControl()
		{
			InitializeComponent();
			// Separate copies, so CellFont and HeaderFont start as the control's font but can be
			// replaced independently.
			cellFont = (Font)Font.Clone();
			headerFont = (Font)Font.Clone();
			// Cell sizes depend on the client size, so ResizeRedraw repaints the whole grid on
			// every resize, and double buffering keeps those repaints from flickering.
			base.DoubleBuffered = true;
			base.ResizeRedraw = true;
			IVisualStyleService service = ServiceManager.GetService<IVisualStyleService>();
			if (service != null)
			{
				service.StyleChanged += OnVisualStyleChanged;
				// Applied at once so the shadow color matches the current style before the first
				// paint.
				ApplyVisualStyle(service);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				IVisualStyleService service = ServiceManager.GetService<IVisualStyleService>();
				if (service != null)
				{
					// Detaching stops the service from holding on to this control and calling it
					// after disposal.
					service.StyleChanged -= OnVisualStyleChanged;
				}
			}
			base.Dispose(disposing);
		}

		private void DrawRow(Graphics graphics, string format, Color foreColor, Color backColor, Font font, int rowIndex)
		{
			// Fonts above 12 points are replaced by a 12-point font of the same family and style,
			// keeping text within rows sized from the client height.
			if (font.Size > 12f)
			{
				WinUtils.FixFPU();
				font = new Font(font.FontFamily, 12f, font.Style);
			}
			// Example with the designer size 481x139, padding 4, 5 rows and 2 columns: rowHeight =
			// 135 / 5 = 27 and columnWidth = 477 / 2 = 238. Integer division leaves any remainder
			// pixels unpainted.
			int rowHeight = (base.ClientRectangle.Height - GridPadding) / RowCount;
			int columnWidth = (base.ClientRectangle.Width - GridPadding) / ColumnCount;
			StringFormat stringFormat = new StringFormat();
			stringFormat.LineAlignment = StringAlignment.Center;
			stringFormat.Alignment = StringAlignment.Near;
			using (Pen pen = ((!UseLineStyle) ? new Pen(BorderColor, BorderWidth) : CreatePen(LineStyle, BorderColor)))
			{
				// Pen width used to offset edge cells; for line styles it is the pen's width of 0
				// to 3, truncated to int.
				int penWidth = ((!UseLineStyle) ? BorderWidth : ((int)pen.Width));
				for (int i = 0; i < ColumnCount; i++)
				{
					Rectangle cellRect = new Rectangle(i * columnWidth, rowIndex * rowHeight, columnWidth, rowHeight);
					// When a border wider than 1 pixel sits on the top or left client edge, the
					// cell moves in by that width so the outer part of the stroke is not clipped;
					// the width is not reduced, so the cell shifts rather than narrows.
					if (cellRect.X == 0 && penWidth > 1)
					{
						cellRect.X = penWidth;
					}
					if (cellRect.Y == 0 && penWidth > 1)
					{
						cellRect.Y = penWidth;
					}
					// CreatePen gives Double no distinct pen, so that style is shown by insetting
					// each cell by one pixel on every side.
					if (UseLineStyle && LineStyle == LineStyles.Double)
					{
						cellRect.Inflate(-1, -1);
					}
					using (SolidBrush brush = new SolidBrush(backColor))
					{
						using (SolidBrush brush2 = new SolidBrush(foreColor))
						{
							graphics.FillRectangle(brush, cellRect);
							// A 2-pixel left inset keeps text off the border; the rectangle is
							// restored afterwards so the border is drawn around the full cell.
							cellRect.X += 2;
							cellRect.Width -= 2;
							// The format receives the 1-based column index as argument {0}; for
							// example, "Column {0}" gives "Column 1" and "Column 2".
							graphics.DrawString(string.Format(CultureInfo.CurrentCulture, format, i + 1), font, brush2, cellRect, stringFormat);
							cellRect.X -= 2;
							cellRect.Width += 2;
						}
					}
					// The None style yields a zero-width pen, and skipping DrawRectangle for it
					// leaves cells without borders.
					if (pen.Width > 0f)
					{
						graphics.DrawRectangle(pen, cellRect);
					}
				}
			}
		}

		/// <summary>
		/// Starts from a solid 1-pixel pen in the given color and changes only the dash or width
		/// for each listed style; any other style, such as Double, keeps that solid 1-pixel pen.
		/// </summary>
		public static Pen CreatePen(LineStyles lineStyle, Color color)
		{
			Pen pen = new Pen(color);
			if (lineStyle == LineStyles.Dashed)
			{
				pen.DashStyle = DashStyle.Dash;
			}
			else if (lineStyle == LineStyles.Dotted)
			{
				// A custom pattern of 2 on and 2 off, separate from Hair, which uses the built-in
				// Dot style.
				pen.DashPattern = new float[4]
				{
					2f,
					2f,
					2f,
					2f
				};
			}
			else if (lineStyle == LineStyles.Medium)
			{
				pen.Width = 2f;
			}
			else if (lineStyle == LineStyles.Thick)
			{
				pen.Width = 3f;
			}
			else if (lineStyle == LineStyles.None)
			{
				pen.Width = 0f;
			}
			else if (lineStyle == LineStyles.Hair)
			{
				pen.DashStyle = DashStyle.Dot;
			}
			return pen;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			base.Name = "TablePreviewControl";
			base.Size = new Size(481, 139);
			this.ResumeLayout(false);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;
			int rowHeight = (base.ClientRectangle.Height - GridPadding) / RowCount;
			int columnWidth = (base.ClientRectangle.Width - GridPadding) / ColumnCount;
			// Two strips GridPadding thick: one under the grid shifted right by GridPadding, and
			// one to the right of the grid shifted down by GridPadding. With two 238-pixel columns
			// the right strip starts at x = 476.
			using (SolidBrush brush = new SolidBrush(shadowColor))
			{
				Rectangle shadowRect = default(Rectangle);
				shadowRect.Width = columnWidth * ColumnCount;
				shadowRect.Height = GridPadding;
				shadowRect.X = GridPadding;
				shadowRect.Y = rowHeight * RowCount;
				graphics.FillRectangle(brush, shadowRect);
				shadowRect.Width = GridPadding;
				shadowRect.Height = rowHeight * RowCount;
				shadowRect.X = columnWidth * ColumnCount;
				shadowRect.Y = GridPadding;
				graphics.FillRectangle(brush, shadowRect);
			}
			// The header takes row index 0 and uses HeaderText as its format string, with the
			// header colors and font.
			if (ShowHeader)
			{
				DrawRow(graphics, HeaderText, HeaderForeColor, HeaderBackColor, headerFont, 0);
			}
			// Data rows fill the remaining RowCount slots. Parity counts only data rows, so the
			// first data row gets the even colors whether or not a header is shown.
			for (int i = 0; i < RowCount - (ShowHeader ? 1 : 0); i++)
			{
				DrawRow(graphics, RowFormat, (i % 2 == 0) ? EvenRowForeColor : OddRowForeColor, (i % 2 == 0) ? EvenRowBackColor : OddRowBackColor, cellFont, i + (ShowHeader ? 1 : 0));
			}
		}

		private void OnVisualStyleChanged(object sender, EventArgs e)
		{
			ApplyVisualStyle((IVisualStyleService)sender);
		}

		private void ApplyVisualStyle(IVisualStyleService visualStyleService)
		{
			// Only the shadow color follows the visual style; the other colors stay as set through
			// the properties.
			shadowColor = visualStyleService.GetColor(SkinColors.VisualStudio2015EditorViewBackground);
		}
	}
}
