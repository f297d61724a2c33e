/*
 * Paints preview text as a monospaced grid with one cell per character, scrolled by the offsets
 * inherited from ScrollableControl. A cell whose character belongs to a registered style gets a
 * colored background, except on skipped lines other than the header line and inside a delimited
 * run. Over the text it draws the owner's selected column ranges, a dotted border after the
 * longest line and a hatched band over skipped lines. The header row is highlighted and vertical
 * markers are drawn on top. Cell size comes from TextMetrics, measured once and shared by all
 * instances; ContentWidth and ContentHeight derive the scrollable size from it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
    class TextContent : ScrollableControl
    {
        /// <summary>
        /// Source of the ranges, markers, SkipLines and HeaderPosition read during painting; set to
        /// null on dispose.
        /// </summary>
        private TextPreviewControl _owner;
        private Color selectionColor;
        private Color markerColor;
        private int skipLines;
        private int headerPosition;
        private int maxLength;
        private int maxLineLength;
        /// <summary>
        /// Static, so one measurement serves every instance; it stays Empty until TextMetrics is
        /// first read, while OnPaint and ContentWidth read the field directly.
        /// </summary>
        private static Size _textMetrics = Size.Empty;
        private static int ElementMaxLength;
        /// <summary>
        /// Maps a style id to its characters and color; created lazily by Styles, and
        /// GetKeyForCharInfo treats null as having no styles.
        /// </summary>
        private Dictionary<string, CharInfo> styles;
        private Color skipLinesColor;
        /// <summary>
        /// Each occurrence toggles styling off or on within a line while painting, so styled
        /// characters between a pair of delimiters are not highlighted.
        /// </summary>
        private char textDelimiter;
        private IList<string> lines = new List<string>();

        public TextContent(TextPreviewControl owner)
        {
            _owner = owner;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (_owner != null)
                {
                    _owner = null;
                }
            }
            base.Dispose(disposing);
        }

        public Size TextMetrics
        {
            get
            {
                // Ten '=' characters are measured in the monospaced font and the width divided by
                // ten gives one cell; if they measure 70 px, a cell is 7 px wide and
                // ElementMaxLength becomes 84000.
                if (_textMetrics.IsEmpty)
                {
                    Control control = new Control();

                    using (Graphics graphics = control.CreateGraphics())
                    {
                        _textMetrics = TextUtils.GetStringSize(graphics, "==========", VisualStyleConstants.FontMonotype);
                        _textMetrics.Width /= 10;
                    }

                    control.Dispose();

                    ElementMaxLength = 12000 * _textMetrics.Width;
                }

                return _textMetrics;
            }
        }

        public Color SelectionColor
        {
            get
            {
                return selectionColor;
            }
            set
            {
                selectionColor = value;
            }
        }

        public Color MarkerColor
        {
            get
            {
                return markerColor;
            }
            set
            {
                markerColor = value;
            }
        }

        public Color SkipLinesColor
        {
            get
            {
                return skipLinesColor;
            }
            set
            {
                skipLinesColor = value;
            }
        }

        public int SkipLines
        {
            get
            {
                return skipLines;
            }
            set
            {
                if (skipLines != value)
                {
                    skipLines = value;
                    this.Invalidate();
                }
            }
        }

        public char TextDelimiter
        {
            get
            {
                return textDelimiter;
            }
            set
            {
                textDelimiter = value;
            }
        }


        public int HeaderPosition
        {
            get
            {
                return headerPosition;
            }
            set
            {
                if (headerPosition != value)
                {
                    headerPosition = value;
                    Invalidate(this.ClientRectangle);
                }
            }
        }

        public IList<string> Lines
        {
            get
            {
                return lines;
            }
            set
            {
                // Null installs an empty list without calling ResetContent, so maxLength keeps its
                // old value; a new list first causes the current list to be cleared in place.
                if (lines == value)
                {
                    return;
                }

                if (value == null)
                {
                    lines = new List<string>();
                }
                else
                {
                    ResetContent();
                    lines = value;
                }

                // MaxLength only grows, so the width stays at the largest value seen since the
                // last ResetContent, which sets it to zero.
                maxLineLength = GetMaxLineLength(lines);
                MaxLength = maxLineLength;
                Invalidate();
            }
        }

        public int MaxLineLength
        {
            get
            {
                return maxLineLength;
            }
        }

        public int MaxLength
        {
            get
            {
                return maxLength;
            }
            set
            {
                // Smaller values are ignored; ResetContent lowers the field by setting it to zero
                // directly.
                if (value > maxLength)
                {
                    maxLength = value;

                    Invalidate();
                }
            }
        }

        public int ContentWidth
        {
            get
            {
                // Uses the cached metrics field directly, so the result is 0 until TextMetrics has
                // been read once; 80 characters at 7 px give 560.
                return maxLength * _textMetrics.Width;
            }
        }

        public int ContentHeight
        {
            get
            {
                return lines.Count * _textMetrics.Height;
            }
        }

        private Dictionary<string, CharInfo> Styles
        {
            get
            {
                if (styles == null)
                {
                    styles = new Dictionary<string, CharInfo>();
                }

                return styles;
            }
        }

        /// <summary>
        /// Returns the longest line length, capped at 300000; an empty list gives 0.
        /// </summary>
        private static int GetMaxLineLength(IList<string> lines)
        {
            int length = 0;
            for (int i = 0; i < lines.Count; i++)
            {
                if (lines[i].Length > length)
                {
                    length = lines[i].Length;

                    if (length > 300000)
                    {
                        length = 300000;
                    }
                }
            }
            return length;
        }

        public void AddCharInfo(string id, CharInfo charInfo)
        {
            // An existing id is overwritten, so adding twice replaces the earlier style.
            Styles[id] = charInfo;
            Invalidate();
        }

        public void RemoveCharInfo(string id)
        {
            if (Styles.Remove(id))
            {
                Invalidate();
            }
        }

        public void ResetContent()
        {
            Lines.Clear();
            maxLength = 0;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Lines.Count == 0)
            {
                return;
            }

            base.OnPaint(e);

            GraphicsCache cache = new GraphicsCache(e.Graphics);
            // The negated pixel offsets divided by the cell size give the first visible column and
            // row; ScrollX -35 with 7 px cells skips 5 columns.
            int skipX = -ScrollX / _textMetrics.Width;
            int skipY = -ScrollY / _textMetrics.Height;
            // first and last hold the visible column and row counts, not indices.
            int first = Width / _textMetrics.Width;
            int last = Height / _textMetrics.Height;
            int yoffset = TopOffset;

            SolidBrush brush = new SolidBrush(ForeColor);
            StringFormat format = new StringFormat();

            for (int i = skipY; (i < last + skipY) && (i < Lines.Count); i++)
            {
                // Reset for each line, so a delimited run never carries over to the next line.
                bool enableParsing = true;
                string point = lines[i];
                int xoffset = 2;

                for (int j = skipX; (j < first + skipX) && (j < point.Length); j++)
                {
                    char ch = point[j];
                    string styleKey = GetKeyForCharInfo(ch);

                    // The toggle happens before the styling test, so an opening delimiter is never
                    // styled while a closing one can be.
                    if (ch == textDelimiter)
                    {
                        enableParsing = !enableParsing;
                    }

                    // Styling applies to lines at or after SkipLines, plus the header line, which
                    // is index HeaderPosition - 1 because HeaderPosition counts from one.
                    if (!string.IsNullOrEmpty(styleKey) && (i >= skipLines || i == headerPosition - 1) && enableParsing)
                    {
                        using (SolidBrush styleBrush = new SolidBrush(Styles[styleKey].Color))
                        {
                            e.Graphics.FillRectangle(styleBrush, xoffset, yoffset, _textMetrics.Width, _textMetrics.Height);
                        }

                        e.Graphics.DrawRectangle(SystemPens.ControlDark, xoffset, yoffset, _textMetrics.Width, _textMetrics.Height - 1);
                    }

                    Rectangle rect = new Rectangle(xoffset, yoffset, _textMetrics.Width, _textMetrics.Height);

                    cache.DrawString(ch.ToString(), VisualStyleConstants.FontMonotype, brush, rect, format);
                    xoffset += _textMetrics.Width;
                }

                yoffset += _textMetrics.Height;
            }

            brush.Dispose();

            PaintRanges(e.Graphics, _owner.Ranges);

            Pen dashPen = new Pen(SystemColors.ControlDarkDark);
            dashPen.DashStyle = DashStyle.Dot;

            // True whenever skipX is zero or more; the border sits 4 px to the right of where the
            // longest line ends.
            if (first - skipX <= first)
            {
                int lineBorderX = (maxLineLength - skipX) * TextMetrics.Width + 4;
                e.Graphics.DrawLine(dashPen, lineBorderX, 0, lineBorderX, Height);
            }

            if (_owner.SkipLines > 0)
            {
                int scrollBarOffset = ClientRectangle.Width;
                // The band covers SkipLines rows but never more rows than exist, and TopOffset
                // plus ScrollY move it with the text.
                int skipLinesHeight = skipLines > lines.Count ? lines.Count * TextMetrics.Height : skipLines * TextMetrics.Height;
                int xOffset = TopOffset + ScrollY;

                e.Graphics.DrawLine(dashPen, 0, skipLinesHeight + xOffset, scrollBarOffset, skipLinesHeight + xOffset);
                using (HatchBrush hatchBrush = new HatchBrush(HatchStyle.LightUpwardDiagonal, Color.FromArgb(60, SkipLinesColor), Color.Transparent))
                {
                    e.Graphics.FillRectangle(hatchBrush, 0, xOffset, scrollBarOffset, skipLinesHeight);
                }

                dashPen.Dispose();
            }

            if (_owner.HeaderPosition > 0 && _owner.HeaderPosition < lines.Count)
            {
                int width = ClientRectangle.Width - 1;

                // A zero-width client area ends painting here, so markers are not drawn either.
                if (width <= 0)
                {
                    return;
                }

                // HeaderPosition 3 with 16 px rows and no offsets places the header band at y 32.
                int y = HeaderPosition * TextMetrics.Height - TextMetrics.Height + TopOffset + ScrollY;
                LinearGradientBrush Brush = new LinearGradientBrush(new Rectangle(0, y, width, TextMetrics.Height), Color.FromArgb(100, Color.White), Color.FromArgb(100, Color.SkyBlue), LinearGradientMode.Vertical);
                Pen headerPen = new Pen(Color.SkyBlue);

                e.Graphics.FillRectangle(Brush, 0, y, width, TextMetrics.Height);
                e.Graphics.DrawRectangle(headerPen, 0, y, width, TextMetrics.Height);

                Brush.Dispose();
                headerPen.Dispose();
            }

            PaintMarkers(e.Graphics, _owner.Markers, ClientRectangle);
        }

        private void PaintMarkers(Graphics g, List<Marker> markers, Rectangle rect)
        {
            Pen markerPen = new Pen(markerColor);
            int width = TextMetrics.Width;
            // The horizontal scroll rounded down to whole cells; shifting the client rectangle by
            // it gives the visible span in content pixels, so with ScrollX -37 and 7 px cells a
            // marker at position 10 (x 70) is drawn at 35.
            int xOffset = -ScrollX / width * width;

            foreach (Marker marker in markers)
            {
                if (!marker.Visible)
                {
                    continue;
                }

                int x = marker.Position * width;
                Rectangle markerRect = ClientRectangle;

                markerRect.Offset(xOffset, 0);

                if (markerRect.Contains(x, 0))
                {
                    // Selected markers are drawn 2 px wide and the rest 1 px.
                    markerPen.Width = marker.Selected ? 2 : 1;
                    x -= xOffset;
                    g.DrawLine(markerPen, x, 0, x, rect.Height);
                }
            }

            markerPen.Dispose();
        }

        private void PaintRanges(Graphics g, List<Range> ranges)
        {
            SolidBrush brush = new SolidBrush(selectionColor);
            int width = TextMetrics.Width;
            int topY = Math.Abs(ScrollY / TextMetrics.Height);
            int skipX = -ScrollX / width * width;
            // Ranges start below the skipped lines or header, whichever is later, counted from the
            // first visible row and clamped at the top; SkipLines 2, HeaderPosition 4 and top row
            // 1 start the fill 3 rows down.
            int dataOffset = Math.Max(skipLines, headerPosition) - topY;

            if (dataOffset < 0)
            {
                dataOffset = 0;
            }

            int yOffset = TextMetrics.Height * dataOffset + TopOffset;

            foreach (Range range in ranges)
            {
                if (!range.Selected)
                {
                    continue;
                }

                // X1 and X2 are character columns; the fill spans X2 - X1 columns, shifts left by
                // the whole-cell scroll and runs to the bottom of the client area.
                g.FillRectangle(brush, range.X1 * width - skipX, yOffset, (range.X2 - range.X1) * width, ClientRectangle.Height);
            }

            brush.Dispose();
        }

        /// <summary>
        /// Returns the first style, in dictionary enumeration order, whose characters include c, or
        /// an empty string when there are no styles or none match.
        /// </summary>
        private string GetKeyForCharInfo(char c)
        {
            if (styles != null)
            {
                foreach (string key in styles.Keys)
                {
                    if (styles[key].Char.Contains(c))
                    {
                        return key;
                    }
                }
            }

            return string.Empty;
        }
    }
}
