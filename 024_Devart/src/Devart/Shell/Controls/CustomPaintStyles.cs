/*
 * Registers two extra tab paint styles with the DevExpress tab paint-style collection and supplies
 * the registrator, painter, view info and skin element painter behind them. The static constructor
 * adds one ModifiedStyleSkinViewInfoRegistrator per style name to
 * PaintStyleCollection.DefaultPaintStyles, and that registrator hands its name on to a
 * TabPainterCustomizeTop and a NoBordersViewInfo. Those classes, and the
 * CustomPaintStyleModifiedTabPainter the tab painter creates, compare the name against the two
 * public fields to decide how borders and the page client area are drawn. IsCustomPaintStyle lets
 * callers tell these names apart from the built-in ones.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using DevExpress.Skins;
using DevExpress.Utils.Drawing;
using DevExpress.XtraTab;
using DevExpress.XtraTab.Drawing;
using DevExpress.XtraTab.Registrator;
using DevExpress.XtraTab.ViewInfo;

#endregion Using Directives


namespace Devart.Shell.Controls {
	public static class CustomPaintStyles {
		public static readonly string NoBordersTabPaintStyle;
		public static readonly string TopBorderTabPaintStyle;
		private static List<string> allPaintStyleNames;

		/// <summary>
		/// Runs once, the first time any static member is used, so the styles are not in
		/// DefaultPaintStyles until something such as IsCustomPaintStyle touches this class. The
		/// list is both the lookup set and the registration source.
		/// </summary>
		static CustomPaintStyles() {
			NoBordersTabPaintStyle = "NoBordersTabPaintStyle";
			TopBorderTabPaintStyle = "TopBorderTabPaintStyle";
			allPaintStyleNames = new List<string>(2);
			allPaintStyleNames.Add(NoBordersTabPaintStyle);
			allPaintStyleNames.Add(TopBorderTabPaintStyle);
			foreach (string paintStyleName in allPaintStyleNames) {
				PaintStyleCollection.DefaultPaintStyles.Add(new ModifiedStyleSkinViewInfoRegistrator(paintStyleName));
			}
		}

		/// <summary>
		/// Uses List.Contains with default string equality, so the match is exact and
		/// case-sensitive; any other name, including null, returns false.
		/// </summary>
		public static bool IsCustomPaintStyle(string paintStyle) {
			return allPaintStyleNames.Contains(paintStyle);
		}
	}
}

namespace Devart.Shell.Controls {
	/// <summary>
	/// Exposes the given name as ViewName, which is the key the tab control uses to pick this
	/// registrator.
	/// </summary>
	internal class ModifiedStyleSkinViewInfoRegistrator : SkinViewInfoRegistrator {
		private string viewName;

		public ModifiedStyleSkinViewInfoRegistrator(string viewName) {
			this.viewName = viewName;
		}

		public override string ViewName {
			get {
				return viewName;
			}
		}

		/// <summary>
		/// The name is passed on so the painter can choose its padding rule.
		/// </summary>
		public override BaseTabPainter CreatePainter(IXtraTab parent) {
			return new TabPainterCustomizeTop(viewName, parent);
		}

		public override DevExpress.XtraTab.ViewInfo.BaseTabControlViewInfo CreateViewInfo(IXtraTab parent) {
			return new NoBordersViewInfo(viewName, parent);
		}
	}

	internal class TabPainterCustomizeTop : DevExpress.XtraTab.Drawing.SkinTabPainter {
		private SkinElementPainter modificationPainter;
		private string viewName;

		public TabPainterCustomizeTop(string viewName, DevExpress.XtraTab.IXtraTab parent)
			: base(parent) {
			this.viewName = viewName;
			this.modificationPainter = new CustomPaintStyleModifiedTabPainter(viewName);
		}

		/// <summary>
		/// Draws the tab pane through modificationPainter instead of the standard skin element
		/// painter. The colour comes from the selected page, or is Color.Empty when no page is
		/// selected. Image index 1 is used only when the control allows an inactive state, is not
		/// active, and the skin element has more than one image.
		/// </summary>
		protected override void DrawTabSkinPane(DevExpress.XtraTab.Drawing.TabDrawArgs e, DevExpress.XtraTab.ViewInfo.SkinTabControlViewInfo vi, System.Drawing.Rectangle bounds) {
			System.Drawing.Color color = vi.SelectedTabPageViewInfo != null ? DevExpress.XtraTab.Drawing.SkinPageClientObjectInfo.CalcColor(vi.SelectedTabPageViewInfo) : System.Drawing.Color.Empty;
			DevExpress.XtraTab.Drawing.SkinPageClientObjectInfo args = new DevExpress.XtraTab.Drawing.SkinPageClientObjectInfo(vi.SkinPane, bounds, color);
			if (vi.AllowInactiveState && !vi.IsActive && args.Element.Image.ImageCount > 1) {
				args.ImageIndex = 1;
			}
			ObjectPainter.DrawObject(e.Cache, this.modificationPainter, args);
		}
	}

	internal class NoBordersViewInfo : DevExpress.XtraTab.ViewInfo.SkinTabControlViewInfo {
		private string viewName;

		public NoBordersViewInfo(string viewName, DevExpress.XtraTab.IXtraTab parent)
			: base(parent) {
			this.viewName = viewName;
		}

		/// <summary>
		/// Starts from the client rectangle of PageBounds with no skin element. For the top-border
		/// style only, the top edge moves down to where the SkinPane client area begins, and the
		/// height shrinks by the same amount so the bottom stays in place: if res.Y is 30 and the
		/// skin client Y is 32, border is 2, res.Y becomes 32 and the height drops by 2.
		/// </summary>
		protected override System.Drawing.Rectangle CalcPageClientBounds() {
			// Paired with ReleaseGraphics in the finally block, so the graphics are released even
			// if measuring throws.
			GraphicsInfo.AddGraphics(null);
			System.Drawing.Rectangle res = PageBounds;
			try {
				res = ObjectPainter.GetObjectClientRectangle(this.GraphicsInfo.Graphics, SkinElementPainter.Default, new SkinElementInfo(null, PageBounds));
				if (viewName == CustomPaintStyles.TopBorderTabPaintStyle) {
					System.Drawing.Rectangle skinBorder = ObjectPainter.GetObjectClientRectangle(this.GraphicsInfo.Graphics, SkinElementPainter.Default, new SkinElementInfo(SkinPane, PageBounds));
					int border = skinBorder.Y - res.Y;
					res.Y = skinBorder.Y;
					res.Height -= border;
				}
			} finally {
				GraphicsInfo.ReleaseGraphics();
			}
			return res;
		}
	}

	internal class CustomPaintStyleModifiedTabPainter : SkinElementPainter {
		private string style;

		public CustomPaintStyleModifiedTabPainter(string style) {
			this.style = style;
		}

		protected override void DrawImageStretchTile(SkinElementInfo info, SkinPaddingEdges editPadding, System.Drawing.Image image,
			System.Drawing.Rectangle bounds, System.Drawing.Rectangle imageBounds, DevExpress.Skins.SkinImageStretch stretchMode) {

			// The no-borders style zeroes every padding edge; every other name keeps only the top
			// padding of the skin element.
			var editPaddingCustom = style == CustomPaintStyles.NoBordersTabPaintStyle ? new SkinPaddingEdges(0) : new SkinPaddingEdges(0, editPadding.Top, 0, 0);
			// The drawing rectangle is replaced by a fixed 20 by 10 rectangle, 10 pixels right of
			// the left edge of bounds and at the same top.
			var bounds2 = new System.Drawing.Rectangle(bounds.X + 10, bounds.Y, 20, 10);
			base.DrawImageStretchTile(info, editPaddingCustom, image, bounds2, imageBounds, stretchMode);
		}
	}
}
