/*
 * A popup form for the memo editor that shows OK and Cancel buttons and returns the memo's text as
 * its result. The OK button is disabled each time the popup opens and is enabled again by the
 * memo's TextChanged event.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Popup;

namespace Devart.Shell.Controls
{
  internal class MemoPopupEditPopupContainerForm : PopupContainerForm
  {
    public MemoPopupEditPopupContainerForm(PopupContainerEdit popuContainer) : base(popuContainer)
    {
      fShowOkButton = true;
      this.OkButton.Text = GlossaryRes.OkButton;
      this.CloseButton.Text = GlossaryRes.CancelButtonText;

      this.MinimumSize = new System.Drawing.Size(200, 0);

      ((MemoPopupEdit)popuContainer).MemoEdit.TextChanged += new EventHandler(MemoPopupEditPopupContainerForm_TextChanged);
    }

    public override object ResultValue
    {
      get
      {
        // The result is read from the popup control's memo, not from the owner's EditValue.
        return ((MemoPopupEditPopupContainer)this.PopupControl).MemoEdit.Text;
      }
    }

    public override void ShowPopupForm()
    {
      this.OkButton.Enabled = false;
      base.ShowPopupForm();
    }

    protected override void SetupButtons()
    {
      base.SetupButtons();
      this.fCloseButtonStyle = DevExpress.XtraEditors.Popup.BlobCloseButtonStyle.Caption;
    }

    void MemoPopupEditPopupContainerForm_TextChanged(object sender, EventArgs e)
    {
      this.OkButton.Enabled = true;
    }
  }
}
