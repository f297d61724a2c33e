/*
 * Drives the wizard page where the user picks a connection, a target database and a script file to
 * execute, keeping those values in the ExecuteScriptWizard rather than in the page. When a file is
 * chosen, UpdateFileInfo either hands it to the base page or, for a .zip archive with the
 * ZipSupport feature on, calls GetUnpackedData to read the archive comment, find the single .sql
 * entry, ask for a password if it is encrypted and detect its encoding from leading bytes. A
 * warning icon and text at the bottom are shown or hidden by CheckDatabaseWarning on each reload
 * and on every database edit. SaveState copies the control values back into the wizard.
 */
using System;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.IO;
using Devart.Shell;
using Devart.Shell.Common;
using DevExpress.XtraEditors;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Images;
using Ionic.Zip;

namespace Devart.SytaTor.SchemaTools
{
    /// <summary>
    /// Summary description for ExecuteScriptConnectionPage.
    /// </summary>
    public class ExecuteScriptConnectionPage : ConnectionPage
    {
        private LabelControl lbArchiveComment;
        private MemoEdit edArchiveCommnent;
        private GroupControl gbArchiveInfo;
        private LabelControl lbSqlFilename;
        private CheckEdit chkCreateIfExists;
        /// <summary>
        /// The wizard cast once in the constructor; the DatabaseName, ConnectionName and
        /// FileEncoding properties read and write through it.
        /// </summary>
        private ExecuteScriptWizard fDbWizard;
        private PictureBox pnPicture;
        private LabelControl lbWarningText;
        /// <summary>
        /// Shown at the bottom of the page when a specific database is selected or typed.
        /// </summary>
        private string warningText;

        public ExecuteScriptConnectionPage(IWizard wizard)
            : base(wizard)
        {
            InitializeComponent();
            // Runs after InitializeComponent so the resource texts replace the literal captions
            // set there.
            InitializeResources();

            WarningText = ProviderSR.WarningExecuteToDatabase;

            // The cast throws InvalidCastException if the page is given any other wizard type.
            fDbWizard = (ExecuteScriptWizard)wizard;

            // An empty database value shows ProviderSR.AsInScript as both null text and prompt.
            this.DatabaseControl.Properties.NullText =
            this.DatabaseControl.Properties.NullValuePrompt = ProviderSR.AsInScript;
            this.DatabaseControl.Properties.NullValuePromptShowForEmptyValue = true;

            if (fDbWizard.AllowDatabaseCreation)
            {
                // A standard text edit style lets the user type a database name that is not in the
                // list; autocomplete is turned off so the typed name is not replaced with a list
                // match.
                this.DatabaseControl.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;

                this.DatabaseControl.Properties.AutoComplete = false;
            }

            if (!string.IsNullOrEmpty(fDbWizard.DatabaseCaption))
            {
                lbDatabase.Text = fDbWizard.DatabaseCaption;
            }

            // Detached again in Dispose.
            DatabaseControl.EditValueChanged += DatabaseNameEditValueChanged;

            initialDirectory = GetInitialDirectory();
            // Falls back to the application documents directory when the registry lookup yields
            // nothing.
            if (string.IsNullOrEmpty(initialDirectory))
                initialDirectory = RegUtils.GetApplicationDocumentsDirectory(true);
        }
        
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DatabaseControl.EditValueChanged -= DatabaseNameEditValueChanged;
            }
            base.Dispose(disposing);
        }

        public string WarningText
        {
            get { return warningText; }
            set { warningText = value; }
        }

        protected override bool UseEncodings
        {
            get { return true; }
        }

        protected override string DatabaseName
        {
            get
            {
                return this.fDbWizard.DatabaseName;
            }
            set
            {
                this.fDbWizard.DatabaseName = value;
            }
        }

        protected override string ConnectionName
        {
            get
            {
                return this.fDbWizard.ConnectionName;
            }
            set
            {
                this.fDbWizard.ConnectionName = value;
            }
        }

        protected override Encoding FileEncoding
        {
            get
            {
                return fDbWizard.FileEncoding;
            }
            set
            {
                fDbWizard.FileEncoding = value;
            }
        }

        protected override FileDialog FileDialog
        {
            get
            {
                // A new dialog is built on every get; with ZipSupport the filter includes
                // archives, otherwise only SQL files and any file.
                FileDialog result = new OpenFileDialog();
                result.Filter = ServiceManager.Features.IsAvailable("ZipSupport") ? DbStringsRes.SchemaImportFileFilter : DbStringsRes.SqlFileFilter + '|' + GlossaryRes.AnyFileFilter;
                return result;
            }
        }

        public override void SaveState()
        {
            base.SaveState();

            fDbWizard.ConnectionName = this.ConnectionControl.Text;
            fDbWizard.FileName = this.edFileName.Text;
            fDbWizard.DatabaseName = DatabaseControl.Text;

            if (fDbWizard.AllowDatabaseCreation)
                fDbWizard.UseExistingDatabase = !string.IsNullOrEmpty(DatabaseControl.Text);
        }

        protected override void UpdateFileInfo(string fileName)
        {
            // Without ZipSupport archives are not inspected and every file goes to the base
            // handling.
            if (!ServiceManager.Features.IsAvailable("ZipSupport"))
            {
                base.UpdateFileInfo(fileName);
                return;
            }
            string fileExten = Path.GetExtension(fileName);
            // Comparison ignores case, so "Backup.ZIP" is handled as an archive.
            if (string.Compare(fileExten, ".zip", true) == 0)
            {
                string sqlFileName;
                Encoding fileEncoding;
                string comment;
                string password;
                try
                {
                    GetUnpackedData(fileName, out sqlFileName, out fileEncoding, out comment, out password);
                    fDbWizard.Password = password;
                }
                catch (ArgumentException)
                {
                    this.lbSqlFilename.Text = string.Empty;
                    this.edArchiveCommnent.Text = DbErrorsRes.ErrorSeveralSqlInArchive;
                    this.gbArchiveInfo.Visible = true;
                    this.edArchiveCommnent.Visible = true;
                    this.lbArchiveComment.Visible = true;
                    throw new MessageException(DbErrorsRes.ErrorSeveralSqlInArchive);
                }
                // Applies the encoding detected from the entry's leading bytes.
                SetEncoding(fileEncoding);
                this.lbSqlFilename.Text = sqlFileName;
                this.edArchiveCommnent.Text = comment;
                this.gbArchiveInfo.Visible = true;
                // Comment controls are hidden when the archive has no comment.
                if (this.edArchiveCommnent.Text == string.Empty)
                {
                    this.edArchiveCommnent.Visible = false;
                    this.lbArchiveComment.Visible = false;
                }
                else
                {
                    this.edArchiveCommnent.Visible = true;
                    this.lbArchiveComment.Visible = true;
                }
                // Archives never reach base.UpdateFileInfo.
                return;
            }
            else if (string.Compare(fileExten, ".sql", true) == 0)
            {
                // Only .sql hides the archive group; other extensions leave its visibility as it
                // was.
                this.gbArchiveInfo.Visible = false;
            }
            base.UpdateFileInfo(fileName);
        }

        private void GetUnpackedData(string fileName, out string sqlFileName, out Encoding fileEncoding, out string comment, out string password)
        {
            comment = string.Empty;
            password = string.Empty;
            using (ZipFile zipFile = ZipFile.Read(fileName))
            {
                if (string.IsNullOrEmpty(zipFile.Comment))
                {
                    comment = string.Empty;
                }
                else
                {
                    // Turns the comment back into bytes through code page 437 and decodes them
                    // with Encoding.Default, so a comment stored in the system code page reads
                    // correctly.
                    comment = Encoding.Default.GetString(Encoding.GetEncoding(437).GetBytes(zipFile.Comment));
                }
                ZipEntry sqlEntry = null;
                foreach (ZipEntry entry in zipFile.Entries)
                {
                    // This match is case-sensitive, so an entry named "data.SQL" is not counted.
                    if (Path.GetExtension(entry.FileName) == ".sql")
                    {
                        if (sqlEntry != null)
                            throw new ArgumentException();

                        sqlEntry = entry;
                    }
                }

                if (sqlEntry == null)
                {
                    // With no .sql entry the error text itself becomes the displayed file name.
                    sqlFileName = DbErrorsRes.ErrorNoSqlInArchive;
                    fileEncoding = Encoding.Default;
                    return;
                }
                
                sqlFileName = sqlEntry.FileName;

                // if entry is encrypted, ask for password
                if (sqlEntry.UsesEncryption)
                {
                    // Repeats until the password matches the archive or the dialog is closed
                    // without OK; on cancel the password stays empty.
                    while (true)
                    {
                        CustomValueEditor cve = new CustomValueEditor(string.Empty, string.Format(ProviderSR.ZipPassword_Text, Path.GetFileName(fileName)), ProviderSR.ZipPassword_Caption, GlossaryRes.OkButton);
                        cve.UsePasswordChar = true;
                        cve.ShowDialog();
                        if (cve.DialogResult != DialogResult.OK)
                            break;
                        string pwd = (string)cve.Result;
                        if (ZipFile.CheckZipPassword(fileName, pwd))
                        {
                            password = pwd;
                            sqlEntry.Password = password;
                            break;
                        }
                        else
                        {
                            // A wrong password shows a warning and the prompt appears again.
                            ServiceManager.Messages.ShowWarning(this, ProviderSR.ZipPassword_Warning);
                        }
                    }
                }

                // определяем кодировку содержимого
                using (Stream stream = sqlEntry.OpenReader())
                {
                    byte[] bom = new byte[4];
                    // Up to four bytes are read for a byte order mark; with fewer than two, for
                    // example a one-byte entry, the default encoding is used.
                    if (stream.Read(bom, 0, 4) < 2)
                    {
                        fileEncoding = Encoding.Default;
                        return;
                    }
                    // Unread positions of the array stay zero when only two or three bytes were
                    // read.
                    fileEncoding = FileUtils.GetEncoding(bom);
                }
            }
        }

        /// <summary>
        /// Loads page state.
        /// </summary>
        protected override void LoadStateInternal(bool reload)
        {
            base.LoadStateInternal(reload);
            // Everything below runs only on a reload.
            if (!reload)
                return;

            DatabaseControl.Enabled = true;
            // Reset to false on every reload.
            CanContinue = false;
            string fileName = fDbWizard.FileName;
            if (!string.IsNullOrEmpty(fileName))
                initialDirectory = fileName;

            // The stored file path also becomes the initial directory when it is not empty.
            edFileName.Text = fileName;

            if (chkCreateIfExists.Visible)
                chkCreateIfExists.Checked = fDbWizard.UseExistingDatabase;

            if (string.IsNullOrEmpty(DatabaseName))
                DatabaseControl.EditValue = null;
            else
                DatabaseControl.EditValue = DatabaseName;

	        // Evaluated after EditValue is set so the warning matches the loaded database.
	        CheckDatabaseWarning();
        }

        private void CheckDatabaseWarning()
        {
            // && binds tighter than ||: index 0 or 1 gives no warning, index 3 gives one, and
            // index -1 gives one only when text such as "Sales" was typed.
            if (DatabaseControl.SelectedIndex > 1 || DatabaseControl.SelectedIndex == -1 &&
                DatabaseControl.EditValue != null && !string.IsNullOrEmpty(DatabaseControl.EditValue.ToString()))
            {
                CheckDatabaseWarning(WarningText);
            }
            else
                 CheckDatabaseWarning(null);
        }

        private void CheckDatabaseWarning(string warning)
        {
            // A null or empty warning hides both the icon and the text.
            if (string.IsNullOrEmpty(warning))
            {
                pnPicture.Visible = false;
                lbWarningText.Visible = false;
                return;
            }
            else
            {
                if (pnPicture.Image == null)
                    pnPicture.Image = XamlImage.Load(ShellImages.Warning, 32, 32, true);            
            }
            pnPicture.Visible = true;
            lbWarningText.Visible = true;
            this.lbWarningText.Text = warning;
            this.lbWarningText.BringToFront();
            // Places both controls at the bottom edge minus 6 pixels; with a height of 400 and a
            // 50-pixel label the top is 344.
            this.pnPicture.Top = this.lbWarningText.Top = this.Size.Height - this.lbWarningText.Height - 6;
        }

        string GetInitialDirectory()
        {
            // Reads "SchemaExportFolder" from the registry, with the user's Personal folder as the
            // default.
            return RegUtils.GetDirectoryFromRegistry(Environment.GetFolderPath(Environment.SpecialFolder.Personal),
                "SchemaExportFolder", true);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            lbArchiveComment = new LabelControl();
            edArchiveCommnent = new MemoEdit();
            gbArchiveInfo = new GroupControl();
            lbSqlFilename = new LabelControl();
            chkCreateIfExists = new CheckEdit();
            pnPicture = new System.Windows.Forms.PictureBox();
            lbWarningText = new LabelControl();
            this.gbArchiveInfo.SuspendLayout();
            this.SuspendLayout();
            //
            // lbFileName
            //
            this.lbFileName.Location = new System.Drawing.Point(20, 61);
            this.lbFileName.TabIndex = 5;
            //
            // edFileName
            //
            this.edFileName.Location = new System.Drawing.Point(20, 77);
            this.edFileName.Size = new System.Drawing.Size(363, 21);
            this.edFileName.TabIndex = 6;
            //
            // lbFileEncoding
            //
            this.lbFileEncoding.Location = new System.Drawing.Point(20, 106);
            this.lbFileEncoding.Text = "SQL file &encoding:";
            this.lbFileEncoding.TabIndex = 9;
            //
            // cbFileEncoding
            //
            this.cbFileEncoding.Location = new System.Drawing.Point(20, 122);
            this.cbFileEncoding.Size = new System.Drawing.Size(448, 22);
            this.cbFileEncoding.TabIndex = 10;
            this.cbFileEncoding.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
          
            //
            // lbArchiveComment
            //
            this.lbArchiveComment.AutoSize = true;
            this.lbArchiveComment.Location = new System.Drawing.Point(10, 40);
            this.lbArchiveComment.Name = "lbArchiveComment";
            this.lbArchiveComment.Size = new System.Drawing.Size(56, 13);
            this.lbArchiveComment.TabIndex = 1;
            this.lbArchiveComment.Text = "Co&mment:";
            //
            // edArchiveCommnent
            //
            this.edArchiveCommnent.Anchor = ((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.edArchiveCommnent.Location = new System.Drawing.Point(8, 56);
            this.edArchiveCommnent.Name = "edArchiveCommnent";
            this.edArchiveCommnent.Properties.ReadOnly = true;
            this.edArchiveCommnent.Properties.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.edArchiveCommnent.Size = new System.Drawing.Size(430, 78);
            this.edArchiveCommnent.TabIndex = 2;
            this.edArchiveCommnent.Properties.WordWrap = false;
            //
            // gbArchiveInfo
            //
            this.gbArchiveInfo.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
            this.gbArchiveInfo.Controls.Add(this.lbSqlFilename);
            this.gbArchiveInfo.Controls.Add(this.edArchiveCommnent);
            this.gbArchiveInfo.Controls.Add(this.lbArchiveComment);
            this.gbArchiveInfo.Location = new System.Drawing.Point(11, 168);
            this.gbArchiveInfo.Name = "gbArchiveInfo";
            this.gbArchiveInfo.Size = new System.Drawing.Size(466, 138);
            this.gbArchiveInfo.TabIndex = 11;
            this.gbArchiveInfo.TabStop = false;
            this.gbArchiveInfo.Text = "Archive information:";
            this.gbArchiveInfo.Visible = false;
            //
            // lbSqlFilename
            //
            this.lbSqlFilename.AutoSize = true;
            this.lbSqlFilename.Location = new System.Drawing.Point(10, 26);
            this.lbSqlFilename.Name = "lbSqlFilename";
            this.lbSqlFilename.Size = new System.Drawing.Size(71, 13);
            this.lbSqlFilename.TabIndex = 0;
            this.lbSqlFilename.Text = "SQL file name:";
            //
            // chkCreateIfExists
            //
            this.chkCreateIfExists.Name = "chkCreateIfExists";
            this.chkCreateIfExists.Text = "Create database if not e&xists";
            this.chkCreateIfExists.Size = new System.Drawing.Size(215, 13);
            this.chkCreateIfExists.TabIndex = 4;
            this.chkCreateIfExists.Location = new Point(260, 55);
            this.chkCreateIfExists.Visible = false;
            this.chkCreateIfExists.Dock = DockStyle.Fill; 
            //
            // pnPicture
            //
            this.pnPicture.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.pnPicture.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.pnPicture.Location = new System.Drawing.Point(20, 355);
            this.pnPicture.Name = "pnPicture";
            this.pnPicture.Size = new System.Drawing.Size(32, 32);
            this.pnPicture.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
            this.pnPicture.TabIndex = 0;
            this.pnPicture.Visible = false;
            //
            // lbWarningText
            //
            this.lbWarningText.Anchor = ((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right);
            this.lbWarningText.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.lbWarningText.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.lbWarningText.Name = "lbWarningText";
            this.lbWarningText.Location = new System.Drawing.Point(60, 356);
            this.lbWarningText.Size = new System.Drawing.Size(400, 50);
            //
            // tlpConnectionDatabasePanel
            //
            this.tlpConnectionDatabasePanel.ColumnCount = 2;
            this.tlpConnectionDatabasePanel.RowCount = 3;
            this.tlpConnectionDatabasePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConnectionDatabasePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpConnectionDatabasePanel.Controls.Add(this.chkCreateIfExists, 1, 2);
            //
            // ExecuteScriptConnectionPage
            //
            this.Name = "ExecuteScriptConnectionPage";
            this.Controls.Add(gbArchiveInfo);
            this.Controls.Add(this.pnPicture);
            this.Controls.Add(this.lbWarningText);
            this.Size = new System.Drawing.Size(488, 400);
            this.gbArchiveInfo.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        /// <summary>
        /// Replaces the English captions from InitializeComponent with resource strings.
        /// </summary>
        private void InitializeResources()
        {
            this.lbFileEncoding.Text = SchemaToolsRes.ExecuteScriptConnectionPage_lbFileEncoding_Text;

            this.lbArchiveComment.Text = SchemaToolsRes.ExecuteScriptConnectionPage_lbArchiveComment_Text;
            this.gbArchiveInfo.Text = SchemaToolsRes.ExecuteScriptConnectionPage_gbArchiveInfo_Text;
            this.lbSqlFilename.Text = SchemaToolsRes.ExecuteScriptConnectionPage_lbSqlFilename_Text;
            this.chkCreateIfExists.Text = SchemaToolsRes.ExecuteScriptConnectionPage_chkCreateIfExists_Text;
        }
        void DatabaseNameEditValueChanged(object sender, EventArgs e)
        {
            // Recomputes the warning on every change to the database value.
            CheckDatabaseWarning();
        }
    }
}
