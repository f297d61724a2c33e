using System;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.SytaTor.FindInvalidObjects;

namespace Devart.SytaTor.FindInvalidObjects.View
{	
	partial class SelectDatabasesPopupControl
	{
        private System.ComponentModel.IContainer components = null;
        private FilterControl filterControl;
        private CustomGridControl gridControl;
        private CheckColumnGridView gridView;
        private TableLayoutPanel mainPanel;
        private BorderControl border;
        private DevExpress.XtraEditors.HyperLinkEdit lbRefresh;
        private DevExpress.XtraEditors.HyperLinkEdit lbClearAll;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

		#region Component Designer generated code

        private void InitializeComponent()
        {
            this.mainPanel = new System.Windows.Forms.TableLayoutPanel();
            this.filterControl = new FilterControl();
            this.border = new Devart.Shell.Controls.BorderControl();
            this.gridControl = new CustomGridControl();
            this.gridView = new Devart.Shell.Controls.CheckColumnGridView();
            this.lbRefresh = new DevExpress.XtraEditors.HyperLinkEdit();
            this.lbClearAll = new DevExpress.XtraEditors.HyperLinkEdit();
            this.mainPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbRefresh)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbRefresh.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbClearAll)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbClearAll.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // mainPanel
            //
            this.mainPanel.AutoSize = true;
            this.mainPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mainPanel.ColumnCount = 2;
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.mainPanel.Controls.Add(this.filterControl, 0, 0);
            this.mainPanel.Controls.Add(this.border, 0, 1);
            this.mainPanel.Controls.Add(this.gridControl, 0, 3);
            this.mainPanel.Controls.Add(this.lbRefresh, 0, 2);
            this.mainPanel.Controls.Add(this.lbClearAll, 1, 2);
            this.mainPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Margin = new System.Windows.Forms.Padding(0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.RowCount = 4;
            this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.mainPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.mainPanel.Size = new System.Drawing.Size(538, 590);
            this.mainPanel.TabIndex = 0;
            //
            // filterControl
            //
            this.filterControl.BarManager = null;
            this.mainPanel.SetColumnSpan(this.filterControl, 2);
            this.filterControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.filterControl.EditorAutoHeight = true;
            this.filterControl.EditorBorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.filterControl.Location = new System.Drawing.Point(8, 8);
            this.filterControl.Margin = new System.Windows.Forms.Padding(8, 8, 8, 4);
            this.filterControl.Name = "filterControl";
            this.filterControl.ReadOnly = false;
            this.filterControl.ScaleControls = true;
            this.filterControl.ShowCount = false;
            this.filterControl.ShowImage = true;
            this.filterControl.Size = new System.Drawing.Size(522, 18);
            this.filterControl.TabIndex = 1;
            this.filterControl.ToolTip = "Type filter string here.";
            this.filterControl.UseCustomActiveControlTracking = false;
            this.filterControl.ApplyFilter += new System.EventHandler<ApplyFilterEventArgs>(this.OnApplyFilter);
            this.filterControl.PreviewFilterKeyDown += new PreviewKeyDownEventHandler(this.OnFilterPreviewKeyDown);
            this.filterControl.Leave += new System.EventHandler(this.OnFilterLeave);
            // 
            // border
            // 
            this.border.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.mainPanel.SetColumnSpan(this.border, 2);
            this.border.Location = new System.Drawing.Point(8, 30);
            this.border.Margin = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.border.Name = "border";
            this.border.ScaleControls = true;
            this.border.Size = new System.Drawing.Size(522, 1);
            this.border.TabIndex = 2;
            this.border.TabStop = false;
            this.border.UseCustomActiveControlTracking = false;
            //
            // gridControl
            //
            this.mainPanel.SetColumnSpan(this.gridControl, 2);
            this.gridControl.CurrentPageOffset = 0;
            this.gridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridControl.EditImmediatelly = false;
            this.gridControl.Location = new System.Drawing.Point(8, 57);
            this.gridControl.MainView = this.gridView;
            this.gridControl.Margin = new System.Windows.Forms.Padding(8, 0, 8, 8);
            this.gridControl.Name = "gridControl";
            this.gridControl.PopupMenu = null;
            this.gridControl.Size = new System.Drawing.Size(522, 525);
            this.gridControl.TabIndex = 3;
            this.gridControl.UseDisabledStatePainter = false;
            this.gridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gridView});
            // 
            // gridView
            // 
            this.gridView.AllowEditorNullInput = false;
            this.gridView.AllowReorderingDuringCustomization = false;
            this.gridView.AlwaysShowHint = true;
            this.gridView.BestFitMaxColumnsCount = ((ushort)(0));
            this.gridView.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.gridView.CustomizationHelpKeyword = "Devart.Shell.VisibleColumns";
            this.gridView.DoubleClickSupressesClick = false;
            this.gridView.FocusRectStyle = DevExpress.XtraGrid.Views.Grid.DrawFocusRectStyle.CellFocus;
            this.gridView.GridControl = this.gridControl;
            this.gridView.KeepSelection = false;
            this.gridView.Name = "gridView";
            this.gridView.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.AllowDeleteRows = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsBehavior.EditorShowMode = DevExpress.Utils.EditorShowMode.Click;
            this.gridView.OptionsCustomization.AllowColumnMoving = false;
            this.gridView.OptionsCustomization.AllowFilter = false;
            this.gridView.OptionsCustomization.AllowGroup = false;
            this.gridView.OptionsFind.AllowFindPanel = false;
            this.gridView.OptionsMenu.EnableColumnMenu = false;
            this.gridView.OptionsMenu.EnableFooterMenu = false;
            this.gridView.OptionsMenu.EnableGroupPanelMenu = false;
            this.gridView.OptionsNavigation.UseTabKey = false;
            this.gridView.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gridView.OptionsSelection.MultiSelect = true;
            this.gridView.OptionsView.ShowColumnHeaders = false;
            this.gridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.Never;
            this.gridView.OptionsView.ShowGroupPanel = false;
            this.gridView.OptionsView.ShowHorizontalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.OptionsView.ShowIndicator = false;
            this.gridView.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            this.gridView.RowHeight = 20;
            this.gridView.SimulateMultiCheck = true;
            this.gridView.UseGdiPlusPainter = false;
            // 
            // lbRefresh
            // 
            this.lbRefresh.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.lbRefresh.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbRefresh.EditValue = "Refresh";
            this.lbRefresh.Location = new System.Drawing.Point(440, 35);
            this.lbRefresh.Margin = new System.Windows.Forms.Padding(0, 4, 4, 4);
            this.lbRefresh.Name = "lbRefresh";
            this.lbRefresh.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lbRefresh.Properties.Appearance.Options.UseBackColor = true;
            this.lbRefresh.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.lbRefresh.Properties.Caption = "Refresh";
            this.lbRefresh.Properties.StartKey = new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.Return);
            this.lbRefresh.Size = new System.Drawing.Size(45, 18);
            this.lbRefresh.TabIndex = 4;
            this.lbRefresh.OpenLink += new DevExpress.XtraEditors.Controls.OpenLinkEventHandler(this.OnRefreshOpenLink);
            // 
            // lbClearAll
            // 
            this.lbClearAll.Cursor = System.Windows.Forms.Cursors.Hand;
            this.lbClearAll.EditValue = "Clear All";
            this.lbClearAll.Location = new System.Drawing.Point(489, 35);
            this.lbClearAll.Margin = new System.Windows.Forms.Padding(0, 4, 4, 4);
            this.lbClearAll.Name = "lbClearAll";
            this.lbClearAll.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.lbClearAll.Properties.Appearance.Options.UseBackColor = true;
            this.lbClearAll.Properties.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.lbClearAll.Properties.Caption = "Clear All";
            this.lbClearAll.Properties.StartKey = new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.Return);
            this.lbClearAll.Size = new System.Drawing.Size(45, 18);
            this.lbClearAll.TabIndex = 5;
            this.lbClearAll.OpenLink += new DevExpress.XtraEditors.Controls.OpenLinkEventHandler(this.OnClearAllOpenLink);
			this.lbClearAll.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnClearAllKeyDown);
            // 
            // SelectDatabasesPopupControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mainPanel);
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "SelectDatabasesPopupControl";
            this.Size = new System.Drawing.Size(538, 590);
            this.mainPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.gridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbRefresh.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbRefresh)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbClearAll.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.lbClearAll)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        void ApplyResources()
        {
            this.filterControl.ToolTip = FindInvalidObjectsRes.SelectDatabasesPopupControl_filterControl_ToolTip;
            this.lbRefresh.Properties.Caption = FindInvalidObjectsRes.SelectDatabasesPopupControl_lbRefresh_Properties_Caption;
            this.lbClearAll.Properties.Caption = FindInvalidObjectsRes.SelectDatabasesPopupControl_lbClearAll_Properties_Caption;
		}
		#endregion
    }
}
