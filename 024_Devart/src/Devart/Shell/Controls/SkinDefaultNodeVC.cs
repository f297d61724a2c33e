/*
 * Tree node renderer that draws check boxes with the skin's check-box element and draws no focus
 * indication. The drawn image depends on the hover state and the node's check state.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using DevExpress.LookAndFeel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Controls
{
	internal class SkinDefaultNodeVC : DefaultNodeVC
	{
		public override void DrawFocusIndication(TreeControl tc, Node n, Graphics g, Rectangle rect)
		{
			// Left empty so that no focus rectangle is drawn.
			return;
		}

		public override void DrawCheck(TreeControl tc, Node n, Graphics g, Rectangle drawRect)
		{
			// The box is hot whenever the tree's HotPoint lies inside the check area.
			bool isHot = drawRect.Contains(tc.HotPoint);

			SkinElementInfo info = new SkinElementInfo(EditorsSkins.GetSkin(UserLookAndFeel.Default)[EditorsSkins.SkinCheckBox]);

			System.Drawing.Rectangle r = ObjectPainter.CalcObjectMinBounds(g, SkinElementPainter.Default, info);

			System.Drawing.Rectangle drawBounds = new System.Drawing.Rectangle();
			drawBounds.X = drawRect.X;
			drawBounds.Y = drawRect.Y;
			drawBounds.Width = r.Width;
			// Height also takes the skin's minimum width, so the box is square at that width.
			drawBounds.Height = r.Width;

			info.BackAppearance = AppearanceObject.ControlAppearance;
			info.Bounds = drawBounds;
			info.Cache = new GraphicsCache(g);
			if (isHot)
				info.State = ObjectState.Hot;
			// The base index comes from the element image and state. Checked adds 4 and Mixed adds
			// 8, so a base of 1 on a checked node draws image 5.
			info.ImageIndex = SkinElementPainter.Default.CalcDefaultImageIndex(info.Element.Image, info.State);

			if (n.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Checked)
				info.ImageIndex += 4;
			else if (n.CheckState == Crownwood.DotNetMagic.Controls.CheckState.Mixed)
				info.ImageIndex += 8;

			ObjectPainter.DrawObject(info.Cache, SkinElementPainter.Default, info);
		}
	}
}
