/*
 * Options page for the update-procedure settings of the "CRUD" option group: a procedure name
 * template, a code template shown in a lazily created code editor, and a flag to return the
 * updated row. LoadToControls opens an edit session on the group and copies the values into the
 * controls. ApplyChanges writes them back and finishes the session with commit, and DiscardChanges
 * finishes it without. ApplyChanges and ResetPageToDefault read m_options, so they need
 * LoadToControls to have run first. ValidateControls checks only the two templates, using a
 * temporary UpdateOptions and a validator resolved from the container on first use.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels.Controllers.Crud;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
	[OptionPage(Id = "CRUD.UpdateOptions", Category = "CRUD", Name = "CrudUpdateOptionsPage",
		Resource = typeof(SqlCompleteSR), Order = 30, Feature = "CRUDOptionsPage")]
	public class UpdateOptionsPage : BaseOptionsControl
	{
		private CrudOptions m_options;
		private readonly IIocContainer m_container;
		private ITemplateValidator m_templateValidator;
		private ICodeEditor m_editor;

		private TableLayoutPanel tableLayoutPanel;
		private LabelControl lblProcedureNameTemplate;
		private TextEdit txeProdecureNameTemplate;
		private LabelControl lblProcedureCodeTemplate;
		private BorderControl panel;
		private CheckEdit cheReturnRow;
		private IContainer components = null;

		public UpdateOptionsPage(IIocContainer container)
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it overwrites the captions the designer
			// code sets.
			SetResources();

			m_container = container;
		}

		public override bool CanResetPageDefaults
		{
			get { return true; }
		}

		public override bool CustomResetPageDefault
		{
			get { return true; }
		}

		public override bool IsPageAvailable
		{
			// In Visual Studio integration the page is shown whatever the feature check returns.
			get { return ServiceManager.Shell.IdeType == IdeType.VSIntegration || ServiceManager.Features.IsAvailable("CRUD"); }
		}

		public override string NotificationText
		{
			get { return ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.FFOnlyOptionPage); }
		}

		/// <summary>
		/// Resolved from the container on first access and cached for later validations.
		/// </summary>
		private ITemplateValidator TemplateValidator
		{
			get
			{
				ITemplateValidator templateValidator;
				if (m_templateValidator != null)
					templateValidator = m_templateValidator;
				else
					templateValidator = m_templateValidator = m_container.Resolve<ITemplateValidator>();
				return templateValidator;
			}
		}

		/// <summary>
		/// Created and placed in the panel on first access, which normally happens in
		/// LoadToControls.
		/// </summary>
		private ICodeEditor CodeEditor
		{
			get
			{
				if (m_editor == null)
				{
					m_editor = TemplateEditorHelper.CreateEditor(m_container);
					TemplateEditorHelper.ConfigureEditor(m_editor, panel);
				}

				return m_editor;
			}
		}

		public override void LoadToControls()
		{
			// Opens the edit session that ApplyChanges commits or DiscardChanges abandons.
			m_options = (CrudOptions)ServiceManager.Options.StartEditGroup("CRUD");
			UpdateOptions updateOptions = m_options.UpdateOptions;
			txeProdecureNameTemplate.Text = updateOptions.ProcedureNameTemplate;
			CodeEditor.Text = updateOptions.ProcedureTemplate;
			cheReturnRow.Checked = updateOptions.ReturnUpdatedRow;
		}

		public override void ApplyChanges()
		{
			var updateOptions = m_options.UpdateOptions;
			updateOptions.ProcedureNameTemplate = txeProdecureNameTemplate.Text;
			updateOptions.ProcedureTemplate = CodeEditor.Text;
			updateOptions.ReturnUpdatedRow = cheReturnRow.Checked;
			ServiceManager.Options.FinishEditGroup("CRUD", true);
		}

		public override void DiscardChanges()
		{
			ServiceManager.Options.FinishEditGroup("CRUD", false);
		}

		/// <summary>
		/// Fills only the controls with the defaults; the stored options change only when
		/// ApplyChanges runs.
		/// </summary>
		public override void ResetPageToDefault(IOptionGroup optionGroup)
		{
			UpdateOptions updateOptions = m_options.UpdateOptions;
			txeProdecureNameTemplate.Text = updateOptions.GetDefaultValue<string>("ProcedureNameTemplate");
			CodeEditor.Text = updateOptions.GetDefaultValue<string>("ProcedureTemplate");
			cheReturnRow.Checked = updateOptions.GetDefaultValue<bool>("ReturnUpdatedRow");
		}

		public override bool ValidateControls()
		{
			string msg;
			// The return-row flag is left out because only the templates are validated.
			var options = new UpdateOptions
			{
				ProcedureNameTemplate = txeProdecureNameTemplate.Text,
				ProcedureTemplate = CodeEditor.Text
			};
			if (OptionsController.IsValidOptions(options, TemplateValidator, out msg))
				return true;
			ServiceManager.Messages.ShowError(FindForm(), msg.ToString());
			return false;
		}

		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.lblProcedureNameTemplate = new DevExpress.XtraEditors.LabelControl();
			this.txeProdecureNameTemplate = new DevExpress.XtraEditors.TextEdit();
			this.lblProcedureCodeTemplate = new DevExpress.XtraEditors.LabelControl();
			this.cheReturnRow = new DevExpress.XtraEditors.CheckEdit();
			this.panel = new Devart.Shell.Controls.BorderControl();
			this.tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cheReturnRow)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.cheReturnRow.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.lblProcedureNameTemplate, 0, 0);
			this.tableLayoutPanel.Controls.Add(this.txeProdecureNameTemplate, 0, 1);
			this.tableLayoutPanel.Controls.Add(this.lblProcedureCodeTemplate, 0, 3);
			this.tableLayoutPanel.Controls.Add(this.panel, 0, 4);
			this.tableLayoutPanel.Controls.Add(this.cheReturnRow, 0, 2);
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
			this.tableLayoutPanel.TabIndex = 2;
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
			// txeProdecureNameTemplate
			// 
			this.txeProdecureNameTemplate.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.txeProdecureNameTemplate.Location = new System.Drawing.Point(0, 17);
			this.txeProdecureNameTemplate.Margin = new System.Windows.Forms.Padding(0, 4, 1, 0);
			this.txeProdecureNameTemplate.Name = "txeProdecureNameTemplate";
			this.txeProdecureNameTemplate.Size = new System.Drawing.Size(407, 20);
			this.txeProdecureNameTemplate.TabIndex = 1;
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
			// cheReturnRow
			// 
			this.cheReturnRow.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
			this.cheReturnRow.Location = new System.Drawing.Point(0, 41);
			this.cheReturnRow.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.cheReturnRow.Name = "cheReturnRow";
			this.cheReturnRow.Properties.Caption = "&Return updated row";
			this.cheReturnRow.Size = new System.Drawing.Size(408, 19);
			this.cheReturnRow.TabIndex = 4;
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
			// UpdateOptionsPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel);
			this.Margin = new System.Windows.Forms.Padding(0);
			this.Name = "UpdateOptionsPage";
			this.Size = new System.Drawing.Size(408, 350);
			this.tableLayoutPanel.ResumeLayout(false);
			this.tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cheReturnRow.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.cheReturnRow)).EndInit();
			this.ResumeLayout(false);

		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Replaces the designer's fixed captions with strings from the SqlCompleteRes resource
		/// class.
		/// </summary>
		private void SetResources()
		{
			this.lblProcedureNameTemplate.Text = SqlCompleteRes.UpdateOptionsPage_lblProcedureNameTemplate_Text;
			this.lblProcedureCodeTemplate.Text = SqlCompleteRes.UpdateOptionsPage_lblProcedureCodeTemplate_Text;
			this.cheReturnRow.Properties.Caption = SqlCompleteRes.UpdateOptionsPage_cheReturnRow_Properties_Caption;
		}
	}
}
