using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
  public partial class CustomLookUpEditor
  {
    private void InitializeComponent()
    {
      this.lbCaption = new LabelControl();
      this.cbIntValue = new LookUpEdit();
      this.btOk = new SimpleButton();
      this.btCancel = new SimpleButton();
      this.tlpLayout = new TableLayoutPanel();
      ((System.ComponentModel.ISupportInitialize) (this.cbIntValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize) (this.cbIntValue.Properties)).BeginInit();
      this.tlpLayout.SuspendLayout();
      this.SuspendLayout();
      ///lbCaption
      this.lbCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbCaption.AutoSizeMode = LabelAutoSizeMode.Vertical;
      this.tlpLayout.SetColumnSpan(this.lbCaption, 3);
      this.lbCaption.Location = new System.Drawing.Point(2, 0);
      this.lbCaption.Margin = new Padding(2, 0, 0, 8);
      this.lbCaption.Name = "lbCaption";
      this.lbCaption.Size = new System.Drawing.Size(320, 0);
      this.lbCaption.TabIndex = 0;
      ///cbIntValue
      this.tlpLayout.SetColumnSpan(this.cbIntValue, 3);
      this.cbIntValue.Anchor = AnchorStyles.Left | AnchorStyles.Right;
      this.cbIntValue.Margin = new Padding(0);
      this.cbIntValue.Name = "cbIntValue";
      this.cbIntValue.Size = new System.Drawing.Size(100, 20);
      this.cbIntValue.TabIndex = 1;
      this.cbIntValue.Visible = true;
      this.cbIntValue.Properties.TextEditStyle = TextEditStyles.HideTextEditor;
      this.cbIntValue.Properties.Buttons.AddRange(new EditorButton[]
                                                   {
                                                     new EditorButton(ButtonPredefines.Combo)
                                                   });
      ///btOk
      this.btOk.Location = new System.Drawing.Point(160, 56);
      this.btOk.Margin = new Padding(0, 8, 8, 0);
      this.btOk.Name = "btOk";
      this.btOk.Size = new System.Drawing.Size(79, 25);
      this.btOk.TabIndex = 2;
      this.btOk.Text = "OK";
      this.btOk.DialogResult = DialogResult.OK;
      ///btCancel
      this.btCancel.DialogResult = DialogResult.Cancel;
      this.btCancel.Location = new System.Drawing.Point(247, 56);
      this.btCancel.Margin = new Padding(0, 8, 0, 0);
      this.btCancel.Name = "btCancel";
      this.btCancel.Size = new System.Drawing.Size(75, 25);
      this.btCancel.TabIndex = 3;
      this.btCancel.Text = "Cancel";
      ///tlpLayout
      this.tlpLayout.AutoSize = true;
      this.tlpLayout.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.tlpLayout.ColumnCount = 3;
      this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
      this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
      this.tlpLayout.Controls.Add(this.btCancel, 2, 3);
      this.tlpLayout.Controls.Add(this.lbCaption, 0, 0);
      this.tlpLayout.Controls.Add(this.cbIntValue, 0, 1);
      this.tlpLayout.Controls.Add(this.btOk, 1, 3);
      this.tlpLayout.Location = new System.Drawing.Point(8, 8);
      this.tlpLayout.Margin = new Padding(8);
      this.tlpLayout.Name = "tlpLayout";
      this.tlpLayout.RowCount = 4;
      this.tlpLayout.RowStyles.Add(new RowStyle());
      this.tlpLayout.RowStyles.Add(new RowStyle());
      this.tlpLayout.RowStyles.Add(new RowStyle());
      this.tlpLayout.Size = new System.Drawing.Size(322, 81);
      this.tlpLayout.TabIndex = 1;
      ///CustomValueEditor
      this.AcceptButton = this.btOk;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoSize = true;
      this.AutoSizeMode = AutoSizeMode.GrowAndShrink;
      this.CancelButton = this.btCancel;
      this.ClientSize = new System.Drawing.Size(340, 98);
      this.Controls.Add(this.tlpLayout);
      this.FormBorderStyle = FormBorderStyle.FixedDialog;
      this.Name = "CustomValueEditor";
      this.Text = "Edit Value";
      ((System.ComponentModel.ISupportInitialize) (this.cbIntValue.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize) (this.cbIntValue)).EndInit();
      this.tlpLayout.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    private void InitializeResources()
    {
      this.btOk.Text = ControlsRes.CustomLookUpEditor_btOk_Text;
      this.btCancel.Text = ControlsRes.CustomLookUpEditor_btCancel_Text;
      this.Text = ControlsRes.CustomLookUpEditor_this_Text;
    }

    #region Control implementation

    private LabelControl lbCaption;
    private SimpleButton btCancel;
    private SimpleButton btOk;
    private LookUpEdit cbIntValue;
    private TableLayoutPanel tlpLayout;
    private Container components;

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #endregion
  }
}
