/*
 * Lets the user pick where the data import goes: into the editor, into a file, or straight to the
 * database. The three choices are check edits in one radio group, bound through a
 * DataImportOutputSettings object that each reloading load recreates. The path editor and its two
 * options are enabled only while the file choice is checked. Clicking the editor's buttons opens a
 * save dialog, and a timestamp caption appears when timestamps are on. Saving the state checks the
 * path and reports problems through the error provider.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;
using System.ComponentModel;
using DevExpress.XtraEditors;
using Devart.Shell.Common.Utils;
using Devart.Shell.Wizards;
using System.Globalization;
using DevExpress.XtraEditors.DXErrorProvider;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using DataImportWizards;


namespace Devart.SytaTor.Wizards
{
	public class DataImportOutputPage : WizardPage
	{
		private string lastDirectory;
		private DataImportOutputSettings settings;
		private DataImportWizard2 importWizard;
		/// <summary>
		/// Read once in the constructor and used for the timestamp preview caption.
		/// </summary>
		private readonly string timestampFormat;
		private IContainer components;
		private TableLayoutPanel tlpLayout;
		private CheckEdit rbSaveToFile;
		private CheckEdit rbExecuteToDatabase;
		private CheckEdit rbOpenScriptInEditor;
		private CheckEdit chkOpenScriptInEditor;
		private CheckEdit chkAddTimestampToFileName;
		private ButtonEdit edOutFile;
		private DXErrorProvider errorProvider;
		public DataImportOutputPage(Devart.Shell.IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();
			LocalizeComponent();
			importWizard = (DataImportWizard2)(object)wizard;
			timestampFormat = importWizard.DataImport.Options.GetValue<string>("AddTimestampToSynchronizationFileNameFormat");
            // Height is scaled through WinUtils.Scale; the width is kept.
            edOutFile.Size = new System.Drawing.Size(edOutFile.Width, Devart.Shell.Common.Utils.WinUtils.Scale(edOutFile.Height));
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			if (reload)
			{
                // Bindings from the previous load are removed first, because each reload creates a
                // new settings object and the controls must bind to it instead of the old one.
                rbOpenScriptInEditor.DataBindings.Clear();
                rbSaveToFile.DataBindings.Clear();
                edOutFile.DataBindings.Clear();
                edOutFile.DataBindings.Clear();
                chkAddTimestampToFileName.DataBindings.Clear();
                chkAddTimestampToFileName.DataBindings.Clear();
                chkOpenScriptInEditor.DataBindings.Clear();
                chkOpenScriptInEditor.DataBindings.Clear();
                rbExecuteToDatabase.DataBindings.Clear();
				settings = new DataImportOutputSettings(importWizard);
				if (rbOpenScriptInEditor.DataBindings.Count == 0)
				{
                    rbOpenScriptInEditor.DataBindings.Add("Checked", settings, "OpenFileInEditor");
                    rbSaveToFile.DataBindings.Add("Checked", settings, "SaveToFile");
                    // The path editor and both check boxes take Enabled from the save-to-file
                    // radio, so they follow its state without extra handlers.
                    edOutFile.DataBindings.Add("Enabled", rbSaveToFile, "Checked");
                    edOutFile.DataBindings.Add("Text", settings, "FileName");
                    chkAddTimestampToFileName.DataBindings.Add("Enabled", rbSaveToFile, "Checked");
                    chkAddTimestampToFileName.DataBindings.Add("Checked", settings, "AddTimestampToFileName");
                    chkOpenScriptInEditor.DataBindings.Add("Enabled", rbSaveToFile, "Checked");
                    chkOpenScriptInEditor.DataBindings.Add("Checked", settings, "OpenFileInEditorAfterSave");
                    rbExecuteToDatabase.DataBindings.Add("Checked", settings, "ExecuteToDatabase");

					// Runs after binding so the caption reflects the bound timestamp setting.
					UpdateTimestampCaption();
				}
			}
		}

		public override void SaveState()
		{
			base.SaveState();
			// Only a file target is validated, and its message is shown next to edOutFile. Any
			// earlier error is cleared once the file target is dropped.
			if (settings.SaveToFile)
			{
				if (settings.TryValidateFileName(out string error))
				{
					errorProvider.ClearErrors();
				}
				else
				{
					errorProvider.SetError(edOutFile, error);
				}
			}
			else if (errorProvider.HasErrors)
			{
				errorProvider.ClearErrors();
			}
		}

		private bool BrowseFile()
		{
			// The starting directory is worked out once, from the current file name, e.g.
			// C:\out\data.sql gives C:\out. An empty name or a path that throws falls back to an
			// empty string.
			if (lastDirectory == null)
			{
				try
				{
					if (string.IsNullOrEmpty(settings.FileName))
					{
						lastDirectory = string.Empty;
					}
					else
					{
						lastDirectory = Path.GetDirectoryName(settings.FileName);
					}
				}
				catch (PathTooLongException)
				{
					lastDirectory = string.Empty;
				}
				catch (ArgumentException)
				{
					lastDirectory = string.Empty;
				}
			}

			FileDialog fileDialog = new SaveFileDialog();
			string decomposedPath_DirectoryName = null;
			string decomposedPath_Name = null;
			if (settings.FileName != null)
			{
				FileUtils.DecomposePath(settings.FileName, out decomposedPath_DirectoryName, out decomposedPath_Name);
			}

			// The file name's own directory wins when it differs from the remembered one and
			// exists; otherwise the remembered directory is used.
			if (!lastDirectory.Equals(decomposedPath_DirectoryName) && Directory.Exists(decomposedPath_DirectoryName))
			{
				fileDialog.InitialDirectory = decomposedPath_DirectoryName;
			}
			else
			{
				fileDialog.InitialDirectory = lastDirectory;
			}

			fileDialog.FileName = decomposedPath_Name;
			fileDialog.Filter = DbStringsRes.SqlFileFilter;
			fileDialog.FilterIndex = 0;
			if (fileDialog.ShowDialog() == DialogResult.OK)
			{
				settings.FileName = fileDialog.FileName;
				// Remembered so the next browse opens in the folder last chosen.
				lastDirectory = Path.GetDirectoryName(fileDialog.FileName);
				return true;
			}

			return false;
		}

		private void UpdateTimestampCaption()
		{
			// The caption previews the current time in the configured format with invariant
			// culture, e.g. a format of yyyyMMdd gives eight digits. The button is hidden whenever
			// the caption is empty.
			if (chkAddTimestampToFileName.Checked)
			{
				edOutFile.Properties.Buttons[0].Caption = DateTime.Now.ToString(timestampFormat, CultureInfo.InvariantCulture);
			}
			else
			{
				edOutFile.Properties.Buttons[0].Caption = string.Empty;
			}

			edOutFile.Properties.Buttons[0].Visible = !string.IsNullOrEmpty(edOutFile.Properties.Buttons[0].Caption);
		}

		private void OnOutFileButtonClick(object sender, ButtonPressedEventArgs e)
		{
			BrowseFile();
            // DataImportOutputSettings raises no change notification, so the editor text is copied
            // back by hand after browsing.
            edOutFile.Text = settings.FileName;
		}

		private void OnAddTimestampCheckedChanged(object sender, EventArgs e)
		{
			UpdateTimestampCaption();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			DevExpress.Utils.SerializableAppearanceObject obj = new DevExpress.Utils.SerializableAppearanceObject();
			components = new System.ComponentModel.Container();
			tlpLayout = new TableLayoutPanel();
			rbSaveToFile = new DevExpress.XtraEditors.CheckEdit();
			rbExecuteToDatabase = new DevExpress.XtraEditors.CheckEdit();
			rbOpenScriptInEditor = new DevExpress.XtraEditors.CheckEdit();
			chkAddTimestampToFileName = new DevExpress.XtraEditors.CheckEdit();
			chkOpenScriptInEditor = new DevExpress.XtraEditors.CheckEdit();
			edOutFile = new DevExpress.XtraEditors.ButtonEdit();
			errorProvider = new DevExpress.XtraEditors.DXErrorProvider.DXErrorProvider(components);
			((System.ComponentModel.ISupportInitialize)chkAddTimestampToFileName).BeginInit();
			((System.ComponentModel.ISupportInitialize)chkAddTimestampToFileName.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)chkOpenScriptInEditor).BeginInit();
			((System.ComponentModel.ISupportInitialize)chkOpenScriptInEditor.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)edOutFile).BeginInit();
			((System.ComponentModel.ISupportInitialize)edOutFile.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbSaveToFile).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbSaveToFile.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbExecuteToDatabase).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbExecuteToDatabase.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbOpenScriptInEditor).BeginInit();
			((System.ComponentModel.ISupportInitialize)rbOpenScriptInEditor.Properties).BeginInit();
			tlpLayout.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)errorProvider).BeginInit();
            this.SuspendLayout();
			tlpLayout.SetColumnSpan(rbOpenScriptInEditor, 2);
            rbOpenScriptInEditor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            rbOpenScriptInEditor.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            rbOpenScriptInEditor.Name = "rbOpenScriptInEditor";
            rbOpenScriptInEditor.Properties.AutoWidth = true;
            rbOpenScriptInEditor.Properties.Caption = "&Open the data import script in the internal editor";
			rbOpenScriptInEditor.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			rbOpenScriptInEditor.Properties.RadioGroupIndex = 0;
            rbOpenScriptInEditor.Size = new System.Drawing.Size(274, 19);
            rbOpenScriptInEditor.TabIndex = 0;
            rbOpenScriptInEditor.TabStop = false;
			tlpLayout.SetColumnSpan(rbSaveToFile, 2);
            rbSaveToFile.Anchor = System.Windows.Forms.AnchorStyles.Left;
            rbSaveToFile.Location = new System.Drawing.Point(32, 59);
            rbSaveToFile.Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
            rbSaveToFile.Name = "rbSaveToFile";
            rbSaveToFile.Properties.AutoWidth = true;
            rbSaveToFile.Properties.Caption = "&Save the data import script to a file";
			rbSaveToFile.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			rbSaveToFile.Properties.RadioGroupIndex = 0;
            rbSaveToFile.Size = new System.Drawing.Size(133, 19);
            rbSaveToFile.TabIndex = 1;
            rbSaveToFile.TabStop = false;
            edOutFile.Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            edOutFile.EditValue = "";
            edOutFile.Enabled = false;
            edOutFile.Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
            edOutFile.Name = "edOutFile";
            edOutFile.Properties.AutoHeight = false;
            edOutFile.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[2]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(0, "", -1, false, true, false, (DevExpress.XtraEditors.ImageLocation)2, null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), obj, "", null, null, true),
				new DevExpress.XtraEditors.Controls.EditorButton()
			});
            edOutFile.Size = new System.Drawing.Size(400, 20);
            edOutFile.TabIndex = 2;
			edOutFile.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(OnOutFileButtonClick);
            chkAddTimestampToFileName.Anchor = System.Windows.Forms.AnchorStyles.Left;
            chkAddTimestampToFileName.Enabled = false;
            chkAddTimestampToFileName.Margin = new System.Windows.Forms.Padding(8, 4, 0, 4);
            chkAddTimestampToFileName.Name = "chkAddTimespampToFileName";
            chkAddTimestampToFileName.Properties.AutoWidth = true;
            chkAddTimestampToFileName.Properties.Caption = "Add &timestamp to the file name";
            chkAddTimestampToFileName.Size = new System.Drawing.Size(148, 19);
            chkAddTimestampToFileName.TabIndex = 3;
			chkAddTimestampToFileName.CheckedChanged += new System.EventHandler(OnAddTimestampCheckedChanged);
            chkOpenScriptInEditor.Anchor = System.Windows.Forms.AnchorStyles.Left;
            chkOpenScriptInEditor.Enabled = false;
            chkOpenScriptInEditor.Margin = new System.Windows.Forms.Padding(8, 4, 0, 8);
            chkOpenScriptInEditor.Name = "chkOpenScriptInEditor";
            chkOpenScriptInEditor.Properties.AutoWidth = true;
            chkOpenScriptInEditor.Properties.Caption = "Open in the internal &editor";
            chkOpenScriptInEditor.Size = new System.Drawing.Size(148, 19);
            chkOpenScriptInEditor.TabIndex = 4;
			tlpLayout.SetColumnSpan(rbExecuteToDatabase, 2);
            rbExecuteToDatabase.Location = new System.Drawing.Point(32, 136);
            rbExecuteToDatabase.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
            rbExecuteToDatabase.Name = "rbExecuteToDatabase";
            rbExecuteToDatabase.Properties.AutoWidth = true;
            rbExecuteToDatabase.Properties.Caption = "Import data &directly to the database";
			rbExecuteToDatabase.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			rbExecuteToDatabase.Properties.RadioGroupIndex = 0;
            rbExecuteToDatabase.Size = new System.Drawing.Size(292, 19);
            rbExecuteToDatabase.TabIndex = 5;
            rbExecuteToDatabase.TabStop = false;
			tlpLayout.ColumnCount = 3;
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16f));
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50f));
			tlpLayout.Controls.Add(rbOpenScriptInEditor, 0, 0);
			tlpLayout.Controls.Add(rbSaveToFile, 0, 1);
			tlpLayout.Controls.Add(edOutFile, 1, 2);
			tlpLayout.Controls.Add(chkAddTimestampToFileName, 1, 3);
			tlpLayout.Controls.Add(chkOpenScriptInEditor, 1, 4);
			tlpLayout.Controls.Add(rbExecuteToDatabase, 0, 5);
			tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
			tlpLayout.Margin = new System.Windows.Forms.Padding(4);
			tlpLayout.Name = "tlpLayout";
			tlpLayout.Padding = new System.Windows.Forms.Padding(16);
			tlpLayout.RowCount = 6;
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tlpLayout.Size = new System.Drawing.Size(602, 301);
			tlpLayout.TabIndex = 0;
			errorProvider.ContainerControl = this;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(tlpLayout);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DataImportOutputPage";
            this.Size = new System.Drawing.Size(602, 389);
			((System.ComponentModel.ISupportInitialize)chkAddTimestampToFileName.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)chkAddTimestampToFileName).EndInit();
			((System.ComponentModel.ISupportInitialize)chkOpenScriptInEditor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)chkOpenScriptInEditor).EndInit();
			((System.ComponentModel.ISupportInitialize)edOutFile.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)edOutFile).EndInit();
			((System.ComponentModel.ISupportInitialize)rbSaveToFile.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)rbSaveToFile).EndInit();
			((System.ComponentModel.ISupportInitialize)rbExecuteToDatabase.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)rbExecuteToDatabase).EndInit();
			((System.ComponentModel.ISupportInitialize)rbOpenScriptInEditor.Properties).EndInit();
			((System.ComponentModel.ISupportInitialize)rbOpenScriptInEditor).EndInit();
			tlpLayout.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)errorProvider).EndInit();
            this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs after InitializeComponent, replacing the designer captions with resource strings.
		/// </summary>
		private void LocalizeComponent()
		{
            rbOpenScriptInEditor.Properties.Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_rbOpenScriptInEditor_Properties_Caption;
            rbSaveToFile.Properties.Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_rbSaveToFile_Properties_Caption;
            chkAddTimestampToFileName.Properties.Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_chkAddTimespampToFileName_Properties_Caption;
            chkOpenScriptInEditor.Properties.Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_chkOpenScriptInEditor_Properties_Caption;
            rbExecuteToDatabase.Properties.Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_rbExecuteToDatabase_Properties_Caption;
		}
	}
}
