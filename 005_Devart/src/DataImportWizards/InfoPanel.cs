/*
 * Label that fills the control and shows a wrapped message with an icon at its left, used as an
 * info or warning strip. Text and the image index pass straight through to the label, and icons
 * resolve only when an image repository service is registered.
 */
using System.Drawing;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;

namespace DataImportWizards {
	internal class InfoPanel : ScalableControl {
        private DevExpress.XtraEditors.LabelControl lbInfo;

        public InfoPanel() {
            InitializeComponent();
            InitializeImages();
        }

        public override string Text {
            get { return lbInfo.Text; }
            set { lbInfo.Text = value; }
        }

        public int GetImageIndex() {
            return lbInfo.Appearance.ImageIndex;
        }

        public void SetImageIndex(int value) {
            lbInfo.Appearance.ImageIndex = value;
        }

        private void InitializeImages() {
            // Without the service the label keeps no image list, so an index set later through
            // SetImageIndex has no icon to show.
            if (!ServiceManager.IsServiceRegistered<IImageRepository>())
                return;
            lbInfo.Appearance.ImageList = ServiceManager.Images.ImageList;
        }

        private void InitializeComponent() {
            this.lbInfo = new DevExpress.XtraEditors.LabelControl();
            this.SuspendLayout();
            // 
            // lbInfo
            // 
            this.lbInfo.Appearance.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lbInfo.Appearance.Options.UseImageAlign = true;
            this.lbInfo.Appearance.Options.UseTextOptions = true;
            this.lbInfo.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.lbInfo.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lbInfo.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lbInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lbInfo.ImageAlignToText = DevExpress.XtraEditors.ImageAlignToText.LeftCenter;
            this.lbInfo.Location = new System.Drawing.Point(0, 0);
            this.lbInfo.Margin = new System.Windows.Forms.Padding(0);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Padding = new System.Windows.Forms.Padding(4);
            this.lbInfo.Size = new System.Drawing.Size(363, 54);
            this.lbInfo.TabIndex = 1;
            // 
            // InfoPanelControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbInfo);
            this.Name = "InfoPanelControl";
            this.Size = new System.Drawing.Size(363, 54);
            this.ResumeLayout(false);

        }
    }
}
