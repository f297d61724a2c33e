/*
 * Serves as the abstract base for the data import and export wizards. It holds the target file
 * name, the chosen format item and the source file and object names. A forceLoadFormat flag makes
 * ValidateTemplate call LoadFormat once after each format change. When saving templates is
 * allowed, a list of custom template paths is kept under the current user's registry, at the shell
 * root plus Dialogs\ and the wizard Name. It also maps FileFormats values to extensions and dialog
 * filters, and supplies the "repeat" text shown on the finish page.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Devart.Common;
using Devart.SytaTor;
using Devart.Shell.Common;
using Devart.SytaTor.Data;
using Devart.Shell;
using Devart.Shell.Wizards;
using Microsoft.Win32;
using Devart.SytaTor.Wizards;

namespace Devart.SytaTor.Wizards {
  using DataImportWizards;
  using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
  public abstract class DataWizard : SytaTorWizard {
    
    #region Fields

	/// <summary>
	/// Starts true so the first ValidateTemplate loads the format; the FormatItem setter sets it on
	/// a change, and a successful LoadFormat clears it.
	/// </summary>
	private bool forceLoadFormat = true;
    /// <summary>
    /// Reset to true by ValidateTemplate every time a format is reloaded.
    /// </summary>
    private bool checkFileName = true;
      
    #endregion

    internal abstract string CategoryEmbeddedDescription {
      get;
    }

    internal abstract IList<string> LoadEmbeddedFormats();
    internal abstract bool BrowseFile(ref string fileName, string initialDirectory);

    #region Functions
    /// <summary>
    /// Name must be set first because InitializeCustomTemplates builds its registry path from it;
    /// when AllowSaveTemplate is false, customTemplates stays null and CustomTemplates returns
    /// null.
    /// </summary>
    protected DataWizard(string name) {
      this.Name = name;
      this.IsModal=false;

      if(this.AllowSaveTemplate) {
        this.InitializeCustomTemplates();
      }
    }
      
    public override bool IsNavigationSupported {
      get {
        return true;
      }
    }

    public override bool Sizable {
      get {
        return true;
      }
    }

    public virtual bool MultipleResults {
      get {
        return false;
      }
    }

    protected internal virtual bool LimitedRows {
      get { 
        return false; 
      }
    }

    protected internal virtual bool IsExportWizard {
      get {
        return false;
      }
    }

    #endregion

    #region Fields

    protected string generatedFileName = null;

    private string mSource = null;
    private string sourceObjectName = null;

    #endregion

    #region Properties

    private string fileName;
    internal virtual string FileName {
      get {
        return this.fileName;
      }
      set {
        this.fileName = value;
      }
    }

    internal string GetSourceFileName() {
      return this.mSource;
    }

    internal void SetSourceFileName(string value) {
      this.mSource = value;
    }

    internal string GetDbObjectName() {
      return this.sourceObjectName;
    }

    internal void SetDbObjectName(string value) {
      this.sourceObjectName = value;
    }

    internal virtual bool IsGeneratedFileName() {
      // Before either field is assigned, both are null and this returns true.
      return this.fileName == generatedFileName;
    }

    internal virtual bool ShouldCheckFileName() {
      return checkFileName;
    }

    internal virtual bool CheckFileName {
      set { checkFileName = value; }
    }

    private FileFormatItem formatItem = null;
    internal virtual FileFormatItem GetFormatItem() {
      return this.formatItem;
    }

    /// <summary>
    /// Setting a different item marks the format for reload and rebuilds the page sequence. Setting
    /// the same item again rebuilds it only while a reload is still pending, so reselecting a
    /// format after a successful load does nothing.
    /// </summary>
    internal virtual FileFormatItem FormatItem {
      set {
        if(this.formatItem != value) {
          this.forceLoadFormat = true;
          this.formatItem = value;
          this.ChangeSequence();
        } else {
          if(forceLoadFormat) {
            this.ChangeSequence();
          }
        }
      }
    }

    private MruList customTemplates = null;
    internal MruList CustomTemplates {
      get { 
        return this.customTemplates; 
      }
    }

    private InfoHelper infoHelper = null;
    internal virtual InfoHelper InfoHelper {
      get {
        return this.infoHelper;
      }
    }

    internal virtual void SetInfoHelper(InfoHelper value) {
      this.infoHelper = value;
    }

    internal virtual bool AutoChangeFileExtension {
      get { return false; }
    }

    protected bool ForceLoadFormat {
      get { return forceLoadFormat; }
      set { forceLoadFormat = value; }
    }
    #endregion

    protected override bool AllowNavigation {
      get {
        // Navigation is blocked until a format is chosen, except on the format page itself, where
        // the user makes that choice.
        return base.AllowNavigation && (this.GetFormatItem() != null || this.CurrentPageId == "PageFileFormat");
      }
    }

        /// <summary>
        /// GoogleSheets items take the stored object name; other formats take the file name without
        /// extension, e.g. C:\data\dbo.Orders.csv gives dbo.Orders. If the provider's converter
        /// splits the name into two or more identifiers, only the last (Orders here) is normalized;
        /// with an empty provider GUID the name is returned unchanged.
        /// </summary>
        public string GetDbObjectNameFromFileName() {
            FileFormatItem item = this.GetFormatItem();
            bool isStorageFormat = item != null && item.Format == FileFormats.GoogleSheets;
            string name = isStorageFormat ? this.GetDbObjectName() : Path.GetFileNameWithoutExtension(FileName);

            Guid provider = this.ConnectionSupport != null ? this.ConnectionSupport.Provider : this.Provider;
            if(provider != Guid.Empty) {
                ISchemaObjectNameConverter converter = ServiceManager.GetContainer(provider).Resolve<ISchemaObjectNameConverter>();
                string[] identifiers = converter.Split(name);
                if(identifiers != null && identifiers.Length >= 2) {
                    name = converter.NormalizeObjectName(identifiers[identifiers.Length - 1]);
                } else {
                    name = converter.NormalizeObjectName(name);
                }
            }
            return name;
        }

	internal virtual bool BrowseFolder(ref string initialDirectory) {
	  throw new NotImplementedException();
	}

	internal void SaveCustomTemplates() {
	  // CreateSubKey opens the key or creates it if missing, under HKEY_CURRENT_USER.
	  RegistryKey key = Registry.CurrentUser.CreateSubKey(ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + this.Name);
	  if(key != null) {
	    this.customTemplates.SaveToRegistry(key, "CustomTemplates");
	    key.Close();
	  }
	}

    /// <summary>
    /// Formats not listed map to an empty string rather than throwing, unlike GetFilterForType.
    /// </summary>
    internal static string GetFileExtension(FileFormats format) {
      switch(format) {
        case FileFormats.Access:
          return "mdb";
        case FileFormats.Csv:
          return "csv";
        case FileFormats.Text:
          return "txt";
        case FileFormats.Json:
          return "json";
        case FileFormats.Xml:
          return "xml";
        case FileFormats.Html:
          return "html";
        case FileFormats.Rtf:
          return "rtf";
        case FileFormats.Pdf:
          return "pdf";
        case FileFormats.Excel:
          return "xls";
        case FileFormats.Excel2007:
          return "xlsx";
        case FileFormats.Dbf:
          return "dbf";
        case FileFormats.Sql:
          return "sql";
        default:
          return string.Empty;
      }
    }

    internal static string GetFilterForType(FileFormats format) {
      switch(format) {
        case FileFormats.Csv:
          return GlossaryRes.CsvFileFilter;
        case FileFormats.Text:
          return GlossaryRes.TextFileFilter;
        case FileFormats.Xml:
          return GlossaryRes.XmlFileFilter;
        case FileFormats.Json:
          return GlossaryRes.JsonFileFilter;
        case FileFormats.Excel:
          return GlossaryRes.ExcelFileFilter;
        case FileFormats.Excel2007:
          return GlossaryRes.Excel2007FileFilter;
        case FileFormats.Dbf:
          return GlossaryRes.DbfFileFilter;
        case FileFormats.Access:
          return GlossaryRes.AccessFileFilter;
        case FileFormats.Html:
          return GlossaryRes.HtmlFileFilter;
        case FileFormats.Pdf:
          return GlossaryRes.PdfFileFilter; 
        case FileFormats.Rtf:
          return GlossaryRes.RichTextFileFilter;
        case FileFormats.Sql:
          return DbStringsRes.SqlFileFilter;
        default:
          // Formats without a filter throw here, so callers must pass one of the cases above.
          throw new System.ArgumentException(string.Format(CultureInfo.CurrentCulture, "Invalid argument \"{0}\" in method \"{1}\".", "format", "GetFilterForType"));
      }
    }

    protected SaveFileDialog CreateSaveDialog() {
      SaveFileDialog saveFileDialog = new SaveFileDialog();
      saveFileDialog.AddExtension = true;
      saveFileDialog.CheckFileExists = false;
      saveFileDialog.CheckPathExists = true;
      saveFileDialog.OverwritePrompt = true;
      saveFileDialog.RestoreDirectory = true;
      saveFileDialog.Filter = (string)this.GetProperty("WizardPropertyTemplateFilter");
      return saveFileDialog;
    }

    protected override void SaveTemplate() {
      SaveFileDialog saveFileDialog = this.CreateSaveDialog();
      // For a custom template, the dialog starts at that template's folder and path;
      // OverwritePrompt asks before replacing it.
      if(this.GetFormatItem() != null && this.GetFormatItem().GetKind() == FormatItemType.Custom) {
        saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(this.GetFormatItem().GetResourceName());
        saveFileDialog.FileName = this.GetFormatItem().GetResourceName();
      }

      // After a save, the path is added to the list and written to the registry, and the format
      // page is reloaded so the new template appears; if that page is open, its state is reloaded
      // at once.
      if(saveFileDialog.ShowDialog(Window) == DialogResult.OK) {
        this.SaveTemplate(saveFileDialog.FileName);
        this.customTemplates.AddItem(saveFileDialog.FileName);
        this.SaveCustomTemplates();
        this.ForcePagesReload(new string[] { "PageFileFormat" });

        if(this.CurrentPageId == "PageFileFormat") {
          this.CurrentPage.LoadState();
        }
      }
    }

    protected abstract void SaveTemplate(string fileName);
    protected abstract void LoadFormat();

    protected virtual bool ValidateFileFormat() {
      if(this.formatItem == null) {
        ServiceManager.Messages.ShowWarning(this.Window, DataExportImportSR.ErrorFormatNotSelected);
        return false;
      } else if(this.formatItem.GetShowFileName() && string.IsNullOrEmpty(this.FileName)) {
        ServiceManager.Messages.ShowWarning(this.Window, ErrorsRes.EmptyFileName);
        return false;
      }

      return true;
    }

    protected bool ValidateTemplate() {
      // Does nothing unless a reload is pending. A Special item or a MessageException from
      // LoadFormat shows a warning and leaves the flag set, so the next validation tries again.
      if(this.forceLoadFormat) {
        this.checkFileName = true;
        if(this.GetFormatItem().GetKind() == FormatItemType.Special) {
          ServiceManager.Messages.ShowWarning(this.Window, DataExportImportSR.LoadTemplateDescription);
          return false;
        } else {
          try {
            this.LoadFormat();
          } catch(MessageException e) {
            ServiceManager.Messages.ShowWarning(this.Window, e.Message);
            return false;
          }
          this.forceLoadFormat = false;
        }
      }
      return true;
    }

    private void InitializeCustomTemplates() {
      this.customTemplates = new MruList();
      // With Int32.MaxValue as the cap, every saved template path is kept.
      this.customTemplates.MaxCount = Int32.MaxValue;
      this.customTemplates.ItemName = "File";

      // OpenSubKey gives null when the key does not exist yet, which leaves the list empty.
      RegistryKey key = Registry.CurrentUser.OpenSubKey(ServiceManager.Shell.GetRegistryRoot() + @"Dialogs\" + this.Name);
      if(key != null) {
        this.customTemplates.LoadFromRegistry(key, "CustomTemplates");
        key.Close();
      }
    }

    public override bool IsPropertySupported(string propertyName) {
      // Declares the two property names that GetProperty answers below; all others go to the base
      // class.
      if(propertyName == "RepeatText" || propertyName == "RepeatTextVisible") {
        return true;
      }
      return base.IsPropertySupported(propertyName);
    }

    public override object GetProperty(string propertyName) {
      switch(propertyName) {
        case "RepeatText":
          // Only a wizard named exactly "DataExportWizard" gets the export wording; any other name
          // gets the import text.
          return this.Name == "DataExportWizard" ? DataEditorSR.DataExportFinishPage_ExportMoreText
           : DataEditorSR.DataImportFinishPage_ImportMoreText;
        case "RepeatTextVisible":
          return true;
        default:
          return base.GetProperty(propertyName);
      }
    }
    
  }
}
