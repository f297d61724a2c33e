/*
 * Places a hidden panel over the spot where the navigator's warning image sits, so that hovering
 * the image can be detected. The panel's location comes from the view info passed to
 * SetButtonsViewInfo. Its size comes from the image. Setting WarningImage runs LayoutChanged,
 * which shows and places the panel or hides it. The panel does not erase its background, and the
 * navigator does not clip its children, so what the navigator paints stays visible under the
 * panel. Hovering raises ShowWarningImageHint only while an image is set.
 * LastRowRequestedEventArgs carries a deferred action and a force flag as event data.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraGrid;
using System.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors;
using System.Reflection;

namespace Devart.SytaTor
{
    /// <summary>
    /// Both values are fixed by the constructor and exposed read-only.
    /// </summary>
    public class LastRowRequestedEventArgs : EventArgs
    {
        public LastRowRequestedEventArgs(MethodInvoker delayedAction, bool force)
        {
            _delayedAction = delayedAction;
            _force = force;
        }
        private readonly MethodInvoker _delayedAction;
        public MethodInvoker DelayedAction
        {
            get
            {
                return _delayedAction;
            }
        }

        private readonly bool _force;
        public bool Force
        {
            get { return _force; }
        }
    }

    /// <summary>
    /// Represents the grid navigator that can show a warning image.
    /// </summary>
    public class DataGridNavigator : GridControlNavigator
    {
        private System.Drawing.Image _warningImage;
        private DataGridNavigatorButtonsViewInfo _warningImageInfo;
        /// <summary>
        /// Added to Controls by the constructor; it catches hover over the warning image but draws
        /// nothing of its own.
        /// </summary>
        private ImageMouseConsumer imageMouseConsumer = new ImageMouseConsumer();

        /// <summary>
        /// Initializes a new instance of the DataGridNavigator class with specified GridControl.
        /// </summary>
        public DataGridNavigator(GridControl grid)
            : base(grid)
        {
            // Stays hidden until LayoutChanged sees a non-null image.
            imageMouseConsumer.Visible = false;
            imageMouseConsumer.MouseHover += this.imageMouseConsumer_MouseHover;
            imageMouseConsumer.Name = @"imageMouseConsumer";
            this.Controls.Add(imageMouseConsumer);
        }
        
        /// <summary>
        /// Any assignment, including null, reruns LayoutChanged, so the panel is shown, resized and
        /// moved, or hidden, at once.
        /// </summary>
        public System.Drawing.Image WarningImage
        {
            get { return _warningImage; }
            set
            {
                _warningImage = value;
                LayoutChanged();
            }
        }

        public Control WarningImageControl
        {
            get
            {
                return this.imageMouseConsumer;
            }
        }

        /// <summary>
        /// Falls back to Point.Empty (0,0) until SetButtonsViewInfo has supplied view info, so the
        /// panel would then sit in the top-left corner.
        /// </summary>
        private Point unexpanded_WarningImageButtonLocation
        {
            get
            {
                if (this.WarningImageInfo != null)
                    return this.WarningImageInfo.WarningImageLocation;
                else
                    return Point.Empty;
            }
        }

        internal DataGridNavigatorButtonsViewInfo WarningImageInfo
        {
            get { return _warningImageInfo; }
            set { _warningImageInfo = value; }
        }

        /// <summary>
        /// LayoutChanged reads this view info, so it must be set before layout for the panel to
        /// land on the image.
        /// </summary>
        internal void SetButtonsViewInfo(DataGridNavigatorButtonsViewInfo viewInfo)
        {
            WarningImageInfo = viewInfo;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams baseParams = base.CreateParams;
                // Without WS_CLIPCHILDREN the navigator paints under the child panel as well, so
                // the image drawn there shows through it.
                baseParams.Style &= (~0x2000000);   // Turn off WS_CLIPCHILDREN
                baseParams.Style &= (~0x4000000);   // Turn off WS_CLIPSIBLINGS
                

                return baseParams;
            }
        }

        #region ShowWarningImageHint

        public event EventHandler<EventArgs> ShowWarningImageHint;

        /// <summary>
        /// Hovering while no image is set raises nothing, and the event fires only if a handler is
        /// attached.
        /// </summary>
        private void imageMouseConsumer_MouseHover(object sender, EventArgs e)
        {
            if (_warningImage == null)
                return;

            if (this.ShowWarningImageHint != null)
                this.ShowWarningImageHint(this, EventArgs.Empty);
        }
        #endregion ShowWarningImageHint

        class ImageMouseConsumer: Panel
        {
            protected override void WndProc(ref Message m)
            {
                int msg = m.Msg;
                // Returning a nonzero result tells Windows the background has been erased, so the
                // panel never fills itself and the parent's drawing stays visible.
                if (msg == 0x0014)//win32.WM_ERASEBKGND
                {
	                m.Result = new IntPtr(-1);
                    return;
                }
                base.WndProc(ref m);
            }
        }
        
        protected override NavigatorButtonsBase CreateButtons()
        {
            return new DataGridNavigatorButtons(this);
        }
        
        protected override void LayoutChanged()
        {
            base.LayoutChanged();
            if (_warningImage != null)
            {
                this.imageMouseConsumer.Location = this.unexpanded_WarningImageButtonLocation;
                // The image's size is used rather than the button's, so the hover area matches the
                // image exactly.
                this.imageMouseConsumer.Size = this.WarningImage.Size;
                this.imageMouseConsumer.Visible = true;
            }
            else
                this.imageMouseConsumer.Visible = false;
        }
    }

}
