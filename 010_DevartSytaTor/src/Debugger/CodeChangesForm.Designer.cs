namespace Devart.SytaTor.Debugger
{
	partial class CodeChangesForm
	{
		private void InitializeComponent()
		{
			this.plButtons = new System.Windows.Forms.TableLayoutPanel();
			this.btRestart = new DevExpress.XtraEditors.SimpleButton();
			this.btContinue = new DevExpress.XtraEditors.SimpleButton();
			this.btCancel = new DevExpress.XtraEditors.SimpleButton();
			this.plGeneral = new System.Windows.Forms.TableLayoutPanel();
			this.lbInfo = new DevExpress.XtraEditors.LabelControl();
			this.cbAlwaysRestart = new DevExpress.XtraEditors.CheckEdit();
			this.cbAlwaysContinue = new DevExpress.XtraEditors.CheckEdit();
			this.plButtons.SuspendLayout();
			this.plGeneral.SuspendLayout();
			((System.ComponentModel.ISupportInitialize) (this.cbAlwaysRestart.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.cbAlwaysRestart)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.cbAlwaysContinue.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize) (this.cbAlwaysContinue)).BeginInit();
			this.SuspendLayout();
			// 
			// plButtons
			// 
			this.plButtons.AutoSize = true;
			this.plButtons.ColumnCount = 3;
			this.plButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.plButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.plButtons.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.plButtons.Controls.Add(this.btRestart, 0, 0);
			this.plButtons.Controls.Add(this.btContinue, 1, 0);
			this.plButtons.Controls.Add(this.btCancel, 2, 0);
			this.plButtons.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plButtons.Location = new System.Drawing.Point(0, 128);
			this.plButtons.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.plButtons.Name = "plButtons";
			this.plButtons.RowCount = 1;
			this.plButtons.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.plButtons.Size = new System.Drawing.Size(384, 33);
			this.plButtons.TabIndex = 8;
			// 
			// btRestart
			// 
			this.btRestart.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btRestart.Location = new System.Drawing.Point(135, 0);
			this.btRestart.Margin = new System.Windows.Forms.Padding(8, 0, 0, 8);
			this.btRestart.Name = "btRestart";
			this.btRestart.Size = new System.Drawing.Size(75, 25);
			this.btRestart.TabIndex = 3;
			this.btRestart.Text = "&Restart";
			this.btRestart.Click += new System.EventHandler(this.RestartClick);
			// 
			// btContinue
			// 
			this.btContinue.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btContinue.Location = new System.Drawing.Point(218, 0);
			this.btContinue.Margin = new System.Windows.Forms.Padding(8, 0, 0, 8);
			this.btContinue.Name = "btContinue";
			this.btContinue.Size = new System.Drawing.Size(75, 25);
			this.btContinue.TabIndex = 4;
			this.btContinue.Text = "&Continue";
			this.btContinue.Click += new System.EventHandler(this.btContinue_Click);
			// 
			// btCancel
			// 
			this.btCancel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.btCancel.Location = new System.Drawing.Point(301, 0);
			this.btCancel.Margin = new System.Windows.Forms.Padding(8, 0, 8, 8);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 25);
			this.btCancel.TabIndex = 5;
			this.btCancel.Text = "Cancel";
			// 
			// plGeneral
			// 
			this.plGeneral.AutoSize = true;
			this.plGeneral.ColumnCount = 1;
			this.plGeneral.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.plGeneral.Controls.Add(this.lbInfo, 0, 0);
			this.plGeneral.Controls.Add(this.cbAlwaysRestart, 0, 1);
			this.plGeneral.Controls.Add(this.cbAlwaysContinue, 0, 2);
			this.plGeneral.Controls.Add(this.plButtons, 0, 3);
			this.plGeneral.Dock = System.Windows.Forms.DockStyle.Fill;
			this.plGeneral.Location = new System.Drawing.Point(0, 0);
			this.plGeneral.Name = "plGeneral";
			this.plGeneral.RowCount = 4;
			this.plGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.plGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.plGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.plGeneral.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.plGeneral.Size = new System.Drawing.Size(384, 161);
			this.plGeneral.TabIndex = 7;
			// 
			// lbInfo
			// 
			this.lbInfo.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbInfo.Location = new System.Drawing.Point(8, 8);
			this.lbInfo.Margin = new System.Windows.Forms.Padding(8);
			this.lbInfo.Name = "lbInfo";
			this.lbInfo.Size = new System.Drawing.Size(368, 39);
			this.lbInfo.TabIndex = 0;
			this.lbInfo.Text = "The code changes you have made will not be applied until you restart. If you cont" +
				"inue debugging, your source will not match the executed code";
			// 
			// cbAlwaysRestart
			// 
			this.cbAlwaysRestart.Location = new System.Drawing.Point(8, 66);
			this.cbAlwaysRestart.Margin = new System.Windows.Forms.Padding(8);
			this.cbAlwaysRestart.Name = "cbAlwaysRestart";
			this.cbAlwaysRestart.Properties.Caption = "Always R&estart without Prompting";
			this.cbAlwaysRestart.Size = new System.Drawing.Size(368, 19);
			this.cbAlwaysRestart.TabIndex = 1;
			this.cbAlwaysRestart.CheckedChanged += new System.EventHandler(this.cbAlwaysRestart_StateChanged);
			// 
			// cbAlwaysContinue
			// 
			this.cbAlwaysContinue.Location = new System.Drawing.Point(8, 93);
			this.cbAlwaysContinue.Margin = new System.Windows.Forms.Padding(8, 0, 8, 8);
			this.cbAlwaysContinue.Name = "cbAlwaysContinue";
			this.cbAlwaysContinue.Properties.Caption = "Always C&ontinue without Prompting";
			this.cbAlwaysContinue.Size = new System.Drawing.Size(368, 19);
			this.cbAlwaysContinue.TabIndex = 2;
			this.cbAlwaysContinue.CheckedChanged += new System.EventHandler(this.cbAlwaysContinue_StateChanged);
			// 
			// CodeChangesForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.ClientSize = new System.Drawing.Size(384, 161);
			this.Controls.Add(this.plGeneral);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "CodeChangesForm";
			this.Text = "Unable to Apply Code Changes";
			this.plButtons.ResumeLayout(false);
			this.plGeneral.ResumeLayout(false);
			this.plGeneral.PerformLayout();
			((System.ComponentModel.ISupportInitialize) (this.cbAlwaysRestart.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.cbAlwaysRestart)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.cbAlwaysContinue.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize) (this.cbAlwaysContinue)).EndInit();
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.TableLayoutPanel plGeneral;
		private System.Windows.Forms.TableLayoutPanel plButtons;
		private DevExpress.XtraEditors.LabelControl lbInfo;
		private DevExpress.XtraEditors.SimpleButton btRestart;
		private DevExpress.XtraEditors.SimpleButton btContinue;
		private DevExpress.XtraEditors.SimpleButton btCancel;
		private DevExpress.XtraEditors.CheckEdit cbAlwaysRestart;
		private DevExpress.XtraEditors.CheckEdit cbAlwaysContinue;
	}
}
