/*
 * Adds skinned tab paint styles whose behaviour depends on a style name given at construction. The
 * registrator reports that name as the view name and passes it to the painter it creates and to
 * the view info. The view info uses it to size the page client area. The painter draws the page
 * pane through an element painter that uses the same name to choose which padding edges to
 * stretch. A style name equal to neither TopBorderTabPaintStyle nor NoBordersTabPaintStyle gets
 * the default client bounds and a pane that keeps only its top padding.
 */
using DevExpress.XtraTab.Registrator;
using DevExpress.XtraTab;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraTab.Drawing;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Controls
{
    internal class CustomSkinTabViewInfoRegistrator : SkinViewInfoRegistrator
    {
        /// <summary>
        /// The style name that selects the custom layout and painting, and that the framework sees
        /// as the view name.
        /// </summary>
        private string customPaintStyleName;

        public CustomSkinTabViewInfoRegistrator(string customPaintStyleName)
            : base()
        {
            this.customPaintStyleName = customPaintStyleName;
        }

        public override string ViewName
        {
            get { return customPaintStyleName; }
        }

        public override BaseTabPainter CreatePainter(IXtraTab tabControl)
        {
            return new CustomSkinTabPainter(customPaintStyleName, tabControl);
        }

        public override BaseTabControlViewInfo CreateViewInfo(IXtraTab tabControl)
        {
            return new CustomSkinTabControlViewInfo(customPaintStyleName, tabControl);
        }
    }

    internal class CustomSkinTabPainter : SkinTabPainter
    {
        /// <summary>
        /// Built once per painter, so each pane draw reuses the same style-aware element painter.
        /// </summary>
        private CustomSkinElementPainter elementPainter;
        private string customPaintStyleName;

        public CustomSkinTabPainter(string customPaintStyleName, IXtraTab tabControl)
            : base(tabControl)
        {
            this.customPaintStyleName = customPaintStyleName;
            this.elementPainter = new CustomSkinElementPainter(customPaintStyleName);
        }

        protected override void DrawTabSkinPane(TabDrawArgs e, SkinTabControlViewInfo vi, Rectangle bounds)
        {
            // Without a selected page the pane is drawn with Color.Empty instead of a page-derived
            // colour.
            Color pageColor = (vi.SelectedTabPageViewInfo != null) ? SkinPageClientObjectInfo.CalcColor(vi.SelectedTabPageViewInfo) : Color.Empty;
            SkinPageClientObjectInfo info = new SkinPageClientObjectInfo(vi.SkinPane, bounds, pageColor);

            // An inactive control uses image frame 1 only when the skin image has more than one
            // frame; a single-frame image keeps frame 0 in both states.
            if (vi.AllowInactiveState && !vi.IsActive)
            {
                if (info.Element.Image.ImageCount > 1)
                    info.ImageIndex = 1;
            }
            // Drawing goes through the custom element painter, not the default one, so the
            // style-specific padding rules apply to the pane.
            ObjectPainter.DrawObject(e.Cache, elementPainter, info);
        }
    }

    internal class CustomSkinTabControlViewInfo : SkinTabControlViewInfo
    {
        private string customPaintStyleName;

        public CustomSkinTabControlViewInfo(string customPaintStyleName, IXtraTab tabControl)
            : base(tabControl)
        {
            this.customPaintStyleName = customPaintStyleName;
        }

        /// <summary>
        /// Client bounds are measured against a temporary graphics, which is registered first and
        /// released in finally so it is freed even when a measurement throws.
        /// </summary>
        protected override Rectangle CalcPageClientBounds()
        {
            GraphicsInfo.AddGraphics(null);
            Rectangle pageClient = PageBounds;
            try
            {
                pageClient = ObjectPainter.GetObjectClientRectangle(GraphicsInfo.Graphics, SkinElementPainter.Default, new SkinElementInfo(null, PageBounds));
                // For the top-border style the top edge moves down to where the skin pane's client
                // area starts and the height shrinks by the same amount, so the bottom edge stays
                // put. Example: page client Y 30 and border client Y 32 give delta 2, Y 32 and a
                // height 2 smaller.
                if (customPaintStyleName == CustomPaintStyles.TopBorderTabPaintStyle)
                {
                    Rectangle borderClient = ObjectPainter.GetObjectClientRectangle(GraphicsInfo.Graphics, SkinElementPainter.Default, new SkinElementInfo(SkinPane, PageBounds));
                    int delta = borderClient.Y - pageClient.Y;
                    pageClient.Y = borderClient.Y;
                    pageClient.Height -= delta;
                }
            }
            finally
            {
                GraphicsInfo.ReleaseGraphics();
            }
            return pageClient;
        }
    }

    internal class CustomSkinElementPainter : SkinElementPainter
    {
        private string customPaintStyleName;

        public CustomSkinElementPainter(string customPaintStyleName)
            : base()
        {
            this.customPaintStyleName = customPaintStyleName;
        }

        protected override void DrawImageStretchTile(SkinElementInfo info, SkinPaddingEdges paddingEdgesData, Image image, Rectangle imageBounds, Rectangle destBounds, SkinImageStretch stretch)
        {
            // The no-borders style stretches with all padding zero; any other style keeps only the
            // top padding, so only the top edge of the image is treated as a fixed border.
            SkinPaddingEdges skinPaddingEdges = (customPaintStyleName == CustomPaintStyles.NoBordersTabPaintStyle) ? new SkinPaddingEdges(0) : new SkinPaddingEdges(0, paddingEdgesData.Top, 0, 0);
            // The source tile is always a 20 by 10 region that starts 10 pixels right of the
            // image's left edge, whatever the image bounds' size.
            Rectangle tileBounds = new Rectangle(imageBounds.X + 10, imageBounds.Y, 20, 10);
            base.DrawImageStretchTile(info, skinPaddingEdges, image, tileBounds, destBounds, stretch);
        }
    }
}
