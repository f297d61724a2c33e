/*
 * Edits the insert-procedure settings inside the "CRUD" option group: a name template, an SQL code
 * template in an editor control and a return-row flag. LoadToControls opens the group and fills
 * the controls. ValidateControls checks both templates through OptionsController, and ApplyChanges
 * writes the controls into InsertOptions and commits. DiscardChanges closes the group without
 * keeping edits. The code editor and the template validator are obtained lazily from the injected
 * container and cached in fields.
 */
using System.ComponentModel;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using Devart.SytaTor;
using Devart.SytaTor.DbObjectModels;
using Devart.Shell;
using Devart.Shell.Controls;

namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
  /// <summary>
  /// Options page for the insert procedure's name template, code template and the option to return
  /// the inserted row, bound to the shared "CRUD" option group.
  /// </summary>
  [OptionPage(Id = "CRUD.InsertOptions", Category = "CRUD", Name = "CrudInsertOptionsPage",
      Resource = typeof(SqlCompleteSR), Order = 20, Feature = "CRUDOptionsPage")]
  public class InsertOptionsPage: BaseOptionsControl
  {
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
      // Uses the same rule as the CRUD page (true in SqlComplete, otherwise only with the "CRUD"
      // feature), so the two pages appear or hide together.
      get { return ServiceManager.Shell.IdeType == IdeType.SqlComplete || ServiceManager.Features.IsAvailable("CRUD"); }
    }

    public override string NotificationText
    {
      get { return ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.SqlCompleteProEdition); }
    }

    /// <summary>
    /// Set by LoadToControls; ApplyChanges, ResetPageToDefault and ValidateControls read its
    /// InsertOptions, so they assume the page was loaded first.
    /// </summary>
    private CrudOptions _options;
    /// <summary>
    /// Used only lazily, to create the code editor and to resolve the template validator.
    /// </summary>
    private readonly IIocContainer _container;
    /// <summary>
    /// Null until ProcedureEditor is first read; go through that property rather than this field.
    /// </summary>
    private ICodeEditor _procedureEditor;
    private ITemplateValidator _templateValidator;

    public InsertOptionsPage(IIocContainer container)
    {
      // Neither InitializeComponent nor ApplyResources uses the container, so storing it after
      // them is fine.
      InitializeComponent();
      ApplyResources();
      _container = container;
    }

    /// <summary>
    /// The SQL editor is created on first use so the container is only asked for it when the page
    /// needs it, and it is placed in the bordered panel once.
    /// </summary>
    private ICodeEditor ProcedureEditor
    {
      get
      {
        if (_procedureEditor == null)
        {
          // Creation and configuration run together exactly once, and ConfigureEditor is given the
          // bordered panel that hosts the editor.
          _procedureEditor = TemplateEditorHelper.CreateEditor(_container);
          TemplateEditorHelper.ConfigureEditor(_procedureEditor, panel);
        }
        return _procedureEditor;
      }
    }

    private ITemplateValidator TemplateValidator
    {
      get
      {
        // The assignment inside ?? caches the first resolved validator, so later reads do not ask
        // the container again.
        return _templateValidator ?? (_templateValidator = _container.Resolve<ITemplateValidator>());
      }
    }

    /// <summary>
    /// Opens an edit session on the "CRUD" group; the session stays open until ApplyChanges or
    /// DiscardChanges finishes it.
    /// </summary>
    public override void LoadToControls()
    {
      _options = (CrudOptions)ServiceManager.Options.StartEditGroup("CRUD");
      InsertOptions insertOptions = _options.InsertOptions;
      txeProdecureNameTemplate.Text = insertOptions.ProcedureNameTemplate;
      // On the first load, reading ProcedureEditor here is what creates the editor.
      ProcedureEditor.Text = insertOptions.ProcedureTemplate;

      cheReturnRow.Checked = insertOptions.ReturnInsertedRow;
    }

    public override void ApplyChanges()
    {
      // No validation happens here; ValidateControls checks the templates separately.
      InsertOptions insertOptions = _options.InsertOptions;
      insertOptions.ProcedureNameTemplate = txeProdecureNameTemplate.Text;
      insertOptions.ProcedureTemplate = ProcedureEditor.Text;
      insertOptions.ReturnInsertedRow = cheReturnRow.Checked;

      ServiceManager.Options.FinishEditGroup("CRUD", true);
    }

    public override void DiscardChanges()
    {
      // Closes the edit session without keeping edits.
      ServiceManager.Options.FinishEditGroup("CRUD", false);
    }

    /// <summary>
    /// Puts only the default values into the controls; nothing is stored until ApplyChanges commits
    /// the group.
    /// </summary>
    public override void ResetPageToDefault(IOptionGroup optionGroup)
    {
      InsertOptions insertOptions = _options.InsertOptions;
      // Defaults are looked up by property-name strings, which must match the InsertOptions
      // property names.
      txeProdecureNameTemplate.Text = insertOptions.GetDefaultValue<string>("ProcedureNameTemplate");
      ProcedureEditor.Text = insertOptions.GetDefaultValue<string>("ProcedureTemplate");
      cheReturnRow.Checked = insertOptions.GetDefaultValue<bool>("ReturnInsertedRow");
    }

    /// <summary>
    /// Validates a throwaway InsertOptions built from the current text so a failed check leaves the
    /// edited group untouched.
    /// </summary>
    public override bool ValidateControls()
    {
      string errorMessage;
      // ReturnInsertedRow is left unset, so only the two templates take part in validation.
      InsertOptions insertOptions = new InsertOptions()
      {
        ProcedureNameTemplate = txeProdecureNameTemplate.Text,
        ProcedureTemplate = ProcedureEditor.Text
      };
      if (!OptionsController.IsValidOptions(insertOptions, TemplateValidator, out errorMessage))
      {
        // FindForm supplies the hosting form as owner of the message and returns null when the
        // page is not placed on a form.
        ServiceManager.Messages.ShowError(FindForm(), errorMessage.ToString());
        // Returning false keeps the page open with the error shown instead of applying invalid
        // templates.
        return false;
      }
      return true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Lays out one full-width column holding the name label, the name box, the return-row box, the
    /// code label and then the editor panel in row 4. The percent row style on row 4 lets the panel
    /// take the remaining height.
    /// </summary>
    private void InitializeComponent()
    {
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.lblProcedureNameTemplate = new DevExpress.XtraEditors.LabelControl();
      this.txeProdecureNameTemplate = new DevExpress.XtraEditors.TextEdit();
      this.lblProcedureCodeTemplate = new DevExpress.XtraEditors.LabelControl();
      this.cheReturnRow = new DevExpress.XtraEditors.CheckEdit();
      this.panel = new BorderControl();
      this.tableLayoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheReturnRow)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheReturnRow.Properties)).BeginInit();
      this.SuspendLayout();
      this.tableLayoutPanel.ColumnCount = 1;
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel.Controls.Add(this.lblProcedureNameTemplate, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.lblProcedureCodeTemplate, 0, 3);
      this.tableLayoutPanel.Controls.Add(this.panel, 0, 4);
      this.tableLayoutPanel.Controls.Add(this.txeProdecureNameTemplate, 0, 1);
      this.tableLayoutPanel.Controls.Add(this.cheReturnRow, 0, 2);
      this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      this.tableLayoutPanel.RowCount = 6;
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLayoutPanel.Size = new System.Drawing.Size(408, 350);
      this.tableLayoutPanel.TabIndex = 0;
      this.lblProcedureNameTemplate.Location = new System.Drawing.Point(0, 0);
      this.lblProcedureNameTemplate.Margin = new System.Windows.Forms.Padding(0);
      this.lblProcedureNameTemplate.Name = "lblProcedureNameTemplate";
      this.lblProcedureNameTemplate.Size = new System.Drawing.Size(31, 13);
      this.lblProcedureNameTemplate.TabIndex = 0;
      this.lblProcedureNameTemplate.Text = "&Name:";
      this.txeProdecureNameTemplate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.txeProdecureNameTemplate.Location = new System.Drawing.Point(0, 17);
      this.txeProdecureNameTemplate.Margin = new System.Windows.Forms.Padding(0, 4, 1, 0);
      this.txeProdecureNameTemplate.Name = "txeProdecureNameTemplate";
      this.txeProdecureNameTemplate.Size = new System.Drawing.Size(407, 20);
      this.txeProdecureNameTemplate.TabIndex = 1;
      this.lblProcedureCodeTemplate.Location = new System.Drawing.Point(0, 68);
      this.lblProcedureCodeTemplate.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
      this.lblProcedureCodeTemplate.Name = "lblProcedureCodeTemplate";
      this.lblProcedureCodeTemplate.Size = new System.Drawing.Size(74, 13);
      this.lblProcedureCodeTemplate.TabIndex = 2;
      this.lblProcedureCodeTemplate.Text = "&Code template:";
      this.cheReturnRow.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.cheReturnRow.Location = new System.Drawing.Point(0, 41);
      this.cheReturnRow.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
      this.cheReturnRow.Name = "cheReturnRow";
      this.cheReturnRow.Properties.Caption = "&Return inserted row";
      this.cheReturnRow.Size = new System.Drawing.Size(408, 19);
      this.cheReturnRow.TabIndex = 4;
      this.panel.Dock = DockStyle.Fill;
      this.panel.Location = new System.Drawing.Point(0, 85);
      this.panel.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
      this.panel.Name = "panel";
      this.panel.Padding = new System.Windows.Forms.Padding(1);
      this.panel.Size = new System.Drawing.Size(408, 265);
      this.panel.TabIndex = 3;
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel);
      this.Name = "InsertOptionsPage";
      this.Size = new System.Drawing.Size(408, 350);
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.txeProdecureNameTemplate)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheReturnRow.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheReturnRow)).EndInit();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Replaces only the label and check-box captions with resource strings; the text box and panel
    /// get no resource text.
    /// </summary>
    private void ApplyResources()
    {
      this.lblProcedureNameTemplate.Text = SqlCompleteRes.InsertOptionsPage_lblProcedureNameTemplate_Text;
      this.lblProcedureCodeTemplate.Text = SqlCompleteRes.InsertOptionsPage_lblProcedureCodeTemplate_Text;
      this.cheReturnRow.Properties.Caption = SqlCompleteRes.InsertOptionsPage_cheReturnRow_Properties_Caption;
    }

    private TableLayoutPanel tableLayoutPanel;
    private LabelControl lblProcedureNameTemplate;
    private TextEdit txeProdecureNameTemplate;
    private LabelControl lblProcedureCodeTemplate;
    private CheckEdit cheReturnRow;
    /// <summary>
    /// Host for the lazily created code editor, which ConfigureEditor places inside it with a
    /// one-pixel padding border.
    /// </summary>
    private BorderControl panel;
    private System.ComponentModel.IContainer components = null;
  }
}
