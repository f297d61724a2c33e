/*
 * Re-exposes the base SetMaxTextWidth so that DSimpleButton.CalcBestSize(int) can cap the text
 * width.
 */
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.UI.XtraEditors.ViewInfo {
    public class DSimpleButtonViewInfo : SimpleButtonViewInfo {
        public DSimpleButtonViewInfo(DSimpleButton owner) : base(owner) { }
        protected internal new void SetMaxTextWidth(int width) => base.SetMaxTextWidth(width);
    }
}
