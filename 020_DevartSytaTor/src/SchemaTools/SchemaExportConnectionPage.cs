/*
 * Wizard page where a schema export picks its connection, database, output folder and file name
 * and, when the compression feature is available, its ZIP and auto-delete settings. On an explicit
 * reload, LoadStateInternal fills the controls from the SchemaExportWizard, and SaveState writes
 * them back. Between the two, event handlers keep the file name, the extension label and the
 * wizard caption in step with the chosen database, timestamp and compression. The nameChanged and
 * autoChanging flags separate names the user typed from generated ones, so a generated name never
 * overwrites a typed one. With the templates feature on, choosing a template reloads the whole
 * page from the wizard.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using Devart.Shell.Wizards;
using Devart.Shell.Controls;
using Devart.Shell;
using Devart.SytaTor.Controls;
using Devart.SytaTor;
using DevExpress.XtraEditors;
using Ionic.Zip;
using Ionic.Zlib;
using Devart.Shell.Common.Utils;

namespace Devart.SytaTor.SchemaTools
{
	/// <summary>
	/// Export page built on the shared connection page: the designer code moves the file name
	/// controls into a bottom panel and puts a folder editor where they were.
	/// </summary>
	public class SchemaExportConnectionPage : SchemaConnectionPage
	{
		private TableLayoutPanel tlpBottomPanel;
		private LabelControl lbPath;
		private ButtonEdit edPath;
		private LabelControl lbExtension;
		private LabelControl lbAutodelete;
		private CheckEdit ckAutodelete;
		private LabelControl lbDays;
        private LabelControl lbQuantityMore;
        private LabelControl lbFilesOlder;
		private SpinEdit edQuantityMore;
		private SpinEdit edOlderThan;
		private LabelControl lbCompression;
		private CheckEdit ckCompression;
		private LabelControl lbCompressionLevel;
		private MemoPopupEdit edCompressionComment;
		private LabelControl lbCompressionComment;
		private ComboBoxEdit cbCompressionLevel;
		private CheckEdit chkAppendTimestamp;
		private TableLayoutPanel tlpZip;
		private TableLayoutPanel tlpGroup;
		private TableLayoutPanel tlpAutoDelete;
		private ComboBoxEdit cbEncoding;
		private LabelControl lbEncryptType;
		private LabelControl lbPassword;
		private ButtonEdit edPassword;
		private LoadProjectControl loadProjectControl;
		/// <summary>
		/// The same wizard as the base page's Wizard, cast once in the constructor; every handler
		/// here reads and writes export settings through it.
		/// </summary>
		private SchemaExportWizard wizard;
		/// <summary>
		/// Captured in the constructor before any database is chosen, so ChangeCaption always
		/// appends to the plain caption.
		/// </summary>
		private string wizardCaption;
		private CompressionLevel[] compressionLevels;
		/// <summary>
		/// Created only when the compression feature is missing; otherwise it stays null.
		/// </summary>
		protected LabelControl lbExpressRestrict;
		protected string exportFolderBrowseDescription;

		/// <summary>
		/// Combo item that pairs a ZIP encryption algorithm with its display text; ToString
		/// provides the text shown in the list.
		/// </summary>
		private class EncryptionVariant
		{
			private string name;
			private EncryptionAlgorithm encryptionAlgorithm;
			public EncryptionVariant(EncryptionAlgorithm encryptionAlgorithm, string name)
			{
				this.encryptionAlgorithm = encryptionAlgorithm;
				this.name = name;
			}
			public EncryptionAlgorithm Value
			{
				get { return encryptionAlgorithm; }
			}
			public override string ToString()
			{
				return name;
			}
		}

        public SchemaExportConnectionPage(IWizard wizard)
            : base(wizard)
		{
			InitializeComponent();
			// Must follow InitializeComponent, because it overwrites the designer's literal texts
			// with resource strings.
			SetLocalizableStrings();
		
			// Moves the bottom panel to the front of the z-order, which also changes its place
			// among the page's top-docked controls.
			tlpBottomPanel.BringToFront();
			
			// The timestamp box is shown only when the wizard both supports the property and has
			// it set to true.
			chkAppendTimestamp.Visible = wizard.IsPropertySupported("WizardPropertyAllowAppendTimestamp") && (bool)wizard.GetProperty("WizardPropertyAllowAppendTimestamp");
			// These tab indexes fit between the designer's label indexes (1 and 3), so tabbing
			// goes label, connection, label, database.
			ConnectionControl.TabIndex = 2;
			DatabaseControl.TabIndex = 4;
			// Every database selection goes through OnDatabaseNameChanged, which updates the
			// caption and, unless the user typed a name, the file name.
			DatabaseControl.SelectedIndexChanged += OnDatabaseNameChanged;

			// The combo shows each item's ToString text. None must stay first, because
			// GetModeVariant falls back to index 0.
			cbEncoding.Properties.Items.AddRange(new EncryptionVariant[]
			{
				new EncryptionVariant(EncryptionAlgorithm.None, "None"),
				new EncryptionVariant(EncryptionAlgorithm.WinZipAes128, "AES128"),
				new EncryptionVariant(EncryptionAlgorithm.WinZipAes256, "AES256")
			});

			// Without the compression feature, the page shows the size notice below the bottom
			// panel, and the compression settings are neither saved nor loaded.
			if (!ServiceManager.Features.IsAvailable("SchemaExportCompression"))
			{
                // Placed by absolute location just under the bottom panel, so it is positioned
                // from the panel's bounds at construction time.
                lbExpressRestrict = new LabelControl();
                lbExpressRestrict.AutoSize = true;
                lbExpressRestrict.Font = VisualStyleConstants.FontUIBold;
				lbExpressRestrict.Location = new Point(tlpBottomPanel.Left + 8, tlpBottomPanel.Bottom + 8);
				lbExpressRestrict.Text = "In Express edition, the size for schema export files is limited to 1 МB.";
				lbExpressRestrict.ForeColor = ServiceManager.VisualStyle.GetColor(SkinColors.InfoText);
				Controls.Add(lbExpressRestrict);
			}
			// Without the templates feature the control stays visible but disabled, and none of
			// the template events below are wired.
			loadProjectControl.Enabled = ServiceManager.Features.IsAvailable("SchemaExportTemplates");
			cbCompressionLevel.Properties.Items.AddRange(new object[]{
				SR.CompressionLevelNone,
				SR.CompressionLevelBestSpeed,
				SR.CompressionLevelFast,
				SR.CompressionLevelDefault,
				SR.CompressionLevelGood,
				SR.CompressionLevelMaximum
			});
			// Default index, matching CompressionLevel.Default in the array below.
			cbCompressionLevel.SelectedIndex = 3;
			// Parallel to the items added to cbCompressionLevel just above: entry i is the level
			// for combo item i, and index 3 is Default in both. Reordering or adding a level in
			// one list without the other makes SaveState store the wrong level.
			compressionLevels = new CompressionLevel[]
			{
				CompressionLevel.None,
				CompressionLevel.BestSpeed,
				CompressionLevel.Level3,
				CompressionLevel.Default,
				CompressionLevel.Level7,
				CompressionLevel.BestCompression,
			};
			// Initial extension. GeneratedFileName later rebuilds it from the compression and
			// timestamp states.
			lbExtension.Text = ".sql";

			// A wizard that is not a SchemaExportWizard makes this cast throw, so the page works
			// only inside the schema export wizard.
			this.wizard = (SchemaExportWizard)wizard;
			lbDatabase.Text = this.wizard.GetSchemaLabelText();

			// The auto delete and ZIP panels start disabled. Their check boxes enable them, and
			// LoadStateInternal restores the check state.
			tlpAutoDelete.Enabled = tlpZip.Enabled = ckAutodelete.Enabled = false;

			// The check box can be ticked only with the feature, so tlpZip, which it enables,
			// stays disabled in every other case.
			ckCompression.Enabled = ServiceManager.Features.IsAvailable("SchemaExportCompression");
            if (ServiceManager.Features.IsAvailable("SchemaExportTemplates"))
			{
				// The page subscribes to the wizard's TemplateSaved event; Dispose removes the
				// handler. Removing a handler that was never added does nothing, so Dispose needs
				// no feature check.
				this.wizard.TemplateSaved += OnTemplateSaved;
				loadProjectControl.LoadTemplate += this.wizard.LoadTemplate;
				loadProjectControl.SelectTemplate += OnLoadTemplate;
			}
			exportFolderBrowseDescription = Devart.SytaTor.ProviderSR.SchemaExportFolderBrowseDescription;
			wizardCaption = this.wizard.Caption;
		}
		protected override void Dispose(bool disposing)
		{
			// The designer components are released by base.Dispose, which runs on both paths.
			if (disposing)
			{
				// Detaches from the wizard event so the wizard does not keep a reference to a
				// disposed page.
				wizard.TemplateSaved -= OnTemplateSaved;
			}
			base.Dispose(disposing);
		}

		protected override FileDialog FileDialog
		{
			get
			{
				// A new dialog is built on every access and carries only the SQL filter.
				return new SaveFileDialog() { Filter = DbStringsRes.SqlFileFilter };
			}
		}

		/// <summary>
		/// Pushes the page into the wizard in a set order: the naming flags first, then the base
		/// page's state, then the folder, the extension and the compression settings.
		/// </summary>
		public override void SaveState()
		{
			SchemaExportWizard schemaExportWizard = Wizard as SchemaExportWizard;
			
			// Once the user typed a name, the wizard stops generating names automatically.
			if (nameChanged)
			{
				schemaExportWizard.AutoName = false;
			}

			// The wizard's file check is switched off when the file is under the Windows check.
			// Otherwise it is switched back on only if the name differs from the one last saved.
			if (this.IsWindowsCheckFile)
			{
				schemaExportWizard.CheckFileName = false;
			}
			else if (!schemaExportWizard.CheckFileName && schemaExportWizard.FileName != edFileName.Text)
			{
				schemaExportWizard.CheckFileName = true;
			}

			// The timestamp flag is stored before CorrectOraclePackageDirectory and base.SaveState
			// run.
			schemaExportWizard.AppendTimestamp = chkAppendTimestamp.Checked;
			schemaExportWizard.CorrectOraclePackageDirectory();
			
			base.SaveState();

			// This runs after base.SaveState, so the directory comparison sees the wizard's value
			// before edPath is written into it below.
			if (!wizard.CheckFileName && wizard.WorkingDirectory != edPath.Text)
			{
				wizard.CheckFileName = true;
			}

			// Written last, so the comparison above still sees the previous folder.
			wizard.WorkingDirectory = edPath.Text;
			// The extension label, such as ".sql", becomes the wizard's file name ending.
			wizard.FileNameEnd = lbExtension.Text;
			if (ServiceManager.Features.IsAvailable("SchemaExportCompression"))
			{
				wizard.Compression.Compress = ckCompression.Checked;
				wizard.Compression.ArchiveComment = edCompressionComment.EditValue as string;
				// Converts the combo position into a level through the parallel array; for
				// example, index 4 stores Level7.
				wizard.Compression.CompressionLevel = compressionLevels[cbCompressionLevel.SelectedIndex];
				// The combo holds only EncryptionVariant items, so the selected item is cast
				// straight to read its algorithm.
				wizard.Compression.Encryption = ((EncryptionVariant)cbEncoding.SelectedItem).Value;
				wizard.Compression.Password = edPassword.Text;

				// Limits are saved only while the box is checked and the panel is enabled; in
				// every other case both are reset to 0, which means no auto delete.
				if (ckAutodelete.Checked && tlpAutoDelete.Enabled)
				{
                    wizard.MaxDays = (int)edOlderThan.Value;
                    wizard.MaxFilesCount = (int)edQuantityMore.Value;
                }
				else
				{
					wizard.MaxDays = 0;
					wizard.MaxFilesCount = 0;
				}
			}
		}
		
		/// <summary>
		/// Keeps the spin editors from validating values while the base page loads state into them.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			// The spin editors' properties stay in initialization while the base page loads, and
			// are committed only after it finishes.
			edQuantityMore.Properties.BeginInit();
			edOlderThan.Properties.BeginInit();

			base.OnLoad(e);

			edQuantityMore.Properties.EndInit();
			edOlderThan.Properties.EndInit();
		}

		/// <summary>
		/// Called for file name edits and, through edPath_TextChanged, for folder edits;
		/// base.OnFileNameChanged runs in every case.
		/// </summary>
		protected override void OnFileNameChanged()
		{
			// Only user edits mark the name as changed and push it to the wizard. Programmatic
			// changes made during loading or under autoChanging are ignored.
			if (!autoChanging && !base.IsLoading)
			{
				nameChanged = true;
				wizard.FileName = edFileName.Text;
			}
			
			base.OnFileNameChanged();
		}

		protected override void LoadStateInternal(bool reload)
		{
            // Page state is rebuilt only on an explicit reload, for example after a template is
            // selected.
            if (!reload)
            {
                return;
            }
			SchemaExportWizard schemaExportWizard = Wizard as SchemaExportWizard;
			// With no connection set, the current explorer connection is preferred when it is in
			// the list. Otherwise the second list entry is taken.
			if (schemaExportWizard.ConnectionSupport == null)
			{
				if (ServiceManager.Container.IsRegistered<IExplorerService>())
				{
					IExplorerService explorerService = ServiceManager.Container.Resolve<IExplorerService>();
					if (explorerService.CurrentConnection != null && ConnectionControl.Properties.Items.Contains(explorerService.CurrentConnection.Name))
					{
						schemaExportWizard.ConnectionName = explorerService.CurrentConnection.Name;
					}
				}
				else if (ConnectionControl.Properties.Items.Count > 1)
				{
					schemaExportWizard.ConnectionName = ConnectionControl.Properties.Items[1].ToString();
				}
			}

			// initialDirectory comes from the wizard's registry value and is passed to
			// GenerateFileName.
			this.initialDirectory = schemaExportWizard.GetDirFromRegistry();

            // Only an exactly empty name is replaced by the connection's database; a null name is
            // kept as it is.
            if (schemaExportWizard.DatabaseName == string.Empty)
            {
                schemaExportWizard.DatabaseName = GetConnectionDatabase();
            }

            chkAppendTimestamp.Checked = schemaExportWizard.AppendTimestamp;
			// The file name is set before base.LoadStateInternal and copied to edFileName
			// afterwards, so the base logic works with the generated name.
			schemaExportWizard.FileName = GenerateFileName(initialDirectory, schemaExportWizard.DatabaseName);

			// Runs after the generated name is in the wizard, and edFileName is copied from the
			// wizard afterwards, so whatever the base step leaves in FileName is shown.
			base.LoadStateInternal(reload);

			edFileName.Text = schemaExportWizard.FileName;

			// A reloaded page is always allowed to continue, whatever the base load decided.
			CanContinue = true;

			edPath.Text = wizard.WorkingDirectory;
			// The caption shows the database the base load selected, or the plain caption when
			// there is none.
			ChangeCaption(DatabaseName);

			if (ServiceManager.Features.IsAvailable("SchemaExportCompression"))
			{
				loadProjectControl.LoadTemplateList(wizard.CustomTemplates.ItemList);
				ckCompression.Checked = wizard.Compression.Compress;
				edCompressionComment.EditValue = wizard.Compression.ArchiveComment;
                // GetCompressionIndex maps the stored level back to a combo position and uses
                // Default for levels that are not offered.
                cbCompressionLevel.SelectedIndex = GetCompressionIndex(wizard.Compression.CompressionLevel);
                cbEncoding.SelectedItem = GetModeVariant(wizard.Compression.Encryption);
                // Days and count are loaded before the check box, because the box's state is
                // derived from them.
                edOlderThan.Value = wizard.MaxDays;
                edQuantityMore.Value = wizard.MaxFilesCount;
                // Auto delete counts as on when either limit is above zero. This mirrors
                // SaveState, which stores 0 for both limits when it is off.
                ckAutodelete.Checked = edOlderThan.Value > 0 || edQuantityMore.Value > 0;
            }
		}

		private void OnLoadTemplate(object sender, string fileName)
		{
			// A reload is requested before LoadState, and the template's file name is shown only
			// after the controls are refilled.
			NextTimeReload();
			LoadState();
			loadProjectControl.TemplateText = fileName;
		}

		/// <summary>
		/// Without the compression feature, toggling the timestamp regenerates the file name
		/// instead of the extension, except while loading.
		/// </summary>
		protected void OnAppendTimestampCheckedChanged()
		{
			// With the feature, the timestamp changes only the extension label (through
			// GeneratedFileName); the base name stays as it is.
			if (ServiceManager.Features.IsAvailable("SchemaExportCompression"))
			{
				// Auto delete is enabled only while a timestamp is appended.
				ckAutodelete.Enabled = chkAppendTimestamp.Checked;
				// false marks that the compression box did not change, so GenerateExtension treats
				// this as a timestamp change.
				GeneratedFileName(false);
			}
			else if (!this.IsLoading)
			{
				TrimDateFromFileName();
			}
		}
				
		/// <summary>
		/// Returns a bare file name without folder or extension; generating it also refreshes the
		/// extension label through GeneratedFileName.
		/// </summary>
		protected string GenerateFileName(string directory, string databaseName)
		{
            // While loading, a name already stored in the wizard (for example from a template)
            // wins over one generated from the database name.
            if (IsLoading)
            {
                string fileName = wizard.FileName;
                if (!string.IsNullOrEmpty(fileName))
                {
                    return fileName;
                }
            }
            // Runs even when the database name is empty, so the extension label is current before
            // the fallback name is returned.
            GeneratedFileName(false);
			if (!string.IsNullOrEmpty(databaseName))
			{
				// Without a database name the file falls back to "database".
				return FileUtils.ValidateDocumentName(databaseName);
			}
			return "database";
		}
		
		protected override DialogResult OnBrowse()
		{
			using (SaveFileDialog dialog = new SaveFileDialog())
			{
				// Environment variables in the folder, such as %USERPROFILE%, are expanded only
				// for the dialog; edPath keeps the unexpanded text.
				dialog.InitialDirectory = Environment.ExpandEnvironmentVariables(edPath.Text);
				// SQL files are offered first, with an any-file filter as the second choice.
				dialog.Filter = DbStringsRes.SqlFileFilter + "|" + GlossaryRes.AnyFileFilter;
				// The dialog starts from the current name plus the extension label, for example
				// "sales" and ".sql" give "sales.sql".
				dialog.FileName = edFileName.Text + lbExtension.Text;

				DialogResult result = dialog.ShowDialog(this);

				if (result == DialogResult.OK)
				{
					// Only the name without folder and extension goes into edFileName; the folder
					// is handled below.
					string fileName = Path.GetFileNameWithoutExtension(dialog.FileName);
					// Tests the full path chosen in the dialog, including the extension, against
					// the pattern that TrimDateFromFileName writes.
					chkAppendTimestamp.Checked = Regex.IsMatch(dialog.FileName, @"^.* \d{8} \d{4}.sql$");
					if (chkAppendTimestamp.Checked)
					{
						// Strips the 14-character suffix " yyyyMMdd HHmm" (space, 8 digits, space,
						// 4 digits), so "sales 12345678 1234" becomes "sales". The timestamp box
						// is re-checked instead, so the stamp is not appended twice.
						fileName = fileName.Substring(0, fileName.Length - 14);
					}
					edFileName.Text = fileName;
					// Setting edPath.Text fires edPath_TextChanged, which also updates the
					// wizard's working directory.
					string currentDirectory = Path.GetDirectoryName(dialog.FileName);
					// The folder is updated only when the user moved to another folder; the
					// comparison ignores case.
					if (!String.Equals(dialog.InitialDirectory, currentDirectory, StringComparison.InvariantCultureIgnoreCase))
					{
						edPath.Text = currentDirectory;
					}
					
					// Refreshes the wizard's navigation buttons after the name and possibly the
					// folder changed.
					UpdateButtons();
				}

				return result;
			}
		}

		/// <summary>
		/// The database list comes from the export wizard; force is passed through unchanged.
		/// </summary>
		protected override ICollection GetCustomDatabases(bool force)
		{
			return ((SchemaExportWizard)Wizard).GetDatabases(force);
		}

        /// <summary>
        /// isCheckBoxChanged is true only from the compression box handler and false from every
        /// timestamp or name path.
        /// </summary>
        private void GeneratedFileName(bool isCheckBoxChanged)
        {
            // The extension label is rebuilt from the compression and timestamp states and
            // mirrored into the wizard's FileNameEnd.
            lbExtension.Text = SchemaExport.GenerateExtension(isCheckBoxChanged, ckCompression.Checked, chkAppendTimestamp.Checked, lbExtension.Text);  
			wizard.FileNameEnd = lbExtension.Text;
        }
        
        /// <summary>
        /// Used only when the compression feature is missing. autoChanging is raised for the whole
        /// assignment, so OnFileNameChanged does not count the new name as a user edit.
        /// </summary>
        private void TrimDateFromFileName()
        {
            // nameChanged is cleared first, so the timestamp branch below is never taken and the
            // name is always regenerated from the database.
            nameChanged = false;
            string filePath = null;
            autoChanging = true;
            try
            {
                string currentFileName = edFileName.Text;
                if (this.chkAppendTimestamp.Checked && this.nameChanged)
                {
                    string folder = Path.GetDirectoryName(currentFileName);
                    string nameWithoutExtension = Path.GetFileNameWithoutExtension(currentFileName);
                    string extension = Path.GetExtension(currentFileName);
                    // Inserts the current time before the extension with the invariant culture,
                    // giving for example "db 12345678 1234.sql".
                    filePath = Path.Combine(folder, string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}", nameWithoutExtension, DateTime.Now.ToString("yyyyMMdd' 'HHmm", CultureInfo.InvariantCulture), extension));
                }
                else
                {
                    // The database name is lowercased before it is checked, so "Sales" yields
                    // "sales".
                    filePath = GenerateFileName(initialDirectory, this.DatabaseControl.Text.ToLower());
                }
                edFileName.Text = filePath;
            }
            finally
            {
                // Cleared in finally, so an exception in name generation cannot leave later user
                // edits ignored.
                autoChanging = false;
            }
        }

		/// <summary>
		/// Reverse of the lookup in SaveState: a linear search of the six-entry array that returns
		/// the combo position.
		/// </summary>
		private int GetCompressionIndex(CompressionLevel compressionLevel)
		{
			for (int i = 0; i < compressionLevels.Length; i++)
			{
				if (compressionLevels[i] == compressionLevel)
				{
					return i;
				}
			}
			// Falls back to index 3 (Default) when the stored level is not one of the six offered,
			// so the combo never loads with no selection.
			return 3;
		}

		/// <summary>
		/// Compares algorithms, not display texts, so renamed items still match.
		/// </summary>
		private EncryptionVariant GetModeVariant(EncryptionAlgorithm encryptionAlgorithm)
		{
			foreach (EncryptionVariant encoder in cbEncoding.Properties.Items)
			{
				if (encoder.Value == encryptionAlgorithm)
				{
					return encoder;
				}
			}
			// An algorithm not in the list shows as the first entry, None.
			return (EncryptionVariant)cbEncoding.Properties.Items[0];
		}
		/// <summary>
		/// An empty or null name restores the caption saved in the constructor; any other name
		/// gives for example "Caption - sales".
		/// </summary>
		private void ChangeCaption(string databaseName)
		{
			if (String.IsNullOrEmpty(databaseName))
			{
				wizard.Caption = wizardCaption;
				return;
			}
			// The caption is rebuilt from the caption saved in the constructor, so repeated
			// changes do not stack database names.
			wizard.Caption = wizardCaption + " - " + databaseName;
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.tlpBottomPanel = new System.Windows.Forms.TableLayoutPanel();
			this.loadProjectControl = new LoadProjectControl();
            this.chkAppendTimestamp = new DevExpress.XtraEditors.CheckEdit();
			this.lbPath = new DevExpress.XtraEditors.LabelControl();
            this.lbExtension = new DevExpress.XtraEditors.LabelControl();
            this.edPath = new DevExpress.XtraEditors.ButtonEdit();
			this.lbAutodelete = new DevExpress.XtraEditors.LabelControl();
			this.ckAutodelete = new DevExpress.XtraEditors.CheckEdit();
			this.lbDays = new DevExpress.XtraEditors.LabelControl();
			this.lbQuantityMore = new DevExpress.XtraEditors.LabelControl();
			this.lbFilesOlder = new DevExpress.XtraEditors.LabelControl();
			this.edQuantityMore = new DevExpress.XtraEditors.SpinEdit();
			this.edOlderThan = new DevExpress.XtraEditors.SpinEdit();
			this.lbCompression = new DevExpress.XtraEditors.LabelControl();
			this.ckCompression = new DevExpress.XtraEditors.CheckEdit();
			this.tlpGroup = new System.Windows.Forms.TableLayoutPanel();
			this.tlpZip = new System.Windows.Forms.TableLayoutPanel();
			this.tlpAutoDelete = new System.Windows.Forms.TableLayoutPanel();
			this.cbEncoding = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbEncryptType = new DevExpress.XtraEditors.LabelControl();
			this.lbCompressionLevel = new DevExpress.XtraEditors.LabelControl();
			this.cbCompressionLevel = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbPassword = new DevExpress.XtraEditors.LabelControl();
			this.edPassword = new DevExpress.XtraEditors.ButtonEdit();
			this.edCompressionComment = new Devart.Shell.Controls.MemoPopupEdit();
			this.lbCompressionComment = new DevExpress.XtraEditors.LabelControl();
			((System.ComponentModel.ISupportInitialize)(this.edQuantityMore)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edOlderThan)).BeginInit();
			this.SuspendLayout();
			// 
			// tlpGroup
			// 
			this.tlpGroup.AutoSize = true;
			this.tlpGroup.ColumnCount = 4;
			tlpBottomPanel.SetColumnSpan(tlpGroup, 2);
			this.tlpGroup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tlpGroup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tlpGroup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tlpGroup.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpGroup.Controls.Add(this.ckAutodelete, 0, 0);
			this.tlpGroup.Controls.Add(this.lbAutodelete, 1, 0);
			this.tlpGroup.Controls.Add(this.tlpAutoDelete, 0, 1);
			this.tlpGroup.Controls.Add(this.ckCompression, 2, 0);
			this.tlpGroup.Controls.Add(this.lbCompression, 3, 0);
			this.tlpGroup.Controls.Add(this.tlpZip, 2, 1);
			this.tlpGroup.Dock = System.Windows.Forms.DockStyle.Top;
			this.tlpGroup.Padding = new System.Windows.Forms.Padding(0, 16, 0, 0);
			this.tlpGroup.Margin = new System.Windows.Forms.Padding(0);
			this.tlpGroup.Name = "tlpGroup";
			this.tlpGroup.RowCount = 2;
			this.tlpGroup.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpGroup.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpGroup.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpGroup.SetColumnSpan(this.tlpAutoDelete, 2);
			this.tlpGroup.SetColumnSpan(this.tlpZip, 2);
			this.tlpGroup.Size = new System.Drawing.Size(200, 100);
			this.tlpGroup.TabIndex = 1;
			// 
			// chkAppendTimestamp
			// 
			this.chkAppendTimestamp.Enabled = true;
			this.chkAppendTimestamp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chkAppendTimestamp.Properties.AutoWidth = true;
			this.chkAppendTimestamp.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.chkAppendTimestamp.Name = "chkAppendTimestamp";
			this.chkAppendTimestamp.TabIndex = 11;
			this.chkAppendTimestamp.CheckedChanged += new System.EventHandler(this.chkAppendTimestamp_CheckedChanged);
			this.chkAppendTimestamp.Text = "&Append timestamp to the file name";
			// 
			// tlpAutoDelete
			// 
			this.tlpAutoDelete.AutoSize = true;
			this.tlpAutoDelete.ColumnCount = 3;
			this.tlpAutoDelete.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpAutoDelete.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpAutoDelete.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpAutoDelete.Controls.Add(this.lbFilesOlder, 0, 1);
			this.tlpAutoDelete.Controls.Add(this.lbQuantityMore, 0, 2);
			this.tlpAutoDelete.Controls.Add(this.edOlderThan, 1, 1);
			this.tlpAutoDelete.Controls.Add(this.edQuantityMore, 1, 2);
			this.tlpAutoDelete.Controls.Add(this.lbDays, 2, 1);
			this.tlpAutoDelete.Dock = System.Windows.Forms.DockStyle.Top;
			this.tlpAutoDelete.Margin = new System.Windows.Forms.Padding(0);
			this.tlpAutoDelete.Name = "tlpAutoDelete";
			this.tlpAutoDelete.Padding = new System.Windows.Forms.Padding(20, 8, 0, 0);
			this.tlpAutoDelete.RowCount = 2;
			this.tlpAutoDelete.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpAutoDelete.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpAutoDelete.Size = new System.Drawing.Size(374, 52);
			this.tlpAutoDelete.TabIndex = 1;
			// 
			// lbAutodelete
			// 
			this.lbAutodelete.Appearance.Options.UseFont = true;
			this.lbAutodelete.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbAutodelete.LineVisible = true;
			this.lbAutodelete.Margin = new System.Windows.Forms.Padding(0);
			this.lbAutodelete.Name = "lbAutodelete";
			this.lbAutodelete.TabIndex = 0;
			// 
			// ckAutodelete
			// 
			this.ckAutodelete.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
			this.ckAutodelete.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ckAutodelete.Enabled = false;
			this.ckAutodelete.Margin = new System.Windows.Forms.Padding(0);
			this.ckAutodelete.Name = "ckAutodelete";
			this.ckAutodelete.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.ckAutodelete.Properties.AutoWidth = true;
			this.ckAutodelete.TabIndex = 0;
			this.ckAutodelete.Text = "Auto delete old &files";
			this.ckAutodelete.CheckedChanged += new System.EventHandler(this.ckAutodelete_CheckedChanged);
			// 
			// lbDays
			// 
			this.lbDays.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbDays.Location = new System.Drawing.Point(54, 46);
			this.lbDays.Margin = new System.Windows.Forms.Padding(0);
			this.lbDays.Name = "lbDays";
			this.lbDays.Padding = new System.Windows.Forms.Padding(4, 4, 0, 8);
			this.lbDays.TabIndex = 2;
			this.lbDays.Text = "days";
			// 
			// lbQuantityMore
			// 
			this.lbQuantityMore.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbQuantityMore.Location = new System.Drawing.Point(8, 90);
			this.lbQuantityMore.Margin = new System.Windows.Forms.Padding(0);
			this.lbQuantityMore.Name = "lbQuantityMore";
			this.lbQuantityMore.Padding = new System.Windows.Forms.Padding(0, 4, 4, 0);
			this.lbQuantityMore.TabIndex = 3;
			this.lbQuantityMore.Text = "&Quantity more than";
			// 
			// lbFilesOlder
			// 
			this.lbFilesOlder.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbFilesOlder.Location = new System.Drawing.Point(8, 46);
			this.lbFilesOlder.Margin = new System.Windows.Forms.Padding(0);
			this.lbFilesOlder.Name = "lbFilesOlder";
			this.lbFilesOlder.Padding = new System.Windows.Forms.Padding(0, 4, 4, 8);
			this.lbFilesOlder.TabIndex = 0;
			this.lbFilesOlder.Text = "Files older &than";
			// 
			// edQuantityMore
			// 
			this.edQuantityMore.Location = new System.Drawing.Point(2, 87);
			this.edQuantityMore.Dock = System.Windows.Forms.DockStyle.Fill;
			this.edQuantityMore.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.edQuantityMore.Name = "edQuantityMore";
			this.edQuantityMore.Size = new System.Drawing.Size(49, 20);
			this.edQuantityMore.TabIndex = 4;
			this.edQuantityMore.Margin = new System.Windows.Forms.Padding(0);
			this.edQuantityMore.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edQuantityMore.Properties.IsFloatValue = false;
			this.edQuantityMore.Properties.Mask.EditMask = "\\d{0,4}";
			this.edQuantityMore.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.edQuantityMore.Properties.MaxValue = new decimal(9999);
			// 
			// edOlderThan
			// 
			this.edOlderThan.Location = new System.Drawing.Point(2, 43);
			this.edOlderThan.Dock = System.Windows.Forms.DockStyle.Fill;
			this.edOlderThan.Margin = new System.Windows.Forms.Padding(0, 0, 4, 8);
			this.edOlderThan.Name = "edOlderThan";
			this.edOlderThan.Size = new System.Drawing.Size(49, 20);
			this.edOlderThan.TabIndex = 1;
			this.edOlderThan.EditValue = new decimal(new int[] {
				30,
				0,
				0,
				0});
			this.edOlderThan.Margin = new System.Windows.Forms.Padding(0);
			this.edOlderThan.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton()});
			this.edOlderThan.Properties.IsFloatValue = false;
			this.edOlderThan.Properties.Mask.EditMask = "\\d{0,4}";
			this.edOlderThan.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
			this.edOlderThan.Properties.MaxValue = new decimal(9999);
			// 
			// ckCompression
			// 
			this.ckCompression.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 204);
			this.ckCompression.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ckCompression.Margin = new System.Windows.Forms.Padding(24, 0, 0, 0);
			this.ckCompression.Name = "ckCompression";
			this.ckCompression.Properties.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.ckCompression.Properties.AllowHtmlDraw = DevExpress.Utils.DefaultBoolean.True;
			this.ckCompression.Properties.AutoWidth = true;
			this.ckCompression.TabIndex = 0;
			this.ckCompression.Text = "Use compression (&ZIP)";
			this.ckCompression.CheckedChanged += new EventHandler(this.ckCompression_CheckedChanged);
			// 
			// lbCompression
			// 
			this.lbCompression.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
			this.lbCompression.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbCompression.LineVisible = true;
			this.lbCompression.Margin = new System.Windows.Forms.Padding(0);
			this.lbCompression.Name = "lbCompression";
			this.lbCompression.TabIndex = 0;
			this.lbCompression.ShowLineShadow = true;
			this.lbCompression.Appearance.Options.UseFont = true;
			// 
			// tlpZip
			// 
			this.tlpZip.AutoSize = true;
			this.tlpZip.ColumnCount = 4;
			this.tlpZip.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpZip.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpZip.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpZip.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tlpZip.Controls.Add(this.lbCompressionComment, 2, 0);
			this.tlpZip.Controls.Add(this.edPassword, 3, 1);
			this.tlpZip.Controls.Add(this.cbEncoding, 1, 1);
			this.tlpZip.Controls.Add(this.cbCompressionLevel, 1, 0);
			this.tlpZip.Controls.Add(this.edCompressionComment, 3, 0);
			this.tlpZip.Controls.Add(this.lbCompressionLevel, 0, 0);
			this.tlpZip.Controls.Add(this.lbEncryptType, 0, 1);
			this.tlpZip.Controls.Add(this.lbPassword, 2, 1);
			this.tlpZip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tlpZip.Padding = new System.Windows.Forms.Padding(48, 8, 0, 0);
			this.tlpZip.Name = "tlpZip";
			this.tlpZip.Margin = new System.Windows.Forms.Padding(0);
			this.tlpZip.RowCount = 2;
			this.tlpZip.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpZip.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpZip.Size = new System.Drawing.Size(330, 149);
			this.tlpZip.TabIndex = 24;
			// 
			// cbEncoding
			// 
			this.cbEncoding.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbEncoding.Location = new System.Drawing.Point(168, 22);
			this.cbEncoding.Margin = new System.Windows.Forms.Padding(0, 0, 8, 0);
			this.cbEncoding.Name = "cbEncoding";
			this.cbEncoding.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbEncoding.Size = new System.Drawing.Size(160, 20);
			this.cbEncoding.TabIndex = 25;
			// 
			// lbEncryptType
			// 
			this.lbEncryptType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbEncryptType.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbEncryptType.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Default;
			this.lbEncryptType.Location = new System.Drawing.Point(168, 3);
			this.lbEncryptType.Margin = new System.Windows.Forms.Padding(0);
			this.lbEncryptType.Name = "lbEncryptType";
			this.lbEncryptType.Padding = new System.Windows.Forms.Padding(0, 4, 4, 0);
			this.lbEncryptType.Size = new System.Drawing.Size(41, 13);
			this.lbEncryptType.TabIndex = 4;
			this.lbEncryptType.Text = "E&ncryption:";
			// 
			// lbCompressionLevel
			// 
			this.lbCompressionLevel.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbCompressionLevel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbCompressionLevel.Location = new System.Drawing.Point(3, 3);
			this.lbCompressionLevel.Margin = new System.Windows.Forms.Padding(0);
			this.lbCompressionLevel.Name = "lbCompressionLevel";
			this.lbCompressionLevel.Padding = new System.Windows.Forms.Padding(0, 4, 4, 8);
			this.lbCompressionLevel.Size = new System.Drawing.Size(29, 13);
			this.lbCompressionLevel.TabIndex = 0;
			this.lbCompressionLevel.Text = "Le&vel:";
			// 
			// cbCompressionLevel
			// 
			this.cbCompressionLevel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.cbCompressionLevel.Location = new System.Drawing.Point(3, 22);
			this.cbCompressionLevel.Margin = new System.Windows.Forms.Padding(0, 0, 8, 8);
			this.cbCompressionLevel.Name = "cbCompressionLevel";
			this.cbCompressionLevel.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
			this.cbCompressionLevel.Size = new System.Drawing.Size(159, 20);
			this.cbCompressionLevel.TabIndex = 1;
			// 
			// lbPassword
			// 
			this.lbPassword.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbPassword.Location = new System.Drawing.Point(168, 48);
			this.lbPassword.Margin = new System.Windows.Forms.Padding(0);
			this.lbPassword.Name = "lbPassword";
			this.lbPassword.Padding = new System.Windows.Forms.Padding(0, 4, 4, 0);
			this.lbPassword.Size = new System.Drawing.Size(50, 13);
			this.lbPassword.TabIndex = 26;
			this.lbPassword.Text = "Pa&ssword:";
			// 
			// edPassword
			// 
			this.edPassword.Dock = System.Windows.Forms.DockStyle.Fill;
			this.edPassword.Location = new System.Drawing.Point(168, 67);
			this.edPassword.Margin = new System.Windows.Forms.Padding(0);
			this.edPassword.Name = "edPassword";
			this.edPassword.Properties.AutoHeight = false;
			this.edPassword.Properties.UseSystemPasswordChar = true;
			this.edPassword.Properties.NullValuePrompt = "Enter password";
			this.edPassword.Properties.NullValuePromptShowForEmptyValue = true;
			this.edPassword.TabIndex = 27;
			this.edPassword.MouseLeave += new System.EventHandler(this.edPassword_MouseLeave);
			this.edPassword.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.Leave_Press);
			this.edPassword.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.Over_Press);
			// 
			// edCompressionComment
			// 
			this.edCompressionComment.Dock = System.Windows.Forms.DockStyle.Fill;
			this.edCompressionComment.Location = new System.Drawing.Point(3, 112);
			this.edCompressionComment.Margin = new System.Windows.Forms.Padding(0);
			this.edCompressionComment.Name = "edCompressionComment";
			this.edCompressionComment.TabIndex = 3;
			// 
			// lbCompressionComment
			// 
			this.lbCompressionComment.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbCompressionComment.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lbCompressionComment.Location = new System.Drawing.Point(3, 93);
			this.lbCompressionComment.Margin = new System.Windows.Forms.Padding(0);
			this.lbCompressionComment.Name = "lbCompressionComment";
			this.lbCompressionComment.Padding = new System.Windows.Forms.Padding(0, 4, 4, 8);
			this.lbCompressionComment.Size = new System.Drawing.Size(49, 13);
			this.lbCompressionComment.TabIndex = 2;
			this.lbCompressionComment.Text = "Co&mment:";
			// 
			// lbPath
			// 
			this.lbPath.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbPath.Margin = new System.Windows.Forms.Padding(2, 8, 0, 0);
			this.lbPath.Name = "lbPath";
			this.lbPath.Text = "Pat&h:";
			this.lbPath.Location = new System.Drawing.Point(20, 110);
			this.lbPath.TabIndex = 5;
			// 
			// edPath
			// 
			this.edPath.Dock = System.Windows.Forms.DockStyle.Fill;
			this.edPath.Name = "edPath";
			this.edPath.Text = "";
			this.edPath.TabIndex = 6;
			this.edPath.TextChanged += new System.EventHandler(this.edPath_TextChanged);
			this.edPath.Margin = new System.Windows.Forms.Padding(0, 4, 0, 0);
			this.edPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.edPath_ButtonClick);
			// 
			// lbExtension
			// 
			this.lbExtension.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbExtension.Name = "lbExtension";
			this.lbExtension.Text = "";
			this.lbExtension.TabIndex = 10;
			// 
			// lbConnection
			// 
			this.lbConnection.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbConnection.TabIndex = 1;
			// 
			// lbDatabase
			// 
			this.lbDatabase.TabIndex = 3;
			// 
			// lbFileName
			// 
			this.lbFileName.Text = "Output file nam&e:";
			this.lbFileName.TabIndex = 8;
			// 
			// edFileName
			// 
			this.edFileName.TabIndex = 9;
			// 
			// loadProjectControl
			// 
			this.loadProjectControl.AutoSize = true;
			this.loadProjectControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.loadProjectControl.Dock = System.Windows.Forms.DockStyle.Top;
			this.loadProjectControl.Margin = new System.Windows.Forms.Padding(0);
			this.loadProjectControl.Padding = new System.Windows.Forms.Padding(8, 8, 8, 0);
			this.loadProjectControl.Name = "loadProjectControl";
			// 
			// tlpBottomPanel
			// 
			this.tlpBottomPanel.AutoSize = true;
			this.tlpBottomPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpBottomPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this.tlpBottomPanel.Padding = new System.Windows.Forms.Padding(8, 8, 8, 0);
			this.tlpBottomPanel.Margin = new System.Windows.Forms.Padding(0);
			this.tlpBottomPanel.Name = "tlpBottomPanel";
			// Laid out once its columns are set (Mono refuses a column span wider than the columns counted so far).
			this.tlpBottomPanel.SuspendLayout();
			this.tlpBottomPanel.Controls.Add(lbFileName, 0, 0);
			this.tlpBottomPanel.Controls.Add(edFileName, 0, 1);
			this.tlpBottomPanel.Controls.Add(lbExtension, 1, 1);
			this.tlpBottomPanel.Controls.Add(chkAppendTimestamp, 0, 2);
			this.tlpBottomPanel.Controls.Add(tlpGroup, 0, 3);
			this.tlpBottomPanel.ColumnCount = 2;
			this.tlpBottomPanel.RowCount = 4;
			this.tlpBottomPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpBottomPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpBottomPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpBottomPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpBottomPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpBottomPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
			this.tlpBottomPanel.ResumeLayout(false);
			// 
			// tlpSelectFilePanel
			// 
			this.tlpSelectFilePanel.Controls.Remove(lbFileName);
			this.tlpSelectFilePanel.Controls.Remove(edFileName);
			this.tlpSelectFilePanel.Controls.Add(lbPath, 0, 0);
			this.tlpSelectFilePanel.Controls.Add(edPath, 0, 1);
			this.Controls.AddRange(new System.Windows.Forms.Control[]
			{
				this.loadProjectControl,
				this.tlpBottomPanel
			});
			this.Location = new System.Drawing.Point(0, 72);
			this.Name = "SchemaExportConnectionPage";
			this.Size = new System.Drawing.Size(510, 475);
			((System.ComponentModel.ISupportInitialize)(this.edQuantityMore)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edOlderThan)).EndInit();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// The resource strings replace the designer texts, so translated labels win over the
		/// literals in InitializeComponent.
		/// </summary>
		private void SetLocalizableStrings()
		{
			this.chkAppendTimestamp.Text = SchemaToolsRes.SchemaExportConnectionPage_chkAppendTimestamp_Text;
			this.lbPath.Text = SchemaToolsRes.SchemaExportConnectionPage_lbPath_Text;
			this.lbFileName.Text = SchemaToolsRes.SchemaExportConnectionPage_lbFileName_Text;
            this.lbDays.Text = SchemaToolsRes.SchemaExportConnectionPage_lbDays_Text;
			this.lbQuantityMore.Text = SchemaToolsRes.SchemaExportConnectionPage_lbQuantityMore_Text;
			this.lbFilesOlder.Text = SchemaToolsRes.SchemaExportConnectionPage_lbFilesOlder_Text;
			this.lbCompressionLevel.Text = SchemaToolsRes.SchemaExportConnectionPage_lbCompressionLevel_Text;
			this.lbCompressionComment.Text = SchemaToolsRes.SchemaExportConnectionPage_lbCompressionComment_Text;
			this.lbEncryptType.Text = SchemaToolsRes.SchemaExportConnectionPage_lbEncryptType_Text;
			this.lbPassword.Text = SchemaToolsRes.SchemaExportConnectionPage_lbPassword_Text;
			this.ckAutodelete.Text = SchemaToolsRes.SchemaExportConnectionPage_chkAutodelete_Text;
			this.ckCompression.Text = SchemaToolsRes.SchemaExportConnectionPage_chkCompression_Text;
		}

		/// <summary>
		/// Selection changes made while the page loads are ignored, so loading does not restart the
		/// sequence, change the caption or regenerate the name.
		/// </summary>
		private void OnDatabaseNameChanged(object sender, EventArgs e)
		{
			if (!IsLoading)
			{
				(Wizard as Wizard).ChangeSequence();

				// Button states follow the selection before the early return below, so clearing
				// the database also refreshes them.
				UpdateButtons();

				// With no database selected, the caption falls back to the plain wizard caption
				// and the file name is left as it is.
				if (DatabaseControl.SelectedIndex == -1)
				{
					ChangeCaption(string.Empty);
					return;
				}
				
				// The text of the selected item is used; it is lowercased only for the file name,
				// not for the caption.
				string databaseName = DatabaseControl.Text;

				ChangeCaption(databaseName);
				
				// A name the user typed (nameChanged) is never replaced when the database changes.
				// autoChanging is raised around the assignment so that OnFileNameChanged does not
				// take this generated name for a user edit.
				if (!nameChanged)
				{
					autoChanging = true;
					try
					{
						edFileName.Text = GenerateFileName(this.initialDirectory, databaseName.ToLower());
					}
					finally
					{
						autoChanging = false;
					}
				}
			}
		}

		/// <summary>
		/// Leaving the editor masks the password again, even if the button is still held.
		/// </summary>
		private void edPassword_MouseLeave(object sender, EventArgs e)
		{
			edPassword.Properties.UseSystemPasswordChar = true;
		}

		/// <summary>
		/// The password shows in clear text while its button is held down, and is masked again on
		/// click or when the mouse leaves.
		/// </summary>
		private void Over_Press(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			edPassword.Properties.UseSystemPasswordChar = false;
		}

		private void Leave_Press(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			edPassword.Properties.UseSystemPasswordChar = true;
		}

		/// <summary>
		/// Designer hook; the work is in the protected method, so pages built on this one can call
		/// the same logic.
		/// </summary>
		private void chkAppendTimestamp_CheckedChanged(object sender, EventArgs e)
		{
			this.OnAppendTimestampCheckedChanged();
		}

		/// <summary>
		/// The ZIP panel follows the box in every case, but the extension is rebuilt only with the
		/// feature, passing true to mark a compression change.
		/// </summary>
		private void ckCompression_CheckedChanged(object sender, EventArgs e)
		{
			this.tlpZip.Enabled = this.ckCompression.Checked;
			if (ServiceManager.Features.IsAvailable("SchemaExportCompression"))
			{
				GeneratedFileName(true);
			}
		}

		/// <summary>
		/// Raised by the wizard after it saves a template; the page then refreshes its template
		/// list and reloads itself unless a template mode step is running.
		/// </summary>
		private void OnTemplateSaved(object sender, EventArgs e)
		{
			UISequenceSteps wizardSequenceSteps = wizard.Steps;
			// While a template is being saved or loaded as a wizard step, the list is not
			// refreshed and the page is not reloaded.
			if (((wizardSequenceSteps & UISequenceSteps.wssSaveTemplateMode) == UISequenceSteps.wssSaveTemplateMode) 
				|| ((wizardSequenceSteps & UISequenceSteps.wssLoadTemplateMode) == UISequenceSteps.wssLoadTemplateMode))
			{
				return;
			}
			// Refreshes the list first, so the new template is listed when the page reloads.
			loadProjectControl.LoadTemplateList(wizard.CustomTemplates.ItemList);
			// Reloads the page from the wizard and clears the template name shown.
			OnLoadTemplate(null, string.Empty);
		}

		/// <summary>
		/// Each keystroke in the folder box updates the wizard's working directory at once, not
		/// only on save.
		/// </summary>
		private void edPath_TextChanged(object sender, EventArgs e)
		{
			// Changing the folder also goes through OnFileNameChanged, so a path edit counts as a
			// manual name change as well.
			wizard.WorkingDirectory = edPath.Text;
			OnFileNameChanged();
		}

		/// <summary>
		/// The chosen folder is written through edPath.Text, so edPath_TextChanged updates the
		/// wizard; a cancelled dialog leaves the folder unchanged.
		/// </summary>
		private void edPath_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			FolderBrowserDialogExtended dialog = new FolderBrowserDialogExtended();
			dialog.DirectoryPath = edPath.Text;
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				edPath.Text = dialog.DirectoryPath;
			}
		}

		/// <summary>
		/// Only enables or disables the limits panel; SaveState checks both this box and the panel
		/// before storing the limits.
		/// </summary>
		private void ckAutodelete_CheckedChanged(object sender, EventArgs e)
		{
			tlpAutoDelete.Enabled = ckAutodelete.Checked;
		}
        #endregion
    }
}
