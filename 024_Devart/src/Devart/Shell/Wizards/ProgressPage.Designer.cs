namespace Devart.Shell.Wizards
{
  partial class ProgressPage
  {
    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.tlpMainPanel = new System.Windows.Forms.TableLayoutPanel();
      this.pbProgress = new ProgressControl();
      this.btMinimize = new DevExpress.XtraEditors.SimpleButton();
      this.tlpMainPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // tlpMainPanel
      // 
      this.tlpMainPanel.AutoSize = true;
      this.tlpMainPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tlpMainPanel.ColumnCount = 1;
      this.tlpMainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tlpMainPanel.Controls.Add(this.pbProgress, 0, 0);
      this.tlpMainPanel.Controls.Add(this.btMinimize, 0, 1);
      this.tlpMainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tlpMainPanel.Location = new System.Drawing.Point(0, 0);
      this.tlpMainPanel.Margin = new System.Windows.Forms.Padding(0);
      this.tlpMainPanel.Name = "tlpMainPanel";
      this.tlpMainPanel.RowCount = 2;
      this.tlpMainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 30F));
      this.tlpMainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 70F));
      this.tlpMainPanel.Size = new System.Drawing.Size(488, 270);
      this.tlpMainPanel.TabIndex = 0;
      // 
      // pbProgress
      // 
      this.pbProgress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
      this.pbProgress.AutoSize = true;
      this.pbProgress.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.pbProgress.Margin = new System.Windows.Forms.Padding(0);
      this.pbProgress.Name = "pbProgress";
      this.pbProgress.ProgressType = Wizards.ProgressType.Bar;
      this.pbProgress.ScaleControls = true;
      this.pbProgress.Size = new System.Drawing.Size(488, 55);
      this.pbProgress.TabIndex = 0;
      // 
      // btMinimize
      // 
      this.btMinimize.Anchor = System.Windows.Forms.AnchorStyles.Top;
      this.btMinimize.Margin = new System.Windows.Forms.Padding(0, 8, 0, 8);
      this.btMinimize.Name = "btMinimize";
      this.btMinimize.Size = new System.Drawing.Size(124, 24);
      this.btMinimize.TabIndex = 1;
      this.btMinimize.Text = "Minimize Application";
      this.btMinimize.Click += new System.EventHandler(this.btMinimize_Click);
      // 
      // ProgressPage
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tlpMainPanel);
      this.Location = new System.Drawing.Point(0, 0);
      this.Name = "ProgressPage";
      this.tlpMainPanel.ResumeLayout(false);
      this.tlpMainPanel.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private System.Windows.Forms.TableLayoutPanel tlpMainPanel;
    private ProgressControl pbProgress;
    private DevExpress.XtraEditors.SimpleButton btMinimize;
  }
}
