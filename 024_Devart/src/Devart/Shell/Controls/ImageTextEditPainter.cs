/*
 * Paints the image text editor by drawing the base text content first and then the icon over it.
 * Before drawing, the repository item's icon selection hook gets arguments seeded from the view
 * info, so a handler can replace the image index. Nothing is drawn when the list is null or the
 * index is -1.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ButtonPanel;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Menu;
using DevExpress.Utils.Win;

namespace Devart.Shell.Controls {

  /// <summary>
  /// Represents the image text editor painter.
  /// </summary>
  public class ImageTextEditPainter : TextEditPainter {

    protected override void DrawContent(ControlGraphicsInfoArgs info) {
      base.DrawContent(info);
      DrawIcon(info);
    }

    protected virtual void DrawIcon(ControlGraphicsInfoArgs info) {
      ImageTextEditViewInfo vi = info.ViewInfo as ImageTextEditViewInfo;
      IconSelectionEventArgs e = new IconSelectionEventArgs(vi);
      vi.Item.OnIconSelection(e);
      if(e.ImageList != null && e.ImageIndex != -1) {
        info.Cache.Paint.DrawImage(info.Cache, e.ImageList, e.ImageIndex, vi.IconRect, true);
      }
    }
  }
}
