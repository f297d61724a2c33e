using Devart.Shell.Common.Utils;
using DevExpress.XtraEditors;
using System.Drawing;
using System.Windows.Forms;

namespace Devart.Shell.Wizards
{
  partial class ProgressControl
  {
    private DevExpress.XtraEditors.ProgressBarControl pbMainProgress;
    private DevExpress.XtraEditors.ProgressBarControl pbSubProgress;
    private DevExpress.XtraEditors.LabelControl lbOperations;
    private DevExpress.XtraEditors.LabelControl lbCurrentOperation;
    private Devart.Shell.Controls.LoadingCircle loadingCircle;
    private DevExpress.XtraEditors.LabelControl lbCircleText;
    private TableLayoutPanel tlpMainPanel;
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (this.components != null))
        this.components.Dispose();
      base.Dispose(disposing);
    }   

   #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tlpMainPanel = new System.Windows.Forms.TableLayoutPanel();
      this.lbOperations = new DevExpress.XtraEditors.LabelControl();
      this.pbMainProgress = new DevExpress.XtraEditors.ProgressBarControl();
      this.lbCurrentOperation = new DevExpress.XtraEditors.LabelControl();
      this.pbSubProgress = new DevExpress.XtraEditors.ProgressBarControl();
      this.loadingCircle = new Devart.Shell.Controls.LoadingCircle();
      this.lbCircleText = new DevExpress.XtraEditors.LabelControl();
      this.tlpMainPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbMainProgress)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbMainProgress.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbSubProgress)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbSubProgress.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // tlpMainPanel
      // 
      this.tlpMainPanel.AutoSize = true;
      this.tlpMainPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpMainPanel.ColumnCount = 1;
      this.tlpMainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpMainPanel.Controls.Add(this.lbOperations, 0, 0);
      this.tlpMainPanel.Controls.Add(this.pbMainProgress, 0, 1);
      this.tlpMainPanel.Controls.Add(this.lbCurrentOperation, 0, 2);
      this.tlpMainPanel.Controls.Add(this.pbSubProgress, 0, 3);
      this.tlpMainPanel.Controls.Add(this.loadingCircle, 0, 4);
      this.tlpMainPanel.Controls.Add(this.lbCircleText, 0, 5);
      this.tlpMainPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.tlpMainPanel.Location = new System.Drawing.Point(0, 0);
      this.tlpMainPanel.Margin = new System.Windows.Forms.Padding(0);
      this.tlpMainPanel.Name = "tlpMainPanel";
      this.tlpMainPanel.Padding = new System.Windows.Forms.Padding(4);
      this.tlpMainPanel.RowCount = 6;
      this.tlpMainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tlpMainPanel.Size = new System.Drawing.Size(549, 199);
      this.tlpMainPanel.TabIndex = 0;
      // 
      // lbOperations
      // 
      this.lbOperations.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.lbOperations.AutoEllipsis = true;
      this.lbOperations.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
      this.lbOperations.Location = new System.Drawing.Point(12, 8);
      this.lbOperations.Margin = new System.Windows.Forms.Padding(8, 4, 8, 8);
      this.lbOperations.Name = "lbOperations";
      this.lbOperations.Size = new System.Drawing.Size(525, 26);
      this.lbOperations.TabIndex = 2;
      // 
      // pbMainProgress
      // 
      this.pbMainProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pbMainProgress.Location = new System.Drawing.Point(12, 29);
      this.pbMainProgress.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
      this.pbMainProgress.Name = "pbOperations";
      this.pbMainProgress.Size = new System.Drawing.Size(525, 18);
      this.pbMainProgress.TabIndex = 1;
      // 
      // lbCurrentOperation
      // 
      this.lbCurrentOperation.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbCurrentOperation.Location = new System.Drawing.Point(12, 59);
      this.lbCurrentOperation.Margin = new System.Windows.Forms.Padding(8);
      this.lbCurrentOperation.Name = "lbCurrentOperation";
      this.lbCurrentOperation.Size = new System.Drawing.Size(0, 13);
      this.lbCurrentOperation.TabIndex = 3;
      this.lbCurrentOperation.Visible = false;
      // 
      // pbSubProgress
      // 
      this.pbSubProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pbSubProgress.Location = new System.Drawing.Point(12, 80);
      this.pbSubProgress.Margin = new System.Windows.Forms.Padding(8, 0, 8, 4);
      this.pbSubProgress.Name = "pbCurrentOperation";
      this.pbSubProgress.Size = new System.Drawing.Size(525, 18);
      this.pbSubProgress.TabIndex = 0;
      this.pbSubProgress.Visible = false;
      // 
      // loadingCircle
      // 
      this.loadingCircle.Active = false;
      this.loadingCircle.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.loadingCircle.BackColor = Color.Transparent;
      this.loadingCircle.Location = new System.Drawing.Point(244, 106);
      this.loadingCircle.Margin = new System.Windows.Forms.Padding(4);
      this.loadingCircle.Name = "loadingCircle";
      this.loadingCircle.RotationSpeed = 50;
      this.loadingCircle.Size = new System.Drawing.Size(50, 50);
      this.loadingCircle.SpokeThickness = 2;
      this.loadingCircle.TabIndex = 4;
      this.loadingCircle.Visible = false;
      // 
      // lbCircleText
      // 
      this.lbCircleText.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.lbCircleText.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
      this.lbCircleText.AutoEllipsis = true;
      this.lbCircleText.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
      this.lbCircleText.Location = new System.Drawing.Point(274, 178);
      this.lbCircleText.Margin = new System.Windows.Forms.Padding(4, 8, 4, 4);
      this.lbCircleText.Name = "lbCircleText";
      this.lbCircleText.Size = new System.Drawing.Size(0, 13);
      this.lbCircleText.TabIndex = 5;
      this.lbCircleText.Visible = false;
      // 
      // ProgressControl
      // 
      this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.Controls.Add(this.tlpMainPanel);
      this.Name = "ProgressControl";
      this.Size = new System.Drawing.Size(549, 267);
      this.tlpMainPanel.ResumeLayout(false);
      this.tlpMainPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pbMainProgress.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbMainProgress)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbSubProgress.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pbSubProgress)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion
  }
}
