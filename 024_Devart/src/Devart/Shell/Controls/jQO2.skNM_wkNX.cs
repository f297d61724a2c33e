/*
 * Crownwood tree painters that draw check boxes and expand/collapse buttons with the current
 * DevExpress skin from UserLookAndFeel.Default. Each one builds a SkinElementInfo for a skin
 * element and sizes it with CalcObjectMinBounds. It then picks an image index from the node's
 * state and paints through SkinElementPainter.Default.
 */
namespace Devart.Shell.Controls
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using SysD = System.Drawing;
  using DvX = DevExpress;
  using CdM = Crownwood.DotNetMagic.Controls;
  using XTL = DevExpress.XtraTreeList;
  using XEV = DevExpress.XtraEditors.ViewInfo;

  internal class SkinnedNodeVC : CdM.DefaultNodeVC
  {
    /// <summary>
    /// Empty override, so no focus indication is drawn.
    /// </summary>
    public override void DrawFocusIndication(CdM.TreeControl a, CdM.Node c, SysD.Graphics e,
      SysD.Rectangle f)
    {
    }

    /// <summary>
    /// Draws the skinned check box at the top-left corner of the given rectangle.
    /// </summary>
    public override void DrawCheck(CdM.TreeControl a, CdM.Node c, SysD.Graphics e,
      SysD.Rectangle f)
    {
      // The box is drawn Hot when the point from the tree control's lkvM lies inside the
      // rectangle.
      bool p = f.Contains(a.lkvM());
      DvX.Skins.SkinElementInfo g = new DvX.Skins.SkinElementInfo(
        DvX.Skins.EditorsSkins.GetSkin(
          (DvX.Skins.ISkinProvider)DvX.LookAndFeel.UserLookAndFeel.Default)
        [DvX.Skins.EditorsSkins.SkinCheckBox]);
      SysD.Rectangle m = DvX.Utils.Drawing.ObjectPainter.CalcObjectMinBounds(e,
        (DvX.Utils.Drawing.ObjectPainter)DvX.Skins.SkinElementPainter.Default, g);
      var n = new SysD.Rectangle();
      n.X = f.X;
      n.Y = f.Y;
      n.Width = m.Width;
      // The height also takes the minimum width, so the box is always square.
      n.Height = m.Width;
      g.BackAppearance = DvX.Utils.AppearanceObject.ControlAppearance;
      g.Bounds = n;
      g.Cache = new DvX.Utils.Drawing.GraphicsCache(e);
      if (p)
      {
        g.State = DvX.Utils.Drawing.ObjectState.Hot;
      }

      // The base index comes from the element image and the current state; Checked adds 4, Mixed
      // adds 8, and an unchecked box keeps the base index.
      g.ImageIndex = DvX.Skins.SkinElementPainter.Default.CalcDefaultImageIndex(
        g.Element.Image, g.State);
      if (c.CheckState == CdM.CheckState.Checked)
      {
        g.ImageIndex += 4;
      }
      else if (c.CheckState == CdM.CheckState.Mixed)
      {
        g.ImageIndex += 8;
      }

      DvX.Utils.Drawing.ObjectPainter.DrawObject(g.Cache,
        (DvX.Utils.Drawing.ObjectPainter)DvX.Skins.SkinElementPainter.Default, g);
    }
  }

  internal class SkinnedCollectionVC : CdM.DefaultCollectionVC
  {
    /// <summary>
    /// Uses the base drawing when tree lines are shown anywhere or the node has no visible
    /// children. Otherwise it draws the skin plus/minus glyph centred on (f, g), with index 1 when
    /// expanded and 0 when collapsed. Example: minimum bounds 9 by 9 at (20, 30) give X 16 and Y
    /// 26, since 9 / 2 is 4 in integer division.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1031", Justification = "Must be unhandled.")]
    public override void DrawExpandCollapseBox(CdM.TreeControl a, CdM.Node c, SysD.Graphics e,
      int f, int g)
    {
      if (a.LineVisibility != CdM.LineVisibility.Nowhere || c.Nodes.VisibleCount == 0)
      {
        base.DrawExpandCollapseBox(a, c, e, f, g);
        return;
      }

      DvX.Skins.SkinElementInfo m = new DvX.Skins.SkinElementInfo(
        DvX.Skins.GridSkins.GetSkin(
          (DvX.Skins.ISkinProvider)DvX.LookAndFeel.UserLookAndFeel.Default)
        [DvX.Skins.GridSkins.SkinPlusMinus]);
      SysD.Rectangle n = DvX.Utils.Drawing.ObjectPainter.CalcObjectMinBounds(e,
        (DvX.Utils.Drawing.ObjectPainter)DvX.Skins.SkinElementPainter.Default, m);
      var p = new SysD.Rectangle();
      p.X = f - (n.Width / 2);
      p.Y = g - (n.Height / 2);
      p.Width = n.Width;
      p.Height = n.Height;
      m.BackAppearance = DvX.Utils.AppearanceObject.ControlAppearance;
      m.Bounds = p;
      m.Cache = new DvX.Utils.Drawing.GraphicsCache(e);
      m.ImageIndex = c.IsExpanded ? 1 : 0;
      DvX.Utils.Drawing.ObjectPainter.DrawObject(m.Cache,
        (DvX.Utils.Drawing.ObjectPainter)DvX.Skins.SkinElementPainter.Default, m);
    }
  }
}
