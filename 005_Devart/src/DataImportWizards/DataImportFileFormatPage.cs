/*
 * Adds a file name picker and a Google Sheets spreadsheet ID/URL box to the data import wizard's
 * file format page. Which box is shown follows the chosen format, and Next is enabled only when
 * the shown box is filled. When the page is left with Google Sheets chosen, the spreadsheet title
 * is fetched and becomes the target object name. Otherwise the page stores the chosen path, the
 * last import folder and a recent-files list in the current user's registry. LoadStateInternal
 * reads that list back.
 */
using System;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Win32;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;
using Devart.SytaTor.Wizards;

namespace DataImportWizards
{
    /// <summary>
    /// The page uses the base page's layout panel, template selection and format item, and adds its
    /// own fields in rows 2 and 3.
    /// </summary>
    internal class DataImportFileFormatPage : FileFormatPage
    {
        private DevExpress.XtraEditors.LabelControl lbFileName;
        /// <summary>
        /// The popup of this combo never opens. Its items are still filled from the recent-files
        /// list and from browsed paths, so SelectedIndex can point at a listed path.
        /// </summary>
        private FileNameComboBox cbFileName;
        private DevExpress.XtraEditors.LabelControl lbGoogleSpreadsheetsUrl;
        private DevExpress.XtraEditors.TextEdit edGoogleSpreadsheetsUrl;
        /// <summary>
        /// This value is handed to the wizard as CheckFileName in SaveState. Editing the text sets
        /// it to true, and browsing to an Excel file sets it to false.
        /// </summary>
        private bool checkFileName = true;
        /// <summary>
        /// This is the start folder for the browse dialog. It stays empty unless the constructor
        /// finds the globals service loaded and reads "DbImportFolder".
        /// </summary>
        private string importFolder = string.Empty;
        /// <summary>
        /// The list is filled from, and written back to, the registry key Dialogs\&lt;wizard
        /// name&gt;\&lt;page name&gt;.
        /// </summary>
        private MruList recentFiles = new MruList();

        public DataImportFileFormatPage(IWizard wizard)
            : base(wizard)
        {
            // When IGlobalsService is not loaded, no registry read happens and the browse dialog
            // gets an empty start folder.
            if (ServiceManager.IsServiceLoaded<IGlobalsService>() == true)
            {
                importFolder = RegUtils.GetDirectoryFromRegistry(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "DbImportFolder", false);
            }
            InitializeComponent();
            // Must run after InitializeComponent, because it sets the text of labels that
            // InitializeComponent creates.
            InitializeContent();
        }

        protected override bool CanContinue
        {
            get
            {
                // The base rule comes first, and each extra check runs only while the result is
                // still true.
                bool canContinue = base.CanContinue;
                // The file name is required only while its combo is visible, so formats that hide
                // it do not block Next.
                if (canContinue && cbFileName.Visible == true)
                    canContinue &= !string.IsNullOrEmpty(cbFileName.Text);

                // For Google Sheets an empty URL box blocks Next, even when the file name combo is
                // hidden.
                if (canContinue && GetSelectedTemplate().Format == FileFormats.GoogleSheets)
                    canContinue &= !String.IsNullOrEmpty(edGoogleSpreadsheetsUrl.Text);
                return canContinue;
            }
        }

        public override async Task BeforeLeavePageAsync(CancellationToken cancellationToken)
        {
            // With Google Sheets the base handling is skipped entirely. The casts throw
            // InvalidCastException unless the wizard is a DataImportWizard2 and its reader is a
            // SheetDataReader.
            if (dataWizard.GetFormatItem().Format == FileFormats.GoogleSheets)
            {
                var reader = (SheetDataReader)((DataImportWizard2)dataWizard).DataImport.GetDataSource().GetReader();
                var w = dataWizard;

                // The title is awaited with the page's cancellation token, and only then is it set
                // as the object name.
                string gSheetFileName = await reader.GetSpreadsheetTitleAsync(cancellationToken);
                w.SetDbObjectName(gSheetFileName);
            }
            else
                await base.BeforeLeavePageAsync(cancellationToken);
        }

        protected override bool AllowSaveTemplate
        {
            get
            {
                return ServiceManager.Features.IsAvailable("DataImportTemplates");
            }
        }

        public override void SaveState()
        {
            // With Google Sheets the URL is stored as the source file name, and the early return
            // skips the folder value, CheckFileName and the recent-files list.
            base.SaveState();
            if (dataWizard.GetFormatItem().Format == FileFormats.GoogleSheets)
            {
                dataWizard.SetSourceFileName(edGoogleSpreadsheetsUrl.Text);
                return;
            }
            else
            {
                dataWizard.FileName = cbFileName.Text;

                string regPath = ServiceManager.Shell.GetRegistryRoot() + @"Folders\";
                // CreateSubKey opens the Folders key, or creates it if it is missing.
                RegistryKey folderKey = Registry.CurrentUser.CreateSubKey(regPath);
                if (folderKey != null)
                {
                    // The folder is derived again from the typed path unless importFolder already
                    // equals the whole text, as it does after a folder was browsed.
                    if (importFolder != cbFileName.Text)
                        importFolder = GetDirectoryFromPath(cbFileName.Text);

                    // An empty folder deletes the value, and passing false means a missing value
                    // raises no error. With multiple results and a generated file name, the parent
                    // is stored instead, so "C:\Data\Out" is saved as "C:\Data".
                    if (string.IsNullOrEmpty(importFolder))
                        folderKey.DeleteValue("DbImportFolder", false);
                    else
                        folderKey.SetValue("DbImportFolder", dataWizard.MultipleResults && dataWizard.IsGeneratedFileName() ? Path.GetDirectoryName(importFolder) : importFolder);
                    folderKey.Close();
                }
            }

            // Runs only for file-based formats, because the Google Sheets branch has already
            // returned.
            dataWizard.CheckFileName = checkFileName;
            SaveFileFormat();
        }

        protected override void LoadStateInternal(bool loadOldState)
        {
            base.LoadStateInternal(loadOldState);
            // When an old state is loaded, the recent files are reloaded, the check is re-armed,
            // and the controls are refreshed for the current format with no previous format.
            // Otherwise the flag comes from the wizard.
            if (loadOldState)
            {
                LoadFileFormat();
                checkFileName = true;
                RenewControls(dataWizard.GetFormatItem(), false, null);
            }
            else
            {
                checkFileName = dataWizard.ShouldCheckFileName();
            }
        }

        protected override void RenewControls(FileFormatItem format, bool formatChanged, FileFormatItem prevFormat)
        {
            // The value is true when prevFormat equals format. It is used only at the end, to
            // decide whether a cleared checkFileName is set again.
            bool isFormatChanged = prevFormat == format;
            if (format != null)
            {
                // A format with a resource title hides the file name field. Without one,
                // visibility and enabled state follow GetShowFileName.
                if (format.GetResourceTitle() == null)
                {
                    cbFileName.Enabled = cbFileName.Visible = lbFileName.Visible = format.GetShowFileName();
                }
                else
                {
                    cbFileName.Visible = lbFileName.Visible = false;
                }

                // A custom template that has a resource name is loaded into DataImport first, so
                // the option values read below come from that template.
                if (format.GetKind() == FormatItemType.Custom && !string.IsNullOrEmpty(format.GetResourceName()))
                {
                    var importer = (DataImportWizard2)dataWizard;

                    importer.DataImport.Load(format.GetResourceName());
                    if (importer.DataImport.Options.IsOptionSupported("FileName"))
                    {
                        string fileName = (string)((DataImportWizard2)dataWizard).DataImport.Options.GetValue("FileName");
                        if (!string.IsNullOrEmpty(fileName))
                        {
                            cbFileName.EditValue = fileName;
                            // The matching list entry is selected only when the loaded path is
                            // already in the recent-files list.
                            if (cbFileName.Properties.Items.Contains(cbFileName.Text))
                                cbFileName.SelectedIndex = cbFileName.Properties.Items.IndexOf(cbFileName.Text);
                        }
                    }
                    if (format.Format == FileFormats.GoogleSheets)
                    {
                        // The URL box is filled from the options' ClientId, or left empty when
                        // ClientId is null. The cast requires the options to be
                        // GoogleSheetsImportOptions.
                        edGoogleSpreadsheetsUrl.EditValue = ((GoogleSheetsImportOptions)((DataImportWizard2)dataWizard).DataImport.Options).ClientId ?? string.Empty;
                    }
                }
                lbGoogleSpreadsheetsUrl.Visible = edGoogleSpreadsheetsUrl.Visible = (format.Format == FileFormats.GoogleSheets);
            }
            else
            {
                // With no format, all four added controls are hidden.
                lbGoogleSpreadsheetsUrl.Visible = edGoogleSpreadsheetsUrl.Visible = lbFileName.Visible = cbFileName.Visible = false;
            }

            // The base refresh runs after this page has set the visibility of its own fields.
            base.RenewControls(format, formatChanged, prevFormat);
            // A cleared flag stays cleared only when the format is unchanged. For example, after
            // browsing to an Excel file it stays false when the same format is shown again, and it
            // becomes true when another format is chosen or prevFormat is null.
            if (checkFileName == false)
                checkFileName = !isFormatChanged;
        }

        private void LoadFileFormat()
        {
            // OpenSubKey returns null when the key is missing, and then the combo keeps its
            // current items.
            RegistryKey dialogsKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.GetRegistryRoot()
                + @"Dialogs\" + Wizard.Name + @"\" + this.Name);

            if (dialogsKey != null)
            {
                recentFiles.ItemList.Clear();
                if (ServiceManager.Shell.IdeType == IdeType.Standalone)
                {
                    // The standalone shell takes the count from the MruItemsCount option, and
                    // other IDE types keep 4 recent files.
                    recentFiles.MaxCount = (int)ServiceManager.Options.GetValue("Shell", "MruItemsCount");
                }
                else
                {
                    recentFiles.MaxCount = 4;
                }
                recentFiles.ItemName = "File";
                recentFiles.LoadFromRegistry(dialogsKey, "RecentFiles");

                // The combo items are rebuilt from the recent-files list, so earlier items are
                // discarded.
                cbFileName.Properties.Items.Clear();
                foreach (string item in recentFiles.ItemList)
                {
                    cbFileName.Properties.Items.Add(item);
                }
                dialogsKey.Close();
            }
        }

        private void SaveFileFormat()
        {
            // Uses the same key path as LoadFileFormat so that the list round-trips. Empty text is
            // not added, but the existing list is still written.
            RegistryKey dialogsKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.GetRegistryRoot()
                    + @"Dialogs\" + Wizard.Name + @"\" + this.Name);

            if (dialogsKey != null)
            {
                if (string.IsNullOrEmpty(cbFileName.Text) == false)
                    recentFiles.AddItem(cbFileName.Text);
                recentFiles.SaveToRegistry(dialogsKey, "RecentFiles");
                dialogsKey.Close();
            }
        }

        #region events

        /// <summary>
        /// Places the file name label and combo in row 2 and the Google label and box in row 3 of
        /// the base layoutPanel. The combo spans two columns and has an ellipsis button wired to
        /// the browse handler.
        /// </summary>
        private void InitializeComponent()
        {
            this.lbFileName = new DevExpress.XtraEditors.LabelControl();
            this.cbFileName = new FileNameComboBox();
            this.lbGoogleSpreadsheetsUrl = new DevExpress.XtraEditors.LabelControl();
            this.edGoogleSpreadsheetsUrl = new DevExpress.XtraEditors.TextEdit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetsUrl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetsUrl.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // lbFileName
            // 
            this.lbFileName.Anchor = AnchorStyles.Left;
            this.lbFileName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbFileName.Location = new Point(3, 366);
            this.lbFileName.Margin = new Padding(3, 11, 4, 0);
            this.lbFileName.Name = "lbFileName";
            this.lbFileName.Size = new Size(49, 13);
            this.lbFileName.TabIndex = 3;
            this.lbFileName.Text = "&File name:";
            // 
            // cbFileName
            // 
            this.layoutPanel.SetColumnSpan(this.cbFileName, 2);
            this.cbFileName.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cbFileName.Properties.Buttons.Add(new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Ellipsis));
            this.cbFileName.Location = new Point(56, 362);
            this.cbFileName.Margin = new Padding(0, 8, 0, 0);
            this.cbFileName.Name = "cbFileName";
            this.cbFileName.Size = new Size(472, 20);
            this.cbFileName.TabIndex = 4;
            this.cbFileName.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.cbFileName_ButtonClick);
            this.cbFileName.TextChanged += new System.EventHandler(this.cbFileName_TextChanged);
            // 
            // lbGoogleSpreadsheetsUrl
            // 
            this.lbGoogleSpreadsheetsUrl.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
            this.lbGoogleSpreadsheetsUrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.lbGoogleSpreadsheetsUrl.Location = new Point(50, 390);
            this.lbGoogleSpreadsheetsUrl.Margin = new Padding(3, 11, 4, 0);
            this.lbGoogleSpreadsheetsUrl.Name = "lbGoogleSpreadsheetsUrl";
            this.lbGoogleSpreadsheetsUrl.Size = new Size(144, 13);
            this.lbGoogleSpreadsheetsUrl.TabIndex = 3;
            this.lbGoogleSpreadsheetsUrl.Text = "&Google Spreadsheet ID / URL:";
            //
            // edGoogleSpreadsheetsUrl
            // 
            this.edGoogleSpreadsheetsUrl.Dock = System.Windows.Forms.DockStyle.Top;
            this.edGoogleSpreadsheetsUrl.Location = new Point(34, 151);
            this.edGoogleSpreadsheetsUrl.Margin = new Padding(0, 8, 0, 0);
            this.edGoogleSpreadsheetsUrl.Name = "edGoogleSpreadsheetsUrl";
            this.edGoogleSpreadsheetsUrl.Size = new Size(583, 20);
            this.edGoogleSpreadsheetsUrl.TabIndex = 4;
            this.edGoogleSpreadsheetsUrl.TextChanged += new System.EventHandler(this.edGoogleSpreadsheetsUrl_TextChanged);
            // 
            // layoutPanel
            // 
            this.layoutPanel.Controls.Add(this.cbFileName, 1, 2);
            this.layoutPanel.Controls.Add(this.lbFileName, 0, 2);
            this.layoutPanel.Controls.Add(this.lbGoogleSpreadsheetsUrl, 0, 3);
            this.layoutPanel.Controls.Add(this.edGoogleSpreadsheetsUrl, 1, 3);
            // 
            // DataImportFileFormatPage
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Location = new Point(0, 0);
            this.Name = "DataImportFileFormatPage";
            this.Size = new Size(617, 403);
            ((System.ComponentModel.ISupportInitialize)(this.cbFileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileName)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetsUrl.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetsUrl)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void cbFileName_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
        {
            string fileName = cbFileName.Text;
            // The dialog picks a folder only when the format is not Google Sheets, the wizard has
            // multiple results, and WizardPropertyForceExportToOneFile is false. The (bool) cast
            // throws if that property is null.
            bool folderWasSelected = dataWizard.GetFormatItem().Format != FileFormats.GoogleSheets
                && dataWizard.MultipleResults
                && !(bool)dataWizard.GetProperty("WizardPropertyForceExportToOneFile");
            if (folderWasSelected ? dataWizard.BrowseFolder(ref fileName) : dataWizard.BrowseFile(ref fileName, importFolder))
            {
                cbFileName.Text = fileName;
                // After a folder is chosen, importFolder is the folder itself. After a file is
                // chosen, it is that file's directory.
                importFolder = folderWasSelected ? fileName : GetDirectoryFromPath(fileName);
                var index = cbFileName.Properties.Items.Add(fileName);
                cbFileName.SelectedIndex = index;

                // This runs after the Text assignment above, whose TextChanged handler sets
                // checkFileName to true. The order is what lets Excel files end with false.
                if (dataWizard.GetFormatItem().Format == FileFormats.Excel
                    || dataWizard.GetFormatItem().Format == FileFormats.Excel2007)
                    checkFileName = false;
            }
        }

        private void InitializeContent()
        {
            // The resource strings replace the label texts set in InitializeComponent.
            this.lbFileName.Text = DataExportImportRes.DataImportFileFormatPage_lbFileName_Text;
            this.lbGoogleSpreadsheetsUrl.Text = DataExportImportRes.DataImportFileFormatPage_lbGoogleSpreadsheetsUrl_Text;
        }

        private void cbFileName_TextChanged(object sender, EventArgs e)
        {
            // Any edit re-arms the check and makes the wizard evaluate CanContinue again.
            checkFileName = true;
            UpdateButtons();
        }

        private void edGoogleSpreadsheetsUrl_TextChanged(object sender, EventArgs e)
        {
            // Lets CanContinue react when the Google Sheets URL becomes empty or non-empty.
            UpdateButtons();
        }

        #endregion

        #region QueryControl

        /// <summary>
        /// CanShowPopup always returns false, so the list never drops down and files come from
        /// typing or the ellipsis button.
        /// </summary>
        private class FileNameComboBox : DevExpress.XtraEditors.ComboBoxEdit
        {
            protected override bool CanShowPopup
            {
                get { return false; }
            }
        }
        #endregion
    }
}
