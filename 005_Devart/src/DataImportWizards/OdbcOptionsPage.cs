/*
 * Lets the user describe an ODBC data source in one of two ways: pick a registered DSN from a
 * list, or type or build a raw connection string. A user name and password can be given as well.
 * The two radio buttons decide which controls are enabled. In DSN mode, UpdateConnectionString
 * rebuilds the text box from the selected DSN and user name, using the shared
 * connectionStringBuilder field. Typed text, the Build dialog and LoadStateInternal feed strings
 * back through ApplyConnectionString, which moves uid and pwd into the login fields and hides the
 * password. SaveState and Test Connection both use GetConnectionString, which appends the login
 * fields.
 */
namespace DataImportWizards
{
    using System;
    using System.Data.Odbc;
    using System.Globalization;
    using CultureInfo = System.Globalization.CultureInfo;
    using System.Windows.Forms;
    using Devart.Shell;
    using static Devart.Shell.ServiceManager;
    using Devart.Shell.Wizards;
    using static Devart.SytaTor.DataExportImportRes;
    using static Devart.SytaTor.DataExportImportSR;

    internal class OdbcOptionsPage : WizardPage
    {
        #region Private Instance Fields

        /// <summary>
        /// Parsed form of the last accepted connection string. In DSN mode the text box is
        /// regenerated from it, and when typed text fails to parse, the box falls back to its
        /// value.
        /// </summary>
        private OdbcConnectionStringBuilder connectionStringBuilder = new OdbcConnectionStringBuilder();

        #endregion

        public OdbcOptionsPage(IWizard wizard) : base(wizard)
        {
            this.InitializeComponent();
            this.LocalizeComponent();
            // Fills the DSN list before the mode is applied, so DSN mode has a selection to build
            // from.
            this.bnRefresh.PerformClick();
            // Called while rbSystem is checked, so the page starts in DSN mode. The
            // connection-string box and the Build button start disabled.
            this.rbDataSource_CheckedChanged(this.rbSystem, new EventArgs());
        }

        #region Public Methods

        public override void SaveState()
        {
            base.SaveState();
            // GetConnectionString returns an empty string after showing a parse warning, so an
            // empty value can be stored here.
            base.Wizard.SetProperty("WizardPropertyOdbcConnectionString", this.GetConnectionString());
        }

        protected override void LoadStateInternal(bool isNewWizard)
        {
            base.LoadStateInternal(isNewWizard);
            if (isNewWizard)
            {
                this.edPassword.Text = string.Empty;
                this.edName.Text = string.Empty;
                OdbcConnectionStringBuilder connectionString = new OdbcConnectionStringBuilder((string)
                    base.Wizard.GetProperty("WizardPropertyOdbcConnectionString"));
                // Reloads the DSN list so that IndexOf below checks against the names registered
                // now.
                this.bnRefresh.PerformClick();
                // The index is -1 when the saved string has no Dsn or names a DSN that is no
                // longer registered.
                int index = string.IsNullOrEmpty(connectionString.Dsn) ? -1 : this.cbDsn.Properties.Items.IndexOf(connectionString.Dsn);
                object driverId;
                object driver;
                // A Driver or DriverId key, or a DSN missing from the list, cannot be shown as a
                // plain list choice, so connection-string mode is used. For example,
                // "Dsn=Sales;uid=bob" with Sales listed goes to DSN mode with Sales selected.
                if ((connectionString.TryGetValue("DriverId", out driverId) && driverId != null &&
                        !string.IsNullOrEmpty(driverId.ToString())) ||
                    (connectionString.TryGetValue("Driver", out driver) && driver != null &&
                        !string.IsNullOrEmpty(driver.ToString())) || index < 0)
                {
                    this.rbConnectionString.Checked = true;
                }
                else
                {
                    // Checking rbSystem and setting SelectedIndex each fire handlers that rewrite
                    // the text box via UpdateConnectionString.
                    this.rbSystem.Checked = true;
                    this.cbDsn.SelectedIndex = index;
                }
                // Runs last, so the text box ends up showing the saved string without pwd,
                // whatever the handlers above wrote.
                this.ApplyConnectionString(connectionString);
            }
        }

        #endregion

        #region Private Static Methods

        /// <summary>
        /// Opens a throwaway connection only to report success or the driver's error. Only
        /// OdbcException is caught here; finally closes the connection in every case. An empty
        /// string shows a warning and never connects.
        /// </summary>
        private static void TestConnection(string strOdbcConnect)
        {
            OdbcConnection connection = new OdbcConnection();
            string errMessage = string.Empty;

            try
            {
                if (strOdbcConnect.Length > 0)
                {
                    connection.ConnectionString = strOdbcConnect;
                    connection.Open();
                    Messages.ShowInformation(null, OdbcOptionsPage_ConnectionSuccess);
                }
                else
                {
                    errMessage = OdbcOptionsPage_NoProperties;
                    Messages.ShowWarning(null, errMessage);
                }
            }
            catch (OdbcException e)
            {
                errMessage = string.IsNullOrEmpty(e.Message) ? UnknownErrorOdbcConnect : e.Message;
                Messages.ShowError(null, errMessage);
            }
            finally
            {
                connection.Close();
            }
        }

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Parses the text box, then adds uid and pwd from the login fields, so non-empty fields
        /// set those keys. Empty fields leave any uid or pwd already in the text untouched.
        /// </summary>
        private string GetConnectionString()
        {
            OdbcConnectionStringBuilder conStrBld;
            try
            {
                conStrBld = new OdbcConnectionStringBuilder(this.edConnectionString.Text);
            }
            catch (ArgumentException e)
            {
                // The warning combines the DSN error text, a newline, and the parser's own
                // message.
                string errorMessage = string.Format(
                    CultureInfo.CurrentCulture, "{0}{1}{2}", OdbcOptionsPage_DSNError, Environment.NewLine, e.Message);
                Messages.ShowWarning(this, errorMessage);
                return string.Empty;
            }
            if (this.edName.Text.Length > 0)
            {
                conStrBld.Add("uid", this.edName.Text);
            }
            if (this.edPassword.Text.Length > 0)
            {
                conStrBld.Add("pwd", this.edPassword.Text);
            }
            return conStrBld.ConnectionString;
        }

        /// <summary>
        /// Connection-string mode reparses the typed text. DSN mode clears the builder and keeps
        /// only Dsn from the selection. Example: DSN "Sales" with user "bob" gives
        /// "Dsn=Sales;uid=bob". The password is never written here, so it never appears in the box.
        /// </summary>
        private void UpdateConnectionString()
        {
            if (this.rbConnectionString.Checked)
            {
                connectionStringBuilder.ConnectionString = this.edConnectionString.Text;
            }
            else
            {
                connectionStringBuilder.Clear();
                connectionStringBuilder.Add("Dsn", this.cbDsn.SelectedItem);
            }
            if (this.edName.Text.Length > 0)
            {
                connectionStringBuilder["uid"] = this.edName.Text;
            }
            this.edConnectionString.Text = connectionStringBuilder.ConnectionString;
        }

        /// <summary>
        /// Copies uid and pwd into the login fields and removes pwd from the passed builder itself,
        /// which may be the shared field. When uid is absent, the user name field is left
        /// unchanged.
        /// </summary>
        private void ApplyConnectionString(OdbcConnectionStringBuilder conStrBld)
        {
            object value;
            if (conStrBld.TryGetValue("uid", out value))
            {
                this.edName.Text = (string)value;
            }
            if (conStrBld.TryGetValue("pwd", out value))
            {
                this.edPassword.Text = (string)value;
                conStrBld.Remove("pwd");
            }
            // The text box shows the builder after pwd has been removed.
            this.edConnectionString.Text = conStrBld.ConnectionString;
        }

        #endregion

        #region Private Instance Methods

        /// <summary>
        /// Designer layout. rbSystem starts checked, both check edits share RadioGroupIndex 0 so
        /// they act as one radio group, and the password box masks its text.
        /// </summary>
        private void InitializeComponent()
        {
            this.edConnectionString = new DevExpress.XtraEditors.TextEdit();
            this.bnBuild = new DevExpress.XtraEditors.SimpleButton();
            this.gbSpecification = new DevExpress.XtraEditors.GroupControl();
            this.tlpDataSource = new TableLayoutPanel();
            this.rbSystem = new DevExpress.XtraEditors.CheckEdit();
            this.bnRefresh = new DevExpress.XtraEditors.SimpleButton();
            this.rbConnectionString = new DevExpress.XtraEditors.CheckEdit();
            this.cbDsn = new DevExpress.XtraEditors.ComboBoxEdit();
            this.gbLogin = new DevExpress.XtraEditors.GroupControl();
            this.tlpLogin = new TableLayoutPanel();
            this.lbName = new DevExpress.XtraEditors.LabelControl();
            this.edPassword = new DevExpress.XtraEditors.TextEdit();
            this.edName = new DevExpress.XtraEditors.TextEdit();
            this.lbPassword = new DevExpress.XtraEditors.LabelControl();
            this.bnTestConnection = new DevExpress.XtraEditors.SimpleButton();
            this.tlpLayout = new TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.edConnectionString)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edConnectionString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbSpecification)).BeginInit();
            this.gbSpecification.SuspendLayout();
            this.tlpDataSource.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.rbSystem)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbSystem.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbConnectionString)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbConnectionString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDsn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDsn.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbLogin)).BeginInit();
            this.gbLogin.SuspendLayout();
            this.tlpLogin.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edPassword)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edPassword.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edName.Properties)).BeginInit();
            this.tlpLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // edConnectionString
            // 
            this.edConnectionString.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.edConnectionString.Location = new System.Drawing.Point(16, 86);
            this.edConnectionString.Margin = new Padding(16, 0, 4, 0);
            this.edConnectionString.Name = "edConnectionString";
            this.edConnectionString.Size = new System.Drawing.Size(416, 20);
            this.edConnectionString.TabIndex = 1;
            this.edConnectionString.TextChanged += new System.EventHandler(this.edConnectionString_TextChanged);
            this.edConnectionString.Leave += new System.EventHandler(this.edConnectionString_Leave);
            // 
            // bnBuild
            // 
            this.bnBuild.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.bnBuild.Location = new System.Drawing.Point(436, 85);
            this.bnBuild.Margin = new Padding(0);
            this.bnBuild.Name = "bnBuild";
            this.bnBuild.Size = new System.Drawing.Size(100, 23);
            this.bnBuild.TabIndex = 2;
            this.bnBuild.Text = "B&uild...";
            this.bnBuild.Click += new System.EventHandler(this.bnBuild_Click);
            // 
            // gbSpecification
            // 
            this.gbSpecification.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.gbSpecification.AutoSize = true;
            this.gbSpecification.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gbSpecification.Controls.Add(this.tlpDataSource);
            this.gbSpecification.Location = new System.Drawing.Point(0, 0);
            this.gbSpecification.Margin = new Padding(0);
            this.gbSpecification.Name = "gbSpecification";
            this.gbSpecification.Padding = new Padding(8);
            this.gbSpecification.Size = new System.Drawing.Size(556, 147);
            this.gbSpecification.TabIndex = 3;
            this.gbSpecification.Text = "Data source specification";
            // 
            // tlpDataSource
            // 
            this.tlpDataSource.AutoSize = true;
            this.tlpDataSource.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpDataSource.ColumnCount = 2;
            this.tlpDataSource.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpDataSource.ColumnStyles.Add(new ColumnStyle());
            this.tlpDataSource.Controls.Add(this.rbSystem, 0, 0);
            this.tlpDataSource.Controls.Add(this.bnBuild, 1, 3);
            this.tlpDataSource.Controls.Add(this.bnRefresh, 1, 1);
            this.tlpDataSource.Controls.Add(this.edConnectionString, 0, 3);
            this.tlpDataSource.Controls.Add(this.rbConnectionString, 0, 2);
            this.tlpDataSource.Controls.Add(this.cbDsn, 0, 1);
            this.tlpDataSource.Dock = DockStyle.Fill;
            this.tlpDataSource.Location = new System.Drawing.Point(10, 29);
            this.tlpDataSource.Name = "tlpDataSource";
            this.tlpDataSource.RowCount = 4;
            this.tlpDataSource.RowStyles.Add(new RowStyle());
            this.tlpDataSource.RowStyles.Add(new RowStyle());
            this.tlpDataSource.RowStyles.Add(new RowStyle());
            this.tlpDataSource.RowStyles.Add(new RowStyle());
            this.tlpDataSource.Size = new System.Drawing.Size(536, 108);
            this.tlpDataSource.TabIndex = 5;
            // 
            // rbSystem
            // 
            this.rbSystem.EditValue = true;
            this.rbSystem.Location = new System.Drawing.Point(0, 0);
            this.rbSystem.Margin = new Padding(0, 0, 0, 8);
            this.rbSystem.Name = "rbSystem";
            this.rbSystem.Properties.AutoWidth = true;
            this.rbSystem.Properties.Caption = "Use system or user &data source name:";
            this.rbSystem.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbSystem.Properties.RadioGroupIndex = 0;
            this.rbSystem.Size = new System.Drawing.Size(207, 19);
            this.rbSystem.TabIndex = 0;
            this.rbSystem.CheckedChanged += this.rbDataSource_CheckedChanged;
            // 
            // bnRefresh
            // 
            this.bnRefresh.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.bnRefresh.Margin = new Padding(0);
            this.bnRefresh.Name = "bnRefresh";
            this.bnRefresh.Size = new System.Drawing.Size(100, 23);
            this.bnRefresh.TabIndex = 4;
            this.bnRefresh.Text = "&Refresh";
            this.bnRefresh.Click += new System.EventHandler(this.bnRefresh_Click);
            // 
            // rbConnectionString
            // 
            this.rbConnectionString.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.rbConnectionString.Location = new System.Drawing.Point(0, 58);
            this.rbConnectionString.Margin = new Padding(0, 8, 0, 8);
            this.rbConnectionString.Name = "rbConnectionString";
            this.rbConnectionString.Properties.AutoWidth = true;
            this.rbConnectionString.Properties.Caption = "Use a c&onnection string:";
            this.rbConnectionString.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.rbConnectionString.Properties.RadioGroupIndex = 0;
            this.rbConnectionString.Size = new System.Drawing.Size(138, 19);
            this.rbConnectionString.TabIndex = 1;
            this.rbConnectionString.TabStop = false;
            this.rbConnectionString.CheckedChanged += this.rbDataSource_CheckedChanged;
            // 
            // cbDsn
            // 
            this.cbDsn.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            this.cbDsn.Location = new System.Drawing.Point(16, 28);
            this.cbDsn.Margin = new Padding(16, 0, 4, 0);
            this.cbDsn.Name = "cbDsn";
            this.cbDsn.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(
                DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbDsn.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbDsn.Size = new System.Drawing.Size(416, 20);
            this.cbDsn.TabIndex = 2;
            this.cbDsn.SelectedIndexChanged += new System.EventHandler(this.DataSource_Changed);
            // 
            // gbLogin
            // 
            this.gbLogin.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.gbLogin.AutoSize = true;
            this.gbLogin.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.gbLogin.Controls.Add(this.tlpLogin);
            this.gbLogin.Location = new System.Drawing.Point(0, 155);
            this.gbLogin.Margin = new Padding(0, 8, 0, 0);
            this.gbLogin.Name = "gbLogin";
            this.gbLogin.Padding = new Padding(8);
            this.gbLogin.Size = new System.Drawing.Size(556, 87);
            this.gbLogin.TabIndex = 4;
            this.gbLogin.Text = "Login information";
            // 
            // tlpLogin
            // 
            this.tlpLogin.AutoSize = true;
            this.tlpLogin.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tlpLogin.ColumnCount = 2;
            this.tlpLogin.ColumnStyles.Add(new ColumnStyle());
            this.tlpLogin.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpLogin.Controls.Add(this.lbName, 0, 0);
            this.tlpLogin.Controls.Add(this.edPassword, 1, 1);
            this.tlpLogin.Controls.Add(this.edName, 1, 0);
            this.tlpLogin.Controls.Add(this.lbPassword, 0, 1);
            this.tlpLogin.Dock = DockStyle.Fill;
            this.tlpLogin.Location = new System.Drawing.Point(10, 29);
            this.tlpLogin.Margin = new Padding(8, 8, 8, 0);
            this.tlpLogin.Name = "tlpLogin";
            this.tlpLogin.RowCount = 2;
            this.tlpLogin.RowStyles.Add(new RowStyle());
            this.tlpLogin.RowStyles.Add(new RowStyle());
            this.tlpLogin.Size = new System.Drawing.Size(536, 48);
            this.tlpLogin.TabIndex = 5;
            // 
            // lbName
            // 
            this.lbName.Anchor = AnchorStyles.Left;
            this.lbName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbName.Location = new System.Drawing.Point(0, 3);
            this.lbName.Margin = new Padding(0, 0, 4, 8);
            this.lbName.Name = "lbName";
            this.lbName.Padding = new Padding(0, 0, 4, 0);
            this.lbName.Size = new System.Drawing.Size(59, 13);
            this.lbName.TabIndex = 1;
            this.lbName.Text = "U&ser name:";
            // 
            // edPassword
            // 
            this.edPassword.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.edPassword.Location = new System.Drawing.Point(63, 28);
            this.edPassword.Margin = new Padding(0);
            this.edPassword.Name = "edPassword";
            this.edPassword.Properties.UseSystemPasswordChar = true;
            this.edPassword.Size = new System.Drawing.Size(473, 20);
            this.edPassword.TabIndex = 4;
            this.edPassword.GotFocus += new System.EventHandler(this.edPassword_GotFocus);
            // 
            // edName
            // 
            this.edName.Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top;
            this.edName.Location = new System.Drawing.Point(63, 0);
            this.edName.Margin = new Padding(0, 0, 0, 8);
            this.edName.Name = "edName";
            this.edName.Size = new System.Drawing.Size(473, 20);
            this.edName.TabIndex = 2;
            this.edName.Leave += new System.EventHandler(this.DataSource_Changed);
            // 
            // lbPassword
            // 
            this.lbPassword.Anchor = AnchorStyles.Left;
            this.lbPassword.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
            this.lbPassword.Location = new System.Drawing.Point(0, 31);
            this.lbPassword.Margin = new Padding(0, 0, 4, 0);
            this.lbPassword.Name = "lbPassword";
            this.lbPassword.Padding = new Padding(0, 0, 4, 0);
            this.lbPassword.Size = new System.Drawing.Size(54, 13);
            this.lbPassword.TabIndex = 3;
            this.lbPassword.Text = "&Password:";
            // 
            // bnTestConnection
            // 
            this.bnTestConnection.Anchor = AnchorStyles.Right | AnchorStyles.Top;
            this.bnTestConnection.Location = new System.Drawing.Point(446, 250);
            this.bnTestConnection.Margin = new Padding(0, 8, 0, 0);
            this.bnTestConnection.Name = "bnTestConnection";
            this.bnTestConnection.Size = new System.Drawing.Size(100, 23);
            this.bnTestConnection.TabIndex = 5;
            this.bnTestConnection.Text = "&Test Connection";
            this.bnTestConnection.Click += new System.EventHandler(this.bnTestConnection_Click);
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 1;
            this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.tlpLayout.Controls.Add(this.gbLogin, 0, 1);
            this.tlpLayout.Controls.Add(this.gbSpecification, 0, 0);
            this.tlpLayout.Controls.Add(this.bnTestConnection, 0, 2);
            this.tlpLayout.Dock = DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(8, 8);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 3;
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle());
            this.tlpLayout.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            this.tlpLayout.Size = new System.Drawing.Size(556, 314);
            this.tlpLayout.TabIndex = 7;
            // 
            // OdbcOptionsPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tlpLayout);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "OdbcOptionsPage";
            this.Padding = new Padding(8);
            this.Size = new System.Drawing.Size(572, 330);
            ((System.ComponentModel.ISupportInitialize)(this.edConnectionString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edConnectionString)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbSpecification)).EndInit();
            this.gbSpecification.ResumeLayout(false);
            this.gbSpecification.PerformLayout();
            this.tlpDataSource.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.rbSystem.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbSystem)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbConnectionString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.rbConnectionString)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDsn.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDsn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gbLogin)).EndInit();
            this.gbLogin.ResumeLayout(false);
            this.gbLogin.PerformLayout();
            this.tlpLogin.ResumeLayout(false);
            this.tlpLogin.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edPassword.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edPassword)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edName)).EndInit();
            this.tlpLayout.ResumeLayout(false);
            this.tlpLayout.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Replaces the designer's literal captions with resource strings; it must run after
        /// InitializeComponent has created the controls.
        /// </summary>
        private void LocalizeComponent()
        {
            this.bnBuild.Text = OdbcOptionsPage_bnBuild_Text;
            this.gbSpecification.Text = OdbcOptionsPage_gbSpecification_Text;
            this.bnRefresh.Text = OdbcOptionsPage_bnRefresh_Text;
            this.gbLogin.Text = OdbcOptionsPage_gbLogin_Text;
            this.lbPassword.Text = OdbcOptionsPage_lbPassword_Text;
            this.lbName.Text = OdbcOptionsPage_lbName_Text;
            this.bnTestConnection.Text = OdbcOptionsPage_bnTestConnection_Text;
            this.rbSystem.Properties.Caption = OdbcOptionsPage_rbSystem_Properties_Caption;
            this.rbConnectionString.Properties.Caption = OdbcOptionsPage_rbConnectionString_Properties_Caption;
        }

        #endregion

        #region Event Handling Methods

        private void bnBuild_Click(object sender, EventArgs e)
        {
            // Disables Back/Finish and the page while the native dialog is open; the finally block
            // re-enables them even if the call throws.
            base.Wizard.SetButtonsState(WizardButtons.BackAndFinishButtons, false);
            this.Enabled = false;
            string connectionString;
            try
            {
                connectionString = OdbcNative.CompleteConnectionString(Devart.Shell.ServiceManager.Windows.DialogOwner.Handle);
            }
            finally
            {
                this.Enabled = true;
                base.Wizard.SetButtonsState(WizardButtons.BackAndFinishButtons, true);
            }
            // A null result is reported as a DSN error, and an empty result returns with the page
            // unchanged.
            if (connectionString == null)
            {
                Messages.ShowWarning(this, OdbcOptionsPage_DSNError);
                return;
            }
            if (connectionString.Length == 0)
            {
                return;
            }
            // Strips surrounding carriage returns and line feeds before parsing.
            connectionString = connectionString.Trim(new[] {'\r', '\n'});
            try
            {
                this.edConnectionString.Text = connectionString;
                this.connectionStringBuilder.ConnectionString = connectionString;
            }
            catch (ArgumentException ex)
            {
                string errorMessage = string.Format(
                    CultureInfo.CurrentCulture, "{0}{1}{2}", OdbcOptionsPage_DSNError, Environment.NewLine, ex.Message);
                Messages.ShowWarning(this, errorMessage);
                return;
            }
            // When no DSN is selected, reloads the list and selects the built string's Dsn;
            // IndexOf gives -1 if the string has none.
            if (this.cbDsn.SelectedIndex < 0)
            {
                this.bnRefresh.PerformClick();
                this.cbDsn.SelectedIndex = this.cbDsn.Properties.Items.IndexOf(this.connectionStringBuilder["Dsn"]);
            }
            if (this.edConnectionString.Text.Length > 0)
            {
                // Moves uid and pwd into the login fields and rewrites the box without pwd, then
                // makes the list follow the Dsn key.
                this.ApplyConnectionString(this.connectionStringBuilder);
                this.cbDsn.SelectedIndex = this.cbDsn.Properties.Items.IndexOf(this.connectionStringBuilder["Dsn"]);
            }
        }

        /// <summary>
        /// Reloads registered DSN names and selects the first one, which fires DataSource_Changed.
        /// An empty list leaves nothing selected.
        /// </summary>
        private void bnRefresh_Click(object sender, EventArgs e)
        {
            this.cbDsn.Properties.Items.Clear();
            this.cbDsn.Properties.Items.AddRange(OdbcNative.GetDataSourceNames());
            if (this.cbDsn.Properties.Items.Count > 0)
            {
                this.cbDsn.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Sets which controls are enabled for the checked mode; when DSN mode is active, it also
        /// rebuilds the text box from the list.
        /// </summary>
        private void rbDataSource_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler. The checked state decides the mode: only
            // a checked rbConnectionString enables the free-text controls.
            bool enabled = this.rbConnectionString.Checked;
            this.edConnectionString.Enabled = enabled;
            this.bnBuild.Enabled = enabled;
            this.cbDsn.Enabled = !enabled;
            this.bnRefresh.Enabled = !enabled;

            if (!enabled)
            {
                this.UpdateConnectionString();
            }
        }

        private void bnTestConnection_Click(object sender, EventArgs e)
        {
            TestConnection(this.GetConnectionString());
        }

        /// <summary>
        /// Validates typed text when focus leaves the box. On a parse error it shows the message
        /// and restores the last accepted string from the shared builder; otherwise it adopts the
        /// text and moves uid and pwd into the login fields.
        /// </summary>
        private void edConnectionString_Leave(object sender, EventArgs e)
        {
            try
            {
                new OdbcConnectionStringBuilder(this.edConnectionString.Text);
            }
            catch (ArgumentException ex)
            {
                Messages.ShowError(this, ex.Message);
                this.edConnectionString.Text = this.connectionStringBuilder.ConnectionString;
                return;
            }
            this.connectionStringBuilder.ConnectionString = this.edConnectionString.Text;
            this.ApplyConnectionString(this.connectionStringBuilder);
        }

        private void edConnectionString_TextChanged(object sender, EventArgs e)
        {
            this.UpdateButtons();
        }

        /// <summary>
        /// Shared by the DSN list's selection change and by leaving the user name box, so either
        /// change rebuilds the text box.
        /// </summary>
        private void DataSource_Changed(object sender, EventArgs e)
        {
            this.UpdateConnectionString();
        }

        /// <summary>
        /// Selects the whole masked password so that typing replaces it.
        /// </summary>
        private void edPassword_GotFocus(object sender, EventArgs e)
        {
            this.edPassword.SelectAll();
        }

        #region Private Instance Fields

        private DevExpress.XtraEditors.TextEdit edConnectionString;
        private DevExpress.XtraEditors.GroupControl gbSpecification;
        private DevExpress.XtraEditors.CheckEdit rbConnectionString;
        private DevExpress.XtraEditors.CheckEdit rbSystem;
        private DevExpress.XtraEditors.SimpleButton bnRefresh;
        private DevExpress.XtraEditors.ComboBoxEdit cbDsn;
        private DevExpress.XtraEditors.GroupControl gbLogin;
        private DevExpress.XtraEditors.TextEdit edPassword;
        private DevExpress.XtraEditors.TextEdit edName;
        private DevExpress.XtraEditors.LabelControl lbPassword;
        private DevExpress.XtraEditors.LabelControl lbName;
        private DevExpress.XtraEditors.SimpleButton bnTestConnection;
        private DevExpress.XtraEditors.SimpleButton bnBuild;
        private TableLayoutPanel tlpLogin;
        private TableLayoutPanel tlpLayout;
        private TableLayoutPanel tlpDataSource;

        #endregion

        #endregion
    }
}
