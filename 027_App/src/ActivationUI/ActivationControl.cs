/*
 * User control for entering or pasting an activation key into a memo editor, with validation
 * errors shown as an icon on that editor. SetLicenseError sets the error text and any edit to the
 * key clears it, while a click on the how-to-activate link is only relayed to listeners through
 * HowToActivateRequested.
 */
namespace ActivationUI
{
    using System;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using Devart.Shell.Controls;
    using Devart.SytaTor;
    using System.Windows.Forms;
    using ShellServices;

    internal partial class ActivationControl : ScalableControl
    {
        public ActivationControl()
        {
            InitializeComponent();
            // Runs after InitializeComponent so the localized resource texts replace the
            // designer's default texts.
            InitResources();
            this.edSerialNumber.ErrorIconAlignment = ErrorIconAlignment.TopLeft;
            // The icon is set only when an image repository is available; otherwise the editor
            // keeps its default error icon.
            if (ServiceLocator.GetImageRepository() != null)
            {
                this.edSerialNumber.ErrorIcon = ServiceLocator.GetImageRepository().GetImage(20);
            }
        }

        public event EventHandler HowToActivateRequested;

        internal TextEdit LicenseNumber
        {
            get { return this.edSerialNumber; }
        }

        public void SetLicenseError(string message)
        {
            this.LicenseNumber.ErrorText = message;
        }

        /// <summary>
        /// Clears any error set by SetLicenseError as soon as the key text changes, so an old
        /// message does not stay next to an edited key.
        /// </summary>
        private void edSerialNumber_EditValueChanged(object sender, EventArgs e)
        {
            this.LicenseNumber.ErrorText = string.Empty;
        }

        private void lbHowToActivate_HyperlinkClick(object sender, HyperlinkClickEventArgs e)
        {
            HowToActivateRequested?.Invoke(this, EventArgs.Empty);
        }

        private void edPaste_Click(object sender, EventArgs e)
        {
            // Any exception from reading the clipboard is swallowed, so the editor keeps its
            // current text.
            try
            {
                this.edSerialNumber.Text = Clipboard.GetText();
            }
            catch
            { }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitResources()
        {
            this.lbTitle.Text = TrialRes.ActivationControl_lbTitle_Text;
            this.lbHowToActivate.Text = TrialRes.ActivationControl_lbHowToActivate_Text;
            this.lbInfo.Text = TrialRes.ActivationControl_lbInfo_Text;
            this.btnPaste.Text = TrialRes.ActivationControl_btnPaste_Text;
        }
    }
}
