namespace Devart.Shell.Controls {
	partial class InfoPanel {
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code

		private void InitializeComponent() {
            this.lbInfo = new DevExpress.XtraEditors.LabelControl();
            this.btClose = new Devart.Shell.Controls.TransparentButton();
            this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
            this.tlpLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // lbInfo
            // 
            this.lbInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lbInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbInfo.Location = new System.Drawing.Point(4, 4);
            this.lbInfo.Margin = new System.Windows.Forms.Padding(4);
            this.lbInfo.Name = "lbInfo";
            this.lbInfo.Size = new System.Drawing.Size(323, 0);
            this.lbInfo.TabIndex = 4;
            this.lbInfo.TabStop = true;
            // 
            // btClose
            // 
            this.btClose.AllowFocus = false;
            this.btClose.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.btClose.Appearance.Options.UseBackColor = true;
            this.btClose.ButtonType = DevExpress.XtraEditors.ViewInfo.CalcButtonType.Close;
            this.btClose.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
            this.btClose.Kind = DevExpress.XtraEditors.Controls.ButtonPredefines.Close;
            this.btClose.Location = new System.Drawing.Point(331, 2);
            this.btClose.Margin = new System.Windows.Forms.Padding(0, 2, 2, 2);
            this.btClose.Name = "btClose";
            this.btClose.Pushed = false;
            this.btClose.Size = new System.Drawing.Size(16, 16);
            this.btClose.TabIndex = 1;
            this.btClose.TabStop = false;
            this.btClose.TextColor = System.Drawing.Color.Empty;
            this.btClose.Transparent = true;
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // tlpLayout
            // 
            this.tlpLayout.AutoSize = true;
            this.tlpLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpLayout.ColumnCount = 2;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tlpLayout.Controls.Add(this.lbInfo, 0, 0);
            this.tlpLayout.Controls.Add(this.btClose, 1, 0);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpLayout.Location = new System.Drawing.Point(0, 0);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 1;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.Size = new System.Drawing.Size(349, 20);
            this.tlpLayout.TabIndex = 4;
            // 
            // InfoPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tlpLayout);
            this.Margin = new System.Windows.Forms.Padding(2);
            this.Name = "InfoPanel";
            this.Size = new System.Drawing.Size(349, 71);
            this.tlpLayout.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		#endregion

		private DevExpress.XtraEditors.LabelControl lbInfo;
		private TransparentButton btClose;
		private System.Windows.Forms.TableLayoutPanel tlpLayout;
	}
}
