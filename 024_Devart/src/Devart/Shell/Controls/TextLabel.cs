/*
 * Read-only, borderless, word-wrapped memo editor that serves as a label whose text can be
 * selected. It takes no tab stop, hides its selection when unfocused, and trims its context menu
 * to Copy and Select All. On focus the cursor becomes an I-beam and the caret is destroyed, so the
 * user can select text without a blinking insertion point.
 */
namespace Devart.Shell.Controls {
  using System;
  using System.Drawing;
  using System.Windows.Forms;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Controls;
  using DevExpress.Utils.Menu;
  using Devart.Common;

  [Devart.Security.SafeToImplement]
	public class TextLabel : MemoEdit {
    public TextLabel() {
      this.AutoSize = false;
      this.BorderStyle = BorderStyles.NoBorder;
      this.TabStop = false;
      this.Cursor = Cursors.Arrow;
      this.Enabled = true;
      this.Properties.AcceptsTab = true;
      this.Properties.AcceptsReturn = false;
      this.Properties.HideSelection = true;
      Properties.WordWrap = true;
      Properties.ScrollBars = ScrollBars.None;
      Properties.AutoHeight = true;
      Properties.ReadOnly = true;
      this.Properties.BeforeShowMenu += new BeforeShowMenuEventHandler(OnBeforeShowMenu);
    }

    private void OnBeforeShowMenu(object sender, BeforeShowMenuEventArgs e) {
      DXSubMenuItem menu = e.Menu;
      foreach (DXMenuItem item in menu.Items) {
        // Items are matched by their StringId tag, and all other items are hidden, not removed.
        StringId id = (StringId)item.Tag;
        if (id == StringId.TextEditMenuCopy || id == StringId.TextEditMenuSelectAll) {
          item.Visible = true;
        }
        else {
          item.Visible = false;
        }
      }
    }

    protected override void OnGotFocus(EventArgs e) {
      base.OnGotFocus(e);
      Cursor = Cursors.IBeam;
      UnsafeNativeMethods.DestroyCaret();
    }

    protected override void OnLostFocus(EventArgs e) {
      base.OnLostFocus(e);
      // Leaving focus restores the arrow cursor set in the constructor.
      Cursor = Cursors.Arrow;
    }

    public System.Drawing.FontStyle FontStyleDelta {
      get {
        return base.Properties.Appearance.FontStyleDelta;
      }
      set {
        base.Properties.Appearance.FontStyleDelta = value;
      }
    }
  }
}
