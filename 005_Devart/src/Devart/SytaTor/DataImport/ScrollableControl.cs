/*
 * Base control holding horizontal and vertical scroll offsets and a top offset for derived
 * controls to paint with. Each setter repaints the whole client area, but only when the value
 * actually changes. Double buffering and redraw-on-resize are enabled in the constructor.
 */
using System.Windows.Forms;

namespace Devart.SytaTor.DataImport
{
    abstract class ScrollableControl : Control
    {
        private int scrollX;
        private int scrollY;
        private int topOffset;

        public ScrollableControl()
        {
            DoubleBuffered = true;
            ResizeRedraw = true;
        }

        /// <summary>
        /// TextContent treats ScrollX and ScrollY as zero or negative pixel offsets, dividing the
        /// negated value by the cell size to find the first visible column or row.
        /// </summary>
        public int ScrollX
        {
            get
            {
                return scrollX;
            }
            set
            {
                if (scrollX != value)
                {
                    scrollX = value;
                    Invalidate(this.ClientRectangle);
                }
            }
        }

        public int ScrollY
        {
            get
            {
                return scrollY;
            }
            set
            {
                if (scrollY != value)
                {
                    scrollY = value;
                    Invalidate(this.ClientRectangle);
                }
            }
        }

        public int TopOffset
        {
            get
            {
                return topOffset;
            }
            set
            {
                if (topOffset != value)
                {
                    topOffset = value;
                    // Clamping happens after the change check, so setting -5 while the offset is 0
                    // still stores 0 and triggers a repaint.
                    if (topOffset < 0)
                    {
                        topOffset = 0;
                    }
                    Invalidate(this.ClientRectangle);
                }
            }
        }
    }
}
