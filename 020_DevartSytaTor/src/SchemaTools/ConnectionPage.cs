/*
 * Builds a wizard page where the user picks a file, a connection, a database and, optionally, a
 * file encoding, and stores those choices through abstract properties that subclasses map onto
 * their wizard. On reload, LoadStateInternal fills the connection list, shows and fills the
 * encoding list when UseEncodings is on, and picks the wizard's connection or the provider's
 * default one. SaveState copies the control values back. Changing the connection, typing a file
 * name or browsing for a file all end in UpdateButtons, so CanContinue is checked again after each
 * edit. The encodings list and the encoding combo items share indexes, and SaveState relies on
 * that.
 */
using System.Windows.Forms;
using Devart.SytaTor.Wizards;
#region Using Directives

using System;
using System.IO;
using System.Text;
using System.ComponentModel;
using Ionic.Zip;
using System.Collections;
using System.Collections.Generic;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Common.Utils;
using Devart.Shell.Wizards;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.UI;
using Devart.SytaTor.UI.Interfaces;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Controls;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

#endregion
namespace Devart.SytaTor.SchemaTools
{
  /// <summary>
  /// Base wizard page for choosing a file and connection options.
  /// </summary>
  public abstract class ConnectionPage : WizardPage
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private readonly Container components;
    #region UI

    protected TableLayoutPanel tlpConnectionDatabasePanel;
    private TableLayoutPanel tlpTopPanel;
    private ConnectionComboBox cbConnection;
    private DatabaseComboBox cbDatabase;
    protected TableLayoutPanel tlpSelectFilePanel;
    protected ButtonEdit edFileName;
    protected LabelControl lbConnection;
    protected LabelControl lbDatabase;
    protected LabelControl lbFileName;
    protected LabelControl lbFileEncoding;
    protected ComboBoxEdit cbFileEncoding;

    #endregion
    /// <summary>
    /// Folder the file dialog opens in when the typed path gives no usable folder; it is updated
    /// after each confirmed browse.
    /// </summary>
    protected string initialDirectory;
    /// <summary>
    /// Re-entrancy guard for cbConnection_SelectedIndexChanged, so changes made while it runs do
    /// not start it again.
    /// </summary>
    private bool handlingConnectionCombo;
    private SytaTorWizard wizard;
    private IDataConnectionService connectionManager;
    private bool initDatabase;
    /// <summary>
    /// System encodings, filled by InitEncodingsList in the same order as the items of
    /// cbFileEncoding, so a combo index is also an index into this list.
    /// </summary>
    List<EncodingInfo> encodings;

    /// <summary>
    /// Database name property.
    /// </summary>
    protected abstract string DatabaseName { get; set; }

    /// <summary>
    /// Connection name property.
    /// </summary>
    protected abstract string ConnectionName { get; set; }

    /// <summary>
    /// File encoding.
    /// </summary>
    protected abstract Encoding FileEncoding { get; set; }

    /// <summary>
    /// Dialog to select file.
    /// </summary>
    protected abstract FileDialog FileDialog { get; }

    /// <summary>
    /// Creates a new instance.
    /// </summary>
    /// <param name="wizard">Wizard.</param>
    protected ConnectionPage(IWizard wizard)
      : base(wizard)
    {
      // Controls are created first, because every later line in the constructor reads or writes
      // them.
      InitializeComponent();
      InitialializeLocalizableText();
      ActiveControl = edFileName;

      // The page only works inside a SytaTorWizard; any other wizard type makes this cast throw
      // during construction.
      this.wizard = (SytaTorWizard) Wizard;

      cbConnection.Provider = this.wizard.Provider;
      cbDatabase.Presenter = ServiceManager.GetContainer(this.wizard.Provider).Resolve<IDatabaseComboBoxPresenter>();

      if (CustomDatabases)
        cbDatabase.ObjectsGetter = GetCustomDatabases;

      // Runs after the localized text is set, so a "Database" property on the wizard replaces that
      // label's text.
      if (wizard.IsPropertySupported("Database"))
        lbDatabase.Text = (string) wizard.GetProperty("Database");

      InitDatabase = true;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        // Clears the delegate that the constructor attached, so the combo no longer holds a
        // reference to this page.
        if (cbDatabase != null && CustomDatabases)
          cbDatabase.ObjectsGetter = null;
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }
        /// <summary>
    /// Specifies whether or not to initialize the default database on wizard load.
    /// </summary>
    public bool InitDatabase
    {
      get
      {
        return initDatabase;
      }
      set
      {
        initDatabase = value;
      }
    }

    /// <summary>
    /// Specifies whether or not to use custom databases.
    /// </summary>
    protected virtual bool CustomDatabases
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// Specifies whether or not to use file encodings.
    /// </summary>
    protected virtual bool UseEncodings
    {
      get
      {
        return false;
      }
    }

    /// <summary>
    /// <see cref="WizardPage.CanContinue"/>
    /// </summary>
    protected override bool CanContinue
    {
      get
      {
        // A connection counts as chosen only when its index is above zero, so the first combo
        // entry never lets the page continue.
        return (!string.IsNullOrEmpty(edFileName.Text) && (cbConnection.SelectedIndex > 0));
      }
    }

    /// <summary>
    /// Connection chooser.
    /// </summary>
    protected ComboBoxEdit ConnectionControl
    {
      get
      {
        return cbConnection;
      }
    }

    /// <summary>
    /// Database chooser. 
    /// </summary>
    protected DatabaseComboBox DatabaseControl
    {
      get
      {
        return cbDatabase;
      }
    }

    private IDataConnectionService ConnectionManager
    {
      get
      {
        // The service is looked up on first use and then cached in the field.
        if (connectionManager == null)
          connectionManager = ServiceManager.GetService<IDataConnectionService>();
        return connectionManager;
      }
    }

    protected virtual ICollection GetCustomDatabases(bool force)
    {
        // Returns no databases here; it is called only when a subclass turns on CustomDatabases.
        return null;
    }

    /// <summary>
    /// <see cref="WizardPage.LoadStateInternal"/>
    /// </summary>
    protected override void LoadStateInternal(bool reload)
    {
      base.LoadStateInternal(reload);
            // The controls are filled only on a reload; other loads leave them as they are.
            if (!reload)
                return;

            // The database combo stays disabled until a subclass enables it; SchemaConnectionPage
            // sets it from its wizard after this runs.
            cbDatabase.Enabled = false; 
            cbConnection.InitializeConnections();
      
      if (UseEncodings)
      {
        lbFileEncoding.Visible = true;
        cbFileEncoding.Visible = true;
        InitEncodingsList();
      }
 
      // Starts from the wizard's current connection; when there is none, the method falls back to
      // the provider's default.
      HandleConnectionChanging(wizard.ConnectionSupport);
        }

    /// <summary>
    /// <see cref="WizardPage.SaveState"/>
    /// </summary>
    public override void SaveState()
    {
      base.SaveState();

      ConnectionName = cbConnection.Text;
      DatabaseName = cbDatabase.Text;
        
      if (UseEncodings)
      {
        // Uses the selected combo index directly as a list index, so InitEncodingsList must have
        // run before this point.
        var info = encodings[cbFileEncoding.SelectedIndex];
        FileEncoding = Encoding.GetEncoding(info.CodePage);
      }
    }

    protected string GetConnectionDatabase()
    {
      IDataConnectionSupport connectionSupport = ((SytaTorWizard) Wizard).ConnectionSupport;
      // Without connection support the result is an empty string, not null.
      if (connectionSupport != null)
        return connectionSupport.Database;
      return string.Empty;
    }

    /// <summary>
    /// Updates encoding info according to the specified file.
    /// </summary>
    /// <param name="fileName">File name.</param>
    protected virtual void UpdateFileInfo(string fileName)
    {
      if (UseEncodings)
      {
        Encoding encoding = FileUtils.GetFileEncoding(fileName);
        SetEncoding(encoding);
      }
    }

    /// <summary>
    /// Sets the specified encoding.
    /// </summary>
    /// <param name="encoding">Encoding.</param>
    protected void SetEncoding(Encoding encoding)
    {
      // Searches for the list entry with the same code page. If the encoding is null or has no
      // match, the current selection stays as it is.
      for (int i = 0; i < encodings.Count; i++)
      {
        EncodingInfo info = encodings[i];
        if (encoding != null && info.CodePage == encoding.CodePage)
        {
          cbFileEncoding.SelectedIndex = i;
          break;
        }
      }
    }

    /// <summary>
    /// Called upon the file name changing.
    /// </summary>
    protected virtual void OnFileNameChanged()
    {
      // The buttons update before any check of the file, so the Continue state follows every
      // keystroke.
      UpdateButtons();

      string fileName = edFileName.Text;
      // Encoding detection runs only for a file that exists on disk; a partial or unknown path
      // leaves the encoding alone.
      if (File.Exists(fileName))
        UpdateFileInfo(fileName);
    }

    /// <summary>
    /// Called upon browsing for a file.
    /// </summary>
    /// <returns>Dialog result.</returns>
    protected virtual DialogResult OnBrowse()
    {
      FileDialog dlg = FileDialog;
      string dir, filename;
      // Splits the typed path into folder and file name, so the dialog can start from what the
      // user already entered.
      FileUtils.DecomposePath(edFileName.Text, out dir, out filename);

      // A folder that exists and differs from the remembered one takes priority; otherwise the
      // remembered initialDirectory is used.
      if (initialDirectory != dir && Directory.Exists(dir))
        dlg.InitialDirectory = dir;
      else
        dlg.InitialDirectory = initialDirectory;
      dlg.FileName = filename;

      dlg.FilterIndex = 0;
      DialogResult result = dlg.ShowDialog();
      if (result == DialogResult.OK)
      {
        // Setting the text raises TextChanged, which runs OnFileNameChanged before the folder is
        // remembered on the next line.
        edFileName.Text = dlg.FileName;
        initialDirectory = Path.GetDirectoryName(dlg.FileName);
      }
      return result;
    }

    private void HandleConnectionChanging(IDataConnectionSupport connectionSupport)
    {
      if (connectionSupport == null)
      {
        // No connection was given, so the provider's default connection is used; if that is also
        // missing, nothing is selected.
        var defaultConnection =
          ServiceManager.GetService<IDataConnectionService>().GetDefaultConnection(wizard.Provider);
        if (defaultConnection != null)
          connectionSupport = defaultConnection.ConnectionSupport;
      } 
      if (connectionSupport != null)
      {
        // The same connection support goes to the combo, the wizard and the database combo, so all
        // three stay in step.
        cbConnection.SetValue(connectionSupport.DataConnection);
        wizard.ConnectionSupport = connectionSupport;
        cbDatabase.ConnectionSupport = connectionSupport;
      }

      if ((InitDatabase) && (connectionSupport != null))
      {
        // With no stored name, the connection's own database is shown (null becomes empty), and
        // the shown text is saved as DatabaseName. Otherwise the stored name is selected again.
        if (string.IsNullOrEmpty(DatabaseName))
        {
          cbDatabase.SetValue(connectionSupport.Database ?? string.Empty);
          DatabaseName = cbDatabase.Text;
        }
        else
        {
          cbDatabase.SetValue(DatabaseName);
        }
      }
      UpdateButtons();
    }

    private void InitEncodingsList()
    {
      // The item list is rebuilt from scratch, so repeated reloads do not add duplicate entries.
      cbFileEncoding.Properties.Items.Clear();

      encodings = FileUtils.GetSystemEncodings(true);
      int count = encodings.Count;
      int index = 0;
      Encoding encoding = FileEncoding;
      for (int i = 0; i < count; i++)
      {
        EncodingInfo info = encodings[i];
        // The last entry whose code page matches FileEncoding becomes the selection. When none
        // matches or FileEncoding is null, index stays 0 and the first encoding is selected.
        if (encoding != null && info.CodePage == encoding.CodePage)
          index = i;
        cbFileEncoding.Properties.Items.Add(
          string.Format("{0} - Codepage {1}", info.DisplayName, info.CodePage));
      }
      cbFileEncoding.SelectedIndex = index;
    }

    #region UI

    /// <summary>
    /// <para>Required method for Designer support. Do not modify the contents of this method with the code editor.</para>
    /// </summary>
    private void InitializeComponent()
        {
            this.tlpConnectionDatabasePanel = new System.Windows.Forms.TableLayoutPanel();
            this.cbDatabase = new Devart.SytaTor.Controls.DatabaseComboBox();
            this.cbConnection = new Devart.SytaTor.Controls.ConnectionComboBox();
            this.lbDatabase = new DevExpress.XtraEditors.LabelControl();
            this.lbConnection = new DevExpress.XtraEditors.LabelControl();
            this.tlpSelectFilePanel = new System.Windows.Forms.TableLayoutPanel();
            this.lbFileName = new DevExpress.XtraEditors.LabelControl();
            this.edFileName = new DevExpress.XtraEditors.ButtonEdit();
            this.tlpTopPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lbFileEncoding = new DevExpress.XtraEditors.LabelControl();
            this.cbFileEncoding = new DevExpress.XtraEditors.ComboBoxEdit();
            this.tlpConnectionDatabasePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDatabase)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbConnection)).BeginInit();
            this.tlpSelectFilePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edFileName)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.edFileName.Properties)).BeginInit();
            this.tlpTopPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileEncoding)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileEncoding.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // tlpConnectionDatabasePanel
            // 
            this.tlpConnectionDatabasePanel.AutoSize = true;
            this.tlpConnectionDatabasePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpConnectionDatabasePanel.ColumnCount = 2;
            this.tlpConnectionDatabasePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpConnectionDatabasePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.tlpConnectionDatabasePanel.Controls.Add(this.cbDatabase, 1, 1);
            this.tlpConnectionDatabasePanel.Controls.Add(this.cbConnection, 0, 1);
            this.tlpConnectionDatabasePanel.Controls.Add(this.lbDatabase, 1, 0);
            this.tlpConnectionDatabasePanel.Controls.Add(this.lbConnection, 0, 0);
            this.tlpConnectionDatabasePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpConnectionDatabasePanel.Location = new System.Drawing.Point(0, 0);
            this.tlpConnectionDatabasePanel.Name = "tlpConnectionDatabasePanel";
            this.tlpConnectionDatabasePanel.Padding = new System.Windows.Forms.Padding(8, 8, 8, 0);
            this.tlpConnectionDatabasePanel.RowCount = 2;
            this.tlpConnectionDatabasePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConnectionDatabasePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpConnectionDatabasePanel.Size = new System.Drawing.Size(488, 45);
            this.tlpConnectionDatabasePanel.TabIndex = 6;
            // 
            // cbDatabase
            // 
            this.cbDatabase.CanBeEmpty = false;
            this.cbDatabase.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbDatabase.ForceRefresh = true;
            this.cbDatabase.Initialized = false;
            this.cbDatabase.Location = new System.Drawing.Point(248, 25);
            this.cbDatabase.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            this.cbDatabase.Name = "cbDatabase";
            this.cbDatabase.ObjectsGetter = null;
            this.cbDatabase.Properties.ActiveItem = "<Refresh...>";
            this.cbDatabase.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbDatabase.Properties.Initialized = false;
            this.cbDatabase.Properties.Items.AddRange(new DevExpress.XtraEditors.Controls.ImageComboBoxItem[] {
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("<Refresh...>", "<Refresh...>", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("<Refresh...>", "<Refresh...>", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("<Refresh...>", "<Refresh...>", -1),
            new DevExpress.XtraEditors.Controls.ImageComboBoxItem("<Refresh...>", "<Refresh...>", -1)});
            this.cbDatabase.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbDatabase.Size = new System.Drawing.Size(232, 20);
            this.cbDatabase.TabIndex = 3;
            // 
            // cbConnection
            // 
            this.cbConnection.CanBeEmpty = false;
            this.cbConnection.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbConnection.EditValue = "";
            this.cbConnection.ForceRefresh = true;
            this.cbConnection.Initialized = false;
            this.cbConnection.Location = new System.Drawing.Point(8, 25);
            this.cbConnection.Margin = new System.Windows.Forms.Padding(0, 0, 4, 0);
            this.cbConnection.Name = "cbConnection";
            this.cbConnection.ObjectsGetter = null;
            this.cbConnection.Provider = new System.Guid("00000000-0000-0000-0000-000000000000");
            this.cbConnection.Size = new System.Drawing.Size(232, 20);
            this.cbConnection.TabIndex = 1;
            this.cbConnection.ManagerShow += new System.EventHandler<Devart.Shell.EventArgs<bool>>(this.cbConnection_ManagerShow);
            this.cbConnection.SelectedIndexChanged += new System.EventHandler(this.cbConnection_SelectedIndexChanged);
            // 
            // lbDatabase
            // 
            this.lbDatabase.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbDatabase.Location = new System.Drawing.Point(250, 8);
            this.lbDatabase.Margin = new System.Windows.Forms.Padding(6, 0, 0, 4);
            this.lbDatabase.Name = "lbDatabase";
            this.lbDatabase.Size = new System.Drawing.Size(41, 13);
            this.lbDatabase.TabIndex = 2;
            this.lbDatabase.Text = "&Schema:";
            // 
            // lbConnection
            // 
            this.lbConnection.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbConnection.Location = new System.Drawing.Point(10, 8);
            this.lbConnection.Margin = new System.Windows.Forms.Padding(2, 0, 0, 0);
            this.lbConnection.Name = "lbConnection";
            this.lbConnection.Size = new System.Drawing.Size(58, 13);
            this.lbConnection.TabIndex = 0;
            this.lbConnection.Text = "C&onnection:";
            // 
            // tlpSelectFilePanel
            // 
            this.tlpSelectFilePanel.AutoSize = true;
            this.tlpSelectFilePanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpSelectFilePanel.ColumnCount = 1;
            this.tlpSelectFilePanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpSelectFilePanel.Controls.Add(this.lbFileName, 0, 0);
            this.tlpSelectFilePanel.Controls.Add(this.edFileName, 0, 1);
            this.tlpSelectFilePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpSelectFilePanel.Location = new System.Drawing.Point(0, 45);
            this.tlpSelectFilePanel.Name = "tlpSelectFilePanel";
            this.tlpSelectFilePanel.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.tlpSelectFilePanel.RowCount = 2;
            this.tlpSelectFilePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpSelectFilePanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpSelectFilePanel.Size = new System.Drawing.Size(488, 45);
            this.tlpSelectFilePanel.TabIndex = 5;
            // 
            // lbFileName
            // 
            this.lbFileName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbFileName.Location = new System.Drawing.Point(10, 8);
            this.lbFileName.Margin = new System.Windows.Forms.Padding(2, 4, 0, 4);
            this.lbFileName.Name = "lbFileName";
            this.lbFileName.Size = new System.Drawing.Size(49, 13);
            this.lbFileName.TabIndex = 4;
            this.lbFileName.Text = "&File name:";
            // 
            // edFileName
            // 
            this.edFileName.Dock = System.Windows.Forms.DockStyle.Fill;
            this.edFileName.EditValue = "";
            this.edFileName.Location = new System.Drawing.Point(8, 25);
            this.edFileName.Margin = new System.Windows.Forms.Padding(0);
            this.edFileName.Name = "edFileName";
            this.edFileName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
            this.edFileName.Size = new System.Drawing.Size(472, 20);
            this.edFileName.TabIndex = 5;
            this.edFileName.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edFileName_ButtonClick);
            this.edFileName.TextChanged += new System.EventHandler(this.edFileName_TextChanged);
            // 
            // tlpTopPanel
            // 
            this.tlpTopPanel.AutoSize = true;
            this.tlpTopPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tlpTopPanel.ColumnCount = 1;
            this.tlpTopPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpTopPanel.Controls.Add(this.lbFileEncoding, 0, 0);
            this.tlpTopPanel.Controls.Add(this.cbFileEncoding, 0, 1);
            this.tlpTopPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.tlpTopPanel.Location = new System.Drawing.Point(0, 90);
            this.tlpTopPanel.Name = "tlpFileEncodingPanel";
            this.tlpTopPanel.Padding = new System.Windows.Forms.Padding(8, 0, 8, 0);
            this.tlpTopPanel.RowCount = 2;
            this.tlpTopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTopPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpTopPanel.Size = new System.Drawing.Size(488, 45);
            this.tlpTopPanel.TabIndex = 4;
            // 
            // lbFileEncoding
            // 
            this.lbFileEncoding.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.lbFileEncoding.Location = new System.Drawing.Point(10, 8);
            this.lbFileEncoding.Margin = new System.Windows.Forms.Padding(2, 8, 0, 4);
            this.lbFileEncoding.Name = "lbFileEncoding";
            this.lbFileEncoding.Size = new System.Drawing.Size(66, 13);
            this.lbFileEncoding.TabIndex = 7;
            this.lbFileEncoding.Text = "File &encoding:";
            this.lbFileEncoding.Visible = false;
            // 
            // cbFileEncoding
            // 
            this.cbFileEncoding.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbFileEncoding.EditValue = "";
            this.cbFileEncoding.Location = new System.Drawing.Point(8, 25);
            this.cbFileEncoding.Margin = new System.Windows.Forms.Padding(0);
            this.cbFileEncoding.Name = "cbFileEncoding";
            this.cbFileEncoding.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.cbFileEncoding.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.cbFileEncoding.Size = new System.Drawing.Size(472, 20);
            this.cbFileEncoding.TabIndex = 8;
            this.cbFileEncoding.Visible = false;
            // 
            // ConnectionPage
            // 
            this.Controls.Add(this.tlpTopPanel);
            this.Controls.Add(this.tlpSelectFilePanel);
            this.Controls.Add(this.tlpConnectionDatabasePanel);
            this.Location = new System.Drawing.Point(0, 0);
            this.Name = "ConnectionPage";
            this.Size = new System.Drawing.Size(488, 344);
            this.tlpConnectionDatabasePanel.ResumeLayout(false);
            this.tlpConnectionDatabasePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbDatabase.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbDatabase)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbConnection)).EndInit();
            this.tlpSelectFilePanel.ResumeLayout(false);
            this.tlpSelectFilePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.edFileName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.edFileName)).EndInit();
            this.tlpTopPanel.ResumeLayout(false);
            this.tlpTopPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileEncoding.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.cbFileEncoding)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

    private void InitialializeLocalizableText()
    {
      lbConnection.Text = SchemaToolsRes.ConnectionPage_lbConnection_Text;
      lbDatabase.Text = SchemaToolsRes.ConnectionPage_lbDatabase_Text;
      lbFileName.Text = SchemaToolsRes.ConnectionPage_lbFileName_Text;
      lbFileEncoding.Text = SchemaToolsRes.ConnectionPage_lbFileEncoding_Text;
    }

    #endregion

    #region Handlers

    private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
    {
      // Ignores changes made by the page itself, whether from a nested call or during loading.
      if (!handlingConnectionCombo && !IsLoading)
      {
        handlingConnectionCombo = true;
        try
        {
          ConnectionName = cbConnection.Text;
          // Passes the wizard's current connection support on to the database combo, so its
          // database list follows the new connection.
          cbDatabase.ConnectionSupport = wizard.ConnectionSupport;
        }
        finally
        {
          // Done in finally, so the guard is cleared and the buttons refresh even if the
          // assignments throw.
          handlingConnectionCombo = false;
          UpdateButtons();
        }
      }
    }

    private void edFileName_TextChanged(object sender, EventArgs e)
    {
      OnFileNameChanged();
    }

    #endregion

    private void cbConnection_ManagerShow(object sender, Shell.EventArgs<bool> e)
    {
      // A true value means the connection manager is opening, so the wizard stops tracking
      // connections. When it closes, tracking resumes and the database combo is given the wizard's
      // connection again.
      if (e.Value)
        wizard.SuppressConnectionTracking();
      else
      {
        wizard.ResumeConnectionTracking();
        cbDatabase.ConnectionSupport = wizard.ConnectionSupport;
      }
    }

    private void edFileName_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
    {
      // The buttons refresh whether or not the dialog was confirmed.
      OnBrowse();
      UpdateButtons();
    }
  }
}
