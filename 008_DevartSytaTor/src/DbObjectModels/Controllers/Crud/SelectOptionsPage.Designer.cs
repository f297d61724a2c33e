using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
    partial class SelectOptionsPage
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes designer components before the base control.
        /// </summary>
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
        /// Editor host panel sits in row 4, the only percent row, so it takes the leftover height.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lblProcedureNameTemplate = new DevExpress.XtraEditors.LabelControl();
            this.lblProcedureCodeTemplate = new DevExpress.XtraEditors.LabelControl();
            this.cheReturnAllData = new DevExpress.XtraEditors.CheckEdit();
            this.txeProdecureNameTemplate = new DevExpress.XtraEditors.TextEdit();
            this.panel = new Devart.Shell.Controls.BorderControl();
            this.tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cheReturnAllData)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cheReturnAllData.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lblProcedureNameTemplate, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.lblProcedureCodeTemplate, 0, 3);
            this.tableLayoutPanel.Controls.Add(this.txeProdecureNameTemplate, 0, 1);
            this.tableLayoutPanel.Controls.Add(this.panel, 0, 4);
            this.tableLayoutPanel.Controls.Add(this.cheReturnAllData, 0, 2);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 5;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(408, 350);
            this.tableLayoutPanel.TabIndex = 1;
            // 
            // lblProcedureNameTemplate
            // 
            this.lblProcedureNameTemplate.Location = new System.Drawing.Point(0, 0);
            this.lblProcedureNameTemplate.Margin = new System.Windows.Forms.Padding(0);
            this.lblProcedureNameTemplate.Name = "lblProcedureNameTemplate";
            this.lblProcedureNameTemplate.Size = new System.Drawing.Size(31, 13);
            this.lblProcedureNameTemplate.TabIndex = 0;
            this.lblProcedureNameTemplate.Text = "&Name:";
            // 
            // lblProcedureCodeTemplate
            // 
            this.lblProcedureCodeTemplate.Location = new System.Drawing.Point(0, 68);
            this.lblProcedureCodeTemplate.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.lblProcedureCodeTemplate.Name = "lblProcedureCodeTemplate";
            this.lblProcedureCodeTemplate.Size = new System.Drawing.Size(74, 13);
            this.lblProcedureCodeTemplate.TabIndex = 2;
            this.lblProcedureCodeTemplate.Text = "&Code template:";
            // 
            // cheReturnAllData
            // 
            this.cheReturnAllData.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.cheReturnAllData.Location = new System.Drawing.Point(0, 41);
            this.cheReturnAllData.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.cheReturnAllData.Name = "cheReturnAllData";
            this.cheReturnAllData.Properties.Caption = "&Return all data if input parameters are null";
            this.cheReturnAllData.Size = new System.Drawing.Size(408, 19);
            this.cheReturnAllData.TabIndex = 4;
            // 
            // txeProdecureNameTemplate
            // 
            this.txeProdecureNameTemplate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txeProdecureNameTemplate.Location = new System.Drawing.Point(0, 17);
            this.txeProdecureNameTemplate.Margin = new System.Windows.Forms.Padding(0, 4, 1, 0);
            this.txeProdecureNameTemplate.Name = "txeProdecureNameTemplate";
            this.txeProdecureNameTemplate.Size = new System.Drawing.Size(407, 20);
            this.txeProdecureNameTemplate.TabIndex = 1;
            // 
            // panel
            // 
            this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel.Location = new System.Drawing.Point(0, 85);
            this.panel.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
            this.panel.Name = "panel";
            this.panel.Padding = new System.Windows.Forms.Padding(1);
            this.panel.Size = new System.Drawing.Size(408, 265);
            this.panel.TabIndex = 3;
            // 
            // SelectOptionsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel);
            this.Name = "SelectOptionsPage";
            this.Size = new System.Drawing.Size(408, 350);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cheReturnAllData.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cheReturnAllData)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private TableLayoutPanel tableLayoutPanel;
        private LabelControl lblProcedureNameTemplate;
        private TextEdit txeProdecureNameTemplate;
        private Devart.Shell.Controls.BorderControl panel;
        private LabelControl lblProcedureCodeTemplate;
        private CheckEdit cheReturnAllData;

        /// <summary>
        /// Replaces the designer's fixed captions with localized resource strings; must run after
        /// InitializeComponent creates the controls.
        /// </summary>
        private void InitializeLabelsInLanguage()
        {
            this.lblProcedureNameTemplate.Text = SqlCompleteRes.SelectOptionsPage_lblProcedureNameTemplate_Text;
            this.lblProcedureCodeTemplate.Text = SqlCompleteRes.SelectOptionsPage_lblProcedureCodeTemplate_Text;
            this.cheReturnAllData.Properties.Caption = SqlCompleteRes.SelectOptionsPage_cheReturnAllData_Properties_Caption;
        }
    }
}
