using System.ComponentModel;

namespace Devart.SytaTor.ExecutionHistory
{
	partial class ExecutionHistoryOptionView
	{
		private IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lcMain = new System.Windows.Forms.TableLayoutPanel();
			this.chkEnableHistory = new DevExpress.XtraEditors.CheckEdit();
			this.lbStoreWithin = new DevExpress.XtraEditors.LabelControl();
			this.udDays = new DevExpress.XtraEditors.SpinEdit();
			this.lbDays = new DevExpress.XtraEditors.LabelControl();
			this.lbScriptSize = new DevExpress.XtraEditors.LabelControl();
			this.udMaxScriptSize = new DevExpress.XtraEditors.SpinEdit();
			this.lbKb = new DevExpress.XtraEditors.LabelControl();
			this.lbShowFrom = new DevExpress.XtraEditors.LabelControl();
			this.cbShowFrom = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.lbFolder = new DevExpress.XtraEditors.LabelControl();
			this.edFolder = new DevExpress.XtraEditors.ButtonEdit();
			this.btClearHistory = new DevExpress.XtraEditors.SimpleButton();
			this.lcMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkEnableHistory.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkEnableHistory)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udDays.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udDays)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udMaxScriptSize.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.udMaxScriptSize)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbShowFrom.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cbShowFrom)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edFolder.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edFolder)).BeginInit();
			this.SuspendLayout();
			// 
			// lcMain
			// 
			this.lcMain.ColumnCount = 3;
			this.lcMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.lcMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 60F));
			this.lcMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.lcMain.Controls.Add(this.chkEnableHistory, 0, 0);
			this.lcMain.Controls.Add(this.lbStoreWithin, 0, 1);
			this.lcMain.Controls.Add(this.udDays, 1, 1);
			this.lcMain.Controls.Add(this.lbDays, 2, 1);
			this.lcMain.Controls.Add(this.lbScriptSize, 0, 2);
			this.lcMain.Controls.Add(this.udMaxScriptSize, 1, 2);
			this.lcMain.Controls.Add(this.lbKb, 2, 2);
			this.lcMain.Controls.Add(this.lbShowFrom, 0, 3);
			this.lcMain.Controls.Add(this.cbShowFrom, 1, 3);
			this.lcMain.Controls.Add(this.lbFolder, 0, 4);
			this.lcMain.Controls.Add(this.edFolder, 0, 5);
			this.lcMain.Controls.Add(this.btClearHistory, 0, 7);
			this.lcMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lcMain.Location = new System.Drawing.Point(0, 0);
			this.lcMain.Margin = new System.Windows.Forms.Padding(0);
			this.lcMain.Name = "lcMain";
			this.lcMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.lcMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.lcMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.lcMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.lcMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.lcMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.lcMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.lcMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.lcMain.Size = new System.Drawing.Size(509, 405);
			this.lcMain.TabIndex = 0;
			// 
			// chkEnableHistory
			// 
			this.lcMain.SetColumnSpan(this.chkEnableHistory, 3);
			this.chkEnableHistory.Location = new System.Drawing.Point(0, 4);
			this.chkEnableHistory.Margin = new System.Windows.Forms.Padding(0, 4, 0, 4);
			this.chkEnableHistory.Name = "chkEnableHistory";
			this.chkEnableHistory.Properties.Caption = "&Enable history";
			this.chkEnableHistory.Size = new System.Drawing.Size(94, 19);
			this.chkEnableHistory.TabIndex = 0;
			// 
			// lbStoreWithin
			// 
			this.lbStoreWithin.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbStoreWithin.Location = new System.Drawing.Point(12, 38);
			this.lbStoreWithin.Margin = new System.Windows.Forms.Padding(12, 0, 4, 4);
			this.lbStoreWithin.Name = "lbStoreWithin";
			this.lbStoreWithin.Size = new System.Drawing.Size(143, 13);
			this.lbStoreWithin.TabIndex = 1;
			this.lbStoreWithin.Text = "&Store executed queries within";
			// 
			// udDays
			// 
			this.udDays.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.udDays.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.udDays.Location = new System.Drawing.Point(159, 35);
			this.udDays.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.udDays.MinimumSize = new System.Drawing.Size(125, 0);
			this.udDays.Name = "udDays";
			this.udDays.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.udDays.Properties.IsFloatValue = false;
			this.udDays.Properties.Mask.EditMask = "\\d{1,3}";
			this.udDays.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.udDays.Size = new System.Drawing.Size(210, 20);
			this.udDays.TabIndex = 2;
			// 
			// lbDays
			// 
			this.lbDays.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbDays.Location = new System.Drawing.Point(490, 38);
			this.lbDays.Margin = new System.Windows.Forms.Padding(4, 0, 0, 4);
			this.lbDays.Name = "lbDays";
			this.lbDays.Size = new System.Drawing.Size(23, 13);
			this.lbDays.TabIndex = 3;
			this.lbDays.Text = "days";
			// 
			// lbScriptSize
			// 
			this.lbScriptSize.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbScriptSize.Location = new System.Drawing.Point(12, 66);
			this.lbScriptSize.Margin = new System.Windows.Forms.Padding(12, 0, 4, 4);
			this.lbScriptSize.Name = "lbScriptSize";
			this.lbScriptSize.Size = new System.Drawing.Size(115, 13);
			this.lbScriptSize.TabIndex = 4;
			this.lbScriptSize.Text = "&Max script size to store:";
			// 
			// udMaxScriptSize
			// 
			this.udMaxScriptSize.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.udMaxScriptSize.EditValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.udMaxScriptSize.Location = new System.Drawing.Point(159, 63);
			this.udMaxScriptSize.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.udMaxScriptSize.MinimumSize = new System.Drawing.Size(125, 0);
			this.udMaxScriptSize.Name = "udMaxScriptSize";
			this.udMaxScriptSize.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.udMaxScriptSize.Properties.IsFloatValue = false;
			this.udMaxScriptSize.Properties.Mask.EditMask = "\\d{1,5}";
			this.udMaxScriptSize.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.udMaxScriptSize.Properties.MaxValue = new decimal(new int[] {
            20480,
            0,
            0,
            0});
			this.udMaxScriptSize.Properties.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.udMaxScriptSize.Size = new System.Drawing.Size(210, 20);
			this.udMaxScriptSize.TabIndex = 5;
			// 
			// lbKb
			// 
			this.lbKb.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbKb.Location = new System.Drawing.Point(490, 66);
			this.lbKb.Margin = new System.Windows.Forms.Padding(4, 0, 0, 4);
			this.lbKb.Name = "lbKb";
			this.lbKb.Size = new System.Drawing.Size(12, 13);
			this.lbKb.TabIndex = 6;
			this.lbKb.Text = "KB";
			// 
			// lbShowFrom
			// 
			this.lbShowFrom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbShowFrom.Location = new System.Drawing.Point(12, 94);
			this.lbShowFrom.Margin = new System.Windows.Forms.Padding(12, 0, 4, 4);
			this.lbShowFrom.Name = "lbShowFrom";
			this.lbShowFrom.Size = new System.Drawing.Size(142, 13);
			this.lbShowFrom.TabIndex = 7;
			this.lbShowFrom.Text = "Show &history at startup from:";
			// 
			// cbShowFrom
			// 
			this.cbShowFrom.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbShowFrom.EditValue = "Show &history at startup from:";
			this.cbShowFrom.Location = new System.Drawing.Point(159, 91);
			this.cbShowFrom.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.cbShowFrom.MinimumSize = new System.Drawing.Size(80, 0);
			this.cbShowFrom.Name = "cbShowFrom";
			this.cbShowFrom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.cbShowFrom.Size = new System.Drawing.Size(210, 20);
			this.cbShowFrom.TabIndex = 8;
			// 
			// lbFolder
			// 
			this.lbFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.lbFolder.Location = new System.Drawing.Point(12, 127);
			this.lbFolder.Margin = new System.Windows.Forms.Padding(12, 16, 0, 0);
			this.lbFolder.Name = "lbFolder";
			this.lbFolder.Size = new System.Drawing.Size(75, 13);
			this.lbFolder.TabIndex = 9;
			this.lbFolder.Text = "&Folder to store:";
			// 
			// edFolder
			// 
			this.edFolder.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
			this.edFolder.CausesValidation = false;
			this.lcMain.SetColumnSpan(this.edFolder, 3);
			this.edFolder.Location = new System.Drawing.Point(12, 148);
			this.edFolder.Margin = new System.Windows.Forms.Padding(12, 8, 0, 0);
			this.edFolder.Name = "edFolder";
			this.edFolder.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edFolder.Size = new System.Drawing.Size(497, 20);
			this.edFolder.TabIndex = 10;
			this.edFolder.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnFolderToStore_ButtonClick);
			// 
			// btClearHistory
			// 
			this.btClearHistory.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.btClearHistory.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.btClearHistory.Appearance.Options.UseFont = true;
			this.lcMain.SetColumnSpan(this.btClearHistory, 3);
			this.btClearHistory.Location = new System.Drawing.Point(0, 551);
			this.btClearHistory.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.btClearHistory.Name = "btClearHistory";
			this.btClearHistory.Size = new System.Drawing.Size(145, 23);
			this.btClearHistory.TabIndex = 11;
			this.btClearHistory.Text = "&Clear Execution History";
			this.btClearHistory.Click += new System.EventHandler(this.btnClearHistory_Click);
			// 
			// ExecutionHistoryOptionView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.lcMain);
			this.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.Name = "ExecutionHistoryOptionView";
			this.Size = new System.Drawing.Size(509, 405);
			this.lcMain.ResumeLayout(false);
			this.lcMain.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.chkEnableHistory.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkEnableHistory)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udDays.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udDays)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udMaxScriptSize.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.udMaxScriptSize)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbShowFrom.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cbShowFrom)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edFolder.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edFolder)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel lcMain;
		private DevExpress.XtraEditors.CheckEdit chkEnableHistory;
		private DevExpress.XtraEditors.LabelControl lbStoreWithin;
		private DevExpress.XtraEditors.LabelControl lbDays;
		private DevExpress.XtraEditors.LabelControl lbScriptSize;
		private DevExpress.XtraEditors.LabelControl lbKb;
		private DevExpress.XtraEditors.LabelControl lbShowFrom;
		private DevExpress.XtraEditors.ButtonEdit edFolder;
		private DevExpress.XtraEditors.ImageComboBoxEdit cbShowFrom;
		private DevExpress.XtraEditors.SimpleButton btClearHistory;
		private DevExpress.XtraEditors.SpinEdit udDays;
		private DevExpress.XtraEditors.SpinEdit udMaxScriptSize;
		private DevExpress.XtraEditors.LabelControl lbFolder;

		private void LocalizeControls()
		{
			lbKb.Text = ExecutionHistoryRes.ExecutionHistoryOptionView_lbKb_Text;
			btClearHistory.Text = ExecutionHistoryRes.ExecutionHistoryOptionView_btClearHistory_Text;
			lbDays.Text = ExecutionHistoryRes.ExecutionHistoryOptionView_lbDays_Text;
			lbShowFrom.Text = ExecutionHistoryRes.ExecutionHistoryOptionView_lbShowFrom_Text;
			lbScriptSize.Text = ExecutionHistoryRes.ExecutionHistoryOptionView_lbScriptSize_Text;
			lbStoreWithin.Text = ExecutionHistoryRes.ExecutionHistoryOptionView_lbStoreWithin_Text;
			lbFolder.Text = ExecutionHistoryRes.ExecutionHistoryOptionView_lbFolder_Text;
			chkEnableHistory.Properties.Caption = ExecutionHistoryRes.ExecutionHistoryOptionView_chkEnableHistory_Properties_Caption;
		}
	}
}
