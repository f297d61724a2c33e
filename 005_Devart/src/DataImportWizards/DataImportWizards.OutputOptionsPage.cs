/*
 * Edits the output settings of a data export: the target folder, one combined file or one file per
 * table, the file name, a timestamp suffix, auto-deletion of old files, and Zip compression,
 * comment, encryption and password. LoadStateInternal copies the export's IExportOutputOptions
 * into the controls while their change handlers are detached. SaveState writes the controls back
 * and sets the wizard's FileName. Every setting that affects output names rebuilds the preview
 * list through RefreshOutputFilesPreview. The single-file choice is kept between visits in the
 * wizard property "WizardPropertyForceExportToOneFile", which SaveState and the radio handlers
 * write and LoadStateInternal reads.
 */
namespace DataImportWizards
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Devart.Shell.Controls;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.XtraEditors.Mask;
    using DevExpress.XtraEditors.Repository;
    using Devart.Shell.Wizards;
    using Devart.SytaTor;
    using Devart.Shell.Common.Utils;
    using Devart.SytaTor.DataExport;
    using Devart.SytaTor.DataExport.Common;
    using Devart.Shell;
    using Devart.SytaTor.Wizards;
    using DevExpress.XtraLayout;
    using DevExpress.Utils;

    /// <summary>
    /// Wizard page bound to a DataExportWizard. The constructor casts its wizard to that type, so
    /// it cannot be hosted by any other wizard.
    /// </summary>
    internal class OutputOptionsPage : WizardPage
    {
        public OutputOptionsPage(Devart.Shell.IWizard wizard) : base(wizard)
        {
            this.InitializeComponent();
            this.InitializeResources();
            this.dataExportWizard = (DataExportWizard)this.Wizard;
            // The order of these captions must match archiveLevelMap index for index, because the
            // selected index is used directly as the map position.
            this.cbCompressionLevel.Properties.Items.AddRange(new string[] {
                SR.CompressionLevelNone,
                SR.CompressionLevelBestSpeed,
                SR.CompressionLevelFast,
                SR.CompressionLevelDefault,
                SR.CompressionLevelGood,
                SR.CompressionLevelMaximum
            });
            // Index 3 is the "Default" caption, which maps to Ionic.Zlib.CompressionLevel.Default.
            this.cbCompressionLevel.SelectedIndex = 3;
            // This parallel array turns the combo index into a zlib level. For example, index 2
            // ("Fast") gives Level3 and index 4 ("Good") gives Level7. SaveState reads the map
            // forward and GetIndexByCompressionLevel reads it in reverse.
            this.archiveLevelMap = new Ionic.Zlib.CompressionLevel[]
            {
                Ionic.Zlib.CompressionLevel.None,
                Ionic.Zlib.CompressionLevel.BestSpeed,
                Ionic.Zlib.CompressionLevel.Level3,
                Ionic.Zlib.CompressionLevel.Default,
                Ionic.Zlib.CompressionLevel.Level7,
                Ionic.Zlib.CompressionLevel.BestCompression
            };

            // Each item shows its title through ToString and keeps its algorithm for SaveState.
            // GetItemByArchiveEncryption can match only these three algorithms.
            this.cbEncryption.Properties.Items.AddRange(new object[] {
                new EncryptionItem(Ionic.Zip.EncryptionAlgorithm.None, "None"),
                new EncryptionItem(Ionic.Zip.EncryptionAlgorithm.WinZipAes128, "AES128"),
                new EncryptionItem(Ionic.Zip.EncryptionAlgorithm.WinZipAes256, "AES256")
            });

            this.export = this.dataExportWizard.Export;
            this.formatOptions = (IExportOutputOptions)this.export.FormatOptions;
            // The name converter comes from the container of the wizard's provider.
            // RefreshOutputFilesPreview uses it to build per-table file names the same way the
            // provider would write them.
            this.schemaNameConverter = ServiceManager.GetContainer(this.dataExportWizard.Provider).Resolve<ISchemaObjectNameConverter>();
        }

        public override void SaveState()
        {
            // The options are fetched again from the export instead of relying on the field cached
            // in the constructor.
            this.formatOptions = (IExportOutputOptions)this.export.FormatOptions;
            this.formatOptions.ExportDataIntoSingleFile = this.rbExportDataIntoSingleFile.Checked;
            this.dataExportWizard.SetProperty("WizardPropertyForceExportToOneFile", this.formatOptions.ExportDataIntoSingleFile);

            this.formatOptions.TargetPath = this.edFolder.Text;
            this.formatOptions.AllowAppendTimestamp = this.ckBoxAppendTimeSpantToTheFileName.Checked;
            // Auto-delete is stored only when timestamps are appended, which matches gbAutodelete
            // being disabled whenever the timestamp box is cleared.
            this.formatOptions.AutoDeleteOldFiles = this.gbAutodelete.Checked && this.formatOptions.AllowAppendTimestamp;
            // The SpinEdit values are decimals. Their \d{0,4} masks and MaxValue of 9999 keep them
            // within int range before the cast.
            this.formatOptions.OldFilesMaxDays = (int)this.edOlderThan.Value;

            this.formatOptions.OldFilesMaxCount = (int)this.edQuantityMore.Value;
            // This needs a selected index from 0 to 5. The constructor and LoadStateInternal
            // always set one, because GetIndexByCompressionLevel never returns anything outside
            // the map.
            this.formatOptions.CompressionLevel = this.archiveLevelMap[this.cbCompressionLevel.SelectedIndex];
            this.formatOptions.UseCompression = this.gbCompression.Checked;
            this.formatOptions.ArchiveComment = this.edCompressionComment.Text;
            this.formatOptions.EncryptionAlgorithm = ((EncryptionItem)this.cbEncryption.SelectedItem).GetAlgorithm();
            this.formatOptions.Password = this.edPassword.Text;

            // A DataTable source always exports to a single named file. For example, TargetPath
            // "C:\out" with file name "data.csv" gives "C:\out\data.csv". Per-table exports pass
            // only the folder.
            if (formatOptions.ExportDataIntoSingleFile || export.DataSource is DataTable)
            {
                this.dataExportWizard.FileName = Path.Combine(formatOptions.TargetPath, edFileName.Text);
            }
            else
            {
                this.dataExportWizard.FileName = this.formatOptions.TargetPath;
            }

            // In single-file mode, a file-name check is requested only when the combined path
            // differs from the one recorded at the last save, unless the wizard already asks for a
            // check.
            if (this.formatOptions.ExportDataIntoSingleFile)
            {
                if (!dataExportWizard.ShouldCheckFileName())
                {
                    dataExportWizard.CheckFileName = !string.Equals(this.previousExportFileName, this.dataExportWizard.FileName);
                }

                // Recording the path here lets the next save, and rbExportDatatype_CheckedChanged,
                // detect whether the name changed.
                this.previousExportFileName = this.dataExportWizard.FileName;
            }

            ExportUtils.SaveDirectory(formatOptions.TargetPath);
        }

        /// <summary>
        /// The four handlers are detached first, so the assignments below do not write wizard
        /// properties or rebuild the preview for every control. They are attached again at the end.
        /// </summary>
        protected override void LoadStateInternal(bool allowDefaults)
        {
            this.rbExportDataIntoSingleFile.CheckedChanged -= this.rbExportDatatype_CheckedChanged;
            this.gbCompression.CheckedChanged -= this.gbCompression_CheckedChanged;
            this.ckBoxAppendTimeSpantToTheFileName.CheckedChanged -= this.ckBoxAppendTimeSpantToTheFileName_CheckedChanged;
            this.edFileName.TextChanged -= this.edFileName_TextChanged;

            this.formatOptions = (IExportOutputOptions)this.export.FormatOptions;
            this.edFileName.Text = this.GetFormatOptionFileName();

            // A DataTable, a one-key "Data" dictionary, or a single table can only go to one file,
            // so the separate-files option is disabled. Any other source is cast to
            // IEnumerable<IDbTable>, and the cast throws if it is not one.
            if (this.export.DataSource is DataTable || this.IsDataTableWrapper(export.DataSource) || ((IEnumerable<IDbTable>)this.export.DataSource).Count() == 1)
            {
                this.rbExportDataIntoSingleFile.Checked = true;
                this.rbExportDataIntoSingleFile.Enabled = true;
                this.rbExportDataIntoseparatedFiles.Checked = false;
                this.rbExportDataIntoseparatedFiles.Enabled = false;
                this.lbFileName.Enabled = edFileName.Enabled = true;
            }
            else
            {
                this.rbExportDataIntoSingleFile.Enabled = true;
                this.rbExportDataIntoseparatedFiles.Enabled = true;
                // The stored property is unboxed to bool, so it must already hold a bool when the
                // page loads with several tables.
                this.rbExportDataIntoSingleFile.Checked = (bool)this.dataExportWizard.GetProperty("WizardPropertyForceExportToOneFile");
                this.rbExportDataIntoseparatedFiles.Checked = !this.rbExportDataIntoSingleFile.Checked;
                this.lbFileName.Enabled = edFileName.Enabled = this.rbExportDataIntoSingleFile.Checked;
            }

            // The controls are refilled from the options only when defaults are allowed or the
            // folder is still empty, as on a first visit. Otherwise, edits from an earlier visit
            // stay in place.
            if (allowDefaults || string.IsNullOrEmpty(this.edFolder.Text))
            {
                this.edFolder.Text = this.formatOptions.TargetPath;
                this.ckBoxAppendTimeSpantToTheFileName.Checked = this.formatOptions.AllowAppendTimestamp;
                this.gbAutodelete.Checked = this.formatOptions.AutoDeleteOldFiles;
                this.gbAutodelete.Enabled = this.formatOptions.AllowAppendTimestamp;
                this.edOlderThan.Value = this.formatOptions.OldFilesMaxDays;

                this.edQuantityMore.Value = this.formatOptions.OldFilesMaxCount;
                // A level that is not in archiveLevelMap falls back to index 3 (Default).
                this.cbCompressionLevel.SelectedIndex = this.GetIndexByCompressionLevel(this.formatOptions.CompressionLevel);
                this.gbCompression.Checked = this.formatOptions.UseCompression;
                this.edCompressionComment.Text = this.formatOptions.ArchiveComment;
                // This throws ArgumentException for any algorithm other than None, WinZipAes128 or
                // WinZipAes256.
                this.cbEncryption.SelectedItem = this.GetItemByArchiveEncryption(this.formatOptions.EncryptionAlgorithm);
                this.edPassword.Text = this.formatOptions.Password;

                // The preview is rebuilt explicitly here because the handlers that normally
                // refresh it are detached at this point.
                this.RefreshOutputFilesPreview();
            }

            this.rbExportDataIntoSingleFile.CheckedChanged += this.rbExportDatatype_CheckedChanged;
            this.gbCompression.CheckedChanged += this.gbCompression_CheckedChanged;
            this.ckBoxAppendTimeSpantToTheFileName.CheckedChanged += this.ckBoxAppendTimeSpantToTheFileName_CheckedChanged;
            this.edFileName.TextChanged += this.edFileName_TextChanged;
        }

        #region Designer generated code
        private void InitializeComponent()
        {
            this.edFolder = new DevExpress.XtraEditors.ButtonEdit();
            this.lblPath = new DevExpress.XtraEditors.LabelControl();
            this.lbFileName = new DevExpress.XtraEditors.LabelControl();
            this.lbExtension = new DevExpress.XtraEditors.LabelControl();

            this.chkAppendTimestamp = new DevExpress.XtraEditors.CheckEdit();
            this.gbAutodelete = new CheckGroupControl();
            this.tlpAutoDeleteOldFiles = new System.Windows.Forms.TableLayoutPanel();
            this.lbFilesOlder = new DevExpress.XtraEditors.LabelControl();
            this.edOlderThan = new DevExpress.XtraEditors.SpinEdit();
            this.lblDays = new DevExpress.XtraEditors.LabelControl();
            this.lbQuantityMore = new DevExpress.XtraEditors.LabelControl();
            this.edQuantityMore = new DevExpress.XtraEditors.SpinEdit();
            this.lbCompressionLevel = new DevExpress.XtraEditors.LabelControl();
            this.lbCompressionComment = new DevExpress.XtraEditors.LabelControl();
            this.edCompressionComment = new MemoPopupEdit();
            this.cbCompressionLevel = new DevExpress.XtraEditors.ComboBoxEdit();
            this.lbDays = new DevExpress.XtraEditors.LabelControl();
            this.gbCompression = new CheckGroupControl();
            this.tlpCompression = new System.Windows.Forms.TableLayoutPanel();
            this.lbEcnryption = new DevExpress.XtraEditors.LabelControl();
            this.lbPassword = new DevExpress.XtraEditors.LabelControl();
            this.cbEncryption = new DevExpress.XtraEditors.ComboBoxEdit();
            this.edPassword = new DevExpress.XtraEditors.ButtonEdit();
            this.lbPath = new DevExpress.XtraEditors.LabelControl();
            this.tplMain = new TableLayoutPanel();
            this.rbExportDataIntoSingleFile = new DevExpress.XtraEditors.CheckEdit();
            this.rbExportDataIntoseparatedFiles = new DevExpress.XtraEditors.CheckEdit();
            this.edFileName = new DevExpress.XtraEditors.TextEdit();
            this.ckBoxAppendTimeSpantToTheFileName = new DevExpress.XtraEditors.CheckEdit();
            this.tplAppendCompress = new TableLayoutPanel();
            this.tplExportFiles = new TableLayoutPanel();
            this.lblexportedFilesPreview = new DevExpress.XtraEditors.LabelControl();
            this.cbListPreview = new DevExpress.XtraEditors.CheckedListBoxControl();

            ((System.ComponentModel.ISupportInitialize)(this.edFolder.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edFolder)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppendTimestamp.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppendTimestamp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbAutodelete)).BeginInit();
            this.gbAutodelete.SuspendLayout();
            this.tlpAutoDeleteOldFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edOlderThan.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edOlderThan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edQuantityMore.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edQuantityMore)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edCompressionComment.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edCompressionComment)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbCompressionLevel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbCompressionLevel)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbCompression)).BeginInit();
            this.gbCompression.SuspendLayout();
            this.tlpCompression.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbEncryption.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEncryption)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edPassword)).BeginInit();
            this.tplMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbExportDataIntoSingleFile.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbExportDataIntoSingleFile)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbExportDataIntoseparatedFiles.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbExportDataIntoseparatedFiles)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edFileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edFileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckBoxAppendTimeSpantToTheFileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckBoxAppendTimeSpantToTheFileName)).BeginInit();
            this.tplAppendCompress.SuspendLayout();
            this.tplExportFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbListPreview)).BeginInit();
            this.SuspendLayout();
            //
            // edFolder
            //
            this.edFolder.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right | AnchorStyles.Bottom;
            this.edFolder.EditValue = "";
            this.edFolder.Location = new System.Drawing.Point(77, 8);
            this.edFolder.Margin = new Padding(0);
            this.edFolder.Name = "edFolder";
            this.edFolder.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton { Kind = ButtonPredefines.Ellipsis } });
            this.edFolder.Properties.ReadOnly = true;
            this.edFolder.Properties.TextEditStyle = TextEditStyles.DisableTextEditor;
            this.edFolder.Size = new System.Drawing.Size(534, 20);
            this.edFolder.TabIndex = 2;
            this.edFolder.ButtonClick += new ButtonPressedEventHandler(this.edFolder_ButtonClick);
            //
            // lblPath
            //
            this.lblPath.Anchor = AnchorStyles.Left;
            this.lblPath.Location = new System.Drawing.Point(11, 11);
            this.lblPath.Margin = new Padding(3, 0, 4, 0);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(34, 13);
            this.lblPath.TabIndex = 1;
            this.lblPath.Text = "Folde&r:";
            //
            // lbFileName
            //
            this.lbFileName.Location = new System.Drawing.Point(24, 98);
            this.lbFileName.Margin = new Padding(16, 4, 4, 4);
            this.lbFileName.Name = "lbFileName";
            this.lbFileName.Size = new System.Drawing.Size(49, 13);
            this.lbFileName.TabIndex = 5;
            this.lbFileName.Text = "F&ile name:";
            //
            // lbExtension
            //
            this.lbExtension.Location = new System.Drawing.Point(0, 0);
            this.lbExtension.Name = "lbExtension";
            this.lbExtension.Size = new System.Drawing.Size(0, 13);
            this.lbExtension.TabIndex = 0;

            // 
            // chkAppendTimestamp
            // 
            this.chkAppendTimestamp.Location = new System.Drawing.Point(0, 0);
            this.chkAppendTimestamp.Name = "chkAppendTimestamp";
            this.chkAppendTimestamp.Size = new System.Drawing.Size(75, 19);
            this.chkAppendTimestamp.TabIndex = 0;
            // 
            // gbAutodelete
            // 
            this.gbAutodelete.AutoSize = true;
            this.gbAutodelete.Checked = false;
            this.gbAutodelete.CheckEditEnabled = true;
            this.gbAutodelete.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Select;
            this.gbAutodelete.Controls.Add(this.tlpAutoDeleteOldFiles);
            this.gbAutodelete.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gbAutodelete.Location = new System.Drawing.Point(16, 0);
            this.gbAutodelete.Margin = new System.Windows.Forms.Padding(16, 0, 0, 0);
            this.gbAutodelete.Name = "gbAutodelete";
            this.gbAutodelete.Size = new System.Drawing.Size(199, 86);
            this.gbAutodelete.TabIndex = 0;
            this.gbAutodelete.Text = "Auto &delete old files";

            this.tlpAutoDeleteOldFiles.AutoSize = true;
            this.tlpAutoDeleteOldFiles.ColumnCount = 3;
            this.tlpAutoDeleteOldFiles.ColumnStyles.Add(new ColumnStyle());
            this.tlpAutoDeleteOldFiles.ColumnStyles.Add(new ColumnStyle());
            this.tlpAutoDeleteOldFiles.ColumnStyles.Add(new ColumnStyle());
            this.tlpAutoDeleteOldFiles.Controls.Add(this.lbFilesOlder, 0, 0);
            this.tlpAutoDeleteOldFiles.Controls.Add(this.edOlderThan, 1, 0);
            this.tlpAutoDeleteOldFiles.Controls.Add(this.lblDays, 2, 0);
            this.tlpAutoDeleteOldFiles.Controls.Add(this.lbQuantityMore, 0, 1);
            this.tlpAutoDeleteOldFiles.Controls.Add(this.edQuantityMore, 1, 1);
            this.tlpAutoDeleteOldFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpAutoDeleteOldFiles.Location = new System.Drawing.Point(2, 20);
            this.tlpAutoDeleteOldFiles.Margin = new System.Windows.Forms.Padding(0);
            this.tlpAutoDeleteOldFiles.Name = "tlpAutoDeleteOldFiles";
            this.tlpAutoDeleteOldFiles.Padding = new System.Windows.Forms.Padding(8);
            this.tlpAutoDeleteOldFiles.RowCount = 2;
            this.tlpAutoDeleteOldFiles.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAutoDeleteOldFiles.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpAutoDeleteOldFiles.Size = new System.Drawing.Size(195, 64);
            this.tlpAutoDeleteOldFiles.TabIndex = 2;
            // 
            // lbFilesOlder
            // 
            this.lbFilesOlder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            this.lbFilesOlder.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbFilesOlder.Location = new System.Drawing.Point(8, 8);
            this.lbFilesOlder.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.lbFilesOlder.Name = "lbFilesOlder";
            this.lbFilesOlder.Padding = new System.Windows.Forms.Padding(0, 4, 4, 0);
            this.lbFilesOlder.Size = new System.Drawing.Size(98, 20);
            this.lbFilesOlder.TabIndex = 7;
            this.lbFilesOlder.Text = "&Files older than";
            // 
            // edOlderThan
            // 
            this.edOlderThan.Dock = System.Windows.Forms.DockStyle.Fill;
            this.edOlderThan.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.edOlderThan.Location = new System.Drawing.Point(106, 8);
            this.edOlderThan.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.edOlderThan.Name = "edOlderThan";
            this.edOlderThan.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edOlderThan.Properties.IsFloatValue = false;
            this.edOlderThan.Properties.Mask.EditMask = "\\d{0,4}";
            this.edOlderThan.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.edOlderThan.Properties.MaxValue = new decimal(new int[] {
                9999,
                0,
                0,
                0});
            this.edOlderThan.Size = new System.Drawing.Size(54, 20);
            this.edOlderThan.TabIndex = 7;
            // 
            // lblDays
            // 
            this.lblDays.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            this.lblDays.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lblDays.Location = new System.Drawing.Point(160, 8);
            this.lblDays.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.lblDays.Name = "lblDays";
            this.lblDays.Padding = new System.Windows.Forms.Padding(4, 4, 0, 0);
            this.lblDays.Size = new System.Drawing.Size(27, 20);
            this.lblDays.TabIndex = 1;
            this.lblDays.Text = "days";
            // 
            // lbQuantityMore
            // 
            this.lbQuantityMore.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            this.lbQuantityMore.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbQuantityMore.Location = new System.Drawing.Point(8, 36);
            this.lbQuantityMore.Margin = new System.Windows.Forms.Padding(0);
            this.lbQuantityMore.Name = "lbQuantityMore";
            this.lbQuantityMore.Padding = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.lbQuantityMore.Size = new System.Drawing.Size(98, 20);
            this.lbQuantityMore.TabIndex = 8;
            this.lbQuantityMore.Text = "&Quantity more than";
            // 
            // edQuantityMore
            // 
            this.edQuantityMore.Dock = System.Windows.Forms.DockStyle.Fill;
            this.edQuantityMore.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.edQuantityMore.Location = new System.Drawing.Point(106, 36);
            this.edQuantityMore.Margin = new System.Windows.Forms.Padding(0);
            this.edQuantityMore.Name = "edQuantityMore";
            this.edQuantityMore.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edQuantityMore.Properties.IsFloatValue = false;
            this.edQuantityMore.Properties.Mask.EditMask = "\\d{0,4}";
            this.edQuantityMore.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            this.edQuantityMore.Properties.MaxValue = new decimal(new int[] {
            9999,
            0,
            0,
            0});
            this.edQuantityMore.Size = new System.Drawing.Size(54, 20);
            this.edQuantityMore.TabIndex = 8;
            // 
            // lbCompressionLevel
            // 
            this.lbCompressionLevel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            this.lbCompressionLevel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbCompressionLevel.Location = new System.Drawing.Point(8, 11);
            this.lbCompressionLevel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
            this.lbCompressionLevel.Name = "lbCompressionLevel";
            this.lbCompressionLevel.Size = new System.Drawing.Size(29, 13);
            this.lbCompressionLevel.TabIndex = 10;
            this.lbCompressionLevel.Text = "&Level:";
            // 
            // lbCompressionComment
            // 
            this.lbCompressionComment.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            this.lbCompressionComment.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbCompressionComment.Location = new System.Drawing.Point(8, 39);
            this.lbCompressionComment.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.lbCompressionComment.Name = "lbCompressionComment";
            this.lbCompressionComment.Size = new System.Drawing.Size(49, 13);
            this.lbCompressionComment.TabIndex = 11;
            this.lbCompressionComment.Text = "Co&mment:";
            // 
            // cbCompressionLevel
            // 
            this.cbCompressionLevel.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.cbCompressionLevel.Location = new System.Drawing.Point(61, 8);
            this.cbCompressionLevel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
            this.cbCompressionLevel.Name = "cbCompressionLevel";
            this.cbCompressionLevel.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.cbCompressionLevel.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbCompressionLevel.Size = new System.Drawing.Size(118, 20);
            this.cbCompressionLevel.TabIndex = 10;
            // 
            // edCompressionComment
            // 
            this.edCompressionComment.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.edCompressionComment.Location = new System.Drawing.Point(61, 36);
            this.edCompressionComment.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.edCompressionComment.Name = "edCompressionComment";
            this.edCompressionComment.Size = new System.Drawing.Size(118, 20);
            this.edCompressionComment.TabIndex = 11;
            // 
            // lbDays
            // 
            this.lbDays.Location = new System.Drawing.Point(0, 0);
            this.lbDays.Name = "lbDays";
            this.lbDays.Size = new System.Drawing.Size(0, 13);
            this.lbDays.TabIndex = 0;
            // 
            // gbCompression
            // 
            this.gbCompression.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.gbCompression.AutoSize = true;
            this.gbCompression.Checked = false;
            this.gbCompression.CheckEditEnabled = true;
            this.gbCompression.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Select;
            this.gbCompression.Controls.Add(this.tlpCompression);
            this.gbCompression.Location = new System.Drawing.Point(223, 0);
            this.gbCompression.Margin = new System.Windows.Forms.Padding(8, 0, 0, 0);
            this.gbCompression.Name = "gbCompression";
            this.gbCompression.Size = new System.Drawing.Size(380, 86);
            this.gbCompression.TabIndex = 0;
            this.gbCompression.Text = "&Use compression (Zip)";
            // 
            // tlpCompression
            // 
            this.tlpCompression.AutoSize = true;
            this.tlpCompression.ColumnCount = 4;
            this.tlpCompression.ColumnStyles.Add(new ColumnStyle());
            this.tlpCompression.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpCompression.ColumnStyles.Add(new ColumnStyle());
            this.tlpCompression.ColumnStyles.Add(new ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));

            this.tlpCompression.Controls.Add(this.lbEcnryption, 2, 0);
            this.tlpCompression.Controls.Add(this.lbCompressionLevel, 0, 0);
            this.tlpCompression.Controls.Add(this.lbCompressionComment, 0, 2);
            this.tlpCompression.Controls.Add(this.lbPassword, 2, 2);
            this.tlpCompression.Controls.Add(this.cbCompressionLevel, 1, 0);
            this.tlpCompression.Controls.Add(this.edCompressionComment, 1, 2);
            this.tlpCompression.Controls.Add(this.cbEncryption, 3, 0);
            this.tlpCompression.Controls.Add(this.edPassword, 3, 2);
            this.tlpCompression.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpCompression.Location = new System.Drawing.Point(2, 20);
            this.tlpCompression.Margin = new System.Windows.Forms.Padding(0);
            this.tlpCompression.Name = "tlpCompression";
            this.tlpCompression.Padding = new System.Windows.Forms.Padding(8);
            this.tlpCompression.RowCount = 4;
            this.tlpCompression.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpCompression.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpCompression.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpCompression.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpCompression.Size = new System.Drawing.Size(376, 64);
            this.tlpCompression.TabIndex = 1;
            // 
            // lbEcnryption
            // 
            this.lbEcnryption.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            this.lbEcnryption.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbEcnryption.Location = new System.Drawing.Point(187, 11);
            this.lbEcnryption.Margin = new System.Windows.Forms.Padding(4, 0, 4, 8);
            this.lbEcnryption.Name = "lbEcnryption";
            this.lbEcnryption.Size = new System.Drawing.Size(55, 13);
            this.lbEcnryption.TabIndex = 12;
            this.lbEcnryption.Text = "Encr&yption:";
            // 
            // lbPassword
            // 
            this.lbPassword.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left);
            this.lbPassword.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbPassword.Location = new System.Drawing.Point(187, 39);
            this.lbPassword.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Size = new System.Drawing.Size(50, 13);
            this.lbPassword.TabIndex = 13;
            this.lbPassword.Text = "&Password:";
            // 
            // cbEncryption
            // 
            this.cbEncryption.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.cbEncryption.Location = new System.Drawing.Point(246, 8);
            this.cbEncryption.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            this.cbEncryption.Name = "cbEncryption";
            this.cbEncryption.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.DropDown)});
            this.cbEncryption.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbEncryption.Size = new System.Drawing.Size(122, 20);
            this.cbEncryption.TabIndex = 12;
            // 
            // edPassword
            // 
            this.edPassword.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
            this.edPassword.Location = new System.Drawing.Point(246, 36);
            this.edPassword.Margin = new System.Windows.Forms.Padding(0);
            this.edPassword.Name = "edPassword";
            this.edPassword.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edPassword.Properties.NullValuePrompt = "Enter password";
            this.edPassword.Properties.NullValuePromptShowForEmptyValue = true;
            this.edPassword.Properties.UseSystemPasswordChar = true;
            this.edPassword.Size = new System.Drawing.Size(122, 20);
            this.edPassword.TabIndex = 13;
            this.edPassword.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edPassword_ButtonClick);
            this.edPassword.ButtonPressed += new ButtonPressedEventHandler(this.edPassword_ButtonPressed);
            this.edPassword.MouseLeave += new EventHandler(this.edPassword_MouseLeave);
            // 
            // lbPath
            // 
            this.lbPath.Location = new System.Drawing.Point(0, 0);
            this.lbPath.Name = "lbPath";
            this.lbPath.Size = new System.Drawing.Size(0, 13);
            this.lbPath.TabIndex = 0;

            this.tplMain.AutoSize = true;
            this.tplMain.ColumnCount = 2;
            this.tplMain.ColumnStyles.Add(new ColumnStyle());
            this.tplMain.ColumnStyles.Add(new ColumnStyle());
            this.tplMain.Controls.Add(this.lblPath, 0, 0);
            this.tplMain.Controls.Add(this.edFolder, 1, 0);
            this.tplMain.Controls.Add(this.rbExportDataIntoseparatedFiles, 0, 1);
            this.tplMain.Controls.Add(this.rbExportDataIntoSingleFile, 0, 2);
            this.tplMain.Controls.Add(this.lbFileName, 0, 3);
            this.tplMain.Controls.Add(this.edFileName, 1, 3);
            this.tplMain.Controls.Add(this.ckBoxAppendTimeSpantToTheFileName, 0, 4);
            this.tplMain.Controls.Add(this.tplAppendCompress, 0, 5);
            this.tplMain.Controls.Add(this.tplExportFiles, 0, 6);
            this.tplMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tplMain.Location = new System.Drawing.Point(0, 0);
            this.tplMain.Margin = new System.Windows.Forms.Padding(8);
            this.tplMain.MinimumSize = new System.Drawing.Size(534, 0);
            this.tplMain.Name = "tplMain";
            this.tplMain.Padding = new System.Windows.Forms.Padding(8);
            this.tplMain.RowCount = 7;
            this.tplMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tplMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tplMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tplMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tplMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tplMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tplMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tplMain.Size = new System.Drawing.Size(618, 635);
            this.tplMain.TabIndex = 2;
            // 
            // rbExportDataIntoSingleFile
            // 
            this.rbExportDataIntoSingleFile.EditValue = true;
            this.rbExportDataIntoSingleFile.Location = new System.Drawing.Point(8, 71);
            this.rbExportDataIntoSingleFile.Margin = new Padding(0, 0, 0, 4);
            this.rbExportDataIntoSingleFile.Name = "rbExportDataIntoSingleFile";
            this.rbExportDataIntoSingleFile.Properties.Caption = "E&xport data into single file";
            this.rbExportDataIntoSingleFile.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbExportDataIntoSingleFile.Properties.RadioGroupIndex = 0;
            this.rbExportDataIntoSingleFile.Size = new System.Drawing.Size(175, 19);
            this.rbExportDataIntoSingleFile.TabIndex = 4;
            this.tplMain.SetColumnSpan(this.rbExportDataIntoSingleFile, 2);
            // 
            // rbExportDataIntoseparatedFiles
            // 
            this.rbExportDataIntoseparatedFiles.Location = new System.Drawing.Point(8, 44);
            this.rbExportDataIntoseparatedFiles.Margin = new Padding(0, 8, 0, 8);
            this.rbExportDataIntoseparatedFiles.Name = "rbExportDataIntoseparatedFiles";
            this.rbExportDataIntoseparatedFiles.Properties.Caption = "Exp&ort data into separated files";
            this.rbExportDataIntoseparatedFiles.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbExportDataIntoseparatedFiles.Properties.RadioGroupIndex = 0;
            this.rbExportDataIntoseparatedFiles.Size = new System.Drawing.Size(200, 19);
            this.rbExportDataIntoseparatedFiles.TabIndex = 3;
            this.rbExportDataIntoseparatedFiles.TabStop = false;
            this.tplMain.SetColumnSpan(this.rbExportDataIntoseparatedFiles, 2);
            // 
            // edFileName
            // 
            this.edFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.edFileName.Location = new System.Drawing.Point(77, 94);
            this.edFileName.Margin = new Padding(0);
            this.edFileName.Name = "edFileName";
            this.edFileName.Size = new System.Drawing.Size(534, 20);
            this.edFileName.TabIndex = 5;
            this.edFileName.TextChanged += new EventHandler(edFileName_TextChanged);
            // 
            // ckBoxAppendTimeSpantToTheFileName
            // 
            this.ckBoxAppendTimeSpantToTheFileName.Location = new System.Drawing.Point(8, 131);
            this.ckBoxAppendTimeSpantToTheFileName.Margin = new Padding(0, 16, 0, 8);
            this.ckBoxAppendTimeSpantToTheFileName.Name = "ckBoxAppendTimeSpantToTheFileName";
            this.ckBoxAppendTimeSpantToTheFileName.Properties.Caption = "&Append timestamp to the file name";
            this.ckBoxAppendTimeSpantToTheFileName.Size = new System.Drawing.Size(193, 19);
            this.ckBoxAppendTimeSpantToTheFileName.TabIndex = 7;
            this.tplMain.SetColumnSpan(this.ckBoxAppendTimeSpantToTheFileName, 2);
            // 
            // tplAppendCompress
            // 
            this.tplAppendCompress.AutoSize = true;
            this.tplAppendCompress.ColumnCount = 2;
            this.tplAppendCompress.ColumnStyles.Add(new ColumnStyle());
            this.tplAppendCompress.ColumnStyles.Add(new ColumnStyle());
            this.tplAppendCompress.Controls.Add(this.gbAutodelete, 0, 0);
            this.tplAppendCompress.Controls.Add(this.gbCompression, 1, 0);
            this.tplAppendCompress.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tplAppendCompress.Location = new System.Drawing.Point(8, 158);
            this.tplAppendCompress.Margin = new Padding(0);
            this.tplAppendCompress.Name = "tplAppendCompress";
            this.tplAppendCompress.RowCount = 1;
            this.tplAppendCompress.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tplAppendCompress.Size = new System.Drawing.Size(603, 86);
            this.tplAppendCompress.TabIndex = 5;
            this.tplMain.SetColumnSpan(this.tplAppendCompress, 2);
            // 
            // tplExportFiles
            // 
            this.tplExportFiles.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.tplExportFiles.ColumnCount = 1;
            this.tplMain.SetColumnSpan(this.tplExportFiles, 2);
            this.tplExportFiles.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tplExportFiles.Controls.Add(this.lblexportedFilesPreview, 0, 0);
            this.tplExportFiles.Controls.Add(this.cbListPreview, 0, 1);
            this.tplExportFiles.Location = new System.Drawing.Point(8, 244);
            this.tplExportFiles.Margin = new Padding(0);
            this.tplExportFiles.Name = "tplExportFiles";
            this.tplExportFiles.RowCount = 2;
            this.tplExportFiles.RowStyles.Add(new RowStyle());
            this.tplExportFiles.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tplExportFiles.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tplExportFiles.Size = new System.Drawing.Size(603, 363);
            this.tplExportFiles.TabIndex = 6;
            // 
            // lblexportedFilesPreview
            // 
            this.lblexportedFilesPreview.Location = new System.Drawing.Point(3, 16);
            this.lblexportedFilesPreview.Margin = new Padding(3, 16, 0, 4);
            this.lblexportedFilesPreview.Name = "lblexportedFilesPreview";
            this.lblexportedFilesPreview.Size = new System.Drawing.Size(111, 13);
            this.lblexportedFilesPreview.TabIndex = 14;
            this.lblexportedFilesPreview.Text = "Exported files previe&w:";
            // 
            // cbListPreview
            // 
            this.cbListPreview.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.cbListPreview.Cursor = System.Windows.Forms.Cursors.Default;
            this.cbListPreview.Location = new System.Drawing.Point(0, 33);
            this.cbListPreview.Margin = new Padding(0);
            this.cbListPreview.Name = "cbListPreview";
            this.cbListPreview.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.cbListPreview.Size = new System.Drawing.Size(603, 330);
            this.cbListPreview.TabIndex = 14;
            // 
            // OutputOptionsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tplMain);
            this.Location = new System.Drawing.Point(0, 0);
            this.Margin = new Padding(8);
            this.Name = "OutputOptionsPage";
            this.Size = new Size(618, 635);
            ((System.ComponentModel.ISupportInitialize)(this.edFolder.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edFolder)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppendTimestamp.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.chkAppendTimestamp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbAutodelete)).EndInit();
            this.gbAutodelete.ResumeLayout(false);
            this.gbAutodelete.PerformLayout();
            this.tlpAutoDeleteOldFiles.ResumeLayout(false);
            this.tlpAutoDeleteOldFiles.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edOlderThan.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edOlderThan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edQuantityMore.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edQuantityMore)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edCompressionComment.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edCompressionComment)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbCompressionLevel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbCompressionLevel)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbCompression)).EndInit();
            this.gbCompression.ResumeLayout(false);
            this.gbCompression.PerformLayout();
            this.tlpCompression.ResumeLayout(false);
            this.tlpCompression.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbEncryption.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbEncryption)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edPassword)).EndInit();
            this.tplMain.ResumeLayout(false);
            this.tplMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbExportDataIntoSingleFile.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbExportDataIntoSingleFile)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbExportDataIntoseparatedFiles.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbExportDataIntoseparatedFiles)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edFileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edFileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckBoxAppendTimeSpantToTheFileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ckBoxAppendTimeSpantToTheFileName)).EndInit();
            this.tplAppendCompress.ResumeLayout(false);
            this.tplAppendCompress.PerformLayout();
            this.tplExportFiles.ResumeLayout(false);
            this.tplExportFiles.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbListPreview)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Both checks run in turn. When both fail, the invalid-characters message replaces the
        /// empty-name message because it is assigned last, and the edit is cancelled either way.
        /// </summary>
        private void edFileName_Validating(object sender, CancelEventArgs e)
        {
            if (string.IsNullOrEmpty(edFileName.Text))
            {
                edFileName.ErrorText = ErrorsRes.FileNameIsEmpty;
                e.Cancel = true;
            }

            if (!FileUtils.IsDirectoryNameValid(edFileName.Text, false, string.Empty))
            {
                var message = string.Format(System.Globalization.CultureInfo.CurrentCulture, ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false));
                edFileName.ErrorText = message;
                e.Cancel = true;
            }
        }

        /// <summary>
        /// An empty or invalid name only sets ErrorText and returns. The wizard property and the
        /// preview therefore keep the last valid name.
        /// </summary>
        private void edFileName_TextChanged(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(edFileName.Text))
            {
                edFileName.ErrorText = ErrorsRes.FileNameIsEmpty;
                return;
            }

            if (!FileUtils.IsDirectoryNameValid(edFileName.Text, false, string.Empty))
            {
                var message = string.Format(System.Globalization.CultureInfo.CurrentCulture, ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false));
                edFileName.ErrorText = message;
                return;
            }

            edFileName.ErrorText = null;

            // For DataTable sources, RefreshOutputFilesPreview reads this property as the
            // preview's table name.
            this.dataExportWizard.SetProperty("WizardPropertyDefaultTableName", edFileName.Text);
            RefreshOutputFilesPreview();
        }

        private void edPassword_MouseLeave(object sender, EventArgs e)
        {
            edPassword.Properties.UseSystemPasswordChar = true;
        }

        /// <summary>
        /// Pressing the password button reveals the text. Releasing it (ButtonClick) or moving the
        /// mouse off the editor masks it again.
        /// </summary>
        private void edPassword_ButtonPressed(object sender, ButtonPressedEventArgs e)
        {
            this.edPassword.Properties.UseSystemPasswordChar = false;
        }

        private void edPassword_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            this.edPassword.Properties.UseSystemPasswordChar = true;
        }

        private void ckBoxAppendTimeSpantToTheFileName_CheckedChanged(object sender, EventArgs e)
        {
            // Auto-delete depends on timestamped names, so its group is enabled only while
            // timestamps are appended.
            gbAutodelete.Enabled = ckBoxAppendTimeSpantToTheFileName.Checked;
            this.RefreshOutputFilesPreview();
        }

        private void gbCompression_CheckedChanged(object sender, EventArgs e)
        {
            this.RefreshOutputFilesPreview();
        }

        /// <summary>
        /// This fires for the single-file radio, and therefore also when the separate-files radio
        /// in the same group takes the check from it.
        /// </summary>
        private void rbExportDatatype_CheckedChanged(object sender, EventArgs e)
        {
            this.dataExportWizard.SetProperty("WizardPropertyForceExportToOneFile", this.formatOptions.ExportDataIntoSingleFile);
            this.lbFileName.Enabled = edFileName.Enabled = this.rbExportDataIntoSingleFile.Checked;
            this.RefreshOutputFilesPreview();
            // A file-name check is requested only in single-file mode and when the wizard's
            // FileName differs from the path recorded at the last SaveState.
            this.dataExportWizard.CheckFileName = (this.rbExportDataIntoSingleFile.Checked && !string.Equals(this.previousExportFileName, this.dataExportWizard.FileName));
        }

        /// <summary>
        /// Copies the radio state straight into the wizard property and the format options, without
        /// waiting for SaveState.
        /// </summary>
        private void rdExportDataIntoSingleFileRadioButton_Click(object sender, EventArgs e)
        {
            bool single = this.rbExportDataIntoSingleFile.Checked;
            this.lbFileName.Enabled = edFileName.Enabled = this.rbExportDataIntoSingleFile.Checked;
            this.dataExportWizard.SetProperty("WizardPropertyForceExportToOneFile", single);
            this.formatOptions.ExportDataIntoSingleFile = single;
        }

        /// <summary>
        /// Runs after InitializeComponent, so these resource strings replace the designer's literal
        /// captions.
        /// </summary>
        private void InitializeResources()
        {
            this.lblPath.Text = DataExportImportRes.OutputOptionsPage_lblPath_Text;
            this.gbAutodelete.Text = DataExportImportRes.OutputOptionsPage_gbAutodelete_Text;
            this.lbFilesOlder.Text = DataExportImportRes.OutputOptionsPage_lbFilesOlder_Text;
            this.lbQuantityMore.Text = DataExportImportRes.OutputOptionsPage_lbQuantityMore_Text;
            this.lbCompressionLevel.Text = DataExportImportRes.OutputOptionsPage_lbCompressionLevel_Text;
            this.lbCompressionComment.Text = DataExportImportRes.OutputOptionsPage_lbCompressionComment_Text;
            this.gbCompression.Text = DataExportImportRes.OutputOptionsPage_gbCompression_Text;
            this.lblDays.Text = DataExportImportRes.OutputOptionsPage_lblDays_Text;
            this.lblexportedFilesPreview.Text = DataExportImportRes.OutputOptionsPage_lblexportedFilesPreview_Text;
            this.rbExportDataIntoseparatedFiles.Properties.Caption = DataExportImportRes.OutputOptionsPage_rbExportDataIntoseparatedFiles_Properties_Caption;
            this.ckBoxAppendTimeSpantToTheFileName.Properties.Caption = DataExportImportRes.OutputOptionsPage_ckBoxAppendTimeSpantToTheFileName_Properties_Caption;
            this.rbExportDataIntoSingleFile.Properties.Caption = DataExportImportRes.OutputOptionsPage_rbExportDataIntoSingleFile_Properties_Caption;
            this.lbEcnryption.Text = DataExportImportRes.OutputOptionsPage_lbEcnryption_Text;
            this.lbPassword.Text = DataExportImportRes.OutputOptionsPage_lbPassword_Text;
            this.lbFileName.Text = DataExportImportRes.OutputOptionsPage_lbFileName_Text;
        }

        private void edFolder_ButtonClick(object sender, ButtonPressedEventArgs e)
        {
            this.BrowseForFolder();
        }

        /// <summary>
        /// The dialog starts at the current folder. The preview is rebuilt whether the dialog is
        /// confirmed or cancelled.
        /// </summary>
        protected void BrowseForFolder()
        {
            var folderBrowseDialog = new FolderBrowserDialogExtended();
            folderBrowseDialog.DirectoryPath = this.edFolder.Text;

            if (folderBrowseDialog.ShowDialog(this) == DialogResult.OK)
            {
                this.edFolder.Text = folderBrowseDialog.DirectoryPath;
            }

            this.RefreshOutputFilesPreview();
        }

        /// <summary>
        /// True only for a dictionary with exactly one key, "Data", such as { "Data": [...] }. Such
        /// a dictionary is treated like a DataTable source.
        /// </summary>
        private bool IsDataTableWrapper(object obj)
        {
            var dict = obj as IDictionary<string, IList<string>>;
            return (dict != null && dict.Count == 1 && dict.ContainsKey("Data"));
        }

        /// <summary>
        /// Linear reverse lookup in archiveLevelMap. For example, Level7 returns 4, and a level not
        /// in the map returns 3.
        /// </summary>
        int GetIndexByCompressionLevel(Ionic.Zlib.CompressionLevel position)
        {
            for (var i = 0; i < this.archiveLevelMap.Length; i++)
            {
                if (this.archiveLevelMap[i] == position)
                {
                    return i;
                }
            }

            return 3;
        }

        /// <summary>
        /// Matches by algorithm and returns the existing combo item, so assigning it to
        /// SelectedItem selects it.
        /// </summary>
        private EncryptionItem GetItemByArchiveEncryption(Ionic.Zip.EncryptionAlgorithm encryption)
        {
            foreach (EncryptionItem item in this.cbEncryption.Properties.Items)
            {
                if (item.GetAlgorithm() == encryption)
                {
                    return item;
                }
            }

            throw new ArgumentException("Invalid argument");
        }

        /// <summary>
        /// Clears the preview, then lists one path per table in separate-files mode or one combined
        /// path in single-file mode.
        /// </summary>
        private void RefreshOutputFilesPreview()
        {
            this.cbListPreview.Items.Clear();

            if (!this.rbExportDataIntoSingleFile.Checked)
            {
                List<string> tableNames = null;
                // Only an IList<IDbTable> source yields per-table names. Other enumerables leave
                // tableNames null here.
                IList<IDbTable> dbTables = this.export.DataSource as IList<IDbTable>;
                if (dbTables != null)
                {
                    tableNames = new List<string>(dbTables.Count);
                    foreach (IDbTable dbTable in dbTables)
                    {
                        string schemaName = dbTable.SchemaName;
                        string tableName = dbTable.Name;

                        // Each name is first validated with reserved words allowed. When a schema
                        // is present, it is validated too and joined with the table name by the
                        // converter's Build.
                        tableName = this.schemaNameConverter.Validate(tableName, ValidateOptions.AllowReservedWords);
                        if (!string.IsNullOrEmpty(schemaName))
                        {
                            schemaName = this.schemaNameConverter.Validate(schemaName, ValidateOptions.AllowReservedWords);
                            tableName = this.schemaNameConverter.Build(schemaName, tableName);
                        }

                        tableNames.Add(tableName);
                    }
                }

                // A DataTable or "Data" wrapper has no table list, so its single preview name
                // comes from WizardPropertyDefaultTableName, which edFileName_TextChanged keeps up
                // to date.
                if (dbTables == null)
                {
                    if (this.export.DataSource is DataTable || IsDataTableWrapper(this.export.DataSource))
                    {
                        var serverInformation = this.dataExportWizard.ConnectionSupport.ServerInformation;
                        ServiceManager.GetContainer(serverInformation.Provider).Resolve<IProviderTypesMap>(serverInformation);

                        tableNames = new List<string>(1);
                        var tableName = (string)this.dataExportWizard.GetProperty("WizardPropertyDefaultTableName");
                        tableNames.Add(tableName);
                    }
                }

                // A source of any other kind leaves the preview empty.
                if (tableNames == null)
                {
                    return;
                }

                foreach (string tableName in tableNames)
                {
                    // With compression on, every per-table file gets the "zip" extension in place
                    // of the export format's extension.
                    string ext = this.gbCompression.Checked ? "zip" : DataWizard.GetFileExtension(this.export.ExportFormat);
                    var fileName = DataExportWizard.BuildFileNameWithExtension(this.edFolder.Text, tableName, ext);

                    if (this.ckBoxAppendTimeSpantToTheFileName.Checked)
                    {
                        // The timestamp comes from DateTime.Now, so the preview shows the time of
                        // this refresh, not the time the export runs.
                        fileName = OutdatedFilesHelper.AddDateToFullFileName(fileName, DateTime.Now);
                    }

                    this.cbListPreview.Items.Add(fileName, CheckState.Checked, false);
                }
            }
            else
            {
                // In single-file mode, the name comes from the export's general options or the
                // wizard's default, not from the text in edFileName.
                var fileName = this.GetFormatOptionFileName();

                if (this.ckBoxAppendTimeSpantToTheFileName.Checked)
                {
                    fileName = OutdatedFilesHelper.AddDateToFullFileName(fileName, DateTime.Now);
                }

                if (this.gbCompression.Checked)
                {
                    // This runs after the timestamp is added. For example, "report_<stamp>.csv"
                    // becomes "report_<stamp>.zip", so the stamp is kept.
                    fileName = Path.ChangeExtension(fileName, "zip");
                }

                // The wizard receives the bare file name before the folder is prepended for
                // display.
                this.dataExportWizard.SetSingleFileName(fileName);
                fileName = Path.Combine(this.edFolder.Text, fileName);

                this.cbListPreview.Items.Add(fileName, CheckState.Checked, false);
            }
        }

        /// <summary>
        /// Returns only the file-name part. For example, "C:\out\data.csv" gives "data.csv". An
        /// empty or null name falls back to the wizard's default single-file name.
        /// </summary>
        private string GetFormatOptionFileName()
        {
            if (String.IsNullOrEmpty(this.export.GeneralOptions.FileName))
            {
                return this.dataExportWizard.GetDefaultSingeFileName(string.Empty);
            }

            return Path.GetFileName(this.export.GeneralOptions.FileName);
        }

        #region Fields

        private DataExportWizard dataExportWizard;
        private Devart.SytaTor.DataExport.Export export;
        private Devart.SytaTor.DataExport.IExportOutputOptions formatOptions;
        /// <summary>
        /// Parallel to the cbCompressionLevel items, which are filled in the constructor.
        /// </summary>
        private Ionic.Zlib.CompressionLevel[] archiveLevelMap;
        private DevExpress.XtraEditors.LabelControl lblPath;
        private DevExpress.XtraEditors.LabelControl lbFileName;
        private DevExpress.XtraEditors.LabelControl lbExtension;
        private TableLayoutPanel tplMain;
        private DevExpress.XtraEditors.CheckEdit rbExportDataIntoSingleFile;
        private DevExpress.XtraEditors.CheckEdit rbExportDataIntoseparatedFiles;
        private TableLayoutPanel tplAppendCompress;
        private DevExpress.XtraEditors.CheckEdit chkAppendTimestamp;
        private CheckGroupControl gbAutodelete;
        private LabelControl lbDays;
        private LabelControl lbPath;
        private ButtonEdit edFolder;
        private TextEdit edFileName;
        private LabelControl lblDays;
        private ComboBoxEdit cbCompressionLevel;
        private LabelControl lbCompressionLevel;
        private LabelControl lbCompressionComment;
        private MemoPopupEdit edCompressionComment;
        private CheckGroupControl gbCompression;
        private DevExpress.XtraEditors.CheckEdit ckBoxAppendTimeSpantToTheFileName;
        private TableLayoutPanel tplExportFiles;
        private TableLayoutPanel tlpCompression;
        private LabelControl lbEcnryption;
        private LabelControl lbPassword;
        private ComboBoxEdit cbEncryption;
        private TableLayoutPanel tlpAutoDeleteOldFiles;
        private LabelControl lbFilesOlder;
        private SpinEdit edOlderThan;
        private LabelControl lbQuantityMore;
        private SpinEdit edQuantityMore;
        private LabelControl lblexportedFilesPreview;
        private ButtonEdit edPassword;
        private CheckedListBoxControl cbListPreview;
        private ISchemaObjectNameConverter schemaNameConverter;
        /// <summary>
        /// Combined path recorded by the last single-file SaveState. It starts empty, so the first
        /// save in single-file mode requests a file-name check.
        /// </summary>
        private string previousExportFileName = string.Empty;

        /// <summary>
        /// Combo item that pairs an encryption algorithm with its display title. ToString supplies
        /// the text the combo shows.
        /// </summary>
        private class EncryptionItem
        {
            public EncryptionItem(Ionic.Zip.EncryptionAlgorithm encryption, string title)
            {
                this.encryption = encryption;
                this.title = title;
            }

            public Ionic.Zip.EncryptionAlgorithm GetAlgorithm()
            {
                return this.encryption;
            }

            public override string ToString()
            {
                return this.title;
            }

            private string title;
            private Ionic.Zip.EncryptionAlgorithm encryption;
        }
        #endregion
    }
}
