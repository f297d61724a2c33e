/*
 * Binds four procedure-include check boxes and a two-choice column order to the CrudOptions object
 * taken from the options service's "CRUD" edit group. LoadToControls must run first: it opens the
 * group and fills the controls. ApplyChanges copies the controls back and commits the group, and
 * DiscardChanges closes it without keeping edits. ResetPageToDefault only refills controls from
 * the option defaults. The constructor builds the layout and then replaces the designer captions
 * with resource strings.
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
  /// Options page choosing which CRUD procedures to generate and the column order, editing the same
  /// "CRUD" group as the insert page.
  /// </summary>
  public class CrudOptionsPage : BaseOptionsControl
  {
    /// <summary>
    /// Returns true unconditionally, so a reset is offered whenever the page is shown.
    /// </summary>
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
      // Evaluated on each read and not cached: the page is available in the SqlComplete IDE
      // regardless of features, and elsewhere only when the "CRUD" feature is available.
      get { return ServiceManager.Shell.IdeType == IdeType.SqlComplete || ServiceManager.Features.IsAvailable("CRUD"); }
    }

    public override string NotificationText
    {
      get
      {
        // Read from the shell's product info on every access rather than stored by the page.
        return ServiceManager.Shell.ProductInfo.GetString(ProductInfoString.SqlCompleteProEdition);
      }
    }

    /// <summary>
    /// Set by LoadToControls; the later handlers read it without a null check, so they depend on
    /// the page having been loaded.
    /// </summary>
    private CrudOptions _options;

    public CrudOptionsPage()
    {
      // InitializeComponent must come first because ApplyResources writes captions onto controls
      // it creates; swapping the two calls would dereference null fields.
      InitializeComponent();
      ApplyResources();
    }

    public override void LoadToControls()
    {
      // Starts an edit session on the "CRUD" group that ApplyChanges commits and DiscardChanges
      // rolls back.
      _options = (CrudOptions)ServiceManager.Options.StartEditGroup("CRUD");

      cheIncludeInsertProcedure.Checked = _options.IncludeInsertProcedure;
      cheIncludeSelectProcedure.Checked = _options.IncludeSelectProcedure;
      cheIncludeUpdateProcedure.Checked = _options.IncludeUpdateProcedure;
      cheIncludeDeleteProcedure.Checked = _options.IncludeDeleteProcedure;

      // Any ColumnsOrder other than Original is shown as alphabetical, so the two radio boxes
      // always show one choice.
      ceByOrdinalNumber.Checked = _options.ColumnsOrder == ColumnsOrder.Original;
      // Both boxes are set explicitly so the pair is right even when loading switches away from
      // the designer default, where the ordinal box starts checked.
      ceAlphabetically.Checked = !ceByOrdinalNumber.Checked;
    }

    public override void ApplyChanges()
    {
      _options.IncludeInsertProcedure = cheIncludeInsertProcedure.Checked;
      _options.IncludeSelectProcedure = cheIncludeSelectProcedure.Checked;
      _options.IncludeUpdateProcedure = cheIncludeUpdateProcedure.Checked;
      _options.IncludeDeleteProcedure = cheIncludeDeleteProcedure.Checked;
      // The alphabetical box is never read; the stored order comes only from the ordinal box, so
      // the two must stay in the same radio group.
      _options.ColumnsOrder = ceByOrdinalNumber.Checked ? ColumnsOrder.Original : ColumnsOrder.Alphabetically;

      // Every field is written into the edit-group object before the group is finished with true,
      // closing the session that LoadToControls opened.
      ServiceManager.Options.FinishEditGroup("CRUD", true);
    }

    public override void DiscardChanges()
    {
      // Passing false closes the same session without keeping edits; the controls themselves are
      // left unchanged.
      ServiceManager.Options.FinishEditGroup("CRUD", false);
    }

    /// <summary>
    /// Only the ordinal box is set here; the alphabetical box is assumed to follow through the
    /// shared radio group, and the values are stored only on ApplyChanges.
    /// </summary>
    public override void ResetPageToDefault(IOptionGroup optionGroup)
    {
      CrudOptions options = _options;
      // Defaults are looked up by property-name strings, so renaming a CrudOptions property
      // without updating these strings breaks the reset.
      cheIncludeInsertProcedure.Checked = options.GetDefaultValue<bool>("IncludeInsertProcedure");
      cheIncludeSelectProcedure.Checked = options.GetDefaultValue<bool>("IncludeSelectProcedure");
      cheIncludeUpdateProcedure.Checked = options.GetDefaultValue<bool>("IncludeUpdateProcedure");
      cheIncludeDeleteProcedure.Checked = options.GetDefaultValue<bool>("IncludeDeleteProcedure");
      // Uses the same mapping as LoadToControls: a default of Original checks the ordinal box, and
      // any other value unchecks it.
      ceByOrdinalNumber.Checked = options.GetDefaultValue<ColumnsOrder>("ColumnsOrder") == ColumnsOrder.Original;
    }

    protected override void Dispose(bool disposing)
    {
      // InitializeComponent never assigns components, so this branch only matters if a designer
      // container is added later.
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Builds a single-column table in which rows 0 and 5 are bold headers and the other rows hold
    /// editors. Both order boxes share RadioGroupIndex 0 and so act as one radio pair, with the
    /// ordinal box starting checked through EditValue. BeginInit/EndInit bracket each editor's
    /// setup.
    /// </summary>
    private void InitializeComponent()
    {
      this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this.cheIncludeInsertProcedure = new DevExpress.XtraEditors.CheckEdit();
      this.cheIncludeSelectProcedure = new DevExpress.XtraEditors.CheckEdit();
      this.cheIncludeUpdateProcedure = new DevExpress.XtraEditors.CheckEdit();
      this.cheIncludeDeleteProcedure = new DevExpress.XtraEditors.CheckEdit();
      this.lbSettings = new DevExpress.XtraEditors.LabelControl();
      this.ceByOrdinalNumber = new DevExpress.XtraEditors.CheckEdit();
      this.ceAlphabetically = new DevExpress.XtraEditors.CheckEdit();
      this.lbColumnsOrder = new DevExpress.XtraEditors.LabelControl();
      this.tableLayoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeInsertProcedure)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeInsertProcedure.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeSelectProcedure)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeSelectProcedure.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeUpdateProcedure)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeUpdateProcedure.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeDeleteProcedure)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeDeleteProcedure.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceByOrdinalNumber)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceByOrdinalNumber.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceAlphabetically)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceAlphabetically.Properties)).BeginInit();
      this.SuspendLayout();
      this.tableLayoutPanel.ColumnCount = 1;
      this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLayoutPanel.Controls.Add(this.cheIncludeInsertProcedure, 0, 1);
      this.tableLayoutPanel.Controls.Add(this.cheIncludeSelectProcedure, 0, 2);
      this.tableLayoutPanel.Controls.Add(this.cheIncludeUpdateProcedure, 0, 3);
      this.tableLayoutPanel.Controls.Add(this.cheIncludeDeleteProcedure, 0, 4);
      this.tableLayoutPanel.Controls.Add(this.lbSettings, 0, 0);
      this.tableLayoutPanel.Controls.Add(this.ceByOrdinalNumber, 0, 6);
      this.tableLayoutPanel.Controls.Add(this.ceAlphabetically, 0, 7);
      this.tableLayoutPanel.Controls.Add(this.lbColumnsOrder, 0, 5);
      this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
      this.tableLayoutPanel.Name = "tableLayoutPanel";
      this.tableLayoutPanel.RowCount = 8;
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLayoutPanel.Size = new System.Drawing.Size(408, 292);
      this.tableLayoutPanel.TabIndex = 0;
      this.cheIncludeInsertProcedure.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.cheIncludeInsertProcedure.Location = new System.Drawing.Point(8, 21);
      this.cheIncludeInsertProcedure.Margin = new System.Windows.Forms.Padding(8, 8, 0, 0);
      this.cheIncludeInsertProcedure.Name = "cheIncludeInsertProcedure";
      this.cheIncludeInsertProcedure.Properties.Caption = "Include &Insert Procedure";
      this.cheIncludeInsertProcedure.Size = new System.Drawing.Size(416, 19);
      this.cheIncludeInsertProcedure.TabIndex = 1;
      this.cheIncludeSelectProcedure.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.cheIncludeSelectProcedure.Location = new System.Drawing.Point(8, 48);
      this.cheIncludeSelectProcedure.Margin = new System.Windows.Forms.Padding(8, 8, 0, 0);
      this.cheIncludeSelectProcedure.Name = "cheIncludeSelectProcedure";
      this.cheIncludeSelectProcedure.Properties.Caption = "Include &Select Procedure";
      this.cheIncludeSelectProcedure.Size = new System.Drawing.Size(416, 19);
      this.cheIncludeSelectProcedure.TabIndex = 2;
      this.cheIncludeUpdateProcedure.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.cheIncludeUpdateProcedure.Location = new System.Drawing.Point(8, 75);
      this.cheIncludeUpdateProcedure.Margin = new System.Windows.Forms.Padding(8, 8, 0, 0);
      this.cheIncludeUpdateProcedure.Name = "cheIncludeUpdateProcedure";
      this.cheIncludeUpdateProcedure.Properties.Caption = "Include &Update Procedure";
      this.cheIncludeUpdateProcedure.Size = new System.Drawing.Size(416, 19);
      this.cheIncludeUpdateProcedure.TabIndex = 3;
      this.cheIncludeDeleteProcedure.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.cheIncludeDeleteProcedure.Location = new System.Drawing.Point(8, 102);
      this.cheIncludeDeleteProcedure.Margin = new System.Windows.Forms.Padding(8, 8, 0, 0);
      this.cheIncludeDeleteProcedure.Name = "cheIncludeDeleteProcedure";
      this.cheIncludeDeleteProcedure.Properties.Caption = "Include &Delete Procedure";
      this.cheIncludeDeleteProcedure.Size = new System.Drawing.Size(416, 19);
      this.cheIncludeDeleteProcedure.TabIndex = 4;
      this.lbSettings.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbSettings.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.lbSettings.Appearance.Options.UseFont = true;
      this.lbSettings.AutoSizeMode = LabelAutoSizeMode.Vertical;
      this.lbSettings.LineLocation = LineLocation.Bottom;
      this.lbSettings.LineVisible = true;
      this.lbSettings.Location = new System.Drawing.Point(0, 0);
      this.lbSettings.Margin = new System.Windows.Forms.Padding(0);
      this.lbSettings.Name = "lbSettings";
      this.lbSettings.Size = new System.Drawing.Size(424, 13);
      this.lbSettings.TabIndex = 5;
      this.lbSettings.Text = "CRUD";
      this.ceByOrdinalNumber.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.ceByOrdinalNumber.EditValue = true;
      this.ceByOrdinalNumber.Location = new System.Drawing.Point(8, 158);
      this.ceByOrdinalNumber.Margin = new System.Windows.Forms.Padding(8, 8, 0, 0);
      this.ceByOrdinalNumber.Name = "ceByOrdinalNumber";
      this.ceByOrdinalNumber.Properties.Caption = "By &Ordinal Number";
      this.ceByOrdinalNumber.Properties.CheckStyle = (DevExpress.XtraEditors.Controls.CheckStyles)(-1);
      this.ceByOrdinalNumber.Properties.RadioGroupIndex = 0;
      this.ceByOrdinalNumber.Size = new System.Drawing.Size(416, 19);
      this.ceByOrdinalNumber.TabIndex = 6;
      this.ceAlphabetically.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.ceAlphabetically.Location = new System.Drawing.Point(8, 185);
      this.ceAlphabetically.Margin = new System.Windows.Forms.Padding(8, 8, 0, 0);
      this.ceAlphabetically.Name = "ceAlphabetically";
      this.ceAlphabetically.Properties.Caption = "&Alphabetically";
      this.ceAlphabetically.Properties.CheckStyle = (DevExpress.XtraEditors.Controls.CheckStyles)(-1);
      this.ceAlphabetically.Properties.RadioGroupIndex = 0;
      this.ceAlphabetically.Size = new System.Drawing.Size(416, 19);
      this.ceAlphabetically.TabIndex = 7;
      this.ceAlphabetically.TabStop = false;
      this.lbColumnsOrder.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
      this.lbColumnsOrder.Appearance.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
      this.lbColumnsOrder.Appearance.Options.UseFont = true;
      this.lbColumnsOrder.AutoSizeMode = LabelAutoSizeMode.Vertical;
      this.lbColumnsOrder.LineLocation = LineLocation.Bottom;
      this.lbColumnsOrder.LineVisible = true;
      this.lbColumnsOrder.Location = new System.Drawing.Point(0, 137);
      this.lbColumnsOrder.Margin = new System.Windows.Forms.Padding(0, 16, 0, 0);
      this.lbColumnsOrder.Name = "lbColumnsOrder";
      this.lbColumnsOrder.Size = new System.Drawing.Size(424, 13);
      this.lbColumnsOrder.TabIndex = 8;
      this.lbColumnsOrder.Text = "Columns Order";
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.tableLayoutPanel);
      this.Name = "CrudOptionsPage";
      this.tableLayoutPanel.ResumeLayout(false);
      this.tableLayoutPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeInsertProcedure.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeInsertProcedure)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeSelectProcedure.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeSelectProcedure)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeUpdateProcedure.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeUpdateProcedure)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeDeleteProcedure.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.cheIncludeDeleteProcedure)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceByOrdinalNumber.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceByOrdinalNumber)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceAlphabetically.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.ceAlphabetically)).EndInit();
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Runs after InitializeComponent and overwrites every hard-coded caption and label text, so
    /// changes to the designer text never show; edit the resources instead.
    /// </summary>
    private void ApplyResources()
    {
      this.cheIncludeInsertProcedure.Properties.Caption = SqlCompleteRes.CrudOptionsPage_cheIncludeInsertProcedure_Properties_Caption;
      this.cheIncludeSelectProcedure.Properties.Caption = SqlCompleteRes.CrudOptionsPage_cheIncludeSelectProcedure_Properties_Caption;
      this.cheIncludeUpdateProcedure.Properties.Caption = SqlCompleteRes.CrudOptionsPage_cheIncludeUpdateProcedure_Properties_Caption;
      this.cheIncludeDeleteProcedure.Properties.Caption = SqlCompleteRes.CrudOptionsPage_cheIncludeDeleteProcedure_Properties_Caption;
      this.lbColumnsOrder.Text = SqlCompleteRes.CrudOptionsPage_lbColumnsOrder_Text;
      this.lbSettings.Text = SqlCompleteRes.CrudOptionsPage_lbSettings_Text;
      this.ceByOrdinalNumber.Properties.Caption = SqlCompleteRes.CrudOptionsPage_ceByOrdinalNumber_Properties_Caption;
      this.ceAlphabetically.Properties.Caption = SqlCompleteRes.CrudOptionsPage_ceAlphabetically_Properties_Caption;
    }

    private TableLayoutPanel tableLayoutPanel;
    private CheckEdit cheIncludeInsertProcedure;
    private CheckEdit cheIncludeSelectProcedure;
    private CheckEdit cheIncludeUpdateProcedure;
    private CheckEdit cheIncludeDeleteProcedure;
    private LabelControl lbSettings;
    private CheckEdit ceByOrdinalNumber;
    private CheckEdit ceAlphabetically;
    private LabelControl lbColumnsOrder;
    /// <summary>
    /// Stays null here, and the check in Dispose relies on that.
    /// </summary>
    private System.ComponentModel.IContainer components = null;
  }
}
