/*
 * Lists file format templates in three categories (an unnamed one, embedded and user) and records
 * the chosen template on the DataWizard as its FormatItem. When LoadStateInternal is called with
 * reload set, it clears and rebuilds the list: categories, then embedded templates, then an item
 * built with the parameterless constructor, then custom templates if the feature is available, and
 * finally the last selection read from the registry. SaveState writes that selection back.
 * Selecting an item runs UpdateForFormat and the virtual RenewControls, and choosing a Special
 * item opens a file dialog that adds user templates. A style change also rebuilds the list, so the
 * handler added in the constructor is removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Devart.SytaTor;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Wizards;
using Microsoft.Win32;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using DevExpress.XtraEditors;

namespace DataImportWizards
{
	internal class FileFormatPage : WizardPage
	{
		private IVisualStyleService skinService;
		private CategoryListView lvFormats;
		private LabelControl lbExpressLimitation;
		/// <summary>
		/// Starting folder for the template dialog; it stays null unless IGlobalsService is loaded,
		/// and after each accepted dialog it becomes the folder of the first picked file.
		/// </summary>
		private string directory;
		protected DataWizard dataWizard;
		protected System.Windows.Forms.TableLayoutPanel layoutPanel;
		/// <summary>
		/// Maps a category name to its GroupInfo. The unnamed category is never stored here, so
		/// AddFormat works only for the embedded and user names.
		/// </summary>
		private Dictionary<string, GroupInfo> items = new Dictionary<string, GroupInfo>();
		
		#region Constructor
		public FileFormatPage(IWizard wizard)
			: base(wizard)
		{
			InitializeComponent();

			this.dataWizard = (DataWizard)wizard;

			if (dataWizard.LimitedRows)
			{
				lbExpressLimitation.Text = (string)Wizard.GetProperty("WizardPropertyExpressLimitationText");
				lbExpressLimitation.Font = VisualStyleConstants.FontUIBold;
				lbExpressLimitation.ForeColor = ServiceManager.VisualStyle.GetColor(SkinColors.ExpressText);
				lbExpressLimitation.Visible = true;
			}

			if (ServiceManager.IsServiceLoaded<IGlobalsService>())
			{
				directory = RegUtils.GetApplicationDocumentsDirectory(true);
			}
			skinService = ServiceManager.GetService<IVisualStyleService>();
			// Paired with the unsubscription in Dispose(true), so the service does not keep
			// calling into a disposed page.
			skinService.StyleChanged += SkinService_StyleChanged;
		}
		#endregion

		#region Protected methods
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				skinService.StyleChanged -= SkinService_StyleChanged;
			}
			base.Dispose(disposing);
		}

		protected override bool CanContinue
		{
			get
			{
				if (!base.CanContinue)
					return false;
				// Next stays blocked both when nothing is selected and when the selected item is
				// of the Special kind.
				if (GetSelectedTemplate() == null || GetSelectedTemplate().GetKind() == FormatItemType.Special)
					return false;
				return true;
			}
		}

		protected FileFormatItem GetSelectedTemplate()
		{
			return lvFormats.SelectedItem as FileFormatItem;
		}

		protected virtual bool AllowSaveTemplate
		{
			get { return ServiceManager.Features.IsAvailable("DataExportTemplates"); }
		}
		#endregion
 
 		#region Handled events
		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);
			// Adjust size
			this.AutoSize = true;
		}

		protected override void LoadStateInternal(bool reload)
		{
			// Next is disabled before the base load runs, and UpdateButtons at the end sets the
			// button state again.
			Wizard.SetButtonsState(WizardButtons.Next, false);
			
			base.LoadStateInternal(reload);
			
			if (reload)
			{
				// The list view and items are cleared together so that the categories in the view
				// and the dictionary keys stay in step; clearing also resets DisplayOrder, giving
				// embedded 0 and user 1.
				lvFormats.Clear();
				items.Clear();

				InitializeItem(string.Empty, string.Empty);
				InitializeItem(DataExportImportSR.TemplatesEmbedded, dataWizard.CategoryEmbeddedDescription);
				InitializeItem(DataExportImportSR.TemplatesUser, DataExportImportSR.CategoryUserDescription);
				LoadEmbeddedFormats();
				// Added before LoadCustomFormats, so it takes the first slot of the user category
				// and the first custom template gets index 1 from AddFormat.
				items[DataExportImportSR.TemplatesUser].Items.Add(new FileFormatItem());
				if (AllowSaveTemplate)
				{
					LoadCustomFormats();
				}

				// Runs after every item is added, so a saved selection can be matched against the
				// full list.
				LoadRegistryInfo();
			}

			UpdateButtons();
		}

		public override void SaveState()
		{
			base.SaveState();

			SaveRegistryInfo();
		}

		private void SkinService_StyleChanged(object sender, EventArgs e)
		{
			// Rebuilds the whole list and reselects from the registry, so any selection made since
			// the last SaveState is replaced.
			LoadStateInternal(true);
		}

		private void LvFormats_ItemChosen(object sender, CategoryListEventArgs e)
		{
			FileFormatItem item = e.SelectedItem as FileFormatItem;
			if (item != null && item.GetKind() == FormatItemType.Special)
			{
				BrowseForTemplates();
			}
		}

		private void LvFormats_SelectedIndexChanged(object sender, CategoryListEventArgs e)
		{
			if (!IsLoading)
			{
				// Events raised while the page loads are ignored. The wizard's current format is
				// read before UpdateForFormat overwrites it, so it is passed on as the old format.
				UpdateForFormat(e.SelectedItem as FileFormatItem, false, dataWizard.GetFormatItem());
			}
		}

		private void LvFormats_ItemDoubleClick(object sender, CategoryListEventArgs e)
		{
			if (e.SelectedItem != null && ((FileFormatItem)e.SelectedItem).GetKind() == FormatItemType.Special)
			{
				BrowseForTemplates();
			}
		}

		private void LvFormats_ItemDelete(object sender, CategoryItemDeleteEventArgs e)
		{
			if (!e.Cancel)
			{
				FileFormatItem item = (FileFormatItem)e.Item;
				// Deletion goes ahead only for Custom items that the user confirms; in every other
				// case the event is cancelled.
				if (item.GetKind() != FormatItemType.Custom ||
				    !ServiceManager.Messages.AskQuestion(this, DataExportImportSR.QuestionRemoveCustomTemplate))
				{
					e.Cancel = true;
					return;
				}
				// The template is removed from the stored list and the list is saved at once, so
				// it stays in step with the view.
				dataWizard.CustomTemplates.ItemList.Remove(item.GetResourceName());
				dataWizard.SaveCustomTemplates();
			}
		}
		#endregion

		#region Format TemplateInfo managment
		/// <summary>
		/// Loads the saved in register format selection.
		/// </summary>
		private void LoadRegistryInfo()
		{
			// The key path (registry root + Dialogs\wizard name\page name) is the same one
			// SaveRegistryInfo creates. A missing key falls back to SelectDefault.
			RegistryKey regKey = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.GetRegistryRoot() + "Dialogs\\" +
			                                                     Wizard.Name + "\\" + this.Name);
			if (regKey != null)
			{
				lvFormats.LoadRegistryInfo(regKey);
				regKey.Close();
			}
			else
				lvFormats.SelectDefault();

			// Set directly rather than through UpdateForFormat, so RenewControls is not called for
			// the restored selection.
			this.dataWizard.FormatItem = lvFormats.SelectedItem as FileFormatItem;
		}

		/// <summary>
		/// Saves the current format selection for further access.
		/// </summary>
		private void SaveRegistryInfo()
		{
			RegistryKey regKey =
				Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + Wizard.Name +
				                                  @"\" + this.Name);
			if (regKey != null)
			{
				lvFormats.SaveRegistryInfo(regKey, true);			
				regKey.Close();
			}
		}

		private void LoadCustomFormats()
		{
			bool reset = false;
			// Keeps only the paths whose info loaded. For example, with [a, b, c] where b throws a
			// MessageException, the view shows a and c and the stored list is rewritten and saved
			// as [a, c]. Other exception types are not caught.
			List<string> lastGoodList = new List<string>(dataWizard.CustomTemplates.ItemList.Count);
			foreach (var item in dataWizard.CustomTemplates.ItemList)
			{
				try
				{
					AddFormat(DataExportImportSR.TemplatesUser, dataWizard.InfoHelper.GetInfo(item, false));
					lastGoodList.Add(item);
				}
				catch (MessageException ex)
				{
					// Potentially incorrect template information 
					// Just don't add the item in the list
					reset = true;
					Tracer.WriteException(ex);
				}
			}

			// We should check the list of the custom templates and recover it if there is any wrong item 
			if (reset)
			{
				dataWizard.CustomTemplates.ItemList.Clear();
				foreach (var item in lastGoodList)
					dataWizard.CustomTemplates.AddItem(item);
				dataWizard.SaveCustomTemplates();
			}
		}

		/// <summary>
		/// Initializes a list of the file formats.
		/// </summary>
		private void LoadEmbeddedFormats()
		{
			var list = dataWizard.LoadEmbeddedFormats();
			for (int i = 0; i < list.Count; i++)
			{
				// Embedded templates are read with the second argument set to true, while custom
				// ones use false.
				AddFormat(DataExportImportSR.TemplatesEmbedded, dataWizard.InfoHelper.GetInfo(list[i], true));
			}
		}
		#endregion

		#region Categories managment
		private void InitializeItem(string name, string description)
		{
			if (!string.IsNullOrEmpty(name))
			{
				GroupInfo item = new GroupInfo();
				item.Description = description;
				// The count is taken before the insertion below, so categories are numbered in the
				// order they are added.
				item.DisplayOrder = items.Count;
				item.DisplayName = name;
				item.Name = name;
				lvFormats.AddCategory(name, item);
				items[name] = item;
				return;
			}
			lvFormats.AddCategory(string.Empty, null);
		}

		/// <summary>
		/// Adds to view the specific format info.
		/// </summary>
		/// <param name="category">A category name of the file format.</param>
		/// <param name="info">A file format template.</param>
		private void AddFormat(string category, TemplateInfo info)
		{
			// The new item's index is its position within the category. A name missing from items
			// throws KeyNotFoundException.
			items[category].Items.Add(new FileFormatItem(info, items[category].Items.Count));
		}
		#endregion

		#region Custom file format managment
		/// <summary>
		/// Load custom format and update list.
		/// </summary>
		/// <param name="path">A full path to the template file.</param>
		private void LoadCustomFormat(string path)
		{
			AddFormat(DataExportImportSR.TemplatesUser, this.dataWizard.InfoHelper.GetInfo(path, false));
			// If GetInfo throws, the path is not stored. The stored list is saved by the caller,
			// after its loop.
			this.dataWizard.CustomTemplates.AddItem(path);
		}

		/// <summary>
		/// Browse for template location.
		/// </summary>
		private void BrowseForTemplates()
		{
			if (!AllowSaveTemplate)
			{
				ServiceManager.Messages.ShowWarning(this, DataExportImportSR.ExpressCannotLoadCustomTemplate);
				return;
			}
			// The selection is captured before the dialog so it can be reselected if no new file
			// is added.
			ItemInfo item = lvFormats.SelectedItem;
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.CheckFileExists = true;
			openFileDialog.CheckPathExists = true;
			openFileDialog.InitialDirectory = directory;
			openFileDialog.Multiselect = true;
			openFileDialog.Filter = (string)Wizard.GetProperty("WizardPropertyTemplateFilter");
			openFileDialog.FilterIndex = 0;
			if (openFileDialog.ShowDialog() == DialogResult.OK)
			{
				bool ok = false;
				foreach (string path in openFileDialog.FileNames)
				{
					bool found = false;
					// A file counts as a duplicate when a user-category item's Name equals the
					// full path under ordinal comparison.
					foreach (ItemInfo it in items[DataExportImportSR.TemplatesUser].Items)
					{
						if (string.CompareOrdinal(it.Name, path) == 0)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						this.LoadCustomFormat(path);
						ok = true;
					}
				}

				lvFormats.RefreshItems();

				string name = string.Empty;
				// If at least one file was new, the last item is selected. Otherwise a single pick
				// is reselected by its file name (for example "x.tmpl"), several picks go back to
				// the earlier item's display name, and the last item is selected if no name
				// matches.
				if (ok)
				{
					lvFormats.SelectLastItem();
				}
				else
				{
					if (openFileDialog.FileNames.Length == 1)
						name = System.IO.Path.GetFileName(openFileDialog.FileNames[openFileDialog.FileNames.Length - 1]);
					else
						name = item.DisplayName;

					if (!lvFormats.SelectItem(name))
						lvFormats.SelectLastItem();
				}

				directory = System.IO.Path.GetDirectoryName(openFileDialog.FileNames[0]);
				dataWizard.SaveCustomTemplates();
			}
		}
		#endregion

		/// <summary>
		/// Gets only the directory path from file path
		/// </summary>
		internal static string GetDirectoryFromPath(string path)
		{
			// Quotes are stripped first. Null or empty input, and paths that throw
			// ArgumentException or PathTooLongException, all give an empty string.
			if (string.IsNullOrEmpty(path))
				return string.Empty;
			try
			{
				return System.IO.Path.GetDirectoryName(Devart.Shell.CommandLine.ClearQuotes(path));
			}
			catch (ArgumentException) { return string.Empty; }
			catch (System.IO.PathTooLongException) { return string.Empty; }
		}

		private void UpdateForFormat(FileFormatItem format, bool reset, FileFormatItem oldFormat)
		{
			// The wizard gets the new format before RenewControls runs, so overrides see it as
			// current.
			dataWizard.FormatItem = format;
			RenewControls(format, reset, oldFormat);
		}

		/// <summary>
		/// When overridden in a derived class, updates a user control for a format choosen
		/// </summary>
		/// <param name="format">File format.</param>
		/// <param name="reset">Whether visual controls must be reset.</param>
		/// <param name="oldFormat">Former file format.</param>
		protected virtual void RenewControls(FileFormatItem format, bool reset, FileFormatItem oldFormat)
		{
			UpdateLimitationLabel(format);
			UpdateButtons();
		}

		private void UpdateLimitationLabel(FileFormatItem format)
		{
			if (dataWizard.LimitedRows)
			{
				// With limited rows, the label shows for any selected format except Access and
				// hides when nothing is selected.
				lbExpressLimitation.Visible = format != null && format.Format != FileFormats.Access;
			}
		}

		private void InitializeComponent()
		{
			this.lvFormats = new CategoryListView();
			this.layoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.lbExpressLimitation = new LabelControl();
			this.layoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// lvFormats
			// 
			this.lvFormats.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom |
			                        System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.lvFormats.CategoryHeader = "&Categories:";
			this.layoutPanel.SetColumnSpan(this.lvFormats, 3);
			this.lvFormats.LargeImageSize = new System.Drawing.Size(32, 32);
			this.lvFormats.Location = new System.Drawing.Point(0, 0);
			this.lvFormats.Margin = new System.Windows.Forms.Padding(0);
			this.lvFormats.Name = "lvFormats";
			this.lvFormats.ShowCategories = true;
			this.lvFormats.ShowDescription = true;
			this.lvFormats.Size = new System.Drawing.Size(701, 413);
			this.lvFormats.SmallImageSize = new System.Drawing.Size(16, 16);
			this.lvFormats.TabIndex = 0;
			this.lvFormats.SelectedIndexChanged += new System.EventHandler<CategoryListEventArgs>(this.LvFormats_SelectedIndexChanged);
			this.lvFormats.ItemChosen += new System.EventHandler<CategoryListEventArgs>(this.LvFormats_ItemChosen);
			this.lvFormats.ItemDoubleClick += new System.EventHandler<CategoryListEventArgs>(this.LvFormats_ItemDoubleClick);
			this.lvFormats.ItemDelete += new System.EventHandler<CategoryItemDeleteEventArgs>(this.LvFormats_ItemDelete);
			// 
			// layoutPanel
			// 
			this.layoutPanel.ColumnCount = 3;
			this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.layoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.layoutPanel.Controls.Add(this.lvFormats, 0, 0);
			this.layoutPanel.Controls.Add(this.lbExpressLimitation, 0, 1);
			this.layoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.layoutPanel.Location = new System.Drawing.Point(8, 8);
			this.layoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.layoutPanel.Name = "tlpLayout";
			this.layoutPanel.RowCount = 5;
			this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.layoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this.layoutPanel.Size = new System.Drawing.Size(701, 454);
			this.layoutPanel.TabIndex = 12;
			// 
			// lbExpressLimitation
			// 
			this.layoutPanel.SetColumnSpan(this.lbExpressLimitation, 3);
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
			this.Controls.Add(this.layoutPanel);
			this.Location = new System.Drawing.Point(0, 0);
			this.Name = "FileFormatPage";
			this.Padding = new System.Windows.Forms.Padding(8);
			this.Size = new System.Drawing.Size(717, 470);
			this.layoutPanel.ResumeLayout(false);
			this.layoutPanel.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
