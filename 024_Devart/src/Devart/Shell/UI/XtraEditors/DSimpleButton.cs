/*
 * SimpleButton with default anchoring, margin and size. An optional ImageDescriptor loads its
 * image from ServiceManager.Images at a DPI-scaled size, and the image is reloaded when the look
 * and feel changes. CalcBestSize enforces minimum dimensions, and CalcBestSize(int) caps the text
 * width through the view info while it measures.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.ViewInfo;
using Devart.Shell.Drawing;
using Devart.Shell.UI.XtraEditors.ViewInfo;
using System.Runtime.CompilerServices;
using System.Drawing.Imaging;

namespace Devart.Shell.UI.XtraEditors {
    public class DSimpleButton : SimpleButton {
        /// <summary>
        /// Null means the button shows no image.
        /// </summary>
        private ImageDescriptor? image;

        public DSimpleButton() : base() {
            this.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.Margin = new Padding(4);
            this.Width = 76;
            this.Height = 24;
            this.AutoSize = true;
        }

        public static readonly Size DefaultPreferredSize = new Size(76, 24);

        public ImageDescriptor? Image {
            get => this.image;
            set {
                // The static Equals treats two nulls as equal and otherwise compares by the
                // descriptor's Equals(object), so assigning an equal descriptor does not reload
                // the image.
                if (!ImageDescriptor.Equals(this.image, value)) {
                    this.image = value;
                    this.UpdateImage();
                }
            }
        }
        
        protected internal new DSimpleButtonViewInfo ViewInfo => base.ViewInfo as DSimpleButtonViewInfo;
        
        public override Size CalcBestSize() {
            Size size = base.CalcBestSize();
            // Adds a small pad and enforces a minimum: 6 px wider and at least 76 px with text, 2
            // px wider and at least 24 px without; height grows 2 px, minimum 24, all scaled.
            // Unscaled, a base size of 50x18 with text becomes 76x24.
            size = new Size(Math.Max(size.Width + ScaleInteger(String.IsNullOrEmpty(this.Text) ? 2 : 6), ScaleInteger(String.IsNullOrEmpty(this.Text) ? 24 : 76)), Math.Max(size.Height + ScaleInteger(2), ScaleInteger(24)));
            return size;
        }

        /// <summary>
        /// The width cap is reset to 0 in finally, so a throwing measurement does not leave it
        /// applied.
        /// </summary>
        public override Size CalcBestSize(int maxWidth) {
            this.ViewInfo.SetMaxTextWidth(maxWidth);
            try {
                return CalcBestSize();
            }
            finally {
                this.ViewInfo.SetMaxTextWidth(0);
            }
        }

        protected override BaseStyleControlViewInfo CreateViewInfo() => new DSimpleButtonViewInfo(this);

        protected override void OnLookAndFeelChanged(object sender, EventArgs e) {
            base.OnLookAndFeelChanged(sender, e);
            if (this.image.HasValue) 
                this.UpdateImage();
        }

        /// <summary>
        /// The descriptor's size passes through ScaleInteger before the lookup; a null descriptor
        /// clears the image.
        /// </summary>
        private void UpdateImage() {
            this.ImageOptions.Image = this.image.HasValue ? ServiceManager.Images.GetImage(this.image.Value.ID, this.ScaleInteger(this.image.Value.Size.Width), this.ScaleInteger(this.image.Value.Size.Height), this.image.Value.BackColor) : null;
        }
    }
}
