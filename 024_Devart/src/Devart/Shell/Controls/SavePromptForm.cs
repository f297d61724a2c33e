/*
 * Shows a modal prompt that lists items to save, each wrapped in a SaveItem, in a multi-select
 * list. Callers add entries with AddItem before showing the form. OnLoad then copies each entry's
 * selection flag into the list, and GetSelectedItems reports the list's selection. The Yes, No and
 * Cancel buttons close the form with the matching DialogResult, and Enter triggers Yes.
 */
namespace Devart.Shell.Controls
{
	using System;
	using System.Drawing;
  using System.Collections;
	using System.ComponentModel;
	using System.Windows.Forms;
  using Devart.Shell;
  using Devart.Shell.Common;
  using Devart.Common;
  using Devart.Shell.Controls;
  using DevExpress.XtraEditors;
  
  public class SavePromptForm : SizeableDialog {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private Container components;

    private DevExpress.XtraEditors.LabelControl lbPrompt;
    private DevExpress.XtraEditors.ListBoxControl lbxDocuments;
    private DevExpress.XtraEditors.SimpleButton btYes;
    private DevExpress.XtraEditors.SimpleButton btNo;
    private DevExpress.XtraEditors.SimpleButton btCancel;
    private bool allowSelectItems = true;

    public SavePromptForm() {
      InitializeComponent();
      LocalizeDialog();

      this.Text = ServiceManager.Shell.ApplicationName;
      HelpKeyword = CommonHelpKeywords.SavePrompt;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
      lbxDocuments = null;
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

    protected override void OnLoad(EventArgs e) {
      base.OnLoad (e);
      // Selection flags reach the list only here, so items added after load start unselected.
      for (int i = 0; i < lbxDocuments.Items.Count; i++)
        lbxDocuments.SetSelected(i, ((SaveItem)lbxDocuments.Items[i]).Select);
      // Focus starts on Yes, so the first key press confirms saving.
      btYes.Focus();
    }

    public bool ShowCancelButton {
      get {
        // Turning Cancel off greys the button but leaves it visible, and the getter reports that
        // enabled state.
        return btCancel.Enabled;
      }
      set {
        if (value == btCancel.Enabled)
          return;
        btCancel.Enabled = value;
      }
    }

    public bool AllowSelectItems {
      get {
        return allowSelectItems;
      }
      set {
        allowSelectItems = value;
      }
    }

    public void AddItem(object item, bool indent, bool select) {
      var saveItem = new SaveItem(item, indent, select);
      lbxDocuments.Items.Add(saveItem);
    }

    public ICollection GetSelectedItems() {
      // The collection holds SaveItem wrappers, so callers reach the original object through its
      // Item field.
      return lbxDocuments.SelectedItems;
    }

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
      this.lbPrompt = new DevExpress.XtraEditors.LabelControl();
      this.lbxDocuments = new DevExpress.XtraEditors.ListBoxControl();
      this.btYes = new DevExpress.XtraEditors.SimpleButton();
      this.btNo = new DevExpress.XtraEditors.SimpleButton();
      this.btCancel = new DevExpress.XtraEditors.SimpleButton();
      this.SuspendLayout();
      // 
      // lbPrompt
      // 
      this.lbPrompt.AutoSize = true;
      this.lbPrompt.Location = new System.Drawing.Point(11, 8);
      this.lbPrompt.Name = "lbPrompt";
      this.lbPrompt.Size = new System.Drawing.Size(190, 14);
      this.lbPrompt.TabIndex = 4;
      this.lbPrompt.Text = "&Save changes to the following items?";
      // 
      // lbxDocuments
      // 
      this.lbxDocuments.HorizontalScrollbar = true;
      this.lbxDocuments.ImeMode = System.Windows.Forms.ImeMode.On;
      this.lbxDocuments.Location = new System.Drawing.Point(11, 26);
      this.lbxDocuments.Name = "lbxDocuments";
      this.lbxDocuments.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
      this.lbxDocuments.Size = new System.Drawing.Size(356, 173);
      this.lbxDocuments.TabIndex = 5;
      // 
      // btYes
      // 
      this.btYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
      this.btYes.Location = new System.Drawing.Point(132, 229);
      this.btYes.Name = "btYes";
      this.btYes.Size = new System.Drawing.Size(75, 23);
      this.btYes.TabIndex = 0;
      this.btYes.Text = "&Yes";
      // 
      // btNo
      // 
      this.btNo.DialogResult = System.Windows.Forms.DialogResult.No;
      this.btNo.Location = new System.Drawing.Point(212, 229);
      this.btNo.Name = "btNo";
      this.btNo.Size = new System.Drawing.Size(75, 23);
      this.btNo.TabIndex = 1;
      this.btNo.Text = "&No";
      // 
      // btCancel
      // 
      this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(292, 229);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 23);
      this.btCancel.TabIndex = 2;
      this.btCancel.Text = "Cancel";
      // 
      // SavePromptForm
      // 
      this.AcceptButton = this.btYes;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(378, 263);
      this.Controls.AddRange(new System.Windows.Forms.Control[] {
                                                                  this.btCancel,
                                                                  this.btNo,
                                                                  this.btYes,
                                                                  this.lbxDocuments,
                                                                  this.lbPrompt});
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SavePromptForm";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.ResumeLayout(false);

    }


		#endregion

    private void LocalizeDialog() {
      // Replaces the designer's English captions with resource strings, so it must run after
      // InitializeComponent has created the controls.
      this.lbPrompt.Text = ControlsRes.SavePromptForm_lbPrompt_Text;
      this.btYes.Text = ControlsRes.SavePromptForm_btYes_Text;
      this.btNo.Text = ControlsRes.SavePromptForm_btNo_Text;
      this.btCancel.Text = ControlsRes.SavePromptForm_btCancel_Text;
    }
  }
}
