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
	/// <summary>
	/// Chooses the import target: the database, a script in the editor, or a script file with an
	/// optional timestamp.
	/// </summary>
	public class DataImportOutputPage : WizardPage
	{
		private string lastDirectory;
		private DataImportOutputSettings settings;
		private DataImportWizard2 importWizard;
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
			// Read once at construction, so later changes to this option are not reflected in the
			// timestamp caption.
			timestampFormat = importWizard.DataImport.Options.GetValue<string>("AddTimestampToSynchronizationFileNameFormat");
			((System.Windows.Forms.Control)edOutFile).Size = new System.Drawing.Size(((System.Windows.Forms.Control)edOutFile).Width, Devart.Shell.Common.Utils.WinUtils.Scale(((System.Windows.Forms.Control)edOutFile).Height));
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			if (reload)
			{
				((System.Windows.Forms.Control)rbOpenScriptInEditor).DataBindings.Clear();
				((System.Windows.Forms.Control)rbSaveToFile).DataBindings.Clear();
				((System.Windows.Forms.Control)edOutFile).DataBindings.Clear();
				((System.Windows.Forms.Control)edOutFile).DataBindings.Clear();
				((System.Windows.Forms.Control)chkAddTimestampToFileName).DataBindings.Clear();
				((System.Windows.Forms.Control)chkAddTimestampToFileName).DataBindings.Clear();
				((System.Windows.Forms.Control)chkOpenScriptInEditor).DataBindings.Clear();
				((System.Windows.Forms.Control)chkOpenScriptInEditor).DataBindings.Clear();
				((System.Windows.Forms.Control)rbExecuteToDatabase).DataBindings.Clear();
				settings = new DataImportOutputSettings(importWizard);
				// Always true after the clears above; the bindings are rebuilt on every reload
				// against the new settings object.
				if (((System.Windows.Forms.Control)rbOpenScriptInEditor).DataBindings.Count == 0)
				{
					((System.Windows.Forms.Control)rbOpenScriptInEditor).DataBindings.Add("Checked", (object)settings, "OpenFileInEditor");
					((System.Windows.Forms.Control)rbSaveToFile).DataBindings.Add("Checked", (object)settings, "SaveToFile");
					((System.Windows.Forms.Control)edOutFile).DataBindings.Add("Enabled", (object)rbSaveToFile, "Checked");
					((System.Windows.Forms.Control)edOutFile).DataBindings.Add("Text", (object)settings, "FileName");
					((System.Windows.Forms.Control)chkAddTimestampToFileName).DataBindings.Add("Enabled", (object)rbSaveToFile, "Checked");
					((System.Windows.Forms.Control)chkAddTimestampToFileName).DataBindings.Add("Checked", (object)settings, "AddTimestampToFileName");
					((System.Windows.Forms.Control)chkOpenScriptInEditor).DataBindings.Add("Enabled", (object)rbSaveToFile, "Checked");
					((System.Windows.Forms.Control)chkOpenScriptInEditor).DataBindings.Add("Checked", (object)settings, "OpenFileInEditorAfterSave");
					((System.Windows.Forms.Control)rbExecuteToDatabase).DataBindings.Add("Checked", (object)settings, "ExecuteToDatabase");

					// The caption depends on the bound timestamp value, so it is refreshed after
					// the bindings are in place.
					UpdateTimestampCaption();
				}
			}
		}

		public override void SaveState()
		{
			base.SaveState();
			// The file name is validated only for the save-to-file target; any other target drops
			// stale errors.
			if (settings.SaveToFile)
			{
				if (settings.TryValidateFileName(out string error))
				{
					errorProvider.ClearErrors();
				}
				else
				{
					// The error is shown next to the file box; this method does not block leaving
					// the page.
					errorProvider.SetError((System.Windows.Forms.Control)edOutFile, error);
				}
			}
			else if (errorProvider.HasErrors)
			{
				errorProvider.ClearErrors();
			}
		}

		private bool BrowseFile()
		{
			// The starting directory is worked out only once and then taken from the last dialog
			// result.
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
					// An unparsable stored file name falls back to an empty starting directory
					// instead of failing the dialog.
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

			// The directory of the current file name wins when it differs from the remembered one
			// and exists on disk.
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
				// Remembered so the next browse opens in the folder just chosen.
				lastDirectory = Path.GetDirectoryName(fileDialog.FileName);
				return true;
			}

			return false;
		}

		private void UpdateTimestampCaption()
		{
			if (chkAddTimestampToFileName.Checked)
			{
				// Shows a sample of the timestamp, formatted with the invariant culture so the
				// sample does not vary with locale.
				edOutFile.Properties.Buttons[0].Caption = DateTime.Now.ToString(timestampFormat, CultureInfo.InvariantCulture);
			}
			else
			{
				edOutFile.Properties.Buttons[0].Caption = string.Empty;
			}

			// The first editor button is a caption-only label; it is hidden whenever there is no
			// timestamp to show.
			edOutFile.Properties.Buttons[0].Visible = !string.IsNullOrEmpty(edOutFile.Properties.Buttons[0].Caption);
		}

		private void OnOutFileButtonClick(object sender, ButtonPressedEventArgs e)
		{
			BrowseFile();
			((System.Windows.Forms.Control)edOutFile).Text = settings.FileName;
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
			((System.Windows.Forms.Control)this).SuspendLayout();
			tlpLayout.SetColumnSpan((System.Windows.Forms.Control)rbOpenScriptInEditor, 2);
			((System.Windows.Forms.Control)rbOpenScriptInEditor).Anchor = System.Windows.Forms.AnchorStyles.Left;
			((System.Windows.Forms.Control)rbOpenScriptInEditor).Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			((System.Windows.Forms.Control)rbOpenScriptInEditor).Name = "rbOpenScriptInEditor";
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbOpenScriptInEditor.Properties).AutoWidth = true;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbOpenScriptInEditor.Properties).Caption = "&Open the data import script in the internal editor";
			rbOpenScriptInEditor.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			rbOpenScriptInEditor.Properties.RadioGroupIndex = 0;
			((System.Windows.Forms.Control)rbOpenScriptInEditor).Size = new System.Drawing.Size(274, 19);
			((System.Windows.Forms.Control)rbOpenScriptInEditor).TabIndex = 0;
			((DevExpress.XtraEditors.BaseEdit)rbOpenScriptInEditor).TabStop = false;
			tlpLayout.SetColumnSpan((System.Windows.Forms.Control)rbSaveToFile, 2);
			((System.Windows.Forms.Control)rbSaveToFile).Anchor = System.Windows.Forms.AnchorStyles.Left;
			((System.Windows.Forms.Control)rbSaveToFile).Location = new System.Drawing.Point(32, 59);
			((System.Windows.Forms.Control)rbSaveToFile).Margin = new System.Windows.Forms.Padding(0, 0, 0, 4);
			((System.Windows.Forms.Control)rbSaveToFile).Name = "rbSaveToFile";
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbSaveToFile.Properties).AutoWidth = true;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbSaveToFile.Properties).Caption = "&Save the data import script to a file";
			rbSaveToFile.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			rbSaveToFile.Properties.RadioGroupIndex = 0;
			((System.Windows.Forms.Control)rbSaveToFile).Size = new System.Drawing.Size(133, 19);
			((System.Windows.Forms.Control)rbSaveToFile).TabIndex = 1;
			((DevExpress.XtraEditors.BaseEdit)rbSaveToFile).TabStop = false;
			((System.Windows.Forms.Control)edOutFile).Anchor = System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			((DevExpress.XtraEditors.BaseEdit)edOutFile).EditValue = "";
			((System.Windows.Forms.Control)edOutFile).Enabled = false;
			((System.Windows.Forms.Control)edOutFile).Margin = new System.Windows.Forms.Padding(4, 0, 0, 0);
			((System.Windows.Forms.Control)edOutFile).Name = "edOutFile";
			((DevExpress.XtraEditors.Repository.RepositoryItem)((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)edOutFile.Properties)).AutoHeight = false;
			((DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit)edOutFile.Properties).Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[2]
			{
				new DevExpress.XtraEditors.Controls.EditorButton((DevExpress.XtraEditors.Controls.ButtonPredefines)0, "", -1, false, true, false, (DevExpress.XtraEditors.ImageLocation)2, (System.Drawing.Image)null, new DevExpress.Utils.KeyShortcut(System.Windows.Forms.Keys.None), (DevExpress.Utils.AppearanceObject)obj, "", (object)null, (DevExpress.Utils.SuperToolTip)null, true),
				new DevExpress.XtraEditors.Controls.EditorButton()
			});
			((System.Windows.Forms.Control)edOutFile).Size = new System.Drawing.Size(400, 20);
			((System.Windows.Forms.Control)edOutFile).TabIndex = 2;
			edOutFile.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(OnOutFileButtonClick);
			((System.Windows.Forms.Control)chkAddTimestampToFileName).Anchor = System.Windows.Forms.AnchorStyles.Left;
			((System.Windows.Forms.Control)chkAddTimestampToFileName).Enabled = false;
			((System.Windows.Forms.Control)chkAddTimestampToFileName).Margin = new System.Windows.Forms.Padding(8, 4, 0, 4);
			((System.Windows.Forms.Control)chkAddTimestampToFileName).Name = "chkAddTimespampToFileName";
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)chkAddTimestampToFileName.Properties).AutoWidth = true;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)chkAddTimestampToFileName.Properties).Caption = "Add &timestamp to the file name";
			((System.Windows.Forms.Control)chkAddTimestampToFileName).Size = new System.Drawing.Size(148, 19);
			((System.Windows.Forms.Control)chkAddTimestampToFileName).TabIndex = 3;
			chkAddTimestampToFileName.CheckedChanged += new System.EventHandler(OnAddTimestampCheckedChanged);
			((System.Windows.Forms.Control)chkOpenScriptInEditor).Anchor = System.Windows.Forms.AnchorStyles.Left;
			((System.Windows.Forms.Control)chkOpenScriptInEditor).Enabled = false;
			((System.Windows.Forms.Control)chkOpenScriptInEditor).Margin = new System.Windows.Forms.Padding(8, 4, 0, 8);
			((System.Windows.Forms.Control)chkOpenScriptInEditor).Name = "chkOpenScriptInEditor";
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)chkOpenScriptInEditor.Properties).AutoWidth = true;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)chkOpenScriptInEditor.Properties).Caption = "Open in the internal &editor";
			((System.Windows.Forms.Control)chkOpenScriptInEditor).Size = new System.Drawing.Size(148, 19);
			((System.Windows.Forms.Control)chkOpenScriptInEditor).TabIndex = 4;
			tlpLayout.SetColumnSpan((System.Windows.Forms.Control)rbExecuteToDatabase, 2);
			((System.Windows.Forms.Control)rbExecuteToDatabase).Location = new System.Drawing.Point(32, 136);
			((System.Windows.Forms.Control)rbExecuteToDatabase).Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
			((System.Windows.Forms.Control)rbExecuteToDatabase).Name = "rbExecuteToDatabase";
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbExecuteToDatabase.Properties).AutoWidth = true;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbExecuteToDatabase.Properties).Caption = "Import data &directly to the database";
			rbExecuteToDatabase.Properties.CheckStyle = ((DevExpress.XtraEditors.Controls.CheckStyles)(-1));
			rbExecuteToDatabase.Properties.RadioGroupIndex = 0;
			((System.Windows.Forms.Control)rbExecuteToDatabase).Size = new System.Drawing.Size(292, 19);
			((System.Windows.Forms.Control)rbExecuteToDatabase).TabIndex = 5;
			((DevExpress.XtraEditors.BaseEdit)rbExecuteToDatabase).TabStop = false;
			tlpLayout.ColumnCount = 3;
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16f));
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100f));
			tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 50f));
			tlpLayout.Controls.Add((System.Windows.Forms.Control)rbOpenScriptInEditor, 0, 0);
			tlpLayout.Controls.Add((System.Windows.Forms.Control)rbSaveToFile, 0, 1);
			tlpLayout.Controls.Add((System.Windows.Forms.Control)edOutFile, 1, 2);
			tlpLayout.Controls.Add((System.Windows.Forms.Control)chkAddTimestampToFileName, 1, 3);
			tlpLayout.Controls.Add((System.Windows.Forms.Control)chkOpenScriptInEditor, 1, 4);
			tlpLayout.Controls.Add((System.Windows.Forms.Control)rbExecuteToDatabase, 0, 5);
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
			errorProvider.ContainerControl = (System.Windows.Forms.ContainerControl)this;
			((System.Windows.Forms.ContainerControl)this).AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
			((System.Windows.Forms.ContainerControl)this).AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			((System.Windows.Forms.Control)this).Controls.Add((System.Windows.Forms.Control)tlpLayout);
			((System.Windows.Forms.Control)this).Margin = new System.Windows.Forms.Padding(0);
			((System.Windows.Forms.Control)this).Name = "DataImportOutputPage";
			((System.Windows.Forms.Control)this).Size = new System.Drawing.Size(602, 389);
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
			((System.Windows.Forms.Control)this).ResumeLayout(false);
		}

		private void LocalizeComponent()
		{
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbOpenScriptInEditor.Properties).Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_rbOpenScriptInEditor_Properties_Caption;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbSaveToFile.Properties).Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_rbSaveToFile_Properties_Caption;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)chkAddTimestampToFileName.Properties).Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_chkAddTimespampToFileName_Properties_Caption;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)chkOpenScriptInEditor.Properties).Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_chkOpenScriptInEditor_Properties_Caption;
			((DevExpress.XtraEditors.Repository.BaseRepositoryItemCheckEdit)rbExecuteToDatabase.Properties).Caption = Devart.SytaTor.DataExportImportRes.DataImportOutputPage_rbExecuteToDatabase_Properties_Caption;
		}
	}
}
