using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Skins;
using DevExpress.Utils;
using DevExpress.Utils.Text;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using Devart.Shell.Drawing;
using Devart.Shell.UI.XtraEditors.ViewInfo;
using Devart.Shell.UI.Forms;

namespace Devart.Shell.UI.XtraEditors
{
    /// <summary>
    /// Represents a label.
    /// </summary>
    public class DLabelControl : LabelControl
    {
        private ImageDescriptor? image;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DLabelControl() : this(false) { }

        /// <summary>
        /// Constructs a new instance of DLabelControl with the specified multiline setting.
        /// </summary>
        /// <param name="isMultiline">If true, the DLabelControl supports multiline text, with the text aligned top-left and the control set to fill the parent control. If false, the DLabelControl trims the text with an ellipsis.</param>
        public DLabelControl(bool isMultiline)
        {
            // Single-line labels stay anchored left and use the shared 4-pixel margin.
            this.Margin = Paddings.DefaultMargin;
            this.Anchor = AnchorStyles.Left;

            // Multiline text starts at the top, so the image is aligned to the top edge;
            // single-line labels centre it vertically instead.
            this.ImageAlignToText = isMultiline ? ImageAlignToText.LeftTop : ImageAlignToText.LeftCenter;
            // The 8-pixel gap is scaled, for example to 12 pixels at 150% DPI.
            this.IndentBetweenImageAndText = this.ScaleInteger(8);

            if (isMultiline)
            {
                this.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
                this.Appearance.TextOptions.VAlignment = VertAlignment.Top;

                // Fills the parent and grows only in height, so long text wraps rather than
                // widening the label.
                this.Dock = DockStyle.Fill;
                this.AutoSizeMode = LabelAutoSizeMode.Vertical;
                this.AutoSize = true;
            }
            else
            {
                // AutoEllipsis together with character trimming shortens text that is too long
                // with an ellipsis.
                this.AutoEllipsis = true;
                this.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            }
        }

        /// <summary>
        /// Gets or sets the image displayed on the label.
        /// </summary>
        public ImageDescriptor? Image
        {
            get => this.image;
            set
            {
                // Assigning an equal descriptor changes nothing, so the image is not loaded again.
                if (!ImageDescriptor.Equals(this.image, value))
                {
                    this.image = value;
                    this.UpdateImage();
                }
            }
        }

        protected internal new DLabelControlViewInfo ViewInfo => (DLabelControlViewInfo)base.ViewInfo;
        /// <summary>
        /// Overrides LookAndFeel changed event.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnLookAndFeelChanged(object sender, EventArgs e)
        {
            base.OnLookAndFeelChanged(sender, e);
            // The image is loaded again after a skin or scale change, because its size and back
            // colour depend on them.
            if (this.image.HasValue)
                this.UpdateImage();
        }

        /// <summary>
        /// Creates a new instance of DLabelControlViewInfo.
        /// </summary>
        /// <returns>DLabelControlViewInfo object.</returns>
        protected override BaseStyleControlViewInfo CreateViewInfo() => new DLabelControlViewInfo(this);

        private void UpdateImage()
        {
            this.Appearance.Image = this.image.HasValue ? ServiceManager.Images.GetImage(this.image.Value.ID, this.ScaleInteger(this.image.Value.Size.Width), this.ScaleInteger(this.image.Value.Size.Height), this.image.Value.BackColor) : null;
        }
    }
}
