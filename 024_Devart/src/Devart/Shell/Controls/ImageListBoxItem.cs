/*
 * List item that keeps its display text apart from its value. The three-argument constructor hands
 * the tag to the base as the value and stores the text separately. ToString returns that text, or
 * the value's string when the text is null or empty.
 */
using System;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.Utils.Drawing;

namespace Devart.Shell.Controls {
  public class ImageListBoxItem : DevExpress.XtraEditors.Controls.ImageListBoxItem {
    private string _text = string.Empty;

    public ImageListBoxItem() : base() {
    }

    public ImageListBoxItem(string text, int imageId) : base(text, imageId) {
      _text = text;
    }

    public ImageListBoxItem(string text, int imageId, Object tag) : base(tag, imageId) {
      _text = text;
    }

    public override int ImageIndex {
      get { return base.ImageIndex; }
      set { base.ImageIndex = value; }
    }

    public string Text {
      get { return _text; }
      set { _text = value; }
    }

    public override string ToString() {
      string s = Text;
      if (string.IsNullOrEmpty(s) && Value != null) {
        s = Value.ToString();
      }
      return s;
    }
  }
}
