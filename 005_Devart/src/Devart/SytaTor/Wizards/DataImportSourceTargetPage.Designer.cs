using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.Wizards {
	partial class DataImportSourceTargetPage {
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			StopLoadInformation();
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.gbTarget = new global::DevExpress.XtraEditors.GroupControl();
			this.pnTarget = new global::System.Windows.Forms.TableLayoutPanel();
			this.btnRefresh = new global::DevExpress.XtraEditors.SimpleButton();
			this.tlpLayout = new global::System.Windows.Forms.TableLayoutPanel();
			this.gbSource = new global::DevExpress.XtraEditors.GroupControl();
			this.pnSource = new global::System.Windows.Forms.TableLayoutPanel();
			this.btSourceQuery = new global::DevExpress.XtraEditors.SimpleButton();
			this.lbxSource = new global::Devart.Shell.Controls.ImageListBoxWithFilter();
			this.lbSource = new global::DevExpress.XtraEditors.LabelControl();
			this.waitControl = new global::Devart.Shell.Controls.WaitControl();
			((global::System.ComponentModel.ISupportInitialize)this.gbTarget).BeginInit();
			this.gbTarget.SuspendLayout();
			this.pnTarget.SuspendLayout();
			this.tlpLayout.SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)this.gbSource).BeginInit();
			this.gbSource.SuspendLayout();
			this.pnSource.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbTarget
			// 
			this.gbTarget.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbTarget.Controls.Add(this.pnTarget);
			this.gbTarget.Location = new System.Drawing.Point(344, 0);
			this.gbTarget.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.gbTarget.Name = "gbTarget";
			this.gbTarget.Padding = new System.Windows.Forms.Padding(8);
			this.gbTarget.Size = new System.Drawing.Size(336, 386);
			this.gbTarget.TabIndex = 1;
			// 
			// pnTarget
			// 
			this.pnTarget.ColumnCount = 1;
			this.pnTarget.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
			this.pnTarget.Controls.Add(this.btnRefresh, 0, 1);
			this.pnTarget.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnTarget.Location = new System.Drawing.Point(10, 28);
			this.pnTarget.Name = "pnTarget";
			this.pnTarget.RowCount = 2;
			this.pnTarget.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
			this.pnTarget.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			this.pnTarget.Size = new System.Drawing.Size(316, 348);
			this.pnTarget.TabIndex = 0;
			// 
			// btnRefresh
			// 
			this.btnRefresh.Location = new System.Drawing.Point(12, 321);
			this.btnRefresh.Margin = new System.Windows.Forms.Padding(12, 8, 4, 4);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(75, 23);
			this.btnRefresh.TabIndex = 0;
			this.btnRefresh.Text = "&Refresh";
			this.btnRefresh.Click += new System.EventHandler(this.OnRefreshInformationClicked);
			// 
			// tlpLayout
			// 
			this.tlpLayout.ColumnCount = 2;
			this.tlpLayout.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpLayout.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpLayout.Controls.Add(this.gbSource, 0, 0);
			this.tlpLayout.Controls.Add(this.gbTarget, 1, 0);
			this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpLayout.Location = new System.Drawing.Point(8, 8);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 1;
			this.tlpLayout.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpLayout.Size = new System.Drawing.Size(680, 386);
			this.tlpLayout.TabIndex = 2;
			// 
			// gbSource
			// 
			this.gbSource.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.gbSource.Controls.Add(this.pnSource);
			this.gbSource.Controls.Add(this.waitControl);
			this.gbSource.Location = new System.Drawing.Point(0, 0);
			this.gbSource.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
			this.gbSource.Name = "gbSource";
			this.gbSource.Padding = new System.Windows.Forms.Padding(8);
			this.gbSource.Size = new System.Drawing.Size(336, 386);
			this.gbSource.TabIndex = 0;
			this.gbSource.Resize += new System.EventHandler(this.OnResizeWait);
			// 
			// pnSource
			// 
			this.pnSource.ColumnCount = 1;
			this.pnSource.ColumnStyles.Add(new global::System.Windows.Forms.ColumnStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
			this.pnSource.Controls.Add(this.btSourceQuery, 0, 2);
			this.pnSource.Controls.Add(this.lbxSource, 0, 1);
			this.pnSource.Controls.Add(this.lbSource, 0, 0);
			this.pnSource.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pnSource.Location = new System.Drawing.Point(10, 28);
			this.pnSource.Name = "pnSource";
			this.pnSource.RowCount = 3;
			this.pnSource.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			this.pnSource.RowStyles.Add(new global::System.Windows.Forms.RowStyle(global::System.Windows.Forms.SizeType.Percent, 100F));
			this.pnSource.RowStyles.Add(new global::System.Windows.Forms.RowStyle());
			this.pnSource.Size = new System.Drawing.Size(316, 348);
			this.pnSource.TabIndex = 0;
			// 
			// btSourceQuery
			// 
			this.btSourceQuery.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btSourceQuery.Location = new System.Drawing.Point(174, 323);
			this.btSourceQuery.Margin = new System.Windows.Forms.Padding(0);
			this.btSourceQuery.Name = "btSourceQuery";
			this.btSourceQuery.Size = new System.Drawing.Size(142, 25);
			this.btSourceQuery.TabIndex = 2;
			this.btSourceQuery.Click += new System.EventHandler(this.OnBuildCustomQuery);
			// 
			// lbxSource
			// 
			this.lbxSource.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lbxSource.ForceSelectionOnFocus = false;
			this.lbxSource.HorizontalScrollbar = true;
			this.lbxSource.ImageList = null;
			this.lbxSource.Location = new System.Drawing.Point(0, 17);
			this.lbxSource.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.lbxSource.MinimumSize = new System.Drawing.Size(50, 100);
			this.lbxSource.Name = "lbxSource";
			this.lbxSource.ScaleControls = true;
			this.lbxSource.SelectedIndex = -1;
			this.lbxSource.SelectionMode = System.Windows.Forms.SelectionMode.One;
			this.lbxSource.Size = new System.Drawing.Size(316, 298);
			this.lbxSource.TabIndex = 1;
			this.lbxSource.UseCustomActiveControlTracking = false;
			this.lbxSource.ShowImage = true;
			this.lbxSource.SelectedIndexChanged += new System.EventHandler(this.LbxSourceSelectedIndexChanged);
			// 
			// lbSource
			// 
			this.lbSource.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.lbSource.Location = new System.Drawing.Point(3, 0);
			this.lbSource.Margin = new System.Windows.Forms.Padding(3, 0, 0, 4);
			this.lbSource.Name = "lbSource";
			this.lbSource.Size = new System.Drawing.Size(0, 13);
			this.lbSource.TabIndex = 0;
			// 
			// waitControl
			// 
			this.waitControl.Active = false;
			this.waitControl.AutoSize = true;
			this.waitControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.waitControl.Cursor = System.Windows.Forms.Cursors.WaitCursor;
			this.waitControl.Description = "Getting objects list...";
			this.waitControl.DrawBorder = true;
			this.waitControl.Location = new System.Drawing.Point(51, 91);
			this.waitControl.Margin = new System.Windows.Forms.Padding(0);
			this.waitControl.Name = "waitControl";
			this.waitControl.Padding = new System.Windows.Forms.Padding(1);
			this.waitControl.Size = new System.Drawing.Size(186, 49);
			this.waitControl.SkinBackColor = Devart.Shell.SkinColors.Window;
			this.waitControl.SkinForeColor = Devart.Shell.SkinColors.WindowText;
			this.waitControl.TabIndex = 3;
			this.waitControl.Visible = false;
			// 
			// DataImportSourceTargetPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tlpLayout);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "DataImportSourceTargetPage";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(696, 402);
			this.ParentChanged += new System.EventHandler(this.DataImportSourceTargetPageParentChanged);
			((System.ComponentModel.ISupportInitialize)(this.gbTarget)).EndInit();
			this.gbTarget.ResumeLayout(false);
			this.pnTarget.ResumeLayout(false);
			this.tlpLayout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gbSource)).EndInit();
			this.gbSource.ResumeLayout(false);
			this.gbSource.PerformLayout();
			this.pnSource.ResumeLayout(false);
			this.pnSource.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private void InitLocalizedComponent() {
			waitControl.Description = DataExportImportRes.DataImportSourceTargetPage_waitControl_Description;
			btnRefresh.Text = DataExportImportRes.DataImportSourceTargetPage_btnRefresh_Text;
		}

		private TableLayoutPanel tlpLayout;
		private GroupControl gbTarget;
		private GroupControl gbSource;
		private LabelControl lbSource;
		private ImageListBoxWithFilter lbxSource;
		private SimpleButton btSourceQuery;
		private IDestination dbDestination;
		private WaitControl waitControl;
		private BackgroundWorker loadDataAdapterInfoWorker;
		private System.Windows.Forms.Timer showProgressTimer;
		private TableLayoutPanel pnTarget;
		private SimpleButton btnRefresh;
		private TableLayoutPanel pnSource;
	}
}
