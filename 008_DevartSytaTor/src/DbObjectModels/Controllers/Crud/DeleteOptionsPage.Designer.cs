using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Controls;
using DevExpress.XtraEditors;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	public partial class DeleteOptionsPage : BaseOptionsControl
	{
		protected override void Dispose(bool disposing)
		{
			if (disposing && this.components != null)
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Row 0 of the layout is left empty; the code editor is hosted inside the panel in the
		/// last row, which takes all remaining height.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new TableLayoutPanel();
			this.lblProcedureNameTemplate = new LabelControl();
			this.txeProdecureNameTemplate = new TextEdit();
			this.lblProcedureCodeTemplate = new LabelControl();
			this.panel = new BorderControl();
			this.tableLayoutPanel.SuspendLayout();
			((ISupportInitialize)this.txeProdecureNameTemplate).BeginInit();
			((ISupportInitialize)this.txeProdecureNameTemplate.Properties).BeginInit();
			base.SuspendLayout();
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100f));
			this.tableLayoutPanel.Controls.Add(this.lblProcedureNameTemplate, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.txeProdecureNameTemplate, 0, 2);
			this.tableLayoutPanel.Controls.Add(this.lblProcedureCodeTemplate, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.panel, 0, 4);
			this.tableLayoutPanel.Dock = DockStyle.Fill;
			this.tableLayoutPanel.Location = new Point(0, 0);
			this.tableLayoutPanel.Margin = new Padding(0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.RowCount = 5;
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle());
			this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
			this.tableLayoutPanel.Size = new Size(408, 350);
			this.tableLayoutPanel.TabIndex = 3;
			this.lblProcedureNameTemplate.Location = new Point(0, 0);
			this.lblProcedureNameTemplate.Margin = new Padding(0);
			this.lblProcedureNameTemplate.Name = "lblProcedureNameTemplate";
			this.lblProcedureNameTemplate.Size = new Size(31, 13);
			this.lblProcedureNameTemplate.TabIndex = 0;
			this.lblProcedureNameTemplate.Text = "&Name:";
			this.txeProdecureNameTemplate.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
			this.txeProdecureNameTemplate.Location = new Point(0, 17);
			this.txeProdecureNameTemplate.Margin = new Padding(0, 4, 1, 0);
			this.txeProdecureNameTemplate.Name = "txeProdecureNameTemplate";
			this.txeProdecureNameTemplate.Size = new Size(407, 20);
			this.txeProdecureNameTemplate.TabIndex = 1;
			this.lblProcedureCodeTemplate.Location = new Point(0, 45);
			this.lblProcedureCodeTemplate.Margin = new Padding(0, 8, 0, 4);
			this.lblProcedureCodeTemplate.Name = "lblProcedureCodeTemplate";
			this.lblProcedureCodeTemplate.Size = new Size(74, 13);
			this.lblProcedureCodeTemplate.TabIndex = 2;
			this.lblProcedureCodeTemplate.Text = "&Code template:";
			this.panel.Dock = DockStyle.Fill;
			this.panel.Location = new Point(0, 62);
			this.panel.Margin = new Padding(0);
			this.panel.Name = "panel";
			this.panel.Padding = new Padding(1);
			this.panel.Size = new Size(408, 288);
			this.panel.TabIndex = 3;
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.Controls.Add(this.tableLayoutPanel);
			base.Name = "DeleteOptionsPage";
			base.Size = new Size(408, 350);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			((ISupportInitialize)this.txeProdecureNameTemplate.Properties).EndInit();
			((ISupportInitialize)this.txeProdecureNameTemplate).EndInit();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Overwrites the designer label texts with localized resources, so it must run after
		/// InitializeComponent.
		/// </summary>
		private void ApplyResources1()
		{
			this.lblProcedureNameTemplate.Text = SqlCompleteRes.DeleteOptionsPage_lblProcedureNameTemplate_Text;
			this.lblProcedureCodeTemplate.Text = SqlCompleteRes.DeleteOptionsPage_lblProcedureCodeTemplate_Text;
		}

		private IContainer components = null;

		private TableLayoutPanel tableLayoutPanel;

		private LabelControl lblProcedureNameTemplate;

		private TextEdit txeProdecureNameTemplate;

		private LabelControl lblProcedureCodeTemplate;

		private BorderControl panel;
	}
}
