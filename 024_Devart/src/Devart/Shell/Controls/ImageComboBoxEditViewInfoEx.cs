/*
 * Supplies an image combo box repository item whose view info shows the selected item's text
 * beside its image. The item builds the extended view info. That view info always turns the text
 * mask box on and draws text alone when no image is selected.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Controls;

namespace Devart.Shell.Controls {
  public class RepositoryItemImageComboBoxEx : RepositoryItemImageComboBox {
    
    public override BaseEditViewInfo CreateViewInfo() {
      base.CreateViewInfo();
      return new ImageComboBoxEditViewInfoEx(this);
    }
  }

  // PIN http://www.devexpress.com/Support/Center/ViewPin?pin=DF6.14%20-%20Highlighting%20a%20Combobox%20Item
  public class ImageComboBoxEditViewInfoEx : ImageComboBoxEditViewInfo {

    public ImageComboBoxEditViewInfoEx(RepositoryItem item) : base(item) {
    }

    public override bool AllowMaskBox { // Show selected text (default only image)
      get { return true; }
    }

    public override DevExpress.Utils.Drawing.TextGlyphDrawModeEnum GlyphDrawMode {
      get {
        // Any negative index, such as -1 for no image, uses text-only drawing instead of the base
        // glyph mode.
        if(ImageIndex < 0) return TextGlyphDrawModeEnum.Text; // hide separator
        return base.GlyphDrawMode;
      }
    }
  }
}
