/*
 * Draws the tree's expand/collapse box with the grid skin's plus/minus element centered on the
 * given point. It does so only when tree lines are hidden and the node has visible children. In
 * every other case it falls back to the base drawing.
 */
using Crownwood.DotNetMagic.Controls;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.LookAndFeel;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Controls
{
	internal class SkinDefaultCollectionVC : DefaultCollectionVC
	{
		public override void DrawExpandCollapseBox(TreeControl tc, Node n, Graphics g, int x, int y)
		{
			if (tc.LineVisibility != LineBoxVisibility.Nowhere || n.Nodes.VisibleCount == 0)
			{
				base.DrawExpandCollapseBox(tc, n, g, x, y);
				return;
			}

			SkinElementInfo info = new SkinElementInfo(GridSkins.GetSkin(UserLookAndFeel.Default)[GridSkins.SkinPlusMinus]);

			System.Drawing.Rectangle r = ObjectPainter.CalcObjectMinBounds(g, SkinElementPainter.Default, info);

			System.Drawing.Rectangle drawBounds = new System.Drawing.Rectangle();
			// Centers the glyph on (x, y) using integer halves; for example, a 9×9 element at x =
			// 20 gives X = 16.
			drawBounds.X = x - r.Width / 2;
			drawBounds.Y = y - r.Height / 2;
			drawBounds.Width = r.Width;
			drawBounds.Height = r.Height;

			info.BackAppearance = AppearanceObject.ControlAppearance;
			info.Bounds = drawBounds;
			info.Cache = new GraphicsCache(g);
			// Index 1 is drawn for expanded nodes and 0 for collapsed ones.
			info.ImageIndex = n.IsExpanded ? 1 : 0;

			ObjectPainter.DrawObject(info.Cache, SkinElementPainter.Default, info);
		}
	}
}
