/*
 * Extends the text editor with an icon area, and reports clicks on it through an event kept on the
 * repository item. On mouse-down, the view info checks for a hit on the icon. The item's icon
 * click is then raised with icon-relative coordinates, and after that the base editor handles the
 * press as usual.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using DevExpress.XtraEditors;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Controls {
  /// <summary>
  /// Represents the image text editor (extended from <see cref="DevExpress.XtraEditors.TextEdit"/>.)
  /// </summary>
  public class ImageTextEdit : TextEdit {

    /// <summary>
    /// Runs once, before the type is first used, so the registration call always comes before any
    /// instance exists.
    /// </summary>
    static ImageTextEdit() {
      RepositoryItemImageTextEdit.RegisterImageTextEdit();
    }

    public override string EditorTypeName {
      get { return "ImageTextEdit"; }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public new RepositoryItemImageTextEdit Properties {
      get { return base.Properties as RepositoryItemImageTextEdit; }
    }

    protected override void OnMouseDown(MouseEventArgs e) {
      ImageTextEditViewInfo viewInfo = (ImageTextEditViewInfo)ViewInfo;
      if(viewInfo.IsIconClick(e.Location)) {
        // Example: a click at (25, 8) with the icon at left 20, top 2 is reported as (5, 6).
        int x = e.X - viewInfo.IconRect.Left;
        int y = e.Y - viewInfo.IconRect.Top;
        MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, x, y, e.Delta);
        Properties.RaiseIconClick(me);
      }
      base.OnMouseDown(e);
    }

    /// <summary>
    /// Occurs when the ImageTextEdit icon is clicked.
    /// </summary>
    public event IconClickEventHandler IconClick {
      add { Properties.IconClick += value; }
      remove { Properties.IconClick -= value; }
    }
  }
}
