/*
 * Draws raw import text as a grid of fixed-size monospace cells, one character per cell, scrolled
 * by the offsets kept in ScrollableGridBase. Painting reads SkipLines, HeaderPosition, Ranges and
 * Markers from the parent TextPreviewControl. It layers character highlights, selected column
 * ranges, a hatch over skipped lines, a header band and marker lines over the text. The cell size
 * is measured once per process by GetCellSize, and OnPaint divides by it, so GetCellSize must run
 * before the first paint that has lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using Devart.SytaTor.DataImport;
using Devart.Shell;

namespace DataImportWizards
{
	internal class TextPreviewGrid : ScrollableGridBase 
	{
		private TextPreviewControl parentControl;
		/// <summary>
		/// Static, so one measurement is shared by every grid; it stays empty until GetCellSize
		/// runs.
		/// </summary>
		private static Size fontMonoSize = Size.Empty;
		private IList<string> _Lines = new List<string>();
		private Color _selectionFontColor;
		private Color _markerColor;
		private static int maxlinechars;
		/// <summary>
		/// Zero-based index of the first data row. Highlights and range fills begin there, and the
		/// rows above it are hatched when the parent skips lines.
		/// </summary>
		private int _contentPosition;
		private int _headerPosition;
		/// <summary>
		/// Widest line in characters seen so far. It only grows through SetMaxLength and returns to
		/// 0 in ClearLines.
		/// </summary>
		private int _contentWidth;
		/// <summary>
		/// Longest line of the current lines, capped at 300000, and the column where the dotted end
		/// line is drawn.
		/// </summary>
		private int _contentWidthChars;
		/// <summary>
		/// Each occurrence toggles character highlighting off or on while a row is painted.
		/// </summary>
		private char _quoteChar;
		private Dictionary<string, CharHighlight> _charsections;
		private Color _separatorMarkColor;
		
		public TextPreviewGrid(TextPreviewControl parentControl)
		{
			this.parentControl = parentControl;
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (parentControl!=null)
					parentControl = null;
			}
			base.Dispose(disposing);
		}
		/// <summary>
		/// Measures ten '=' characters and divides by ten to get a per-character width; for
		/// example, 73 px gives 7 by integer division.
		/// </summary>
		public Size GetCellSize()
		{
                if (fontMonoSize.IsEmpty) {
                    Control ctrl = new Control();
                    using(Graphics g = ctrl.CreateGraphics())
                    {
                        fontMonoSize = TextUtils.GetStringSize(g, "==========", VisualStyleConstants.FontMonotype);
                        fontMonoSize.Width = fontMonoSize.Width/10;
                    }
                    ctrl.Dispose();
                    maxlinechars= fontMonoSize.Width*12000;
                }
				return fontMonoSize;
		}
        public Color GetSelectionColor()
        {
            return _selectionFontColor;
        }

        public void SetSelectionColor(Color value)
        {
            _selectionFontColor = value;
        }

        public Color GetMarkerColor()
        {
            return _markerColor;
        }

        public void SetMarkerColor(Color value)
        {
            _markerColor = value;
        }

        public Color GetSkipHatchColor()
        {
            return _separatorMarkColor;
        }

        public void SetSkipHatchColor(Color value)
        {
            _separatorMarkColor = value;
        }

		/// <summary>
		/// Gets the first row of the preview that holds data.
		/// </summary>
		public int GetDataStartRow()
		{
			return _contentPosition;
		}

		/// <summary>
		/// Sets the first row of the preview that holds data.
		/// </summary>
		public void SetDataStartRow(int value)
		{
			if (_contentPosition != value)
			{
				_contentPosition = value;
				this.Invalidate();
			}
		}

        public char GetSeparatorChar()
        {
            return _quoteChar;
        }

        public void SetSeparatorChar(char value)
        {
            _quoteChar = value;
        }

		/// <summary>
		/// Gets or sets the header row of the preview.
		/// </summary>
		/// <values>
		/// The position of the header.
		/// </values>
		public int HeaderPosition
		{
			get { return _headerPosition; }
			set
			{
				if (_headerPosition != value)
				{
					_headerPosition = value;
					this.Invalidate(ClientRectangle);
				}
			}
		}

		/// <summary>
		/// Gets the lines contained in the preview.
		/// </summary>
		public IList<string> GetLines()
		{
			return _Lines;
		}

		/// <summary>
		/// Sets the lines contained in the preview.
		/// </summary>
		/// <param name="value">The lines of the preview.</param>
		public void SetLines(IList<string> value)
		{
                // The same list returns early. Null becomes an empty list but keeps the old
                // _contentWidth, since SetMaxLength only grows it. Otherwise ClearLines empties
                // the list being replaced, which the caller may still hold, and resets the width
                // so the new lines set it afresh.
                if (_Lines == value)
					return;
                if(value == null) {
                    _Lines = new List<string>();
                }
                else {
                    this.ClearLines();
                    _Lines = value;
                }
                _contentWidthChars = GetMaxLineLength(_Lines);
                SetMaxLength(_contentWidthChars);
				this.Invalidate();
		}

		/// <summary>
		/// Gets the maximum width of the line value when all lines are loaded
		/// </summary>
		public int GetLongestLineLength()
		{
			return _contentWidthChars;
		}

		/// <summary>
		/// Gets the maximum width in chars of all lines.
		/// </summary>
		public int GetMaxLength()
		{
			return _contentWidth;
		}

		/// <summary>
		/// Sets the maximum width in chars of all lines.
		/// </summary>
		/// <param name="value">The maximum width in chars of all lines.</param>
		public void SetMaxLength(int value)
		{
			if (value > _contentWidth)
			{
				_contentWidth = value;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Gets the maximum width of the content pixels.
		/// </summary>
		public int GetTextWidth()
		{
			return _contentWidth*fontMonoSize.Width;
		}

		/// <summary>
		/// Gets the view height in pixcels of all lines.
		/// </summary>
		public int GetTextHeight()
		{
			return _Lines.Count * fontMonoSize.Height;
		}

        /// <summary>
        /// Created on first use; GetCharFromSections reads the backing field directly, so an unused
        /// grid never allocates it.
        /// </summary>
        Dictionary<string, CharHighlight> charSections
        {
            get
            {
                if (_charsections == null)
                {
                    _charsections = new Dictionary<string, CharHighlight>();
                }
                return _charsections;
            }
        }

        /// <summary>
        /// Caps the result at 300000 characters, which bounds the end-line position and the width
        /// passed to SetMaxLength.
        /// </summary>
        private static int GetMaxLineLength(IList<string> lines)
        {
            var result = 0;
            for (var i = 0; i < lines.Count; i++)
            {
                if (lines[i].Length > result)
                {
                    result = lines[i].Length;
                    if(result > 300000) {
						result = 300000;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// A rule with an existing key replaces the old one.
        /// </summary>
        public void AddHighlightRule(string key, CharHighlight value)
        {
            charSections[key] = value;
            Invalidate();
        }

        public void RemoveHighlightRule(string key)
        {
            if (charSections.Remove(key))
                Invalidate();
        }

        public void ClearLines()
        {
            GetLines().Clear();
            _contentWidth = 0;
        }

        /// <summary>
        /// Raises the <see cref="E:System.Windows.Forms.Control.Paint"/> event.
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // With no lines, nothing is painted, not even the base background.
            if (GetLines().Count == 0)
                return;
            base.OnPaint(e);
            var gc = new GraphicsCache(e.Graphics);
            // get visible positions
            int horzfirst = -GetScrollX() / fontMonoSize.Width;
            int vertfirst = -GetScrollY() / fontMonoSize.Height;
            int horzcount = Width / fontMonoSize.Width;
            int vertcount = Height / fontMonoSize.Height;
            var y = GetContentTop();
            // content brush
            var brush = new SolidBrush(ForeColor);
            var stringFormat = new StringFormat();
            for (var irow = vertfirst; irow < vertcount + vertfirst && irow < GetLines().Count; irow++)
            {
                // For example, with '"' as the toggle character in a,"b,c",d, only the commas
                // outside the quotes are highlighted.
                var drawChars = true;
                var str = GetLines()[irow];
                var x = 2;
                for (var icol = horzfirst; icol < horzcount + horzfirst && icol < str.Length; icol++)
                {
                    var chr = str[icol];
                    var key = GetCharFromSections(chr);
                    if (chr == GetSeparatorChar())
                        drawChars = !drawChars;
                    // Highlights apply only to data rows and to the header row. _headerPosition is
                    // 1-based, hence the minus 1.
                    if (!String.IsNullOrEmpty(key) && (irow >= _contentPosition || irow == (_headerPosition - 1)) && drawChars)
                    {
                        using (var charBrush = new SolidBrush(charSections[key].HighlightColor))
                            e.Graphics.FillRectangle(charBrush, x, y, fontMonoSize.Width, fontMonoSize.Height);
                        e.Graphics.DrawRectangle(SystemPens.ControlDark, x, y, fontMonoSize.Width, fontMonoSize.Height - 1);
                    }
                    var rect = new Rectangle(x, y, fontMonoSize.Width, fontMonoSize.Height);
                    gc.DrawString(chr.ToString(), VisualStyleConstants.FontMonotype, brush, rect, stringFormat);
                    x = x + fontMonoSize.Width;
                }
                y += fontMonoSize.Height;
            }
            brush.Dispose();
            PaintRanges(e.Graphics, parentControl.Ranges);
            var internPen = new Pen(SystemColors.ControlDarkDark);
            internPen.DashStyle = DashStyle.Dot;
            // True whenever horzfirst is zero or more. The dotted line sits 4 px after the longest
            // line's last column, shifted left by the scrolled columns.
            if (horzcount - horzfirst <= horzcount)
            {
                int x = (_contentWidthChars - horzfirst) * GetCellSize().Width + 4;
                e.Graphics.DrawLine(internPen, x, 0, x, Height);
            }
            /* backround for skipping lines */
            if (parentControl.SkipLines > 0)
            {
                var w = ClientRectangle.Width;
                // The hatched band covers the rows before the first data row, but never more rows
                // than there are lines.
                var skipHeight = (GetDataStartRow() > _Lines.Count) ? (_Lines.Count * GetCellSize().Height) : (GetDataStartRow() * GetCellSize().Height);
                var h = GetContentTop() + GetScrollY();
                e.Graphics.DrawLine(internPen, 0, skipHeight + h, w, skipHeight + h);
                using (var hatchBrush = new HatchBrush(HatchStyle.LightUpwardDiagonal, Color.FromArgb(60, GetSkipHatchColor()), Color.Transparent))
                    e.Graphics.FillRectangle(hatchBrush, 0, h, w, skipHeight);
            }
            internPen.Dispose();
            //paint the headers rect
            if (parentControl.HeaderPosition > 0 && parentControl.HeaderPosition < _Lines.Count)
            {
                var width = ClientRectangle.Width - 1;
                // Returning here also skips the markers below.
                if (width <= 0) return;
                var y1 = (HeaderPosition * GetCellSize().Height) - GetCellSize().Height + GetContentTop() + GetScrollY();

                var hRectBrush = new LinearGradientBrush(new Rectangle(0, y1, width, GetCellSize().Height), Color.FromArgb(100, Color.White), Color.FromArgb(100, Color.SkyBlue), LinearGradientMode.Vertical);
                var hRectPen = new Pen(Color.SkyBlue);

                e.Graphics.FillRectangle(hRectBrush, 0, y1, width, GetCellSize().Height);
                e.Graphics.DrawRectangle(hRectPen, 0, y1, width, GetCellSize().Height);
                hRectBrush.Dispose();
                hRectPen.Dispose();
            }
            var rect1 = ClientRectangle;
            // draw markers
            this.PaintMarkers(e.Graphics, parentControl.Markers, rect1);
        }
        /// <summary>
        /// Snaps the scroll offset to whole cells. With 7 px cells and scrollX -70, position is 70;
        /// a marker at column 12 lies at 84, falls inside the shifted client rectangle, and is
        /// drawn at x = 14. A selected marker is drawn 2 px wide.
        /// </summary>
        private void PaintMarkers(Graphics g, List<Marker> markerList, Rectangle region)
		{
            var penMarker = new Pen(_markerColor);
            var square = GetCellSize().Width;
            var position = -GetScrollX() / square * square;
            foreach (var marker in markerList)
                if (marker.Visible)
                {
                    var x = marker.Position * square;
                    var tableRect = ClientRectangle;
                    tableRect.Offset(position, 0);
                    // don't draw marker if it is out of values region
                    if (tableRect.Contains(x, 0))
                    {
                        penMarker.Width = marker.Selected ? 2 : 1;
                        x = x - position;
                        g.DrawLine(penMarker, x, 0, x, region.Height);
                    }
                }
			penMarker.Dispose();
		}

		/// <summary>
		/// Fills each selected range's columns from the later of the data-start and header rows
		/// down by the full client height. With data start 3, header 1, 15 px rows and scrollY -30,
		/// two rows are scrolled off, so the fill starts one row below the content top.
		/// </summary>
		private void PaintRanges(Graphics g, List<Range> rangeList )
		{
            var brush = new SolidBrush(_selectionFontColor);
			var square = GetCellSize().Width;
            var absScrollOffsetY = Math.Abs(GetScrollY() / GetCellSize().Height);
            var position = -GetScrollX() / square * square;
            var offset = Math.Max(_contentPosition, _headerPosition) - absScrollOffsetY;
            if (offset < 0)
                offset = 0;
            var position1 = GetCellSize().Height * offset + GetContentTop();
			foreach (Range range in rangeList)
				if (range.Selected)
					g.FillRectangle(brush, range.X1 * square - position, position1, (range.X2 - range.X1) * square, ClientRectangle.Height);
            brush.Dispose();
		}

        /// <summary>
        /// Returns the first key in dictionary order whose characters include the value; the empty
        /// string means the character gets no highlight.
        /// </summary>
        private string GetCharFromSections(char value)
        {
            if (_charsections != null)
                foreach (var key in _charsections.Keys)
                    if (_charsections[key].Characters.Contains(value))
                        return key;
            return String.Empty;
        }
	}

	internal struct CharHighlight
	{
		public char[] Characters;
		public Color HighlightColor;

		public CharHighlight(char character, Color color)
			: this(new char[] { character }, color)
		{
		}

		public CharHighlight(char[] characters, Color color)
		{
			Characters = characters;
			HighlightColor = color;
		}
	}
}
