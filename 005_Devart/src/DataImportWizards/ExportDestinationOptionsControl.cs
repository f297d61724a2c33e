/*
 * Provides the destination settings of a data export wizard page, plus a worker that prepares the
 * export's table descriptions. The options control shows a file-or-folder name combo, a
 * spreadsheet ID box and a single-file check box. It picks which of them appear from the wizard's
 * current file format and the number of selected objects, and proposes a default name from the
 * table or owner name. Initialize must run first, because every other method reads the wizard it
 * stores. RefreshFromWizard loads recent names from the registry, and ApplyToWizard writes the
 * chosen name back and saves the recent list. The worker's DoWork describes tables and refreshes
 * column mapping when the mapping state asks for it.
 */
namespace DataImportWizards
{
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Drawing;
	using System.IO;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Microsoft.Win32;

	using DevExpress.XtraEditors;
	using DevExpress.XtraEditors.Controls;
	using DevExpress.Utils;

	using Devart.Shell;
	using Devart.Shell.Common;
	using Devart.Shell.Common.Utils;
	using Devart.Shell.Controls;
	using Devart.Shell.Wizards;

	using Devart.SytaTor;
	using Devart.SytaTor.DataExport;
	using Devart.SytaTor.Wizards;

	internal class ExportDestinationOptionsControl : ScalableControl
	{
		private LabelControl lbFileName;
		private CheckEdit chkSingleFile;
		private TableLayoutPanel tlpLayout;
		private ComboBoxEdit FileNameComboEdit;
		private LabelControl lbGoogleSpreadsheetId;
		private TextEdit SpreadsheetIdEdit;

		/// <summary>
		/// Nesting counter for BeginUpdate/EndUpdate; while above zero, text changes do not mark
		/// the name as user-edited and the check box handler does nothing.
		/// </summary>
		private int updateLock;
		private DataExportWizard dataExportWizard;
		/// <summary>
		/// Starting folder for the file browse dialog, replaced after each successful browse; it
		/// stays empty when the globals service is not loaded.
		/// </summary>
		private string globalsDirectory = string.Empty;

		/// <summary>
		/// Recent names, loaded from and saved to a registry key built from the wizard name and
		/// this control's name.
		/// </summary>
		private Devart.Shell.Common.MruList mruList = new Devart.Shell.Common.MruList();

		public ExportDestinationOptionsControl()
		{
			InitializeComponent();
			InitializeLocalization();
			lastChecked = 0;
		}

		public bool IsFileNameValid()
		{
			// With the combo enabled the result is whether its text is non-empty; with it disabled
			// the wizard's MultipleResults decides.
			return this.FileNameComboEdit.Enabled ? !this.FileNameComboEdit.Enabled || !string.IsNullOrEmpty(this.FileNameComboEdit.Text) : dataExportWizard.MultipleResults;
		}

		private bool IsUpdateLocked
		{
			get { return updateLock > 0; }
		}

		public void Initialize(DataExportWizard wizard)
		{
			dataExportWizard = wizard;
			if (ServiceManager.IsServiceLoaded<IGlobalsService>())
				globalsDirectory = SytaTorUtils.GetFeatureDefaultPath("DbExportFolder");
		}

		public void RefreshFromWizard(bool force, IDbObject singleSelectedItem)
		{
			BeginUpdate();
			try
			{
				// Only a forced refresh reloads the recent list, clears the user-edited flag and
				// recomputes the control state; otherwise just checkFileName is taken from the
				// wizard.
				checkFileName = dataExportWizard.ShouldCheckFileName();
				if (force)
				{
					checkFileName = true;
					fileNameModified = false;
					InitializeRegistry();
					if (!string.IsNullOrEmpty(dataExportWizard.FileName))
						FileNameComboEdit.Text = dataExportWizard.FileName;

					// Selecting the matching recent item keeps the combo's selection in step with
					// its text.
					if (FileNameComboEdit.Properties.Items.Contains(FileNameComboEdit.Text))
						FileNameComboEdit.SelectedIndex = FileNameComboEdit.Properties.Items.IndexOf(FileNameComboEdit.Text);

					UpdateControlState(singleSelectedItem);
				}
			}
			finally
			{
				EndUpdate();
			}
		}

		public void ApplyToWizard()
		{
			if (FileNameComboEdit.Visible)
			{
				string fileName = FileNameComboEdit.Text;
				// For example, with several non-Access objects selected, "C:\Out" is stored as
				// "C:\Out\" so the wizard receives a folder.
				if (NeedDirectoryNameAppend() && !fileName.EndsWith("\\"))
					fileName += "\\";
				dataExportWizard.FileName = fileName;
				dataExportWizard.CheckFileName = checkFileName;
				StoreMRUItems();
			}

			// The spreadsheet ID is passed on for Google Sheets even when the file name combo is
			// hidden.
			if (dataExportWizard.GetFormatItem().Format == FileFormats.GoogleSheets)
				dataExportWizard.SetSourceFileName(this.SpreadsheetIdEdit.Text);
		}

		protected override void AdjustControls()
		{
			base.AdjustControls();
			this.Height = tlpLayout.Height;
		}

		private void BeginUpdate()
		{
			updateLock++;
		}

		private void EndUpdate()
		{
			updateLock--;
		}

		private void InitializeRegistry()
		{
			// OpenSubKey returns null when the key does not exist yet, so the list and the combo
			// items are then left as they were.
			RegistryKey root = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.GetRegistryRoot() + "Dialogs\\" + dataExportWizard.Name + @"\" + this.Name);
			if (root != null)
			{
				mruList.ItemList.Clear();
				if (ServiceManager.Shell.IdeType == IdeType.VisualStudio)
					mruList.MaxCount = (int)ServiceManager.Options.GetValue("Shell", "MruItemsCount");
				else
					mruList.MaxCount = 4;
				mruList.ItemName = "File";
				mruList.LoadFromRegistry(root, "RecentFiles");

				FileNameComboEdit.Properties.Items.Clear();
				foreach (string item in mruList.ItemList)
					FileNameComboEdit.Properties.Items.Add(item);

				root.Close();
			}
		}

		private void StoreMRUItems()
		{
			// CreateSubKey creates the key if it is missing, so saving works on first use.
			RegistryKey root = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.GetRegistryRoot() + "Dialogs\\" + dataExportWizard.Name + @"\" + this.Name);
			if (root != null)
			{
				if (!string.IsNullOrEmpty(FileNameComboEdit.Text))
					mruList.AddItem(FileNameComboEdit.Text);
				mruList.SaveToRegistry(root, "RecentFiles");
				root.Close();
			}

			// Directory derivation: for "C:\Out\a.csv" the file name "a.csv" is cut from the full
			// path, leaving "C:\Out\". A path ending in "\" yields itself. If GetFullPath throws,
			// for example on an empty path, nothing is stored.
			string path = dataExportWizard.FileName;
			string directory = string.Empty;
			bool valid = true;
			try
			{
				string fullPath = System.IO.Path.GetFullPath(path);
				directory = fullPath.Substring(0, fullPath.Length - System.IO.Path.GetFileName(fullPath).Length);
			}
			catch
			{
				valid = false;
			}

			if (valid)
				RegUtils.SetDirectoryToRegistry(directory, "DbExportFolder");
		}

		public void RefreshOptionsForObject(IDbObject info, int selectedItemsCount)
		{
			if (info == null)
				UpdateControlState(dataExportWizard.GetFormatItem(), null, null, selectedItemsCount);
			else
				UpdateControlState(dataExportWizard.GetFormatItem(), info.Name, info.Owner, selectedItemsCount);
		}

		private void UpdateControlState(IDbObject info)
		{
			// The last known selection count is reused because this overload gets no count.
			RefreshOptionsForObject(info, lastChecked);
		}

		private void SetFileName(string name)
		{
			// The lock keeps this programmatic text change from setting fileNameModified.
			BeginUpdate();
			try
			{
				this.FileNameComboEdit.Text = name;
			}
			finally
			{
				EndUpdate();
			}
		}

		/// <summary>
		/// Works in stages: it sets visibility from the format, then exits early for output-option
		/// formats or for a stored name the user has not edited, then sets the label and default
		/// name, the forced single-file state and the spreadsheet ID.
		/// </summary>
		private void UpdateControlState(FileFormatItem formatOptions, string tableName, string ownerName, int selectedCount)
		{
			this.lastChecked = selectedCount;
			bool isSingleFileVisible = false;
			if (formatOptions != null)
			{
				this.lbGoogleSpreadsheetId.Visible = this.SpreadsheetIdEdit.Visible = formatOptions.Format == FileFormats.GoogleSheets;
				// Formats without a resource title show the name row according to GetShowFileName.
				// Formats with one hide it, and the control stays visible only for Google Sheets.
				if (formatOptions.GetResourceTitle() == null)
				{
					this.lbFileName.Visible = isSingleFileVisible = this.FileNameComboEdit.Visible = this.Visible = formatOptions.GetShowFileName();
				}
				else
				{
					this.lbFileName.Visible = this.FileNameComboEdit.Visible = false;
					this.Visible = formatOptions.Format == FileFormats.GoogleSheets;
				}
			}
			else
			{
				this.Visible = true;
				FileNameComboEdit.Visible = false;
			}

			// Output-option formats hide the whole control and return before the check box
			// visibility and checkFileName are updated.
			if (dataExportWizard.Export.FormatOptions is IExportOutputOptions)
			{
				this.lbFileName.Visible = isSingleFileVisible = this.FileNameComboEdit.Visible = this.Visible = false;
				return;
			}

			if (formatOptions != null)
			{
				// Merging into one file is offered only for SQL with more than one selected
				// object.
				chkSingleFile.Enabled = formatOptions.Format == FileFormats.Sql && selectedCount > 1;
				if (isSingleFileVisible)
					isSingleFileVisible = formatOptions.Format == FileFormats.Sql;
			}

			if (FileNameComboEdit.Visible)
			{
				// An unedited name saved in the general options wins over any proposed default.
				// The return also skips setting the check box visibility at the end.
				if (!fileNameModified && !string.IsNullOrEmpty(dataExportWizard.Export.GeneralOptions.FileName))
				{
					FileNameComboEdit.Text = dataExportWizard.Export.GeneralOptions.FileName;
					chkSingleFile.Checked = dataExportWizard.Export.GeneralOptions.ExportToSingleFile;
					if (!chkSingleFile.Checked && selectedCount > 1)
					{
						if (formatOptions == null || formatOptions.Format != FileFormats.Access)
							this.lbFileName.Text = DataExportImportSR.FileFormatPage_FolderNameText;
					}
					return;
				}

				// The label reads as a folder prompt when several non-Access objects are exported
				// to separate files.
				string text = DataExportImportRes.ExportDestinationOptionsControl_lbFileName_Text;
				if (!chkSingleFile.Checked && selectedCount > 1)
				{
					if (formatOptions == null || formatOptions.Format != FileFormats.Access)
						text = DataExportImportSR.FileFormatPage_FolderNameText;
				}

				if (!this.lbFileName.Text.Equals(text))
					this.lbFileName.Text = text;
				SetFileNameCore(formatOptions, tableName, ownerName, selectedCount);
			}

			if (isSingleFileVisible && dataExportWizard.IsPropertySupported("WizardPropertyForceExportToOneFile"))
			{
				BeginUpdate();
				// The forced value applies only while the box is enabled and is written back, so a
				// disabled box leaves the property false. The lock stops the handler from
				// reacting.
				chkSingleFile.Checked = chkSingleFile.Enabled && (bool)dataExportWizard.GetProperty("WizardPropertyForceExportToOneFile");
				dataExportWizard.SetProperty("WizardPropertyForceExportToOneFile", chkSingleFile.Checked);
				EndUpdate();
			}

			if (formatOptions != null && formatOptions.Format == FileFormats.GoogleSheets
				&& !String.IsNullOrEmpty(dataExportWizard.Export.GeneralOptions.SpreadsheetIdUrl))
			{
				this.SpreadsheetIdEdit.Text = dataExportWizard.Export.GeneralOptions.SpreadsheetIdUrl;
			}

			checkFileName = true;
			chkSingleFile.Visible = isSingleFileVisible;
		}

		/// <summary>
		/// With several objects, a folder suffix is needed except for Access or a merged SQL file.
		/// With one object, it is needed only for a user-edited name whose extension check returns
		/// false; a null result means no.
		/// </summary>
		private bool NeedDirectoryNameAppend()
		{
			FileFormatItem formatOptions = this.dataExportWizard.GetFormatItem();
			if (this.lastChecked > 1)
			{
				if (formatOptions.Format == FileFormats.Access)
					return false;

				if (formatOptions.Format == FileFormats.Sql && this.chkSingleFile.Checked)
					return false;

				return true;
			}

			if (fileNameModified)
			{
				bool? isFile = SytaTorUtils.HasExtension(FileNameComboEdit.Text);
				return isFile.HasValue && isFile.Value == false;
			}
			return false;
		}

		private void SetFileNameCore(FileFormatItem formatOptions, string tableName, string ownerName, int selectedCount)
		{
			if (formatOptions == null)
				return;

			if (selectedCount > 1)
			{
				// Access keeps one file named after the owner. "C:\Out\x.ext" with owner "dbo"
				// becomes "C:\Out\dbo." plus the Access extension, and a folder text gets that
				// name appended. A null extension check leaves the text unchanged.
				if (formatOptions.Format == FileFormats.Access)
				{
					bool? isFile = SytaTorUtils.HasExtension(FileNameComboEdit.Text);
					if (isFile.HasValue && isFile.Value)
						SetFileName(Path.Combine(Path.GetDirectoryName(FileNameComboEdit.Text),
							ownerName + "." + DataWizard.GetFileExtension(FileFormats.Access)));
					else if (isFile.HasValue && isFile.Value == false)
						SetFileName(Path.Combine(FileNameComboEdit.Text, ownerName + "." + DataWizard.GetFileExtension(FileFormats.Access)));
				}
				else if (formatOptions.Format == FileFormats.Sql && this.chkSingleFile.Checked)
				{
					bool? isFile = SytaTorUtils.HasExtension(this.FileNameComboEdit.Text);
					if (isFile.HasValue && isFile.Value == false)
					{
						// A merged SQL export turns a folder text into a file using the default
						// table name, which the check box handler sets to "expdata".
						string fileName = (string)dataExportWizard.GetProperty("WizardPropertyDefaultTableName") + "." + DataWizard.GetFileExtension(this.dataExportWizard.GetFormatItem().Format);
						this.SetFileName(string.IsNullOrEmpty(this.FileNameComboEdit.Text) ? fileName : Path.Combine(Path.GetFullPath(this.FileNameComboEdit.Text), fileName));
					}
				}
				else
				{
					// Other formats with several objects reduce the text to a folder ending in
					// "\", and the result counts as unedited.
					bool? isFile = SytaTorUtils.HasExtension(this.FileNameComboEdit.Text);
					if (isFile != null)
					{
						string path;
						if (isFile.Value)
							path = Path.GetDirectoryName(this.FileNameComboEdit.Text);
						else
							path = this.FileNameComboEdit.Text;
						if (!path.EndsWith("\\"))
							path += "\\";
						SetFileName(path);
						fileNameModified = false;
					}
				}
			}
			else if (!fileNameModified)
			{
				// For one unedited object, the directory comes from the current text or the
				// default export folder. The name falls back from the given table name to the
				// wizard's table name, then to the default name. An ArgumentException leaves the
				// text as it was.
				try
				{
					string directory = Path.GetDirectoryName(FileNameComboEdit.Text);
					if (string.IsNullOrEmpty(directory))
						directory = SytaTorUtils.GetFeatureDefaultPath("DbExportFolder");

					if (string.IsNullOrEmpty(tableName))
						tableName = (string)dataExportWizard.GetProperty("WizardPropertyTableName");
					if (string.IsNullOrEmpty(tableName))
						tableName = (string)dataExportWizard.GetProperty("WizardPropertyDefaultTableName");

					string validatedName = FileUtils.IsDirectoryNameValid(tableName, false, null) ? tableName : FileUtils.ValidateDocumentName(tableName);
					SetFileName(DataExportWizard.BuildFileNameWithExtension(directory, validatedName, DataWizard.GetFileExtension(formatOptions.Format)));
				}
				catch (ArgumentException)
				{
				}
			}
		}

		/// <summary>
		/// Selection count from the most recent state update, used when a caller supplies none.
		/// </summary>
		private int lastChecked;
		/// <summary>
		/// Set when the user changes the text outside an update lock; it blocks default-name
		/// proposals until a forced refresh or a folder reduction clears it.
		/// </summary>
		private bool fileNameModified;
		/// <summary>
		/// Copied to the wizard's CheckFileName; reset by every text change and cleared after
		/// browsing for a Dbf or Text target.
		/// </summary>
		private bool checkFileName = true;

		private void InitializeComponent()
		{
			this.lbFileName = new LabelControl();
			this.chkSingleFile = new CheckEdit();
			this.tlpLayout = new TableLayoutPanel();
			this.FileNameComboEdit = new ComboBoxEdit();
			this.lbGoogleSpreadsheetId = new LabelControl();
			this.SpreadsheetIdEdit = new TextEdit();
			((ISupportInitialize)(this.chkSingleFile)).BeginInit();
			((ISupportInitialize)(this.chkSingleFile.Properties)).BeginInit();
			this.tlpLayout.SuspendLayout();
			((ISupportInitialize)(this.FileNameComboEdit)).BeginInit();
			((ISupportInitialize)(this.FileNameComboEdit.Properties)).BeginInit();
			((ISupportInitialize)(this.SpreadsheetIdEdit)).BeginInit();
			((ISupportInitialize)(this.SpreadsheetIdEdit.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// lbFileName
			// 
			this.lbFileName.Anchor = AnchorStyles.Left;
			this.lbFileName.AutoSizeMode = LabelAutoSizeMode.Horizontal;
			this.lbFileName.Location = new Point(3, 3);
			this.lbFileName.Margin = new Padding(3, 0, 0, 0);
			this.lbFileName.Name = "lbFileName";
			this.lbFileName.Size = new Size(49, 13);
			this.lbFileName.TabIndex = 3;
			this.lbFileName.Text = "&File name:";
			// 
			// chkSingleFile
			// 
			this.tlpLayout.SetColumnSpan(this.chkSingleFile, 2);
			this.chkSingleFile.Location = new Point(0, 48);
			this.chkSingleFile.Margin = new Padding(0, 8, 0, 0);
			this.chkSingleFile.Name = "chkSingleFile";
			this.chkSingleFile.Properties.AutoWidth = true;
			this.chkSingleFile.Properties.Caption = "&Export selected tables into a single file";
			this.chkSingleFile.Size = new Size(206, 19);
			this.chkSingleFile.TabIndex = 11;
			this.chkSingleFile.CheckedChanged += new EventHandler(this.chkSingleFile_CheckedChanged);
			// 
			// tlpLayout
			// 
			this.tlpLayout.AutoSize = true;
			this.tlpLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpLayout.ColumnCount = 2;
			this.tlpLayout.ColumnStyles.Add(new ColumnStyle());
			this.tlpLayout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
			this.tlpLayout.Controls.Add(this.lbFileName, 0, 0);
			this.tlpLayout.Controls.Add(this.FileNameComboEdit, 1, 0);
			this.tlpLayout.Controls.Add(this.chkSingleFile, 0, 2);
			this.tlpLayout.Controls.Add(this.lbGoogleSpreadsheetId, 0, 1);
			this.tlpLayout.Controls.Add(this.SpreadsheetIdEdit, 1, 1);
			this.tlpLayout.Dock = DockStyle.Top;
			this.tlpLayout.Location = new Point(0, 0);
			this.tlpLayout.Margin = new Padding(0);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 3;
			this.tlpLayout.RowStyles.Add(new RowStyle());
			this.tlpLayout.RowStyles.Add(new RowStyle());
			this.tlpLayout.RowStyles.Add(new RowStyle());
			this.tlpLayout.Size = new Size(270, 67);
			this.tlpLayout.TabIndex = 12;
			// 
			// cbFileName
			// 
			this.FileNameComboEdit.Dock = DockStyle.Top;
			this.FileNameComboEdit.Location = new Point(151, 0);
			this.FileNameComboEdit.Margin = new Padding(4, 0, 0, 0);
			this.FileNameComboEdit.Name = "cbFileName";
			this.FileNameComboEdit.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton() });
			this.FileNameComboEdit.Properties.ButtonPressed += new ButtonPressedEventHandler(this.SearchButtonPressedHandler);
			this.FileNameComboEdit.Size = new Size(119, 20);
			this.FileNameComboEdit.TabIndex = 4;
			this.FileNameComboEdit.TextChanged += new EventHandler(this.fileNameComboEdit_TextChanged);
			// 
			// lbGoogleSpreadsheetId
			// 
			this.lbGoogleSpreadsheetId.Dock = DockStyle.Top;
			this.lbGoogleSpreadsheetId.Location = new Point(3, 23);
			this.lbGoogleSpreadsheetId.Margin = new Padding(3, 3, 0, 0);
			this.lbGoogleSpreadsheetId.Name = "lbGoogleSpreadsheetId";
			this.lbGoogleSpreadsheetId.Size = new Size(144, 13);
			this.lbGoogleSpreadsheetId.TabIndex = 12;
			this.lbGoogleSpreadsheetId.Text = "&Google Spreadsheet ID / URL:";
			// 
			// edGoogleSpreadsheetId
			// 
			this.SpreadsheetIdEdit.Dock = DockStyle.Top;
			this.SpreadsheetIdEdit.Location = new Point(151, 20);
			this.SpreadsheetIdEdit.Margin = new Padding(4, 0, 0, 0);
			this.SpreadsheetIdEdit.Name = "edGoogleSpreadsheetId";
			this.SpreadsheetIdEdit.Size = new Size(119, 20);
			this.SpreadsheetIdEdit.TabIndex = 13;
			// 
			// ExportDestinationOptionsControl
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tlpLayout);
			this.Name = "ExportDestinationOptionsControl";
			this.Size = new Size(270, 83);
			((ISupportInitialize)(this.chkSingleFile.Properties)).EndInit();
			((ISupportInitialize)(this.chkSingleFile)).EndInit();
			this.tlpLayout.ResumeLayout(false);
			this.tlpLayout.PerformLayout();
			((ISupportInitialize)(this.FileNameComboEdit.Properties)).EndInit();
			((ISupportInitialize)(this.FileNameComboEdit)).EndInit();
			((ISupportInitialize)(this.SpreadsheetIdEdit.Properties)).EndInit();
			((ISupportInitialize)(this.SpreadsheetIdEdit)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Resource strings replace the texts assigned in InitializeComponent.
		/// </summary>
		private void InitializeLocalization()
		{
			this.lbFileName.Text = DataExportImportRes.ExportDestinationOptionsControl_lbFileName_Text;
			this.chkSingleFile.Properties.Caption = DataExportImportRes.ExportDestinationOptionsControl_chkSingleFile_Properties_Caption;
			this.lbGoogleSpreadsheetId.Text = DataExportImportRes.ExportDestinationOptionsControl_lbGoogleSpreadsheetId_Text;
		}

		private void chkSingleFile_CheckedChanged(object sender, EventArgs e)
		{
			if (IsUpdateLocked)
				return;

			// Checking the box stores the choice and sets the default table name to "expdata"
			// before the state is recomputed, so SetFileNameCore can build the merged file name.
			dataExportWizard.SetProperty("WizardPropertyForceExportToOneFile", chkSingleFile.Checked);
			if (chkSingleFile.Checked)
				dataExportWizard.SetProperty("WizardPropertyDefaultTableName", "expdata");
			UpdateControlState(null);
		}

		private void fileNameComboEdit_TextChanged(object sender, System.EventArgs e)
		{
			// checkFileName is reset on every change, but only user edits count as modifications.
			checkFileName = true;
			if (!IsUpdateLocked)
				fileNameModified = true;
		}

		private void SearchButtonPressedHandler(object sender, ButtonPressedEventArgs e)
		{
			string path = this.FileNameComboEdit.Text;
			// A folder is requested when a non-Access export yields several results that are not
			// forced into one file.
			bool folderSelect = this.dataExportWizard.GetFormatItem().Format != FileFormats.Access
				&& this.dataExportWizard.MultipleResults && !(bool)this.dataExportWizard.GetProperty("WizardPropertyForceExportToOneFile");
			if (folderSelect ? this.dataExportWizard.BrowseFolder(ref path) : this.dataExportWizard.BrowseFile(ref path, this.globalsDirectory))
			{
				// The folder text gets a trailing "\", but the recent item added to the list holds
				// the bare path.
				this.FileNameComboEdit.Text = folderSelect ? path + "\\" : path;
				this.globalsDirectory = folderSelect ? path : FileFormatPage.GetDirectoryFromPath(path);
				int index = this.FileNameComboEdit.Properties.Items.Add(path);
				this.FileNameComboEdit.SelectedIndex = index;
				if (this.dataExportWizard.GetFormatItem().Format == FileFormats.Dbf || this.dataExportWizard.GetFormatItem().Format == FileFormats.Text)
				{
					this.checkFileName = false;
				}
			}
		}
	}

	/// <summary>
	/// Background operation that prepares the wizard's export source; GetResultTable returns null
	/// unless the schema-table branch ran.
	/// </summary>
	internal class DataExportWorker : Devart.Shell.Common.AsyncOperation.AsyncOperation
	{
		private DataExportWizard wizard;
		private DataTable data;

		public DataExportWorker(DataExportWizard wizard) : base(null, true)
		{
			this.wizard = wizard;
		}

		public DataTable GetResultTable()
		{
			return data;
		}

		protected override void DoWork()
		{
			// Three cases: a table list from the wizard is described directly, a "Data" entry
			// reads a schema table, and any other dictionary source is re-described from the
			// database.
			IList<IDbTable> dbTables = this.wizard.DataSource as IList<IDbTable>;
			if (dbTables != null)
			{
				this.wizard.Export.DescribeTables(dbTables, this, false);
			}
			else if (!ServiceManager.Features.IsAvailable("DataExportLimitedRows"))
			{
				IDictionary<string, IList<string>> source = this.wizard.Export.DataSource as IDictionary<string, IList<string>>;
				if (source != null)
				{
					// Reading the schema table returns at once, so no column mapping refresh
					// happens in this case.
					if (source.ContainsKey("Data"))
					{
						this.data = this.wizard.ReadSchemaTable();
						return;
					}

					List<IDbTable> list = null;
					// The wizard's FileName is restored in finally, so whatever
					// DescribeDatabaseTables does to it is undone even when it throws.
					string text = wizard.FileName;
					try
					{
						list = this.wizard.DescribeDatabaseTables();
					}
					finally
					{
						wizard.FileName = text;
					}

					// The source is replaced in both cases. The mapping is refreshed when the
					// source is unchanged and reset when the tables differ.
					bool flag = !Export.AreDataSourcesEqual(list, source);
					this.wizard.Export.SetDataSource(list, flag);
					if (!flag)
						wizard.SetMappingState(ColumnLoadMode.RefreshMap);
					else
						wizard.SetMappingState(ColumnLoadMode.None);
				}
			}

			// The refresh also runs for the table-list case, whenever the mapping state already
			// carries the RefreshMap flag.
			if ((wizard.GetMappingState() & ColumnLoadMode.RefreshMap) == ColumnLoadMode.RefreshMap)
				wizard.Export.RefreshColumnMapping(null);
		}
	}
}
