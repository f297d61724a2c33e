/*
 * Makes the protected StringInfo of the base label view info visible inside this assembly.
 */
using DevExpress.Utils.Text;
using DevExpress.XtraEditors.ViewInfo;

namespace Devart.Shell.UI.XtraEditors.ViewInfo {
    public class DLabelControlViewInfo : LabelControlViewInfo {
        public DLabelControlViewInfo(DLabelControl linkLabelControl) : base(linkLabelControl) { }

        protected internal new StringInfo StringInfo => base.StringInfo;
    }
}
