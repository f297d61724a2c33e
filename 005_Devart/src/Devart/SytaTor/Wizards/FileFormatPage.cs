/*
 * Shows a categorized list of export/import file formats, lets the user pick one, load more
 * template files from disk, or delete ones they added. LoadStateInternal rebuilds the list in a
 * fixed order: an unnamed default category, then the embedded and user categories, then embedded
 * templates, an extra user-category entry, and the user's template files when the feature is
 * available. After that it restores the last selection from the registry. Each selection change is
 * copied to dataWizard.FormatItem and updates the limitation label, and SaveState writes the
 * selection back under the same registry key. The wizard's CustomTemplates list is kept in step
 * with the user category and saved through SaveDataToRegistry.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using Devart.Shell;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;

namespace Devart.SytaTor.Wizards
{
	internal class FileFormatPage : WizardPage
	{
		#region Fields
		/// <summary>
		/// Subscribed in the constructor and unsubscribed in Dispose, so the page stops reacting to
		/// style changes once disposed.
		/// </summary>
		private IVisualStyleService vsService;
		private CategoryListView lvFormats;
		private DevExpress.XtraEditors.LabelControl lbExpressLimitation;
		/// <summary>
		/// Null unless IGlobalsService is loaded at construction; after a dialog succeeds it
		/// becomes the folder of the first file picked.
		/// </summary>
		private string initialDir;
		protected DataWizard dataWizard;
		protected System.Windows.Forms.TableLayoutPanel tlpLayout;
		/// <summary>
		/// Holds only named categories, so the empty default category has no entry. AddFormatItem
		/// with an empty name would throw KeyNotFoundException.
		/// </summary>
		private Dictionary<string, GroupInfo> catMap = new Dictionary<string, GroupInfo>();
		#endregion

		#region Constructor
		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="wizard">Container wizard</param>
		public FileFormatPage(IWizard wizard) : base(wizard)
		{
			this.InitializeComponent();
			this.SetControlsFonts();
			DataWizard currentWizard = (DataWizard)wizard;

			this.dataWizard = currentWizard;
			// The label starts hidden in InitializeComponent and is shown only for wizards with
			// row limits.
			if (currentWizard.LimitedRows)
			{
				this.lbExpressLimitation.Text = (string)((IPropertyProvider)Wizard).GetProperty("WizardPropertyExpressLimitationText");
				this.lbExpressLimitation.Font = VisualStyleConstants.FontUIBold;
				this.lbExpressLimitation.ForeColor = ServiceManager.VisualStyle.GetColor(SkinColors.DarkRed);
				this.lbExpressLimitation.Visible = true;
			}
			if (ServiceManager.IsServiceLoaded<IGlobalsService>())
			{
				this.initialDir = RegUtils.GetApplicationDocumentsDirectory(true);
			}
			this.vsService = ServiceManager.GetService<IVisualStyleService>();
			this.vsService.StyleChanged += OnVisualStyleChanged;
		}

		private void OnVisualStyleChanged(Object sender, EventArgs e)
		{
			// Passes reload as true, so the whole list is rebuilt and the selection comes back
			// from the registry, not from the current list.
			LoadStateInternal(true);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Cleans up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				vsService.StyleChanged -= OnVisualStyleChanged;
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Properties
		/// <summary>
		/// Gets a value indicating whether control's elements are valid and the host can continue change the wizard state.
		/// </summary>
		/// <returns>True if the host can continue change the wizard state, false otherwise.</returns>
		protected override bool CanContinue 
		{
			get 
			{
				if (!base.CanContinue)
				{
					return false;
				}
				// The base checks run first; then a selected item is required, and items of type
				// Special never let the wizard continue.
				if (this.SelectedFormatItemInfo == null || this.SelectedFormatItemInfo.ItemType == FormatItemType.Special)
				{
					return false;
				}
				return true;
			}
		}

		protected FormatItemInfo SelectedFormatItemInfo
		{
			get
			{
				// The as-cast yields null both when nothing is selected and when the selected item
				// is not a FormatItemInfo.
				return (this.lvFormats.SelectedItem as FormatItemInfo);
			}
		}

		protected virtual bool AllowSaveTemplate
		{
			get
			{
				// Controls both whether saved user templates are listed and whether new ones can
				// be loaded.
				return ServiceManager.Features.IsAvailable("DataExportTemplates");
			}
		}
		#endregion



		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			this.AutoSize = true;
		}

			protected override void LoadStateInternal(bool reload)
		{
			// Finish is turned off first; UpdateButtons at the end sets the buttons again from the
			// final state.
			this.Wizard.SetButtonsState(WizardButtons.Finish, false);
			base.LoadStateInternal(reload);
			if (reload)
			{
				this.lvFormats.Clear();
				this.catMap.Clear();
				// adding empty category for default formats
				this.AddFileFormatCategory(string.Empty, string.Empty);
				this.AddFileFormatCategory(DataExportImportSR.TemplatesEmbedded, dataWizard.CategoryEmbeddedDescription);
				this.AddFileFormatCategory(DataExportImportSR.TemplatesUser, DataExportImportSR.CategoryUserDescription);
				this.AddEmbeddedTemplateFormats();
				// Added before any saved templates, so this entry comes first in the user
				// category.
				this.catMap[DataExportImportSR.TemplatesUser].Items.Add(new FormatItemInfo());
				if (this.AllowSaveTemplate)
				{
					this.AddCustomTemplateFormats();
				}
				// The selection is restored only after every item exists, so a saved selection can
				// be matched.
				this.LoadLastState();
			}
			this.UpdateButtons();
		}

		public override void SaveState()
		{
			base.SaveState();
			this.SaveCurrentState();
		}
		#region private void LoadLastState()
		private void LoadLastState()
		{
			// The key path is the shell registry root plus Dialogs, the wizard name and the page
			// name. OpenSubKey returns null when the key is missing, and then the default item is
			// selected.
			RegistryKey regKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + Wizard.Name + @"\" + this.Name);
			if (regKey != null)
			{
				this.lvFormats.LoadRegistryInfo(regKey);
				regKey.Close();
			}
			else
			{
				this.lvFormats.SelectDefault();
			}
			// Keeps the wizard's format in step with the restored selection; this is null if
			// nothing ended up selected.
			dataWizard.FormatItem = this.lvFormats.SelectedItem as FormatItemInfo;
		}
		#endregion

		#region private void SaveCurrentState()
		private void SaveCurrentState()
		{
			// CreateSubKey opens the key or creates it, using the same path LoadLastState reads.
			RegistryKey regKey = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + Wizard.Name + @"\" + this.Name);
			if (regKey != null)
			{
				this.lvFormats.SaveRegistryInfo(regKey, true);
				regKey.Close();
			}
		}
		#endregion

		#region private void AddCustomTemplateFormats()
		private void AddCustomTemplateFormats()
		{
			bool someTemplateNotFound = false;
			// A path is kept only if GetInfo and the add both succeed. A MessageException is
			// logged and the path is dropped.
			List<string> avaliableTemplates = new List<string>(dataWizard.CustomTemplates.ItemList.Count);
			foreach (string templateFilePath in dataWizard.CustomTemplates.ItemList)
			{
				try
				{
					AddFormatItem(DataExportImportSR.TemplatesUser, dataWizard.InfoHelper.GetInfo(templateFilePath, false));
					avaliableTemplates.Add(templateFilePath);
				}
				catch (MessageException e)
				{
					someTemplateNotFound = true;
					Tracer.WriteException(e);
				}
			}
			// Example: of three paths, the second throws. The stored list is then rebuilt from the
			// first and third, and saved so the missing file is not tried again.
			if (someTemplateNotFound)
			{
				dataWizard.CustomTemplates.ItemList.Clear();
				foreach (string templateFilePath in avaliableTemplates)
				{
					dataWizard.CustomTemplates.AddItem(templateFilePath);
				}
				dataWizard.SaveDataToRegistry();
			}
		}
		#endregion

		#region private void AddEmbeddedTemplateFormats()
		private void AddEmbeddedTemplateFormats()
		{
			IList<string> templateNames = dataWizard.LoadEmbeddedFormats();
			for (int i = 0; i < templateNames.Count; i++)
			{
				// The true flag marks embedded templates, while custom paths pass false.
				this.AddFormatItem(DataExportImportSR.TemplatesEmbedded, dataWizard.InfoHelper.GetInfo(templateNames[i], true));
			}
		}
		#endregion

		#region private void AddFileFormatCategory(string categoryName, string description)
		private void AddFileFormatCategory(string categoryName, string description)
		{
			if (!string.IsNullOrEmpty(categoryName))
			{
				GroupInfo group = new GroupInfo();
				group.Description = description;
				// Taken before this group is stored, so the embedded category gets 0 and the user
				// category gets 1.
				group.DisplayOrder = catMap.Count;
				group.DisplayName = categoryName;
				group.Name = categoryName;
				this.lvFormats.AddCategory(categoryName, group);
				this.catMap[categoryName] = group;
			}
			else
			{
				// The unnamed category gets no group and is never put in catMap.
				this.lvFormats.AddCategory(string.Empty, null);
			}
		}
		#endregion

		#region private void AddFormatItem(string categoryName, TemplateInfo templateInfo)
		private void AddFormatItem(string categoryName, TemplateInfo templateInfo)
		{
			// Each item's index is the category's count before insertion, so items are numbered 0,
			// 1, 2 in the order they are added.
			catMap[categoryName].Items.Add(new FormatItemInfo(templateInfo, catMap[categoryName].Items.Count));
		}
		#endregion

		#region private void AddCustomFormatItem(string templatePath)
		private void AddCustomFormatItem(string templatePath)
		{
			this.AddFormatItem(DataExportImportSR.TemplatesUser, dataWizard.InfoHelper.GetInfo(templatePath, false));
			// Adds the file to the view and to the stored list but does not save;
			// TryLoadTemplateFile saves after its loop.
			dataWizard.CustomTemplates.AddItem(templatePath);
		}
		#endregion

		#region private void TryLoadTemplateFile()
		private void TryLoadTemplateFile()
		{
			// Without the feature, a warning is shown and no dialog opens.
			if (!this.AllowSaveTemplate)
			{
				ServiceManager.Messages.ShowWarning(this, DataExportImportSR.ExpressCannotLoadCustomTemplate);
				return;
			}
			// Kept so the earlier selection can be restored when the dialog adds nothing new.
			ItemInfo prevSelectedItem = this.lvFormats.SelectedItem;
			OpenFileDialog ofd = new OpenFileDialog();
			ofd.CheckFileExists = true;
			ofd.CheckPathExists = true;
			ofd.InitialDirectory = initialDir;
			ofd.Multiselect = true;
			ofd.Filter = (string)((IPropertyProvider)Wizard).GetProperty("WizardPropertyTemplateFilter");
			ofd.FilterIndex = 0;
			if (ofd.ShowDialog() == DialogResult.OK)
			{
			    bool loaded = false;
			    foreach (string templateFileName in ofd.FileNames)
			    {
			        bool found = false;
			        // Ordinal comparison is case-sensitive. A user-category item whose Name equals
			        // the chosen path stops that file from being added again.
			        foreach (ItemInfo item in this.catMap[DataExportImportSR.TemplatesUser].Items)
			        {
			            if (string.CompareOrdinal(item.Name, templateFileName) == 0)
			            {
			                found = true;
			                break;
			            }
			        }
			        if (!found)
			        {
			            this.AddCustomFormatItem(templateFileName);
			            loaded = true;
			        }
			    }
			    // Refreshed before selecting, so newly added items can be selected.
			    this.lvFormats.RefreshItems();
			    string selectName = string.Empty;
			    if (loaded)
			    {
			        this.lvFormats.SelectLastItem();
			    }
			    else
			    {
			        // Nothing new was added. With one file the page tries to select it by file
			        // name, with several it reselects the earlier item, and if that fails it falls
			        // back to SelectLastItem.
			        if (ofd.FileNames.Length == 1)
			        {
			            selectName = Path.GetFileName(ofd.FileNames[ofd.FileNames.Length - 1]);
			        }
			        else
			        {
			            selectName = prevSelectedItem.DisplayName;
			        }
			        if (!this.lvFormats.SelectItem(selectName))
			        {
			            this.lvFormats.SelectLastItem();
			        }
			    }
			    // The next dialog opens in the folder of the first chosen file.
			    this.initialDir = Path.GetDirectoryName(ofd.FileNames[0]);
			    dataWizard.SaveDataToRegistry();
			}
		}

		internal static string GetDirectoryName(string filePath)
		{
			// Returns an empty string for null or empty input, and also when the unquoted path is
			// rejected or too long.
			if (string.IsNullOrEmpty(filePath))
			{
				return string.Empty;
			}
			try
			{
				return Path.GetDirectoryName(FileUtils.UnquoteFilePath(filePath));
			}
			catch (ArgumentException)
			{
				return string.Empty;
			}
			catch (PathTooLongException)
			{
				return string.Empty;
			}
		}
		#endregion

		#region private void RefreshControlState(FormatItemInfo formatItemInfo, bool initial, FormatItemInfo oldFormat)
		private void RefreshControlState(FormatItemInfo formatItemInfo, bool initial, FormatItemInfo oldFormat)
		{
			// The wizard's format is set before RenewControls, so overrides already see the new
			// value; oldFormat is the value from before the change.
			dataWizard.FormatItem = formatItemInfo;
			this.RenewControls(formatItemInfo, initial, oldFormat);
		}

		protected virtual void RenewControls(FormatItemInfo formatItemInfo, bool initial, FormatItemInfo oldFormat)
		{
			this.ProcessExpressControls(formatItemInfo);
			this.UpdateButtons();
		}

		private void ProcessExpressControls(FormatItemInfo itemInfo)
		{
			if (dataWizard.LimitedRows)
			{
                // When rows are limited, the label shows only while an item is selected and its
                // format is not Access.
                this.lbExpressLimitation.Visible = itemInfo != null && itemInfo.Format != FileFormats.Access;
			}
		}
		#endregion

		#region private void lvFormats_ItemChosen(object sender, CategoryListEventArgs e)
		private void lvFormats_ItemChosen(object sender, CategoryListEventArgs e)
		{
			FormatItemInfo itemInfo = e.SelectedItem as FormatItemInfo;
			// Choosing an item of type Special opens the template file dialog instead of just
			// selecting it.
			if (itemInfo != null && itemInfo.ItemType == FormatItemType.Special)
			{
				this.TryLoadTemplateFile();
			}
		}
		#endregion
		#region private void lvFormats_ItemSelected(object sender, CategoryListEventArgs e)
		private void lvFormats_ItemSelected(object sender, CategoryListEventArgs e)
		{
			// Skipped while IsLoading is set, so the restore in LoadLastState does not run
			// RefreshControlState.
			if (!this.IsLoading)
			{
				this.RefreshControlState(e.SelectedItem as FormatItemInfo, false, dataWizard.FormatItem);
			}
		}
		#endregion
		#region private void lvFormats_ItemDoubleClick(object sender, CategoryListEventArgs e)
		private void lvFormats_ItemDoubleClick(object sender, CategoryListEventArgs e)
		{
			if (e.SelectedItem != null && ((FormatItemInfo)e.SelectedItem).ItemType == FormatItemType.Special)
			{
				this.TryLoadTemplateFile();
			}
		}
		#endregion
		#region private void lvFormats_ItemDelete(object sender, CategoryItemDeleteEventArgs e)
		private void lvFormats_ItemDelete(object sender, CategoryItemDeleteEventArgs e)
		{
			// A deletion already cancelled elsewhere is left alone.
			if (!e.Cancel)
			{
				FormatItemInfo item = (FormatItemInfo)e.Item;
				// Only Custom items can be removed, and only after the user confirms; any other
				// case cancels the deletion.
				if (item.ItemType != FormatItemType.Custom ||
					!ServiceManager.Messages.AskQuestion(this, DataExportImportSR.QuestionRemoveCustomTemplate))
				{
					e.Cancel = true;
				}
				else
				{
					// The entry is found by ResourceName in the stored list, and the change is
					// saved at once.
					dataWizard.CustomTemplates.ItemList.Remove(item.ResourceName);
					dataWizard.SaveDataToRegistry();
				}
			}
		}

		#endregion

		#region Designer

		#region InitializeComponent
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lvFormats = new Devart.Shell.Controls.CategoryListView();
			this.tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			this.lbExpressLimitation = new DevExpress.XtraEditors.LabelControl();
			this.tlpLayout.SuspendLayout();
			this.SuspendLayout();
            // 
            // lvFormats
            //
            this.lvFormats.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.lvFormats.CategoryHeader = "&Categories:";
            this.tlpLayout.SetColumnSpan(this.lvFormats, 3);
            this.lvFormats.LargeImageSize = new System.Drawing.Size(32, 32);
            this.lvFormats.Location = new System.Drawing.Point(0, 0);
            this.lvFormats.Margin = new System.Windows.Forms.Padding(0);
            this.lvFormats.Name = "lvFormats";
            this.lvFormats.ShowCategories = true;
            this.lvFormats.ShowDescription = true;
            this.lvFormats.Size = new System.Drawing.Size(701, 413);
            this.lvFormats.SmallImageSize = new System.Drawing.Size(16, 16);
            this.lvFormats.TabIndex = 0;
            this.lvFormats.SelectedIndexChanged += new System.EventHandler<Devart.Shell.Controls.CategoryListEventArgs>(this.lvFormats_ItemSelected);
            this.lvFormats.ItemChosen += new System.EventHandler<Devart.Shell.Controls.CategoryListEventArgs>(this.lvFormats_ItemChosen);
            this.lvFormats.ItemDoubleClick += new System.EventHandler<Devart.Shell.Controls.CategoryListEventArgs>(this.lvFormats_ItemDoubleClick);
            this.lvFormats.ItemDelete += new System.EventHandler<Devart.Shell.Controls.CategoryItemDeleteEventArgs>(this.lvFormats_ItemDelete);
            // 
            // tlpLayout
            // 
            this.tlpLayout.ColumnCount = 3;
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tlpLayout.Controls.Add(this.lvFormats, 0, 0);
            this.tlpLayout.Controls.Add(this.lbExpressLimitation, 0, 1);
            this.tlpLayout.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tlpLayout.Location = new System.Drawing.Point(8, 8);
            this.tlpLayout.Margin = new System.Windows.Forms.Padding(0);
            this.tlpLayout.Name = "tlpLayout";
            this.tlpLayout.RowCount = 5;
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tlpLayout.Size = new System.Drawing.Size(701, 454);
            this.tlpLayout.TabIndex = 12;
            // 
            // lbExpressLimitation
            // 
			this.tlpLayout.SetColumnSpan(this.lbExpressLimitation, 3);
            this.lbExpressLimitation.Location = new System.Drawing.Point(0, 421);
            this.lbExpressLimitation.Margin = new System.Windows.Forms.Padding(0, 8, 0, 0);
            this.lbExpressLimitation.Name = "lbExpressLimitation";
            this.lbExpressLimitation.Size = new System.Drawing.Size(0, 13);
            this.lbExpressLimitation.TabIndex = 6;
            this.lbExpressLimitation.Visible = false;
						// 
						// FileFormatPage
						// 
                        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
                        this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
                        this.Controls.Add(this.tlpLayout);
                        this.Location = new System.Drawing.Point(0, 0);
						this.Name = "FileFormatPage";
						this.Padding = new System.Windows.Forms.Padding(8);
						this.Size = new System.Drawing.Size(717, 470);
			this.tlpLayout.ResumeLayout(false);
			this.tlpLayout.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Empty; the constructor calls it right after InitializeComponent.
		/// </summary>
		private void SetControlsFonts()
		{
		}

		#endregion
	}
}
