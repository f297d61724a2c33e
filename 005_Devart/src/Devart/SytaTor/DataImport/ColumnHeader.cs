/*
 * Paints the column-header strip of a text preview: a header background over the repainted area,
 * then one header cell per range in the owner's Ranges list, labelled with the range's name when
 * it has one. Range bounds are in characters and become pixels through ScaleMetrics.Width, shifted
 * by a scroll offset snapped to whole characters. The painter and text brush follow the DevExpress
 * skin or system colours, and are picked again when Windows reports a theme change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

namespace Devart.SytaTor.DataImport
{
    /// <summary>
    /// Implements a column header for TextPreviewControl.
    /// </summary>
    internal class ColumnHeader : ScrollableControl
    {
        private HeaderObjectPainter headerPainter;
        private TextPreviewControl owner;
        // COLORS
        private Brush foreColor;
        // END COLORS

        Size scaleMetrics = Size.Empty;

        /// <summary>
        /// Initialize a new instance.
        /// </summary>
        /// <param name="owner"></param>
        public ColumnHeader(TextPreviewControl owner)
        {
            DoubleBuffered = true;
            TabStop = false;
            this.owner = owner;
            this.SetColors();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (this.owner != null)
                    this.owner = null;
                if (foreColor != null)
                    foreColor.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Gets and sets ScaleMetrics.
        /// </summary>
        public Size ScaleMetrics
        {
            get { return scaleMetrics; }
            set { this.scaleMetrics = value; }
        }

        /// <summary>
        /// Raises a Paint event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            // Only the clip rectangle is filled, so a partial repaint redraws just the invalidated
            // part before the columns are drawn on top.
            StyleObjectInfoArgs info = new HeaderObjectInfoArgs();
            info.Bounds = e.ClipRectangle;
            info.Graphics = e.Graphics;
            info.State = DevExpress.Utils.Drawing.ObjectState.Normal;
            info.Appearance.Font = this.Font;
            headerPainter.DrawObject(info);

            DrawColumns(e.Graphics, this.owner.Ranges);
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x031A) // WM_THEMECHANGED
                SetColors();

            base.WndProc(ref m);
        }

        /// <summary>
        /// With the Skin look-and-feel, the skin's header painter and menu-text colour are used;
        /// otherwise a 3D button header with the system control-text colour is used.
        /// </summary>
        void SetColors()
        {
            if (UserLookAndFeel.Default.Style == LookAndFeelStyle.Skin)
            {
                headerPainter = LookAndFeelPainterHelper.GetPainter(UserLookAndFeel.Default.ActiveStyle).Header;
                Skin skin = CommonSkins.GetSkin(UserLookAndFeel.Default);
                this.foreColor = new SolidBrush(skin.Colors[CommonColors.MenuText]);
            }
            else
            {
                headerPainter = new HeaderObjectPainter(new Style3DButtonObjectPainter());
                this.foreColor = new SolidBrush(SystemColors.ControlText);
            }
        }

        private void DrawColumns(Graphics graphics, System.Collections.Generic.List<Range> columns)
        {
            int sx = ScaleMetrics.Width;
            // Integer division snaps the scroll to whole characters. Example: ScrollX = -25 and sx
            // = 8 give 25 / 8 * 8 = 24, so a range starting at X1 = 5 is drawn at 40 - 24 = 16.
            int offsetX = -ScrollX / sx * sx;

            foreach (Range range in columns)
            {
                RectangleF rect = new RectangleF(
                    range.X1 * sx - offsetX, 0,
                    (range.X2 - range.X1) * sx,
                    this.Height);

                // Only columns lying wholly left of the view are skipped; those past the right
                // edge are still drawn and clipped.
                if (rect.Right < 0)
                    continue;

                rect.Offset(1, 0);

                HeaderObjectInfoArgs chInfo = new HeaderObjectInfoArgs();
                chInfo.Bounds = new Rectangle(new Point((int)rect.X, (int)rect.Y), new Size((int)rect.Width, (int)rect.Height));
                chInfo.Graphics = graphics;
                chInfo.State = DevExpress.Utils.Drawing.ObjectState.Normal;
                headerPainter.DrawObject(chInfo);

                if (!string.IsNullOrEmpty(range.Name))
                {
                    StringFormat sf = new StringFormat();
                    sf.Alignment = StringAlignment.Center;
                    sf.LineAlignment = StringAlignment.Center;
                    // The name is centred both ways and kept to one line, so a long name is cut at
                    // the cell edge instead of wrapping.
                    sf.FormatFlags = StringFormatFlags.NoWrap;
                    graphics.DrawString(range.Name, this.Font, this.foreColor, rect, sf);
                }
            }
        }
    }
}
