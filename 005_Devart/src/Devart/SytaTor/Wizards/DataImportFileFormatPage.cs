/*
 * Wizard page where the user enters the import source for the chosen format: a file path, or for
 * Google Sheets a spreadsheet ID or URL. CanContinue enables Next only when the visible input is
 * filled in, and the text-change handlers call UpdateButtons so it is checked again. SaveState
 * copies the input into dataWizard, stores the last folder in the registry value "DbImportFolder",
 * and saves the recent-files list. LoadStateInternal reads the list back and rebuilds the
 * controls. The checkBeforeRename flag is kept across these calls and passed on to
 * dataWizard.CheckFileName.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Data.Common;
using System.Threading.Tasks;
using System.Windows.Forms;

using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Wizards;
using Devart.Shell.Common.Utils;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Common.UI.Controls;

namespace Devart.SytaTor.Wizards
{
	internal partial class DataImportFileFormatPage : FileFormatPage
	{
		/// <summary>
		/// Starts true, is set to true on any edit or reload, is set to false after browsing to a
		/// Csv or Text file, and is copied into dataWizard.CheckFileName.
		/// </summary>
		private bool checkBeforeRename = true;
		/// <summary>
		/// Folder the file dialog opens in; it is read from the registry and updated after browsing
		/// and in SaveState.
		/// </summary>
		private string lastFolder = string.Empty;
		/// <summary>
		/// Recent file names, loaded into and saved from a registry key specific to this page.
		/// </summary>
		private MruList mru = new MruList();

		public DataImportFileFormatPage(IWizard wizard) : base(wizard)
		{
			// The registry folder is read only when IGlobalsService is loaded; otherwise
			// lastFolder stays empty.
			if (ServiceManager.IsServiceLoaded<IGlobalsService>())
			{
				lastFolder = RegUtils.GetDirectoryFromRegistry(
				  Environment.GetFolderPath(Environment.SpecialFolder.Personal),
				  "DbImportFolder", false);
			}
			// Must run before InitializeLoc, which assigns text to labels that InitializeComponent
			// creates.
			InitializeComponent();
			InitializeLoc();
		}

		protected override bool CanContinue
		{
			get
			{
				// Each check runs only if the one before it passed. For example, with Google
				// Sheets selected and the file box hidden, an empty URL returns false.
				var canContinue = base.CanContinue;

				if (canContinue && cbFileName.Visible)
				{
					canContinue = !string.IsNullOrEmpty(cbFileName.Text);
				}

				if (canContinue && (SelectedFormatItemInfo.Format == FileFormats.GoogleSheets))
				{
					return !string.IsNullOrEmpty(edGoogleSpreadsheetsUrl.Text);
				}

				return canContinue;
			}
		}

		public async override Task BeforeLeavePageAsync(System.Threading.CancellationToken cancellationToken)
		{
            // For Google Sheets, the spreadsheet title is fetched through the reader and the base
            // step is skipped; every other format uses the base behaviour.
            if (dataWizard.FormatItem.Format == FileFormats.GoogleSheets)
            {
                var reader = (GoogleSheetsReader)((DataImportWizard)dataWizard).DataImport.DataAdapter.GetReader();
                dataWizard.SpreadsheetTitle = await reader.GetSpreadsheetTitle(cancellationToken);
            }
            else
            {
                await base.BeforeLeavePageAsync(cancellationToken);
            }
        }

		protected override bool AllowSaveTemplate
		{
			get
			{
				return ServiceManager.Features.IsAvailable("DataImportTemplates");
			}
		}

		/// <summary>
		/// Base state is saved first. Google Sheets stores only the URL and returns early, so the
		/// file name, folder, CheckFileName and recent list are left unchanged.
		/// </summary>
		public override void SaveState()
		{
			base.SaveState();

			if (dataWizard.FormatItem.Format == FileFormats.GoogleSheets)
			{
				dataWizard.SpreadsheetIdUrl = edGoogleSpreadsheetsUrl.Text;
				return;
			}

			dataWizard.FileName = cbFileName.Text;
			RegistryKey rkProducts = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.GetRegistryRoot() + @"Folders\");
			if (rkProducts != null)
			{
				// After browsing for a folder, lastFolder already equals the text, so it is kept
				// as it is; otherwise it becomes the folder of the file path.
				if (lastFolder != cbFileName.Text)
				{
					lastFolder = GetDirectoryName(cbFileName.Text);
				}
				// An empty folder removes the stored value, and false stops DeleteValue from
				// throwing if the value does not exist.
				if (string.IsNullOrEmpty(lastFolder))
					rkProducts.DeleteValue("DbImportFolder", false);
				else
					rkProducts.SetValue("DbImportFolder", dataWizard.MultipleResults && dataWizard.IsGeneratedFileName ? Path.GetDirectoryName(lastFolder) : lastFolder);
				rkProducts.Close();
			}

			dataWizard.CheckFileName = checkBeforeRename;
			SaveMruList();
		}

		protected override void LoadStateInternal(bool reload)
		{
			base.LoadStateInternal(reload);
			// A reload rebuilds the recent list and controls and resets the flag. A revisit
			// restores the flag that SaveState saved.
			if (reload)
			{
				LoadMruList();
				checkBeforeRename = true;
				RenewControls(dataWizard.FormatItem, false, null);
			}
			else
			{
				checkBeforeRename = dataWizard.CheckFileName;
			}
		}

		protected override void RenewControls(FormatItemInfo formatItemInfo, bool initial, FormatItemInfo oldFormat)
		{
			// True when the format has not changed. In that case the rename flag below stays as it
			// is.
			var oldInfo = oldFormat == formatItemInfo;

			if (formatItemInfo != null)
			{
				// When ResourceTitle is set, the file input is hidden whatever ShowFileName says.
				if (formatItemInfo.ResourceTitle == null)
					lbFileName.Visible = cbFileName.Enabled = cbFileName.Visible = formatItemInfo.ShowFileName;
				else
					lbFileName.Visible = cbFileName.Visible = false;

				// A custom item with a resource is loaded into DataImport, and its stored file
				// name fills the combo and selects the matching recent entry, if one exists.
				if (formatItemInfo.ItemType == FormatItemType.Custom && !string.IsNullOrEmpty(formatItemInfo.ResourceName))
				{
					var dataImport = ((DataImportWizard)dataWizard).DataImport;
					dataImport.Load(formatItemInfo.ResourceName);
					if (dataImport.Options.IsOptionSupported("FileName"))
					{
						var fileName = (string)((DataImportWizard)dataWizard).DataImport.Options.GetValue("FileName");
						if (!string.IsNullOrEmpty(fileName))
						{
							cbFileName.EditValue = fileName;
							if (cbFileName.Properties.Items.Contains(cbFileName.Text))
							{
								cbFileName.SelectedIndex = cbFileName.Properties.Items.IndexOf(cbFileName.Text);
							}
						}
					}

					if (formatItemInfo.Format == FileFormats.GoogleSheets)
					{
                        // A null stored URL is shown as an empty string.
                        edGoogleSpreadsheetsUrl.EditValue = ((GoogleSheetsImportOptions)((DataImportWizard)dataWizard).DataImport.Options).SpreadsheetUrl ?? string.Empty;
					}
				}

                edGoogleSpreadsheetsUrl.Visible = lbGoogleSpreadsheetsUrl.Visible = formatItemInfo.Format == FileFormats.GoogleSheets;
			}
			else
			{
                edGoogleSpreadsheetsUrl.Visible = lbGoogleSpreadsheetsUrl.Visible = lbFileName.Visible = cbFileName.Visible = false;
			}

			// Base runs after the visibility has been set.
			base.RenewControls(formatItemInfo, initial, oldFormat);

			if (!checkBeforeRename)
			{
				// A false flag becomes true when the format changes and stays false when the same
				// format is shown again.
				checkBeforeRename = !oldInfo;
			}

		}

		private void InitializeLoc()
		{
			lbFileName.Text = DataExportImportRes.DataImportFileFormatPage_lbFileName_Text;
			lbGoogleSpreadsheetsUrl.Text = DataExportImportRes.DataImportFileFormatPage_lbGoogleSpreadsheetsUrl_Text;
		}

		private void LoadMruList()
		{
			// The key path is Dialogs\<wizard name>\<page name> under the shell root. If the key
			// does not exist, OpenSubKey returns null and the combo is left unchanged.
			RegistryKey rkProducts = Registry.CurrentUser.OpenSubKey(
			  ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + Wizard.Name + @"\" + this.Name);
			if (rkProducts != null)
			{
				mru.ItemList.Clear();
				// Visual Studio keeps 4 entries; other hosts use the shell's MruItemsCount option.
				if (ServiceManager.Shell.IdeType == IdeType.VisualStudio)
					mru.MaxCount = 4;
				else
					mru.MaxCount = (int)ServiceManager.Options.GetValue("Shell", "MruItemsCount");
				mru.ItemName = "File";
				mru.LoadFromRegistry(rkProducts, "RecentFiles");

				cbFileName.Properties.Items.Clear();
				foreach (string item in mru.ItemList)
				{
					cbFileName.Properties.Items.Add(item);
				}
				rkProducts.Close();
			}
		}

		private void SaveMruList()
		{
			RegistryKey rkProducts = Registry.CurrentUser.CreateSubKey(
			  ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + Wizard.Name + @"\" + this.Name);
			if (rkProducts != null)
			{
				// The current file name is added to the list before saving; an empty name is not
				// added.
				if (!string.IsNullOrEmpty(cbFileName.Text))
				{
					mru.AddItem(cbFileName.Text);
				}
				mru.SaveToRegistry(rkProducts, "RecentFiles");
				rkProducts.Close();
			}
		}

		private void cbFileName_Properties_ButtonClick(object sender, DevExpress.XtraEditors.Controls.ButtonPressedEventArgs e)
		{
			string fileName = cbFileName.Text;
			// Multiple results pick a folder unless the source is Google Sheets or export to one
			// file is forced; otherwise a single file is chosen.
			bool browseFolder = dataWizard.FormatItem.Format != FileFormats.GoogleSheets &&
								dataWizard.MultipleResults &&
								!(bool)dataWizard.GetProperty("WizardPropertyForceExportToOneFile");

			if ((browseFolder && dataWizard.BrowseFolder(ref fileName))
				|| (!browseFolder && dataWizard.BrowseFile(ref fileName, lastFolder)))
			{
				cbFileName.Text = fileName;
				// A browsed folder is remembered as it is; for a file, its directory is
				// remembered.
				lastFolder = browseFolder ? fileName : GetDirectoryName(fileName);
				int i = cbFileName.Properties.Items.Add(fileName);
				cbFileName.SelectedIndex = i;
				// Setting Text can raise TextChanged, which sets the flag to true, so for Csv and
				// Text the false assignment has to come after it.
				if (dataWizard.FormatItem.Format == FileFormats.Csv || dataWizard.FormatItem.Format == FileFormats.Text)
				{
					checkBeforeRename = false;
				}
			}
		}

		private void cbFileName_TextChanged(object sender, EventArgs e)
		{
			checkBeforeRename = true;
			UpdateButtons();
		}

		private void edSpreadsheetsUrl_TextChanged(object sender, EventArgs e)
		{
			UpdateButtons();
		}

		/// <summary>
		/// Combo box whose drop-down list never opens, so it acts as a text box with an ellipsis
		/// button; its items still back SelectedIndex.
		/// </summary>
		private class TextEditComboBox : DevExpress.XtraEditors.ComboBoxEdit
		{
			protected override bool CanShowPopup
			{
				get
				{
					return false;
				}
			}
		}
	}
}
