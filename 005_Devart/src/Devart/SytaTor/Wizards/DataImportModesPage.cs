/*
 * Wizard page where the user picks how imported rows are applied to the destination table (append,
 * update, append/update, delete or repopulate), and whether to use a single transaction and bulk
 * insert. The constructor reads server capabilities once into two flags. LoadStateInternal copies
 * the import's Mode and options into the radio buttons, then enables modes by whether the target
 * table exists and has key columns. SaveState writes the checked radio and checkboxes back. The
 * bulk-insert checkbox is recomputed from the checked mode on load and on every radio change.
 */
namespace Devart.SytaTor.Wizards
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.XtraEditors.DXErrorProvider;

	using Devart.SytaTor.DataImport;
	using Devart.SytaTor.DbObjects;
    using Devart.Shell;
    using Devart.Shell.UI;
    using Devart.Shell.Wizards;
    using Devart.Shell.Controls;


    internal class DataImportModesPage : WizardPage
    {
        private CheckEdit rbAppend;
        private LabelControl lbAppend;
        private CheckEdit rbUpdate;
        private LabelControl lbUpdate;
        private CheckEdit rbReplace;
        private LabelControl lbReplace;
        private CheckEdit rbDelete;
        private LabelControl lbDelete;
        private CheckEdit rbRepopulate;
        private LabelControl lbRepopulate;
        private LabelControl lbWarning;
        private LineControl lbSeparator;
        private CheckEdit chkUseSingleTransaction;
        private CheckEdit chkUseBulkInsert;
        private LabelControl lbBulkInsert;
        private TableLayoutPanel tlpMainPanel;
        private bool _supportsUpsertInBulkInsertMode, _supportsAppendUpdate;
        /// <summary>
        /// Options object taken from the import in the constructor; CheckedChanged reads its
        /// UseBulkInsert as the baseline each time a mode radio changes.
        /// </summary>
        private DataImportOptions options;

        public DataImportModesPage(IWizard wizard)
            : base(wizard)
        {
            this.InitializeComponent();
            // Runs after InitializeComponent so the resource strings replace the designer's
            // literal texts and captions.
            Retranslate();

            Import import = ((DataImportWizard)this.Wizard).DataImport;
            this.options = (DataImportOptions)import.Options;

            rbAppend.Font =
            rbUpdate.Font =
            rbReplace.Font =
            rbDelete.Font =
            rbRepopulate.Font =
            chkUseSingleTransaction.Font =
            chkUseBulkInsert.Font = VisualStyleConstants.FontUIBold;

            // The warning icon is set only when an image repository service is registered;
            // otherwise the label shows text alone.
            IImageRepository shared = ServiceManager.GetService<IImageRepository>();
            if (shared != null)
            {
                this.lbWarning.Appearance.Image = shared.GetImage(22);
            }

            IServerInformation information = ((SytaTorWizard)wizard).ConnectionSupport.ServerInformation;
            // Without server support, Append/Update is hidden and kept disabled, and a restored
            // Upsert mode falls back to Append.
            this.rbReplace.Visible = this.lbReplace.Visible = this._supportsAppendUpdate = information.IsPropertySupported("SupportsAppendUpdate");
            // When bulk insert is unsupported, the upsert-in-bulk flag is never read and stays
            // false, so Append/Update never allows bulk insert.
            if (!information.IsPropertySupported("SupportsBulkInsert"))
            {
                this.lbBulkInsert.Visible = this.chkUseBulkInsert.Visible = false;
            }
            else
                this._supportsUpsertInBulkInsertMode = information.IsPropertySupported("SupportsUpsertInBulkInsertMode");
        }

        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);

            Import import = ((DataImportWizard)this.Wizard).DataImport;

            // Only a reload copies stored values into the controls; otherwise the user's current
            // choices are kept and only enablement below is refreshed.
            if (reload)
            {
                switch (import.Mode)
                {
                    case DmlType.Insert: this.rbAppend.Checked = true; break;
                    case DmlType.Update: this.rbUpdate.Checked = true; break;
                    case DmlType.Upsert: if (this._supportsAppendUpdate) this.rbReplace.Checked = true; else this.rbAppend.Checked = true; break;
                    case DmlType.Delete: this.rbDelete.Checked = true; break;
                    case DmlType.AutoDetect: this.rbRepopulate.Checked = true; break;
                }

                this.chkUseSingleTransaction.Checked = options.ExecuteAsSingleTransaction;
                // Bulk insert stays checked only for a mode that allows it. For example, a stored
                // Upsert with UseBulkInsert true but no upsert-in-bulk support leaves it
                // unchecked.
                this.chkUseBulkInsert.Checked = options.UseBulkInsert && ((rbAppend.Checked || rbRepopulate.Checked || (this._supportsUpsertInBulkInsertMode && rbReplace.Checked)));
            }

            // A target table that does not exist yet can only be appended to, so every other mode
            // is disabled and Append is forced on.
            if (import.TargetTable.ObjectState == DbObjectState.NotExists)
            {
                rbUpdate.Enabled = this.rbReplace.Enabled = this.rbDelete.Enabled = this.rbRepopulate.Enabled =
                lbUpdate.Enabled = this.lbReplace.Enabled = this.lbDelete.Enabled = this.lbRepopulate.Enabled = false;

                this.lbWarning.Visible = false;

                if (!this.rbAppend.Checked)
                {
                    this.rbAppend.Checked = true;
                }
            }
            else
            {
                // Update and Delete need key columns to match source rows to destination rows;
                // Repopulate does not, so it stays enabled.
                bool hkc = import.ColumnMap.HasKeyColumns;

                this.rbReplace.Enabled = this.rbDelete.Enabled = hkc;

                this.lbUpdate.Enabled =
                this.rbUpdate.Enabled =
                this.lbDelete.Enabled =
                this.rbDelete.Enabled = hkc;
                // Final state for Append/Update: it needs both key columns and server support, and
                // this assignment overrides the one above.
                this.rbReplace.Enabled = this.lbReplace.Enabled = hkc && this._supportsAppendUpdate;

                this.lbRepopulate.Enabled = this.rbRepopulate.Enabled = true;

                this.lbWarning.Visible = !hkc;
            }

            // Runs after the mode may have been forced to Append, so bulk-insert enablement
            // matches the final checked radio.
            this.chkUseBulkInsert.Enabled = this.rbAllowInsert;
        }

        public override void SaveState()
        {
            base.SaveState();

            DataImportWizard wizard = (DataImportWizard)this.Wizard;

            // If no radio is checked, Mode keeps its previous value.
            if (this.rbAppend.Checked)
            {
                wizard.DataImport.Mode = DmlType.Insert;
            }
            else if (this.rbUpdate.Checked)
            {
                wizard.DataImport.Mode = DmlType.Update;
            }
            else if (this.rbReplace.Checked)
            {
                wizard.DataImport.Mode = DmlType.Upsert;
            }
            else if (this.rbDelete.Checked)
            {
                wizard.DataImport.Mode = DmlType.Delete;
            }
            else if (this.rbRepopulate.Checked)
            {
                wizard.DataImport.Mode = DmlType.AutoDetect;
            }

            DataImportOptions options = (DataImportOptions)wizard.DataImport.Options;

            options.ExecuteAsSingleTransaction = this.chkUseSingleTransaction.Checked;
            // A disabled checkbox saves false even if it shows checked.
            options.UseBulkInsert = this.chkUseBulkInsert.Enabled && this.chkUseBulkInsert.Checked;
        }

        /// <summary>
        /// Builds the controls. All five mode radios share RadioGroupIndex 0, so checking one
        /// unchecks the others, and each is wired to CheckedChanged.
        /// </summary>
        private void InitializeComponent()
        {
            this.rbAppend = new CheckEdit();
            this.lbAppend = new LabelControl();
            this.rbUpdate = new CheckEdit();
            this.lbUpdate = new LabelControl();
            this.rbReplace = new CheckEdit();
            this.lbReplace = new LabelControl();
            this.rbDelete = new CheckEdit();
            this.lbDelete = new LabelControl();
            this.rbRepopulate = new CheckEdit();
            this.lbRepopulate = new LabelControl();
            this.lbWarning = new LabelControl();
            this.chkUseSingleTransaction = new CheckEdit();
            this.chkUseBulkInsert = new CheckEdit();
            this.lbSeparator = new LineControl();
            this.lbBulkInsert = new LabelControl();
            this.tlpMainPanel = new TableLayoutPanel();
            ((ISupportInitialize)this.rbAppend).BeginInit();
            ((ISupportInitialize)this.rbAppend.Properties).BeginInit();
            ((ISupportInitialize)this.rbUpdate).BeginInit();
            ((ISupportInitialize)this.rbUpdate.Properties).BeginInit();
            ((ISupportInitialize)this.rbReplace).BeginInit();
            ((ISupportInitialize)this.rbReplace.Properties).BeginInit();
            ((ISupportInitialize)this.rbDelete).BeginInit();
            ((ISupportInitialize)this.rbDelete.Properties).BeginInit();
            ((ISupportInitialize)this.rbRepopulate).BeginInit();
            ((ISupportInitialize)this.rbRepopulate.Properties).BeginInit();
            ((ISupportInitialize)this.chkUseSingleTransaction).BeginInit();
            ((ISupportInitialize)this.chkUseSingleTransaction.Properties).BeginInit();
            ((ISupportInitialize)this.chkUseBulkInsert).BeginInit();
            ((ISupportInitialize)this.chkUseBulkInsert.Properties).BeginInit();
            this.tlpMainPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // rbAppend
            // 
            this.rbAppend.Location = new System.Drawing.Point(0, 0);
            this.rbAppend.Margin = new Padding(0, 0, 0, 4);
            this.rbAppend.Name = "rbAppend";
            this.rbAppend.Properties.AutoWidth = true;
            this.rbAppend.Properties.Caption = "&Append";
            this.rbAppend.Properties.CheckStyle = CheckStyles.Radio;
            this.rbAppend.Properties.RadioGroupIndex = 0;
            this.rbAppend.Size = new System.Drawing.Size(59, 19);
            this.rbAppend.TabIndex = 0;
            this.rbAppend.TabStop = false;
            this.rbAppend.CheckedChanged += new EventHandler(this.CheckedChanged);
            // 
            // lbAppend
            // 
            this.lbAppend.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbAppend.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            this.lbAppend.Location = new System.Drawing.Point(20, 23);
            this.lbAppend.Margin = new Padding(20, 0, 0, 0);
            this.lbAppend.Name = "lbAppend";
            this.lbAppend.Size = new System.Drawing.Size(177, 13);
            this.lbAppend.TabIndex = 1;
            this.lbAppend.Text = "Add records to the destination table.";
            // 
            // rbUpdate
            // 
            this.rbUpdate.Location = new System.Drawing.Point(0, 52);
            this.rbUpdate.Margin = new Padding(0, 16, 0, 4);
            this.rbUpdate.Name = "rbUpdate";
            this.rbUpdate.Properties.AutoWidth = true;
            this.rbUpdate.Properties.Caption = "&Update";
            this.rbUpdate.Properties.CheckStyle = CheckStyles.Radio;
            this.rbUpdate.Properties.RadioGroupIndex = 0;
            this.rbUpdate.Size = new System.Drawing.Size(57, 19);
            this.rbUpdate.TabIndex = 2;
            this.rbUpdate.TabStop = false;
            this.rbUpdate.CheckedChanged += new EventHandler(this.CheckedChanged);
            // 
            // lbUpdate
            // 
            this.lbUpdate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbUpdate.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            this.lbUpdate.Location = new System.Drawing.Point(20, 75);
            this.lbUpdate.Margin = new Padding(20, 0, 0, 0);
            this.lbUpdate.Name = "lbUpdate";
            this.lbUpdate.Size = new System.Drawing.Size(377, 13);
            this.lbUpdate.TabIndex = 3;
            this.lbUpdate.Text = "Update a record in a destination table with a matching record from the Source.";
            // 
            // rbReplace
            // 
            this.rbReplace.Location = new System.Drawing.Point(0, 104);
            this.rbReplace.Margin = new Padding(0, 16, 0, 4);
            this.rbReplace.Name = "rbReplace";
            this.rbReplace.Properties.AutoWidth = true;
            this.rbReplace.Properties.Caption = "A&ppend/Update";
            this.rbReplace.Properties.CheckStyle = CheckStyles.Radio;
            this.rbReplace.Properties.RadioGroupIndex = 0;
            this.rbReplace.Size = new System.Drawing.Size(98, 19);
            this.rbReplace.TabIndex = 4;
            this.rbReplace.TabStop = false;
            this.rbReplace.CheckedChanged += new EventHandler(this.CheckedChanged);
            // 
            // lbReplace
            // 
            this.lbReplace.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbReplace.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            this.lbReplace.Location = new System.Drawing.Point(20, 127);
            this.lbReplace.Margin = new Padding(20, 0, 0, 0);
            this.lbReplace.Name = "lbReplace";
            this.lbReplace.Size = new System.Drawing.Size(339, 13);
            this.lbReplace.TabIndex = 5;
            this.lbReplace.Text = "If a record exists in the destination table, update it. Otherwise, add it.";
            // 
            // rbDelete
            // 
            this.rbDelete.Location = new System.Drawing.Point(0, 156);
            this.rbDelete.Margin = new Padding(0, 16, 0, 4);
            this.rbDelete.Name = "rbDelete";
            this.rbDelete.Properties.AutoWidth = true;
            this.rbDelete.Properties.Caption = "&Delete";
            this.rbDelete.Properties.CheckStyle = CheckStyles.Radio;
            this.rbDelete.Properties.RadioGroupIndex = 0;
            this.rbDelete.Size = new System.Drawing.Size(53, 19);
            this.rbDelete.TabIndex = 6;
            this.rbDelete.TabStop = false;
            this.rbDelete.CheckedChanged += new EventHandler(this.CheckedChanged);
            // 
            // lbDelete
            // 
            this.lbDelete.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbDelete.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            this.lbDelete.Location = new System.Drawing.Point(20, 179);
            this.lbDelete.Margin = new Padding(20, 0, 0, 0);
            this.lbDelete.Name = "lbDelete";
            this.lbDelete.Size = new System.Drawing.Size(347, 13);
            this.lbDelete.TabIndex = 7;
            this.lbDelete.Text = "Delete records in the destination table that match records in the Source.";
            // 
            // rbRepopulate
            // 
            this.rbRepopulate.Location = new System.Drawing.Point(0, 208);
            this.rbRepopulate.Margin = new Padding(0, 16, 0, 4);
            this.rbRepopulate.Name = "rbRepopulate";
            this.rbRepopulate.Properties.AutoWidth = true;
            this.rbRepopulate.Properties.Caption = "&Repopulate";
            this.rbRepopulate.Properties.CheckStyle = CheckStyles.Radio;
            this.rbRepopulate.Properties.RadioGroupIndex = 0;
            this.rbRepopulate.Size = new System.Drawing.Size(77, 19);
            this.rbRepopulate.TabIndex = 8;
            this.rbRepopulate.TabStop = false;
            this.rbRepopulate.CheckedChanged += new EventHandler(this.CheckedChanged);
            // 
            // lbRepopulate
            // 
            this.lbRepopulate.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbRepopulate.AutoSizeMode = LabelAutoSizeMode.Horizontal;
            this.lbRepopulate.Location = new System.Drawing.Point(20, 231);
            this.lbRepopulate.Margin = new Padding(20, 0, 0, 16);
            this.lbRepopulate.Name = "lbRepopulate";
            this.lbRepopulate.Size = new System.Drawing.Size(339, 13);
            this.lbRepopulate.TabIndex = 9;
            this.lbRepopulate.Text = "Delete all records in the destination table, repopulate from the Source.";
            // 
            // lbWarning
            // 
            this.lbWarning.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbWarning.Appearance.ForeColor = System.Drawing.Color.Red;
            this.lbWarning.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Near;
            this.lbWarning.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
            this.lbWarning.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.lbWarning.ImageAlignToText = ImageAlignToText.LeftTop;
            this.lbWarning.Location = new System.Drawing.Point(4, 362);
            this.lbWarning.Margin = new Padding(4, 16, 0, 0);
            this.lbWarning.Name = "lbWarning";
            this.lbWarning.Size = new System.Drawing.Size(516, 13);
            this.lbWarning.TabIndex = 10;
            this.lbWarning.Text = "Some of modes are disabled because no key columns have been selected.";
            // 
            // chkUseSingleTransaction
            // 
            this.chkUseSingleTransaction.Location = new System.Drawing.Point(0, 270);
            this.chkUseSingleTransaction.Margin = new Padding(0, 8, 0, 0);
            this.chkUseSingleTransaction.Name = "chkUseSingleTransaction";
            this.chkUseSingleTransaction.Properties.AutoWidth = true;
            this.chkUseSingleTransaction.Properties.Caption = "Use a single &transaction";
            this.chkUseSingleTransaction.Size = new System.Drawing.Size(136, 19);
            this.chkUseSingleTransaction.TabIndex = 34;
            // 
            // chkUseBulkInsert
            // 
            this.chkUseBulkInsert.Location = new System.Drawing.Point(0, 297);
            this.chkUseBulkInsert.Margin = new Padding(0, 8, 0, 4);
            this.chkUseBulkInsert.Name = "chkUseBulkInsert";
            this.chkUseBulkInsert.Properties.AutoWidth = true;
            this.chkUseBulkInsert.Properties.Caption = "Use &bulk insert";
            this.chkUseBulkInsert.Size = new System.Drawing.Size(92, 19);
            this.chkUseBulkInsert.TabIndex = 35;
            // 
            // lbSeparator
            // 
            this.lbSeparator.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbSeparator.AutoSizeMode = LabelAutoSizeMode.None;
            this.lbSeparator.BorderStyle = BorderStyles.NoBorder;
            this.lbSeparator.LineLocation = LineLocation.Center;
            this.lbSeparator.LineVisible = true;
            this.lbSeparator.Location = new System.Drawing.Point(0, 260);
            this.lbSeparator.Margin = new Padding(0);
            this.lbSeparator.MinimumSize = new System.Drawing.Size(0, 2);
            this.lbSeparator.Name = "lbSeparator";
            this.lbSeparator.Size = new System.Drawing.Size(520, 2);
            this.lbSeparator.TabIndex = 33;
            // 
            // lbBulkInsert
            // 
            this.lbBulkInsert.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.lbBulkInsert.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lbBulkInsert.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.lbBulkInsert.Location = new System.Drawing.Point(20, 320);
            this.lbBulkInsert.Margin = new Padding(20, 0, 0, 0);
            this.lbBulkInsert.Name = "lbBulkInsert";
            this.lbBulkInsert.Size = new System.Drawing.Size(500, 26);
            this.lbBulkInsert.TabIndex = 36;
            this.lbBulkInsert.Text = "Usage of this option will reduce the quantity of statements and speed up import, but can affect error handling mechanism.";
            // 
            // tlpMainPanel
            // 
            this.tlpMainPanel.AutoSize = true;
            this.tlpMainPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpMainPanel.ColumnCount = 1;
            this.tlpMainPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpMainPanel.Controls.Add(this.rbAppend, 0, 0);
            this.tlpMainPanel.Controls.Add(this.lbAppend, 0, 1);
            this.tlpMainPanel.Controls.Add(this.rbUpdate, 0, 2);
            this.tlpMainPanel.Controls.Add(this.lbUpdate, 0, 3);
            this.tlpMainPanel.Controls.Add(this.rbReplace, 0, 4);
            this.tlpMainPanel.Controls.Add(this.lbReplace, 0, 5);
            this.tlpMainPanel.Controls.Add(this.rbDelete, 0, 6);
            this.tlpMainPanel.Controls.Add(this.lbDelete, 0, 7);
            this.tlpMainPanel.Controls.Add(this.rbRepopulate, 0, 8);
            this.tlpMainPanel.Controls.Add(this.lbRepopulate, 0, 9);
            this.tlpMainPanel.Controls.Add(this.lbSeparator, 0, 10);
            this.tlpMainPanel.Controls.Add(this.chkUseSingleTransaction, 0, 11);
            this.tlpMainPanel.Controls.Add(this.chkUseBulkInsert, 0, 12);
            this.tlpMainPanel.Controls.Add(this.lbBulkInsert, 0, 13);
            this.tlpMainPanel.Controls.Add(this.lbWarning, 0, 14);
            this.tlpMainPanel.Dock = DockStyle.Fill;
            this.tlpMainPanel.Location = new System.Drawing.Point(32, 32);
            this.tlpMainPanel.Margin = new Padding(0);
            this.tlpMainPanel.Name = "tlpMainPanel";
            this.tlpMainPanel.RowCount = 14;
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.RowStyles.Add(new RowStyle());
            this.tlpMainPanel.Size = new System.Drawing.Size(520, 403);
            this.tlpMainPanel.TabIndex = 0;
            // 
            // DataImportModesPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tlpMainPanel);
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new Padding(0);
            this.Name = "DataImportModesPage";
            this.Padding = new Padding(16);
            this.Size = new System.Drawing.Size(584, 467);
            ((ISupportInitialize)this.rbAppend.Properties).EndInit();
            ((ISupportInitialize)this.rbAppend).EndInit();
            ((ISupportInitialize)this.rbUpdate.Properties).EndInit();
            ((ISupportInitialize)this.rbUpdate).EndInit();
            ((ISupportInitialize)this.rbReplace.Properties).EndInit();
            ((ISupportInitialize)this.rbReplace).EndInit();
            ((ISupportInitialize)this.rbDelete.Properties).EndInit();
            ((ISupportInitialize)this.rbDelete).EndInit();
            ((ISupportInitialize)this.rbRepopulate.Properties).EndInit();
            ((ISupportInitialize)this.rbRepopulate).EndInit();
            ((ISupportInitialize)this.chkUseSingleTransaction.Properties).EndInit();
            ((ISupportInitialize)this.chkUseSingleTransaction).EndInit();
            ((ISupportInitialize)this.chkUseBulkInsert.Properties).EndInit();
            ((ISupportInitialize)this.chkUseBulkInsert).EndInit();
            this.tlpMainPanel.ResumeLayout(false);
            this.tlpMainPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Replaces the designer's hard-coded captions and texts with resource strings.
        /// </summary>
        private void Retranslate()
        {
            this.lbAppend.Text = DataExportImportRes.DataImportModesPage_lbAppend_Text;
            this.lbBulkInsert.Text = DataExportImportRes.DataImportModesPage_lbBulkInsert_Text;
            this.lbUpdate.Text = DataExportImportRes.DataImportModesPage_lbUpdate_Text;
            this.lbReplace.Text = DataExportImportRes.DataImportModesPage_lbReplace_Text;
            this.lbDelete.Text = DataExportImportRes.DataImportModesPage_lbDelete_Text;
            this.lbRepopulate.Text = DataExportImportRes.DataImportModesPage_lbRepopulate_Text;
            this.lbWarning.Text = DataExportImportRes.DataImportModesPage_lbWarning_Text;
            this.chkUseSingleTransaction.Properties.Caption = DataExportImportRes.DataImportModesPage_chkUseSingleTransaction_Properties_Caption;
            this.chkUseBulkInsert.Properties.Caption = DataExportImportRes.DataImportModesPage_chkUseBulkInsert_Properties_Caption;
            this.rbAppend.Properties.Caption = DataExportImportRes.DataImportModesPage_rbAppend_Properties_Caption;
            this.rbUpdate.Properties.Caption = DataExportImportRes.DataImportModesPage_rbUpdate_Properties_Caption;
            this.rbReplace.Properties.Caption = DataExportImportRes.DataImportModesPage_rbReplace_Properties_Caption;
            this.rbDelete.Properties.Caption = DataExportImportRes.DataImportModesPage_rbDelete_Properties_Caption;
            this.rbRepopulate.Properties.Caption = DataExportImportRes.DataImportModesPage_rbRepopulate_Properties_Caption;
        }

        private void CheckedChanged(object sender, System.EventArgs e)
        {
            // Ignored while the page loads, because LoadStateInternal sets the bulk-insert state
            // itself after setting the radios.
            if (IsLoading)
                return;

            this.chkUseBulkInsert.Enabled = this.rbAllowInsert;
            // Resets the checkbox from the stored options, not from the user's last click, so
            // switching modes discards an unsaved bulk-insert change.
            this.chkUseBulkInsert.Checked = this.options.UseBulkInsert && ((rbAppend.Checked || rbRepopulate.Checked || (this._supportsUpsertInBulkInsertMode && rbReplace.Checked)));
        }

        private bool rbAllowInsert
        {
            // Modes where bulk insert applies: Append, Repopulate, and Append/Update only when the
            // server supports upsert in bulk mode.
            get { return this.rbAppend.Checked || this.rbRepopulate.Checked || (this._supportsUpsertInBulkInsertMode && this.rbReplace.Checked); }
        }

    }
}
