/*
 * Dialog that asks for a line number: the caller sets LinesNumber and CurrentLine before showing
 * it, OnShown fills in the range caption and selects the text, and after OK the caller reads
 * CurrentLine back as a zero-based index.
 */
using System;
using System.Windows.Forms;
using System.Globalization;

namespace Devart.Shell
{
  internal class GotoLineForm : Devart.Shell.Controls.SizeableDialog
  {
    private System.Windows.Forms.Label lbLineRange;
    private DevExpress.XtraEditors.TextEdit edLineNumber;
    private DevExpress.XtraEditors.SimpleButton btnCancel;
    private DevExpress.XtraEditors.SimpleButton btnOK;
    private int linesNumber;

    public GotoLineForm()
    {
      InitializeComponent();
      // Runs after InitializeComponent so the resource strings replace the designer's default
      // captions.
      InitializeStrings();
    }

    public int CurrentLine
    {
      // The mask allows one to nine digits, so the text fits Int32 with NumberStyles.None;
      // entering 12 gives index 11.
      get { return Int32.Parse(edLineNumber.Text, NumberStyles.None) - 1; }
      set { edLineNumber.Text = (value + 1).ToString(CultureInfo.CurrentCulture); }
    }

    public int LinesNumber
    {
      get { return linesNumber; }
      set { linesNumber = value; }
    }

    protected override void OnShown(EventArgs e)
    {
      base.OnShown(e);
      lbLineRange.Text = string.Format(CultureInfo.CurrentCulture,
        TextEditorSR.GotoLineForm_LineRangeCaptionFormat, 1, LinesNumber);
      edLineNumber.SelectAll();
    }

    protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
    {
      base.OnClosing(e);
      // OK on an empty box cancels the close, so the CurrentLine getter never parses empty text.
      if (this.DialogResult == DialogResult.OK && string.IsNullOrEmpty(edLineNumber.Text))
      {
        ServiceManager.Messages.ShowWarning(this, TextEditorSR.GotoLineForm_EmptyTextWarning);
        e.Cancel = true;
      }
    }

    private void InitializeComponent()
    {
      this.lbLineRange = new System.Windows.Forms.Label();
      this.edLineNumber = new DevExpress.XtraEditors.TextEdit();
      this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
      this.btnOK = new DevExpress.XtraEditors.SimpleButton();
      this.SuspendLayout();
      // 
      // lbLineRange
      // 
      this.lbLineRange.AutoSize = true;
      this.lbLineRange.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this.lbLineRange.Location = new System.Drawing.Point(8, 9);
      this.lbLineRange.Name = "lbLineRange";
      this.lbLineRange.Size = new System.Drawing.Size(35, 13);
      this.lbLineRange.TabIndex = 0;
      this.lbLineRange.Text = "&Line number:";
      // 
      // edLineNumber
      // 
      this.edLineNumber.Location = new System.Drawing.Point(8, 25);
      this.edLineNumber.Name = "tbLineNumber";
      this.edLineNumber.Size = new System.Drawing.Size(230, 22);
      this.edLineNumber.TabIndex = 1;
      this.edLineNumber.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
      this.edLineNumber.Properties.Mask.EditMask = "[0-9]{1,9}";
      // 
      // btnCancel
      // 
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(163, 55);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 2;
      this.btnCancel.Text = "Cancel";
      // 
      // btnOK
      // 
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(82, 55);
      this.btnOK.Name = "btnOK";
      this.btnOK.Size = new System.Drawing.Size(75, 23);
      this.btnOK.TabIndex = 3;
      this.btnOK.Text = "OK";
      // 
      // GotoLineForm
      // 
      this.AcceptButton = this.btnOK;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(246, 86);
      this.Controls.Add(this.btnOK);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.edLineNumber);
      this.Controls.Add(this.lbLineRange);
      this.DoubleBuffered = true;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "GotoLineForm";
      this.Text = "Go To Line";
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    private void InitializeStrings()
    {
      this.lbLineRange.Text = TextEditorRes.GotoLineForm_lbLineRange_Text;
      this.btnCancel.Text = TextEditorRes.GotoLineForm_btnCancel_Text;
      this.btnOK.Text = TextEditorRes.GotoLineForm_btnOK_Text;
      this.Text = TextEditorRes.GotoLineForm_this_Text;
    }
  }
}
