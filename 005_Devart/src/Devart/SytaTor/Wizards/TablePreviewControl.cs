using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell;
using Microsoft.Win32;

namespace Devart.SytaTor.Wizards
{
	/// <summary>
	/// Summary description for TablePreviewControl.
	/// </summary>
	internal class TablePreviewControl : ScalableControl
	{
		private Font textFont;
		private Font headerFont;
		private DataExport.Excel.LineStyles lineStyle;
		private bool excelStyle;
		private bool printHeader;
		private string headerString;
		private string itemString;
		private Color rowBackColor = Color.White;
		private Color altRowBackColor = Color.White;
		private Color rowTextColor = Color.Black;
		private Color rowAltTextColor = Color.Black;
		private Color headerBackColor = Color.White;
		private Color headerTextColor = Color.Black;
		private Color borderColor = Color.Black;
		private Color shadowColor = Color.Gray;
		private int borderWidth = 1;
		private int rowCount = 5;
		private int colCount = 2;
		private int shadowSize = 4;

		public TablePreviewControl()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Fonts are cloned so later changes to the control's Font do not alter the preview
			// fonts.
			this.textFont = (Font)this.Font.Clone();
			this.headerFont = (Font)this.Font.Clone();

			this.DoubleBuffered = true;
			ResizeRedraw = true;

			IVisualStyleService visualStyleService = ServiceManager.GetService<IVisualStyleService>();
			if (visualStyleService != null)
			{
				visualStyleService.StyleChanged += new EventHandler(OnStyleChanged);
				// The handler runs once immediately so the shadow colour matches the current style
				// before the first paint.
				OnStyleChanged(visualStyleService, EventArgs.Empty);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The handler is removed on dispose so the service does not keep this control
				// alive or call into a disposed control.
				IVisualStyleService visualStyleService = ServiceManager.GetService<IVisualStyleService>();
				if (visualStyleService != null)
					visualStyleService.StyleChanged -= OnStyleChanged;
			}
			base.Dispose(disposing);
		}

		#region Properties

		/// <summary>
		/// Gets or sets the header string.
		/// </summary>
		/// <value>The header string.</value>
		[System.ComponentModel.Category("Properties")]
		public string HeaderString
		{
			get { return headerString; }
			set
			{
				headerString = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the item string.
		/// </summary>
		/// <value>The item string.</value>
		[System.ComponentModel.Category("Properties")]
		public string ItemString
		{
			get { return itemString; }
			set
			{
				itemString = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether [excel style].
		/// </summary>
		/// <value><c>true</c> if [excel style]; otherwise, <c>false</c>.</value>
		[System.ComponentModel.Category("Properties")]
		public bool ExcelStyle
		{
			get { return excelStyle; }
			set
			{
				excelStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to print header.
		/// </summary>
		[System.ComponentModel.Category("Properties")]
		public bool PrintHeader
		{
			get { return printHeader; }
			set
			{
				printHeader = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the Excel line style.
		/// </summary>
		/// <value>The line style.</value>
		[System.ComponentModel.Category("Properties")]
		public DataExport.Excel.LineStyles LineStyle
		{
			get { return lineStyle; }
			set
			{
				lineStyle = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of a row.
		/// </summary>
		/// <value>The color of the row.</value>
		[System.ComponentModel.Category("Properties")]
		public Color RowBackColor
		{
			get { return rowBackColor; }
			set
			{
				rowBackColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of an alternated row.
		/// </summary>
		/// <value>The alternated color of the row.</value>
		[System.ComponentModel.Category("Properties")]
		public Color AltRowBackColor
		{
			get { return altRowBackColor; }
			set
			{
				altRowBackColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of a row text..
		/// </summary>
		/// <value>The color of the row text.</value>
		[System.ComponentModel.Category("Properties")]
		public Color RowTextColor
		{
			get { return rowTextColor; }
			set
			{
				rowTextColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of an alternated row text.
		/// </summary>
		/// <value>The alternated color of the row text.</value>
		[System.ComponentModel.Category("Properties")]
		public Color RowAltTextColor
		{
			get { return rowAltTextColor; }
			set
			{
				rowAltTextColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of a header text.
		/// </summary>
		/// <value>The color of the header text.</value>
		[System.ComponentModel.Category("Properties")]
		public Color HeaderTextColor
		{
			get { return headerTextColor; }
			set
			{
				headerTextColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of a header background.
		/// </summary>
		/// <value>The color of the header background.</value>
		[System.ComponentModel.Category("Properties")]
		public Color HeaderBackColor
		{
			get { return headerBackColor; }
			set
			{
				headerBackColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the color of a border.
		/// </summary>
		/// <value>The color of the border.</value>
		[System.ComponentModel.Category("Properties")]
		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				borderColor = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the width of a border.
		/// </summary>
		/// <value>The width of the border.</value>
		[System.ComponentModel.Category("Properties")]
		public int BorderWidth
		{
			get { return borderWidth; }
			set
			{
				// Widths above 3 are silently ignored and the previous width is kept; values of 3
				// or less, including zero and negatives, are accepted.
				if (value <= 3)
				{
					borderWidth = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets or sets the font.
		/// </summary>
		/// <value>The font.</value>
		[System.ComponentModel.Category("Properties")]
		public Font TextFont
		{
			get { return textFont; }
			set
			{
				textFont = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the header font.
		/// </summary>
		/// <value>The header font.</value>
		[System.ComponentModel.Category("Properties")]
		public Font HeaderFont
		{
			get { return headerFont; }
			set
			{
				headerFont = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the number of the rows.
		/// </summary>
		/// <value>The number of the rows.</value>
		[System.ComponentModel.Category("Properties")]
		public int RowCount
		{
			get { return rowCount; }
			set
			{
				rowCount = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the number of the columns.
		/// </summary>
		/// <value>The number of the columns.</value>
		[System.ComponentModel.Category("Properties")]
		public int ColCount
		{
			get { return colCount; }
			set
			{
				colCount = value;
				Invalidate();
			}
		}

		/// <summary>
		/// Gets or sets the size of the shadow.
		/// </summary>
		/// <value>The size of the shadow.</value>
		[System.ComponentModel.Category("Properties")]
		public int ShadowSize
		{
			get { return shadowSize; }
			set
			{
				shadowSize = value;
				Invalidate();
			}
		}

		#endregion

		#region Implementation

		private void DrawRow(Graphics graphics, string text, Color rowTextColor, Color rowBackColor, Font rowFont, int row)
		{
			// Font can be too large
			if (rowFont.Size > 12)
			{
				// Probably casued by switching inside RDP session
				WinUtils.FixFPU();
				rowFont = new Font(rowFont.FontFamily, 12, rowFont.Style);
			}

			// Cell size is integer division after reserving the shadow strip, e.g. a 139-pixel
			// height with a 4-pixel shadow and 5 rows gives 27-pixel rows. RowCount or ColCount of
			// zero throws DivideByZeroException.
			int rowHeight = (ClientRectangle.Height - ShadowSize) / RowCount;
			int colWidth = (ClientRectangle.Width - ShadowSize) / ColCount;

			StringFormat format = new StringFormat();
			format.LineAlignment = StringAlignment.Center;
			format.Alignment = StringAlignment.Near;

			using (Pen pen = (ExcelStyle) ? CreateExcelPen(LineStyle, BorderColor) : new Pen(BorderColor, BorderWidth))
			{
				// In Excel style the width comes from the pen built for the line style (0, 1, 2 or
				// 3) rather than from BorderWidth.
				int _borderWidth = (ExcelStyle) ? (int)pen.Width : BorderWidth;

				for (int col = 0; col < ColCount; col++)
				{
					Rectangle rect = new Rectangle(col * colWidth, row * rowHeight, colWidth, rowHeight);

					// Cells touching the left or top edge are shifted in by the border width so a
					// thick border is not clipped by the control edge.
					if (rect.X == 0 && _borderWidth > 1)
						rect.X = _borderWidth;

					if (rect.Y == 0 && _borderWidth > 1)
						rect.Y = _borderWidth;
					// Double lines are drawn one pixel inside the cell so they do not overlap the
					// neighbouring cell's border.
					if (ExcelStyle && LineStyle == DataExport.Excel.LineStyles.Double)
						rect.Inflate(-1, -1);
					using (SolidBrush backgroundBrush = new SolidBrush(rowBackColor))
						using (SolidBrush textBrush = new SolidBrush(rowTextColor))
						{
							graphics.FillRectangle(backgroundBrush, rect);
							// Text is padded 2 pixels from the left edge; the rectangle is
							// restored afterwards so the border is drawn around the full cell.
							rect.X += 2;
							rect.Width -= 2;
							// The text is a format string whose {0} receives the 1-based column
							// number, e.g. "Column {0}" becomes "Column 2" for the second column.
							graphics.DrawString(string.Format(CultureInfo.CurrentCulture, text, col+ 1), rowFont, textBrush, rect, format);
							rect.X -= 2;
							rect.Width += 2;
						}

					// A zero-width pen is skipped, which is how the None line style shows no
					// borders.
					if (pen.Width > 0)
						graphics.DrawRectangle(pen, rect);
				}
			}
		}

		/// <summary>
		/// Creates a new <see cref="T:System.Drawing.Pen"/> with Excel paramenters.
		/// </summary>
		/// <returns>A new instance of the <see cref="T:System.Drawing.Pen"/> class.</returns>
		public static Pen CreateExcelPen(DataExport.Excel.LineStyles lineStyle, Color borderColor)
		{
			// Styles not listed here, such as Thin, keep the default one-pixel solid pen. The
			// caller owns and must dispose the returned pen.
			Pen pen = new Pen(borderColor);

			if (lineStyle == DataExport.Excel.LineStyles.Dashed)
				pen.DashStyle = DashStyle.Dash;
			else if (lineStyle == DataExport.Excel.LineStyles.Dotted)
				pen.DashPattern = new float[] { 2, 2, 2, 2 };
			else if (lineStyle == DataExport.Excel.LineStyles.Medium)
				pen.Width = 2;
			else if (lineStyle == DataExport.Excel.LineStyles.Thick)
				pen.Width = 3;
			else if (lineStyle == DataExport.Excel.LineStyles.None)
				pen.Width = 0;
			else if (lineStyle == DataExport.Excel.LineStyles.Hair)
				pen.DashStyle = DashStyle.Dot;

			return pen;
		}

		private void InitializeComponent()
		{
			this.SuspendLayout();
			this.Name = "TablePreviewControl";
			this.Size = new System.Drawing.Size(481, 139);
			this.ResumeLayout(false);
		}
		#endregion

		#region Overridden
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics graphics = e.Graphics;

			// These sizes must match DrawRow's calculation so the shadow lines up with the grid
			// edge.
			int rowHeight = (ClientRectangle.Height - ShadowSize) / RowCount;
			int colWidth = (ClientRectangle.Width - ShadowSize) / ColCount;

			using (SolidBrush shadowBrush = new SolidBrush(shadowColor))
			{
				Rectangle rect = new Rectangle();
				rect.Width = colWidth * ColCount;
				rect.Height = ShadowSize;
				// The bottom shadow starts ShadowSize pixels right of the grid's left edge, and
				// the right shadow ShadowSize pixels below its top, giving an offset drop shadow.
				rect.X = ShadowSize;
				rect.Y = rowHeight * RowCount;
				graphics.FillRectangle(shadowBrush, rect);

				rect.Width = ShadowSize;
				rect.Height = rowHeight * RowCount;
				rect.X = colWidth * ColCount;
				rect.Y = ShadowSize;
				graphics.FillRectangle(shadowBrush, rect);
			}
			// When a header is shown it takes row 0 and the data rows fill the remaining RowCount
			// - 1 rows.
			if (PrintHeader)
			{
				DrawRow(graphics, HeaderString, HeaderTextColor, HeaderBackColor, headerFont, 0);
			}

			for (int row = 0; row < RowCount - (PrintHeader ? 1 : 0); row++)
			{
				// Row colours alternate by data row index, so the first row after the header
				// always uses the primary colours.
				DrawRow(
					graphics,
					ItemString,
					(row % 2 == 0) ? RowTextColor : RowAltTextColor,
					(row % 2 == 0) ? RowBackColor : AltRowBackColor,
					textFont,
					row + (PrintHeader ? 1 : 0));
			}
		}

		#endregion

		#region Private methods

		private void OnStyleChanged(object sender, EventArgs e)
		{
			// The sender is cast to the style service, so this handler must only be attached to
			// IVisualStyleService events.
			UpdateStyleColors((IVisualStyleService)sender);
		}

		private void UpdateStyleColors(IVisualStyleService visualStyleService)
		{
			shadowColor = visualStyleService.GetColor(SkinColors.ShadowColor);
		}

		#endregion
	}
}
