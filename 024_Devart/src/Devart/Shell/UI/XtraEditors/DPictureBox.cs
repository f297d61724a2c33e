/*
 * DLabelControl variant whose constructor sets ImageAlignToText to None.
 */
namespace Devart.Shell.UI.XtraEditors {
    public class DPictureBox : DLabelControl {
        public DPictureBox() {
            this.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.None;
        }
    }
}
