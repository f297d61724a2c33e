/*
 * Creates and holds the option group for an import's file format. Create maps each FileFormats
 * value to its option-set class. InitializeOptions builds the group for the import's current
 * format and fills in generated .sql file names for the synchronization options. The implicit
 * conversion hands the group out as DataImportOptions. Until InitializeOptions runs,
 * HasOptionGroup is false, ExecuteAsSingleTransaction is false and the conversion yields null.
 */
namespace DataImportWizards
{
    using System;
    using System.Globalization;
    using System.Data;

    using Devart.Shell;
    using DevExpress.XtraEditors;
    using DevExpress.LookAndFeel;
    using Devart.SytaTor;
    using Devart.SytaTor.DataImport;

    internal class ImportOptionsProvider
    {
        private IOptionGroup optionGroup;
        private Devart.SytaTor.DataImport.Import import;

        public ImportOptionsProvider(Devart.SytaTor.DataImport.Import import)
        {
            this.import = import;
        }
        
        /// <summary>
        /// Creates a new option set for the given format. Only CSV loads its saved delimiter from
        /// the registry. An unknown format throws ArgumentException.
        /// </summary>
        public static DataImportOptions Create(FileFormats format)
        {
            switch (format)
            {
                case FileFormats.Text:
                    return new TextImportOptions(false);
                case FileFormats.Csv:
                    // Text and CSV share TextImportOptions and differ only in the constructor flag
                    // and the registry load.
                    var options = new TextImportOptions(true);
                    options.LoadFromRegistry();
                    return options;
                case FileFormats.Xml:
                    return new XmlImportOptions();
                case FileFormats.Json:
                    return new JsonImportOptions();
                case FileFormats.Excel:
                    return new ExcelImportOptions();
                case FileFormats.Excel2007:
                    // Excel and Excel2007 share one class; only Excel2007 sets ExcelVersion to
                    // Xlsx.
                    return new ExcelImportOptions() { ExcelVersion = ExcelVersion.Xlsx };
                case FileFormats.GoogleSheets:
                    return new GoogleSheetsImportOptions();
                case FileFormats.Odbc:
                    return new DbImportOptions();
                case FileFormats.Access:
                    return new AccessImportOptions();
                case FileFormats.Dbf:
                    return new DbfImportOptions();
            }

            throw new ArgumentException(string.Format(
                CultureInfo.CurrentCulture, "Invalid argument \"{0}\" in method \"{1}\".", "format", "Create"));
        }

        public static implicit operator DataImportOptions(ImportOptionsProvider optionsItem)
        {
            // The as-cast yields null when no group exists or the group is not a
            // DataImportOptions. A null provider throws NullReferenceException.
            return optionsItem.optionGroup as DataImportOptions;
        }

        public FileFormats Format
        {
            get
            {
                return import.Format;
            }
        }

        public bool HasOptionGroup()
        {
            return optionGroup != null;
        }

        public IOptionGroup GetOptionGroup()
        {
            return optionGroup;
        }

        public bool ExecuteAsSingleTransaction
        {
            get
            {
                if (optionGroup == null)
                    return false;
                return optionGroup.GetValue<bool>("ExecuteAsSingleTransaction");
            }
        }

        public void InitializeOptions()
        {
            // Any earlier group and its values are replaced.
            optionGroup = Create(Format);

            // The synchronization file name is filled only when the option is supported and still
            // empty. The file goes in the application documents folder, or in the Personal folder
            // if that folder is missing, under a unique name built from "dataimport" and ".sql".
            if (optionGroup.IsOptionSupported("SynchronizationFileName") && string.IsNullOrEmpty(optionGroup.GetValue<string>("SynchronizationFileName")))
            {
                string synchFileName;
                string path = Devart.Shell.Common.Utils.RegUtils.GetApplicationDocumentsDirectory(false);
                if (!System.IO.Directory.Exists(path))
                    path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                synchFileName = Devart.Shell.Common.Utils.FileUtils.GetUniqueFileName(System.IO.Path.Combine(path, "dataimport"), ".sql");
                optionGroup.SetValue("SynchronizationFileName", synchFileName);
            }
            // The editor file name is regenerated in a temporary folder on every call, whatever
            // value it held before.
            if (optionGroup.IsOptionSupported("SynchronizationEditorFileName"))
            {
                string synchEditorFileName;
                synchEditorFileName = Devart.Shell.Common.Utils.FileUtils.GetUniqueFileName(System.IO.Path.Combine(Devart.Shell.Common.Utils.FileUtils.GenerateTempDirectoryPath(), "dataimport"), ".sql");
                optionGroup.SetValue("SynchronizationEditorFileName", synchEditorFileName);
            }
        }
    }
}
