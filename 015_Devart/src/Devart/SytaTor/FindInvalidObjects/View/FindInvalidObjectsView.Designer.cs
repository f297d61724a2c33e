using Devart.SytaTor.FindInvalidObjects.Beaker;
using Devart.SytaTor.FindInvalidObjects.Controls;

namespace Devart.SytaTor.FindInvalidObjects.View
{
	partial class FindInvalidObjectsView
	{
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.bar = new DevExpress.XtraBars.Bar();
			this.btnAnalyze = new DevExpress.XtraBars.BarLargeButtonItem();
			this.btnScriptAsAlter = new DevExpress.XtraBars.BarLargeButtonItem();
			this.btnScriptAsDrop = new DevExpress.XtraBars.BarLargeButtonItem();
			this.standaloneBarDockControl = new DevExpress.XtraBars.StandaloneBarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.pnToolBarBorder = new Devart.Shell.Controls.BorderControl();
			this.pbLogo = new System.Windows.Forms.PictureBox();
			this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
			this.pnResults = new DevExpress.XtraEditors.PanelControl();
			this.splitContainer = new DevExpress.XtraEditors.SplitContainerControl();
			this.resultView = new InvalidObjectResultView();
			this.sqlViewer = new SqlViewer();
			this.lbInformation = new DevExpress.XtraEditors.LabelControl();
			this.parametersView = new InvalidObjectParametersView();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pbLogo)).BeginInit();
			this.mainPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pnResults)).BeginInit();
			this.pnResults.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
			this.splitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
			this.bar});
			this.barManager.DockControls.Add(this.standaloneBarDockControl);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.btnAnalyze,
			this.btnScriptAsAlter,
			this.btnScriptAsDrop});
			this.barManager.MaxItemId = 3;
			// 
			// bar
			// 
			this.bar.BarName = "Tools";
			this.bar.DockCol = 0;
			this.bar.DockRow = 0;
			this.bar.DockStyle = DevExpress.XtraBars.BarDockStyle.Standalone;
			this.bar.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.btnAnalyze),
			new DevExpress.XtraBars.LinkPersistInfo(this.btnScriptAsAlter, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.btnScriptAsDrop)});
			this.bar.OptionsBar.AllowQuickCustomization = false;
			this.bar.OptionsBar.DisableClose = true;
			this.bar.OptionsBar.DisableCustomization = true;
			this.bar.OptionsBar.DrawBorder = false;
			this.bar.OptionsBar.DrawDragBorder = false;
			this.bar.OptionsBar.UseWholeRow = true;
			this.bar.StandaloneBarDockControl = this.standaloneBarDockControl;
			this.bar.Text = "Tools";
			// 
			// btnAnalyze
			// 
			this.btnAnalyze.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
			this.btnAnalyze.Enabled = false;
			this.btnAnalyze.Id = 0;
			this.btnAnalyze.Name = "btnAnalize";
			this.btnAnalyze.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.OnBtnAnalyzeItemClick);
			// 
			// btnScriptAsAlter
			// 
			this.btnScriptAsAlter.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			this.btnScriptAsAlter.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
			this.btnScriptAsAlter.Enabled = false;
			this.btnScriptAsAlter.Id = 1;
			this.btnScriptAsAlter.Name = "btnScriptAsAlter";
			this.btnScriptAsAlter.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ScriptAsAlterItemClick);
			// 
			// btnScriptAsDrop
			// 
			this.btnScriptAsDrop.ButtonStyle = DevExpress.XtraBars.BarButtonStyle.DropDown;
			this.btnScriptAsDrop.CaptionAlignment = DevExpress.XtraBars.BarItemCaptionAlignment.Right;
			this.btnScriptAsDrop.Enabled = false;
			this.btnScriptAsDrop.Id = 2;
			this.btnScriptAsDrop.Name = "btnScriptAsDrop";
			this.btnScriptAsDrop.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.ScriptAsDropItemClick);
			// 
			// standaloneBarDockControl
			// 
			this.standaloneBarDockControl.AutoSize = true;
			this.standaloneBarDockControl.CausesValidation = false;
			this.mainPanel.SetColumnSpan(this.standaloneBarDockControl, 2);
			this.standaloneBarDockControl.Location = new System.Drawing.Point(0, 0);
			this.standaloneBarDockControl.Manager = this.barManager;
			this.standaloneBarDockControl.Margin = new System.Windows.Forms.Padding(0);
			this.standaloneBarDockControl.Name = "standaloneBarDockControl";
			this.standaloneBarDockControl.Size = new System.Drawing.Size(970, 29);
			this.standaloneBarDockControl.SizeChanged += new System.EventHandler(this.OnPanel1Resize);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 591);
			this.barDockControlBottom.Manager = this.barManager;
			this.barDockControlBottom.Size = new System.Drawing.Size(979, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
			this.barDockControlLeft.Manager = this.barManager;
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 591);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(979, 0);
			this.barDockControlRight.Manager = this.barManager;
			this.barDockControlRight.Size = new System.Drawing.Size(0, 591);
			// 
			// pnToolBarBorder
			// 
			this.mainPanel.SetColumnSpan(this.pnToolBarBorder, 3);
			this.pnToolBarBorder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnToolBarBorder.Location = new System.Drawing.Point(0, 28);
			this.pnToolBarBorder.Margin = new System.Windows.Forms.Padding(0);
			this.pnToolBarBorder.Name = "pnToolBarBorder";
			this.pnToolBarBorder.ScaleControls = true;
			this.pnToolBarBorder.Size = new System.Drawing.Size(979, 1);
			this.pnToolBarBorder.TabIndex = 3;
			this.pnToolBarBorder.TabStop = false;
			this.pnToolBarBorder.UseCustomActiveControlTracking = false;
			// 
			// pbLogo
			// 
			this.pbLogo.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.pbLogo.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.pbLogo.Cursor = System.Windows.Forms.Cursors.Hand;
			this.pbLogo.Location = new System.Drawing.Point(970, 4);
			this.pbLogo.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
			this.pbLogo.Name = "pbLogo";
			this.pbLogo.Size = new System.Drawing.Size(1, 20);
			this.pbLogo.TabIndex = 2;
			this.pbLogo.TabStop = false;
			this.pbLogo.Visible = false;
			this.pbLogo.Click += new System.EventHandler(this.OnPbLogoClick);
			// 
			// mainPanel
			// 
			this.mainPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.mainPanel.ColumnCount = 3;
			this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 200F));
			this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.mainPanel.Controls.Add(this.standaloneBarDockControl, 0, 0);
			this.mainPanel.Controls.Add(this.pnResults, 1, 2);
			this.mainPanel.Controls.Add(this.pbLogo, 2, 0);
			this.mainPanel.Controls.Add(this.pnToolBarBorder, 0, 1);
			this.mainPanel.Controls.Add(this.parametersView, 0, 2);
			this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.mainPanel.Location = new System.Drawing.Point(0, 0);
			this.mainPanel.Margin = new System.Windows.Forms.Padding(0);
			this.mainPanel.Name = "mainPanel";
			this.mainPanel.RowCount = 3;
			this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
			this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.mainPanel.Size = new System.Drawing.Size(979, 591);
			this.mainPanel.TabIndex = 0;
			// 
			// pnResults
			// 
			this.pnResults.Appearance.Options.UseBackColor = true;
			this.pnResults.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.mainPanel.SetColumnSpan(this.pnResults, 2);
			this.pnResults.Controls.Add(this.splitContainer);
			this.pnResults.Controls.Add(this.lbInformation);
			this.pnResults.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnResults.Location = new System.Drawing.Point(200, 29);
			this.pnResults.Margin = new System.Windows.Forms.Padding(0);
			this.pnResults.Name = "pnResults";
			this.pnResults.Size = new System.Drawing.Size(779, 562);
			this.pnResults.TabIndex = 1;
			// 
			// splitContainer
			// 
			this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.splitContainer.Horizontal = false;
			this.splitContainer.Location = new System.Drawing.Point(0, 0);
			this.splitContainer.Margin = new System.Windows.Forms.Padding(0);
			this.splitContainer.Name = "splitContainer";
			this.splitContainer.Panel1.Controls.Add(this.resultView);
			this.splitContainer.Panel1.MinSize = 300;
			this.splitContainer.Panel2.Controls.Add(this.sqlViewer);
			this.splitContainer.Panel2.MinSize = 200;
			this.splitContainer.Size = new System.Drawing.Size(779, 562);
			this.splitContainer.SplitterPosition = 300;
			this.splitContainer.TabIndex = 1;
			this.splitContainer.Visible = false;
			// 
			// resultView
			// 
			this.resultView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.resultView.Location = new System.Drawing.Point(0, 0);
			this.resultView.Margin = new System.Windows.Forms.Padding(0);
			this.resultView.Name = "resultView";
			this.resultView.ScaleControls = true;
			this.resultView.Size = new System.Drawing.Size(779, 300);
			this.resultView.TabIndex = 0;
			this.resultView.UseCustomActiveControlTracking = false;
			// 
			// sqlViewer
			// 
			this.sqlViewer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sqlViewer.Location = new System.Drawing.Point(0, 0);
			this.sqlViewer.Margin = new System.Windows.Forms.Padding(0);
			this.sqlViewer.Name = "sqlViewer";
			this.sqlViewer.ScaleControls = true;
			this.sqlViewer.Size = new System.Drawing.Size(779, 257);
			this.sqlViewer.TabIndex = 0;
			this.sqlViewer.TabStop = false;
			this.sqlViewer.UseCustomActiveControlTracking = false;
			// 
			// lbInformation
			// 
			this.lbInformation.AllowHtmlString = true;
			this.lbInformation.Appearance.Font = new System.Drawing.Font("Tahoma", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(204)));
			this.lbInformation.Appearance.Options.UseFont = true;
			this.lbInformation.Appearance.Options.UseTextOptions = true;
			this.lbInformation.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.lbInformation.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.NoWrap;
			this.lbInformation.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lbInformation.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbInformation.Location = new System.Drawing.Point(0, 0);
			this.lbInformation.Margin = new System.Windows.Forms.Padding(8);
			this.lbInformation.Name = "lbInformation";
			this.lbInformation.Padding = new System.Windows.Forms.Padding(32);
			this.lbInformation.Size = new System.Drawing.Size(779, 562);
			this.lbInformation.TabIndex = 0;
			this.lbInformation.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.OnHyperlinkClick);
			// 
			// parametersView
			// 
			this.parametersView.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.parametersView.Dock = System.Windows.Forms.DockStyle.Fill;
			this.parametersView.Location = new System.Drawing.Point(0, 29);
			this.parametersView.Margin = new System.Windows.Forms.Padding(0);
			this.parametersView.Name = "parametersView";
			this.parametersView.Padding = new System.Windows.Forms.Padding(0, 0, 0, 4);
			this.parametersView.ScaleControls = true;
			this.parametersView.Size = new System.Drawing.Size(200, 562);
			this.parametersView.TabIndex = 0;
			this.parametersView.UseCustomActiveControlTracking = false;
			// 
			// FindInvalidObjectsView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.mainPanel);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "FindInvalidObjectsView";
			this.Size = new System.Drawing.Size(979, 591);
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pbLogo)).EndInit();
			this.mainPanel.ResumeLayout(false);
			this.mainPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pnResults)).EndInit();
			this.pnResults.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
			this.splitContainer.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel mainPanel;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.Bar bar;
		private DevExpress.XtraBars.StandaloneBarDockControl standaloneBarDockControl;
		private DevExpress.XtraBars.BarLargeButtonItem btnAnalyze;
		private DevExpress.XtraBars.BarLargeButtonItem btnScriptAsAlter;
		private DevExpress.XtraBars.BarLargeButtonItem btnScriptAsDrop;
		private System.Windows.Forms.PictureBox pbLogo;
		private Devart.Shell.Controls.BorderControl pnToolBarBorder;
		private DevExpress.XtraEditors.SplitContainerControl splitContainer;
		private InvalidObjectParametersView parametersView;
		private SqlViewer sqlViewer;
		private DevExpress.XtraEditors.PanelControl pnResults;
		private DevExpress.XtraEditors.LabelControl lbInformation;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private InvalidObjectResultView resultView;
	}
}
