/*
 * Reports the base best column width minus FullImageWidth; for example, 120 minus a 20-pixel image
 * gives 100.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.Controls {
  public class ImageListBoxViewInfo : DevExpress.XtraEditors.ViewInfo.ImageListBoxViewInfo {
    public ImageListBoxViewInfo(BaseImageListBoxControl listBox) : base(listBox) {
    }

    public override int CalcBestColumnWidth() => base.CalcBestColumnWidth() - FullImageWidth;
  }
}
