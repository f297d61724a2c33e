using DevExpress.XtraEditors;
using System.Windows.Forms;
using Devart.Shell.Controls;
using Devart.SytaTor.DataExport;

namespace Devart.SytaTor.Wizards
{
	internal class ExportDestinationOptionsControl : ScalableControl
	{
		private LabelControl lbFileName;
		private CheckEdit chkSingleFile;
		private bool fFileNameModified = false;
		private int m_lsLocking = 0;
		private DataExportWizard m_wizard;
		private TableLayoutPanel tlpLayout;
		private DevExpress.XtraEditors.ComboBoxEdit gcFileName;
		private LabelControl lbGoogleSpreadsheetId;
		private TextEdit edGoogleSpreadsheetId;
		private int m_nExportCount;
		private bool fCheckFileName = true;
		private string dirExportFolder = string.Empty;

		private Shell.Common.MruList m_MruList = new Shell.Common.MruList();

		/// <summary>
		/// Constructor
		/// </summary>
		public ExportDestinationOptionsControl()
		{
			InitializeComponent();
			LocalizeUI();
			m_nExportCount = 0;
		}

		public bool CanContinue
		{
			get
			{
				if (gcFileName.Enabled)
					return !gcFileName.Enabled || !string.IsNullOrEmpty(gcFileName.Text);
				return m_wizard.MultipleResults;
			}
		}

		private bool IsLocked 
		{
			get { return m_lsLocking > 0; }
		}

		public void Init(DataExportWizard wizard)
		{
			m_wizard = wizard;
			if (Shell.ServiceManager.IsServiceLoaded<Shell.IGlobalsService>())
				dirExportFolder = SytaTorUtils.GetFeatureDefaultPath("DbExportFolder");
		}


		public void LoadToControls(bool reload, IDbObject selectedTable)
		{
			Lock();
			try
			{
				fCheckFileName = m_wizard.CheckFileName;

				if (reload)
				{
					fCheckFileName = true;
					fFileNameModified = false;

					LoadMruItems();

					if (! string.IsNullOrEmpty(m_wizard.FileName))
						gcFileName.Text = m_wizard.FileName;
					if (gcFileName.Properties.Items.Contains(gcFileName.Text))
						gcFileName.SelectedIndex = gcFileName.Properties.Items.IndexOf(gcFileName.Text);


					RenewControls(selectedTable);
				}
			}
			finally
			{
				Unlock();
			}
		}

		public void SaveState()
		{
            if (gcFileName.Visible)
            {
                string fileName = gcFileName.Text;
                if (FolderMaskSelected && !fileName.EndsWith("\\"))   
                    fileName += @"\";

                m_wizard.FileName = fileName;
                m_wizard.CheckFileName = fCheckFileName;
                SaveMruItems();
            }
            if (m_wizard.FormatItem.Format == FileFormats.GoogleSheets)
                m_wizard.SpreadsheetIdUrl = this.edGoogleSpreadsheetId.Text;
        }

		protected override void AdjustControls()
		{
			base.AdjustControls();
			Height = tlpLayout.Height;
		}


		#region Lock methods
		private void Lock()
		{
			m_lsLocking++;
		}

		private void Unlock()
		{
			m_lsLocking--;
		}
		#endregion


		#region Form state routine
		private void LoadMruItems()
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Shell.ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + m_wizard.Name + @"\" + Name);
			if (key != null)
			{
				m_MruList.ItemList.Clear();
				if (Shell.ServiceManager.Shell.IdeType == Shell.IdeType.Stand_Alone)
					m_MruList.MaxCount = (int) Shell.ServiceManager.Options.GetValue("Shell", "MruItemsCount");
				else
					m_MruList.MaxCount = 4;
				m_MruList.ItemName = "File";
				m_MruList.LoadFromRegistry(key, "RecentFiles");
				gcFileName.Properties.Items.Clear();
				foreach (string file in m_MruList.ItemList)
					gcFileName.Properties.Items.Add(file);
				key.Close();
			}
		}

		private void SaveMruItems()
		{
			Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Shell.ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + m_wizard.Name + @"\" + Name);
			if (key != null)
			{
				if (!string.IsNullOrEmpty(gcFileName.Text))
					m_MruList.AddItem(gcFileName.Text);
				m_MruList.SaveToRegistry(key, "RecentFiles");
				key.Close();
			}

            string fileName = m_wizard.FileName;
            string pathName = string.Empty;
            bool saveMru = true;
            try
            {
                pathName = System.IO.Path.GetFullPath(fileName).Substring(0, fileName.Length - System.IO.Path.GetFileName(fileName).Length);
            }
            catch
            {
                saveMru = false;
            }
            if (saveMru)
				Shell.Common.Utils.RegUtils.SetDirectoryToRegistry(pathName, "DbExportFolder");
		}
		#endregion

		public void RenewControls(IDbObject table, int selectedCount)
		{
			if (table == null)
				RenewControls(m_wizard.FormatItem, null, null, selectedCount);
			else
				RenewControls(m_wizard.FormatItem, table.Name, table.Owner, selectedCount);
		}

		private void RenewControls(IDbObject table)
		{
			RenewControls(table,m_nExportCount);
		}

		private void IndicateChange(string text)
		{
			Lock();
			try
			{
				gcFileName.Text = text;
			}
			finally
			{
				Unlock();
			}
		}

		private void RenewControls(FormatItemInfo formatItem, string tableName, string tableOwner, int selectedCount)
		{
			m_nExportCount = selectedCount;
			bool show = false;
			if (formatItem != null)
			{
				lbGoogleSpreadsheetId.Visible = edGoogleSpreadsheetId.Visible = formatItem.Format == FileFormats.GoogleSheets;
				if (formatItem.ResourceTitle == null)
				{
					lbFileName.Visible = show = gcFileName.Visible = Visible = formatItem.ShowFileName;
				}
				else
				{
					lbFileName.Visible = gcFileName.Visible = false;
					Visible = formatItem.Format == FileFormats.GoogleSheets;
				}
			}
			else
			{
				Visible = true;
				gcFileName.Visible = false;
			}

			if (m_wizard.Export.FormatOptions is IExportOutputOptions)
			{
				lbFileName.Visible = show = gcFileName.Visible = Visible = false;
				return;
			}

			if (formatItem != null)
			{
				chkSingleFile.Enabled = (formatItem.Format == FileFormats.Sql) && (m_nExportCount > 1);
				if (show)
					show = (formatItem.Format == FileFormats.Sql);
			}

			if (gcFileName.Visible)
			{
				if (! fFileNameModified && !string.IsNullOrEmpty(m_wizard.Export.GeneralOptions.FileName))
				{
					gcFileName.Text = m_wizard.Export.GeneralOptions.FileName;
					chkSingleFile.Checked = m_wizard.Export.GeneralOptions.ExportToSingleFile;
					if (!chkSingleFile.Checked)
						if (m_nExportCount > 1)
							if (formatItem == null || formatItem.Format !=FileFormats.Access)
								lbFileName.Text = DataExportImportSR.FileFormatPage_FolderNameText;
					return; // we have it predefined in FileFormatPage combo
				}
				string txt = DataExportImportRes.ExportDestinationOptionsControl_lbFileName_Text; 
				if (!this.chkSingleFile.Checked)
					if (m_nExportCount > 1)
						if (formatItem == null || formatItem.Format != FileFormats.Access)
							txt = DataExportImportSR.FileFormatPage_FolderNameText;
				if (!lbFileName.Text.Equals(txt))
					lbFileName.Text = txt;
				FixFileName(formatItem, tableName, tableOwner, m_nExportCount);
			}
			if (show && m_wizard.IsPropertySupported("WizardPropertyForceExportToOneFile"))
			{
				Lock();
				this.chkSingleFile.Checked = this.chkSingleFile.Enabled && (bool)m_wizard.GetProperty("WizardPropertyForceExportToOneFile");
				m_wizard.SetProperty("WizardPropertyForceExportToOneFile", this.chkSingleFile.Checked);
				Unlock();
			}
			if (formatItem != null && formatItem.Format == FileFormats.GoogleSheets && !string.IsNullOrEmpty(m_wizard.Export.GeneralOptions.SpreadsheetIdUrl))
				this.edGoogleSpreadsheetId.Text = m_wizard.Export.GeneralOptions.SpreadsheetIdUrl;

			fCheckFileName = true;
			chkSingleFile.Visible = show;
		}

		private bool FolderMaskSelected
		{
			get
			{
				FormatItemInfo formatItem = m_wizard.FormatItem;
				if (m_nExportCount > 1)
				{
					if (formatItem.Format == FileFormats.Access)
						return false;
					if (formatItem.Format == FileFormats.Sql && this.chkSingleFile.Checked)
						return false;
					return true;
				}
				if (this.fFileNameModified)
				{
					bool? hasExtension = SytaTorUtils.HasExtension(gcFileName.Text);
					bool over = false;
					if (hasExtension.GetValueOrDefault() == over & hasExtension.HasValue)
						return true;
				}
				return false;
			}
		}

		private void FixFileName(FormatItemInfo formatItem, string tableName, string tableOwner, int tableCount)
		{
			if (formatItem == null)
				return;

			if (tableCount > 1)
			{
				bool? hasExtension;
				if (formatItem.Format == FileFormats.Access)
				{
					hasExtension = SytaTorUtils.HasExtension(gcFileName.Text);
					if (hasExtension.GetValueOrDefault() == true & hasExtension.HasValue)
						IndicateChange(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(gcFileName.Text), tableOwner + "." + DataWizard.GetExtension(FileFormats.Access)));
					else if (hasExtension.GetValueOrDefault() == false & hasExtension.HasValue)
						// specified filename contains path
						IndicateChange(System.IO.Path.Combine(gcFileName.Text, tableOwner + "." + DataWizard.GetExtension(FileFormats.Access)));
				}
				else if (formatItem.Format == FileFormats.Sql && this.chkSingleFile.Checked)
				{
					hasExtension = SytaTorUtils.HasExtension(gcFileName.Text);
					if (hasExtension.GetValueOrDefault() == false & hasExtension.HasValue) // specified filename contains path or empty path
					{
						string defname = (string)m_wizard.GetProperty("WizardPropertyDefaultTableName") + "." + DataWizard.GetExtension(m_wizard.FormatItem.Format);
						IndicateChange(String.IsNullOrEmpty(gcFileName.Text) ? defname : System.IO.Path.Combine(System.IO.Path.GetFullPath(gcFileName.Text), defname));
					}
				}
				else
				{
					hasExtension = SytaTorUtils.HasExtension(gcFileName.Text);
					if (hasExtension.HasValue) // specified filename is not empty
					{
						string path;
						if (hasExtension.Value == true) // specified filename contain file name
							path = System.IO.Path.GetDirectoryName(gcFileName.Text);
						else
							path = gcFileName.Text;
						if (!path.EndsWith("\\"))
							path += "\\";
						IndicateChange(path);
						fFileNameModified = false;
					}
				}
			}
			else if (!this.fFileNameModified)
			{
				try
				{
					string path = System.IO.Path.GetDirectoryName(gcFileName.Text);
					if (String.IsNullOrEmpty(path))
						path = SytaTorUtils.GetFeatureDefaultPath("DbExportFolder");
                    if (string.IsNullOrEmpty(tableName))
                        tableName = (string)m_wizard.GetProperty("WizardPropertyTableName");
                    if (string.IsNullOrEmpty(tableName))
                        tableName = (string)m_wizard.GetProperty("WizardPropertyDefaultTableName");
                    string fname = Shell.Common.Utils.FileUtils.IsFileOrFolderNameValid(tableName) ? tableName : Shell.Common.Utils.FileUtils.ValidateDocumentName(tableName);
					IndicateChange(DataExportWizard.ComposeFileName(path, fname, DataWizard.GetExtension(formatItem.Format)));
				}
				catch(System.ArgumentException)
				{
					//maybe  nvalid characters: "<>|
				}
			}
		}

		#region Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbFileName = new DevExpress.XtraEditors.LabelControl();
			this.chkSingleFile = new DevExpress.XtraEditors.CheckEdit();
			this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			this.gcFileName = new DevExpress.XtraEditors.ComboBoxEdit();
			this.lbGoogleSpreadsheetId = new DevExpress.XtraEditors.LabelControl();
			this.edGoogleSpreadsheetId = new DevExpress.XtraEditors.TextEdit();
			((System.ComponentModel.ISupportInitialize)(this.chkSingleFile.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSingleFile)).BeginInit();
			this.tlpLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.gcFileName.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.gcFileName)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetId.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetId)).BeginInit();
			this.SuspendLayout();
			// 
			// lbFileName
			// 
			this.lbFileName.Anchor = System.Windows.Forms.AnchorStyles.Left;
			this.lbFileName.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Horizontal;
			this.lbFileName.Location = new System.Drawing.Point(3, 3);
			this.lbFileName.Margin = new System.Windows.Forms.Padding(3, 0, 0, 0);
			this.lbFileName.Name = "lbFileName";
			this.lbFileName.Size = new System.Drawing.Size(49, 13);
			this.lbFileName.TabIndex = 3;
			this.lbFileName.Text = "&File name:";
			// 
			// chkSingleFile
			// 
			this.tlpLayout.SetColumnSpan(this.chkSingleFile, 2);
			this.chkSingleFile.Location = new System.Drawing.Point(0, 48);
			this.chkSingleFile.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
			this.chkSingleFile.Name = "chkSingleFile";
			this.chkSingleFile.Properties.AutoWidth = true;
			this.chkSingleFile.Properties.Caption = "&Export selected tables into a single file";
			this.chkSingleFile.Size = new System.Drawing.Size(206, 19);
			this.chkSingleFile.TabIndex = 11;
			this.chkSingleFile.CheckedChanged += new System.EventHandler(this.chkSingleFile_CheckedChanged);
			// 
			// tlpLayout
			// 
			this.tlpLayout.AutoSize = true;
			this.tlpLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlpLayout.ColumnCount = 2;
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.Controls.Add(this.lbFileName, 0, 0);
			this.tlpLayout.Controls.Add(this.gcFileName, 1, 0);
			this.tlpLayout.Controls.Add(this.chkSingleFile, 0, 2);
			this.tlpLayout.Controls.Add(this.lbGoogleSpreadsheetId, 0, 1);
			this.tlpLayout.Controls.Add(this.edGoogleSpreadsheetId, 1, 1);
			this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Top;
			this.tlpLayout.Location = new System.Drawing.Point(0, 0);
			this.tlpLayout.Margin = new System.Windows.Forms.Padding(0);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 3;
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.tlpLayout.Size = new System.Drawing.Size(270, 67);
			this.tlpLayout.TabIndex = 12;
			// 
			// gcFileName
			// 
			this.gcFileName.Dock = System.Windows.Forms.DockStyle.Top;
			this.gcFileName.Location = new System.Drawing.Point(151, 0);
			this.gcFileName.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.gcFileName.Name = "cbFileName";
			this.gcFileName.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
			this.gcFileName.Properties.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.gcFileName_ButtonPressed);
			this.gcFileName.Size = new System.Drawing.Size(119, 20);
			this.gcFileName.TabIndex = 4;
			this.gcFileName.TextChanged += new System.EventHandler(this.ctlFileName_TextChanged);
			// 
			// lbGoogleSpreadsheetId
			// 
			this.lbGoogleSpreadsheetId.Dock = System.Windows.Forms.DockStyle.Top;
			this.lbGoogleSpreadsheetId.Location = new System.Drawing.Point(3, 23);
			this.lbGoogleSpreadsheetId.Margin = new System.Windows.Forms.Padding(3, 3, 0, 0);
			this.lbGoogleSpreadsheetId.Name = "lbGoogleSpreadsheetId";
			this.lbGoogleSpreadsheetId.Size = new System.Drawing.Size(144, 13);
			this.lbGoogleSpreadsheetId.TabIndex = 12;
			this.lbGoogleSpreadsheetId.Text = "&Google Spreadsheet ID / URL:";
			// 
			// edGoogleSpreadsheetId
			// 
			this.edGoogleSpreadsheetId.Dock = System.Windows.Forms.DockStyle.Top;
			this.edGoogleSpreadsheetId.Location = new System.Drawing.Point(151, 20);
			this.edGoogleSpreadsheetId.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			this.edGoogleSpreadsheetId.Name = "edGoogleSpreadsheetId";
			this.edGoogleSpreadsheetId.Size = new System.Drawing.Size(119, 20);
			this.edGoogleSpreadsheetId.TabIndex = 13;
			// 
			// ExportDestinationOptionsControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.Controls.Add(this.tlpLayout);
			this.Name = "ExportDestinationOptionsControl";
			this.Size = new System.Drawing.Size(270, 83);
			((System.ComponentModel.ISupportInitialize)(this.chkSingleFile.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.chkSingleFile)).EndInit();
			this.tlpLayout.ResumeLayout(false);
			this.tlpLayout.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.gcFileName.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.gcFileName)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetId.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edGoogleSpreadsheetId)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private void LocalizeUI()
		{
			lbFileName.Text = DataExportImportRes.ExportDestinationOptionsControl_lbFileName_Text;
			chkSingleFile.Properties.Caption = DataExportImportRes.ExportDestinationOptionsControl_chkSingleFile_Properties_Caption;
			lbGoogleSpreadsheetId.Text = DataExportImportRes.ExportDestinationOptionsControl_lbGoogleSpreadsheetId_Text;
		}
		#endregion

		private void chkSingleFile_CheckedChanged(object sender, System.EventArgs e)
		{
			if (IsLocked) // filtering an unexpected events
				return;
			m_wizard.SetProperty("WizardPropertyForceExportToOneFile", chkSingleFile.Checked);
			if (chkSingleFile.Checked)
				m_wizard.SetProperty("WizardPropertyDefaultTableName", "expdata");
			RenewControls(null);
		}

		private void ctlFileName_TextChanged(object sender, System.EventArgs e)
		{
			fCheckFileName = true;
			if (! IsLocked)
				fFileNameModified = true;
		}

		private void gcFileName_ButtonPressed(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			string filename = gcFileName.Text;
			bool folderMask = m_wizard.FormatItem.Format != FileFormats.Access && m_wizard.MultipleResults && !(bool)m_wizard.GetProperty("WizardPropertyForceExportToOneFile");
            if (folderMask ? m_wizard.BrowseFolder(ref filename) : m_wizard.BrowseFile(ref filename, dirExportFolder))
			{
				gcFileName.Text = folderMask ? (filename + "\\") : filename;
				dirExportFolder = folderMask ? filename : FileFormatPage.GetDirectoryName(filename);
				int index = gcFileName.Properties.Items.Add(filename);
				gcFileName.SelectedIndex = index;
				if (m_wizard.FormatItem.Format == FileFormats.Sql || m_wizard.FormatItem.Format == FileFormats.Sql)
					this.fCheckFileName = false;
			}
		}

	}
}
