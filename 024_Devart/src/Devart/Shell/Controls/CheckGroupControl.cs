/*
 * Turns a DevExpress group box into a checkable section. A CheckEdit placed in the caption area
 * holds both the caption text and the checked flag. Every other child control is enabled only
 * while that box is checked. Any change to Checked re-applies this rule and then raises
 * CheckedChanged. The group's own caption is drawn empty inside the check edit's bounds, so only
 * the check edit's text appears there.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;

namespace Devart.Shell.Controls {
  public class CheckGroupControl : GroupControl {
    private CheckEdit checkEdit;

    /// <summary>
    /// InitializeComponent must run first, because InitState and the Text override both read
    /// checkEdit.
    /// </summary>
    public CheckGroupControl() {
      InitializeComponent();
      InitState(Checked);
    }

    public override string Text {
      get { return checkEdit.Text; }
      set { checkEdit.Text = value; }
    }

    public CheckEdit CheckEdit => checkEdit;
    public bool Checked {
      get { return checkEdit.Checked; }
      set { checkEdit.Checked = value; }
    }

    public bool CheckEditEnabled {
      get { return checkEdit.Properties.Enabled; }
      set { checkEdit.Properties.Enabled = value; }
    }

    public CheckStyles CheckStyle {
      get { return checkEdit.Properties.CheckStyle; }
      set { checkEdit.Properties.CheckStyle = value; }
    }

    public event EventHandler CheckedChanged;

    /// <summary>
    /// When the base control accepts the mnemonic, the box is toggled instead of moving focus.
    /// Returning true marks the key as consumed.
    /// </summary>
    protected override bool ProcessMnemonic(char inputChar) {
      if (base.ProcessMnemonic(inputChar)) {
        Checked = !Checked;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Children added after construction pick up the current checked state, except the check edit
    /// itself.
    /// </summary>
    protected override void OnControlAdded(ControlEventArgs e) {
      base.OnControlAdded(e);
      if (e.Control != checkEdit) {
        e.Control.Enabled = Checked;
      }
    }

    protected override void OnEnabledChanged(EventArgs e) {
      base.OnEnabledChanged(e);

      CheckEditEnabled = Enabled;
    }

    private void InitState(bool check) {
      foreach (Control control in Controls) {
        if (control != checkEdit) {
          control.Enabled = check;
        }
      }
    }

    private void InitializeComponent() {
      checkEdit = new CheckEdit();
      checkEdit.Location = new Point(9, 1);
      checkEdit.Name = "checkEdit";

      checkEdit.Properties.Appearance.BackColor = Color.Transparent;
      checkEdit.Properties.AllowHtmlDraw = DefaultBoolean.True;
      checkEdit.Properties.AutoWidth = true;

      checkEdit.TabIndex = 0;

      checkEdit.CheckedChanged += CheckEditOnCheckedChanged;

      Controls.Add(checkEdit);
      Text = null;

      CustomDrawCaption += CheckGroupControl_CustomDrawCaption;
    }

    /// <summary>
    /// Blanking the caption and giving it the check edit's bounds keeps the base painter from
    /// drawing text under the check edit. Handled stays false so default drawing still runs.
    /// </summary>
    private void CheckGroupControl_CustomDrawCaption(object sender, GroupCaptionCustomDrawEventArgs e) {
      e.Info.Appearance.ForeColor = checkEdit.ForeColor;

      e.Info.Caption = string.Empty;
      e.Info.TextBounds = checkEdit.Bounds;

      e.Handled = false;
    }

    /// <summary>
    /// The forwarded event keeps the CheckEdit as its sender, not this group.
    /// </summary>
    private void CheckEditOnCheckedChanged(object sender, EventArgs e) {
      InitState(Checked);

      CheckedChanged?.Invoke(sender, e);
    }

  }
}
