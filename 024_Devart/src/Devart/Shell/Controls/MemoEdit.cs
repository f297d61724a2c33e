/*
 * Provides a memo popup editor. MemoEditPopupContainer hosts a MemoEdit that fills it.
 * MemoEditForm is the popup form: its constructor subscribes to the memo's TextChanged event,
 * ShowPopupForm disables OK each time the popup opens, and the first text change enables it again.
 * The accepted value is read back from the memo's text.
 */
using System;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;
using DevExpress.Utils.Drawing;
using System.Windows.Forms;
using System.Drawing;
using DevExpress.LookAndFeel;
using DevExpress.XtraEditors.Repository;
using DevExpress.Data;
using DevExpress.XtraEditors.Mask;
using DevExpress.Utils;
using DevExpress.XtraTab.Registrator;
using DevExpress.XtraBars.Docking2010.Views.Tabbed;
using DevExpress.XtraBars.Docking2010.Views;
using DevExpress.XtraTab.ViewInfo;
using DevExpress.XtraTab.Drawing;
using DevExpress.Skins;
using DevExpress.XtraTab;
using DevExpress.XtraBars.Docking2010.Views.NativeMdi;

namespace Devart.Shell.Controls
{
    internal class MemoEditForm : PopupContainerForm
    {
        /// <summary>
        /// ownerEdit must be a MemoPopupEdit; otherwise the cast when subscribing to TextChanged
        /// throws.
        /// </summary>
        public MemoEditForm(PopupContainerEdit ownerEdit)
            : base(ownerEdit)
        {
            fShowOkButton = true;

            OkButton.Text = GlossaryRes.OkButton;
            CloseButton.Text = GlossaryRes.CancelButtonText;
            // The width is kept at 200 pixels or more; a minimum height of zero leaves the height
            // free.
            MinimumSize = new Size(200, 0);

            ((MemoPopupEdit)ownerEdit).MemoEdit.TextChanged += new EventHandler(memoEdit_TextChanged);
        }

        public override object ResultValue
        {
            // The result is read from the memo on every access, so it reflects the current text
            // and not a snapshot.
            get { return ((MemoPopupEdit)OwnerEdit).MemoEdit.Text; }
        }
        
        public override void ShowPopupForm()
        {
            // OK starts disabled so it cannot be pressed until the text has been edited during
            // this popup.
            OkButton.Enabled = false;
            base.ShowPopupForm();
        }

        protected override void SetupButtons()
        {
            base.SetupButtons();
            // Set after the base setup so it overrides whatever close-button style the base chose.
            fCloseButtonStyle = BlobCloseButtonStyle.Glyph;
        }

        void memoEdit_TextChanged(object sender, EventArgs e)
        {
            OkButton.Enabled = true;
        }
    }

    internal class MemoEditPopupContainer : DevExpress.XtraEditors.PopupContainerControl
    {
        private DevExpress.XtraEditors.MemoEdit memoEdit;
        
        public MemoEditPopupContainer()
        {
            InitializeComponent();
        }

        public DevExpress.XtraEditors.MemoEdit MemoEdit
        {
            get { return memoEdit; }
        }

        private void InitializeComponent()
        {
            this.memoEdit = new DevExpress.XtraEditors.MemoEdit();
            this.memoEdit.SuspendLayout();
            this.SuspendLayout();

            this.memoEdit.Dock = DockStyle.Fill;

            this.Name = "MemoEditPopupContainer";
            this.Controls.Add(memoEdit);
            this.Size = new System.Drawing.Size(300, 200);

            this.memoEdit.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void btOk_Click(object sender, EventArgs e)
        {
            // ClosePopup ends the popup accepting the value, while CancelPopup in the handler
            // below discards it.
            OwnerEdit.ClosePopup();
        }

        private void btCancel_Click(object sender, EventArgs e)
        {
            OwnerEdit.CancelPopup();
        }
    }
}
