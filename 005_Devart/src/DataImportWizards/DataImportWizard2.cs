/*
 * Runs a multi-page wizard that imports rows from a file, a Google Sheets URL, an ODBC source or
 * an Access database into a database table. One Import object is created lazily and holds the
 * source options, target table, column mappings and counters. Pages read and write it through
 * GetProperty, SetProperty and the Get/Set helpers. Moving forward checks each page in
 * IsPageValid, and a new file, source or target calls ChangeSequence and resets the import or
 * mapping so later pages rebuild. Execution attaches the import's Progress, Error and
 * ImportCompleted handlers and starts the import; completion detaches them, builds result text and
 * may open a generated synchronization script after a short timer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Globalization;
using System.Windows.Forms;
using System.IO;
using System.ComponentModel;
using System.Xml;
using System.Drawing;
using DocumentFormat.OpenXml.Packaging;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.Shell.Wizards;
using Devart.Shell.Common.AsyncOperation;
using Devart.Shell.Common.Document;
using Devart.Shell.Controls;
using Devart.SytaTor;
using Devart.SytaTor.Interfaces;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.DataImport.ConsoleMode;
using Devart.SytaTor.DataImport.CommadLineSettingsEditor;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.CompoundFile;

namespace DataImportWizards
{
    /// <summary>
    /// Wizard shell for data import. All import state lives in the Import held by import; the
    /// fields below cache state and messages that are built when execution starts and when it
    /// completes.
    /// </summary>
    internal class DataImportWizard2 : DataWizard
    {
        /// <summary>
        /// Created on the first access to DataImport and disposed in Dispose. It stays null until
        /// then, which is why Abort and ExecuteAgain test it directly instead of going through
        /// DataImport.
        /// </summary>
        Import import;

        /// <summary>
        /// Text naming the source file and the target table. It is built in DoExecuteInternal and
        /// passed into progressTemplate on every progress event.
        /// </summary>
        string statisticsMessage;
        /// <summary>
        /// Format string picked at execution start: the percentage template when the import reports
        /// informative progress, the row template otherwise.
        /// </summary>
        string progressTemplate;
        /// <summary>
        /// Summary set by DataImportFinished. SetResultMessages uses it when non-empty and
        /// otherwise builds a summary from the abort flag and error count.
        /// </summary>
        string finishMessage;
        /// <summary>
        /// Errors, warnings and rows text set by DataImportFinished. SetResultMessages uses it when
        /// non-empty and otherwise rebuilds the same three lines from the import counters.
        /// </summary>
        string finishState;

        /// <summary>
        /// Connection failure stored through SetLastException. When no target table exists,
        /// ValidateSourceTargetOptions reports this exception instead of the plain table or
        /// database warning.
        /// </summary>
        MessageException connectionError;
        
        /// <summary>
        /// Set from RejectErrors mode at execution start, and set again when the user picks the
        /// ignore-all button in DataImportError. While it is true, ignorable errors are continued
        /// without a prompt.
        /// </summary>
        bool breakOnError;
        /// <summary>
        /// Backs the navigation lock read by IsNavigationLocked. While it is true, AllowNavigation
        /// returns false.
        /// </summary>
        bool canModify;
        /// <summary>
        /// Filled from resources on the first read of Icon and reused afterwards.
        /// </summary>
        Icon icon;
        /// <summary>
        /// Owner of the chosen target table, also settable through Database. Null or empty makes
        /// ValidateSourceTargetOptions warn that no database is selected rather than no table.
        /// </summary>
        string database;

        public DataImportWizard2()
            : base("DataImportWizard")
        {
            Caption = DataExportImportSR.DataImportWizardCaption;
            actionText = DataExportImportSR.DataImportWizardAction;
            HeaderImage = ServiceManager.Images.GetImage(2303, 48, 48);

            // Width correction is 110 pixels, or 190 when the shell culture's two-letter language
            // is "ru". The height correction is 120 in both cases.
            int width = 110;
            if (string.Compare(ServiceManager.Shell.Culture.TwoLetterISOLanguageName, "ru", StringComparison.OrdinalIgnoreCase) == 0)
                width += 80;

            MinimalSizeCorrection = new Point(width, 120);
        }

        /// <summary>
        /// Only a disposing call with an existing import detaches the password prompt and disposes
        /// the import. The base class is disposed in every case.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The handler is removed through a new delegate instance. Delegate equality compares
            // target and method, so it matches the one added in DataImport.
            if (disposing && import != null)
            {
                import.GetDataSource().RemoveAuthHandler(new EventHandler<AuthEventArgs>(OnDataImportAuthentication));
                import.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Single access point to the import. Every helper in this class goes through it except
        /// those that read the field directly after DataImport has already run.
        /// </summary>
        public Import DataImport
        {
            get
            {
                // The first read creates the import and hooks OnDataImportAuthentication to its
                // data source. Every later caller then gets the same instance with the password
                // prompt already wired.
                if (import == null)
                {
                    import = new Import();
                    import.GetDataSource().AddAuthHandler(new EventHandler<AuthEventArgs>(OnDataImportAuthentication));
                }

                return import;
            }
        }

        public Guid GetProviderId()
        {
            return Provider;
        }

        /// <summary>
        /// Setting the provider also runs the product license check through ValidateLicense.
        /// </summary>
        internal void SetProviderId(Guid value)
        {
            Provider = value;
            ValidateLicense();
        }

        /// <summary>
        /// Runs the license check only when the shell's product info implements ILicenseInfo.
        /// Otherwise it does nothing.
        /// </summary>
        private static void ValidateLicense()
        {
            ILicenseInfo licenseInfo = ServiceManager.Shell.ProductInfo as ILicenseInfo;
            if (licenseInfo != null)
                licenseInfo.ValidateLicense(true);
        }

        /// <summary>
        /// Reports the value stored in canModify, which is the lock that AllowNavigation tests.
        /// </summary>
        internal bool IsNavigationLocked()
        {
            return canModify;
        }

        /// <summary>
        /// Pages are refreshed only when the lock state actually changes, so setting the same value
        /// twice does nothing.
        /// </summary>
        internal void SetNavigationLocked(bool value)
        {
            if (canModify != value)
            {
                canModify = value;
                UpdatePages();
            }
        }
        
        /// <summary>
        /// Setting a new source file clears state tied to the previous file before the base stores
        /// the name.
        /// </summary>
        internal override string FileName
        {
            set
            {
                // Quotes are stripped first, so a quoted command-line path compares equal to the
                // stored unquoted one. A name that is unchanged, ignoring case, returns before
                // anything is reset.
                string newFileName = Devart.Shell.CommandLine.ClearQuotes(value);
                if (string.Equals(FileName, newFileName, StringComparison.OrdinalIgnoreCase))
                    return;

                // For formats that show a file name, a target table still in Create state is
                // cleared through SetTargetTable(null), so a table planned for the old file is
                // dropped.
                if (GetFormatItem() != null && GetFormatItem().GetShowFileName())
                {
                    if (GetTargetTable() != null && GetTargetTable().ObjectState == DbObjectState.Create)
                        SetTargetTable(null);
                }
                else
                    value = string.Empty;

                // The import is reset only when a file name was already set. The first assignment
                // therefore leaves freshly loaded template state in place.
                if (!String.IsNullOrEmpty(FileName))
                    DataImport.Reset(false);
                
                // The format is flagged to be loaded again and later pages are invalidated before
                // the base class stores the stripped name.
                ForceLoadFormat = true;
                
                ChangeSequence();
                base.FileName = newFileName;
            }
        }

        /// <summary>
        /// Reads the target through DataImport, so this call also creates the import if needed.
        /// </summary>
        internal IDbTable GetTargetTable()
        {
            return DataImport.TargetTable;
        }

        /// <summary>
        /// The connection and owner come from the passed table. The wizard then stores the first
        /// IDbTable among the clones from CloneDbObjects, or the passed object itself if cloning
        /// yields no table. Passing null clears the target and leaves ConnectionSupport and
        /// database untouched.
        /// </summary>
        internal void SetTargetTable(IDbTable value)
        {
            IDbTable table = value;
            if (table != null)
            {
                ConnectionSupport = table.ConnectionSupport;
                database = table.Owner;

                IList<Devart.SytaTor.IDbObject> clones = CloneDbObjects(new Devart.SytaTor.IDbObject[] { table });
                if (clones.Count > 0)
                {
                    List<IDbTable> tables = new List<IDbTable>();
                    for (int i = 0; i < clones.Count; i++)
                    {
                        IDbTable clone = clones[i] as IDbTable;
                        if (clone != null)
                            tables.Add(clone);
                    }

                    if (tables.Count > 0)
                        table = tables[0];
                }
            }

            // The mapping page is reloaded only when the stored table differs by DbObject.Equals.
            // Picking the same table again keeps the existing mappings.
            if (DbObject.Equals(DataImport.TargetTable, table) == false)
            {
                DataImport.TargetTable = table;
                ForcePagesReload("DataImportMapping");
            }
        }

        internal MessageException GetLastException()
        {
            return connectionError;
        }

        /// <summary>
        /// Stored for ValidateSourceTargetOptions. Passing null clears an earlier error.
        /// </summary>
        internal void SetLastException(MessageException value)
        {
            connectionError = value; 
        }

        /// <summary>
        /// Installs a TemplateInfoReader the first time the base has no helper. Every read after
        /// that returns the same helper.
        /// </summary>
        internal override InfoHelper InfoHelper
        {
            get
            {
                if (base.InfoHelper == null)
                    SetInfoHelper(new TemplateInfoReader());
                return base.InfoHelper;
            }
        }
        
        internal string Database
        {
            get { return database; }
            set { database = value; }
        }
        
        internal override string CategoryEmbeddedDescription
        {
            get { return DataExportImportSR.CategoryEmbeddedDescription; }
        }
        
        protected override bool IsAsynchronous
        {
            get { return true; }
        }

        /// <summary>
        /// Command-line saving needs the DataImportCommandLine feature and is off when the IDE type
        /// is StudioExpress.
        /// </summary>
        protected override bool AllowSaveToCommandLine
        {
            get 
            {
                return ServiceManager.Features.IsAvailable("DataImportCommandLine") 
                    && ServiceManager.Shell.IdeType != IdeType.StudioExpress; 
            }
        }

        /// <summary>
        /// Navigation needs base permission, no lock, and a chosen target table. On the
        /// source/target page a missing table does not block navigation, because that page is where
        /// the table is chosen.
        /// </summary>
        protected override bool AllowNavigation
        {
            get
            {
                return base.AllowNavigation && !IsNavigationLocked() &&
                    (GetTargetTable() != null || CurrentPageId == "PageDataImportSourceTarget");
            }
        }

        protected override bool AllowSaveTemplate
        {
            get
            {
                return ServiceManager.Features.IsAvailable("DataImportTemplates");
            }
        }

        protected override Icon Icon
        {
            get
            {
                if (icon == null)
                    icon = Devart.SytaTor.Resources.Resources.ImportDataIcon;

                return icon;
            }
        }

        protected internal override bool LimitedRows
        {
            get
            {
                return ServiceManager.Features.IsAvailable("DataImportLimitedRows");
            }
        }

        /// <summary>
        /// Casts the options to DbImportOptions. Callers in this class reach it for the Odbc
        /// format, or for Access in ValidateFileFormat.
        /// </summary>
        string GetSourceConnectionString()
        {
            return ((DbImportOptions)DataImport.Options).ConnectionString;
        }
        /// <summary>
        /// A different connection string invalidates later pages and resets the import before it is
        /// stored, so schema and mappings from the old source are not kept.
        /// </summary>
        void SetSourceConnectionString(string value)
        {
            if (GetSourceConnectionString() != value)
            {
                ChangeSequence();
                DataImport.Reset(false);
                ((DbImportOptions)DataImport.Options).ConnectionString = value;
            }
        }

        public override void SaveAsCommandLine()
        {
            // On the format page the current template is validated before parameters are read from
            // the import.
            if (this.CurrentPageId == "PageFileFormat")
                this.ValidateTemplate();

            // A Google Sheets import cannot be saved as a command line. The user is told so and no
            // editor dialog opens.
            if (DataImport.Format == FileFormats.GoogleSheets || GetFormatItem().Format == FileFormats.GoogleSheets)
            {
                ServiceManager.Messages.ShowInformation(Window, DataExportImportSR.GoogleCmdNotSupported);
                return;
            }

            string table = null;
            string fileName = null;

            // The file name is read only if the options support it; otherwise InputFile ends up
            // null.
            if(DataImport.Options != null && DataImport.Options.IsOptionSupported("FileName"))
                fileName = DataImport.Options.GetValue("FileName")?.ToString();

            
            // The command-line error action is Cancel when errors are rejected and Ignore in every
            // other mode.
            ErrorAction errorAction = ErrorAction.Ignore;
            if (DataImport.Options != null && ((DataImportOptions)DataImport.Options).ErrorHandlingMode == ErrorHandlingMode.RejectErrors)
                errorAction = ErrorAction.Cancel;

            // For Access and Odbc sources the selected source table name is passed as InputTable
            // instead of a file.
            if (DataImport.Options != null && DataImport.Format == FileFormats.Access || DataImport.Format == FileFormats.Odbc)
                table = (DataImport.Options as DbImportOptions).SourceTableName;

            CmdSettingsEditorForm form = new CmdSettingsEditorForm(Container, 2303, DataExportImportSR.DataImportWizardCaption);
            // Parameters copy the wizard state. InputFile is filled only when the import reports
            // itself enabled, and CreateTable is true only for a target still in Create state.
            DataImportCommandLineParameters parameters = new DataImportCommandLineParameters() {
                ProviderId = GetProviderId(),
                Parent = form,
                InputFile = DataImport.GetIsEnabled()
                    ? fileName
                    : null,
                InputTable = table,
                TargetTable = (DataImport?.TargetTable as DbObject)?.GetNameWithSchema(),
                CreateTable = DataImport?.TargetTable != null && DataImport.TargetTable.ObjectState == DbObjectState.Create,
                Connection = ConnectionSupport,
                DatabaseName = database,
                ErrorAction = errorAction
            };
            // Only the first custom template file is passed to the command-line editor.
            if (CustomTemplates != null && CustomTemplates.ItemList.Count > 0)
                parameters.TemplateFile = CustomTemplates.ItemList[0];

            DataImportCmdEditorBuilder builder = new DataImportCmdEditorBuilder(Container, parameters);
            form.Initialize(builder);
            form.SetHelpKeyword(DbHelpKeywords.DataImportCommandLine);

            form.ShowDialog();
        }

        /// <summary>
        /// Manifest resource names of the built-in format templates. LoadFormat loads the selected
        /// one through LoadManifestResource when the format item is Embedded.
        /// </summary>
        internal override IList<string> LoadEmbeddedFormats()
        {
            return new List<string>
            {
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Text.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Excel.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Excel2007.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.GoogleSheets.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Access.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Xml.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Json.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Csv.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Odbc.xml",
                "Devart.SytaTor.DataExportImport.DataImport.Templates.Dbf.xml"
            };
        }

        /// <summary>
        /// String-keyed property bag read by the pages. Keys not handled here fall through to the
        /// base class.
        /// </summary>
        public override object GetProperty(string key)
        {
            if (key == "OptionGroup")
                return DataImport.Options;

            // The ODBC connection string is returned only while the selected format is Odbc. Any
            // other format throws InvalidOperationException, so callers must check the format
            // first.
            if (key == "WizardPropertyOdbcConnectionString")
            {
                if(GetFormatItem() != null && GetFormatItem().Format == FileFormats.Odbc)
                    return GetSourceConnectionString();
                else
                    throw new InvalidOperationException();
            }

            if (key == "WizardPropertyExpressLimitationText")
                return DataExportImportSR.ExpressLimitation;

            if (key == "WizardPropertyTable")
                return GetTargetTable();

            if (key == "WizardPropertyTemplateFilter")
                return DataExportImportSR.DataImportTemplateFileFilter;

            // Progress is shown as a percentage only when the import reports informative progress;
            // otherwise ProgressType.None hides it.
            if (key == "ProgressType")
                return DataImport.InformativeProgress ? ProgressType.Percent : ProgressType.None;

            if (key == "ShowLogFileVisible")
                return true;

            return base.GetProperty(key);
        }

        /// <summary>
        /// Declares the keys answered here. WizardPropertyTable and WizardPropertyTemplateFilter
        /// are not listed and get whatever the base class reports.
        /// </summary>
        public override bool IsPropertySupported(string key)
        {
            if (key == "ProgressType" ||
                key == "WizardPropertyOdbcConnectionString" ||
                key == "OptionGroup" ||
                key == "WizardPropertyExpressLimitationText" ||
                key == "ShowLogFileVisible")
            {
                return true;
            }

            return base.IsPropertySupported(key);
        }

        /// <summary>
        /// The ODBC string can be written only for the Odbc format, otherwise
        /// InvalidOperationException is thrown. A table goes through SetTargetTable so cloning and
        /// mapping reload happen. OptionGroup is read-only and throws NotSupportedException.
        /// </summary>
        public override void SetProperty(string key, object value)
        {
            if (key == "WizardPropertyOdbcConnectionString")
            {
                if(GetFormatItem() != null && GetFormatItem().Format == FileFormats.Odbc)
                    SetSourceConnectionString((string) value);
                else
                    throw new InvalidOperationException();
                return;
            }

            if (key == "WizardPropertyTable")
            {
                SetTargetTable((IDbTable) value);
                return;
            }

            if (key == "OptionGroup")
                throw new NotSupportedException();

            base.SetProperty(key, value);
        }

        /// <summary>
        /// After the base handling, an existing import gets a full Reset(true) and the sequence is
        /// recomputed. The next run therefore starts without counters or state left from the
        /// previous one.
        /// </summary>
        public override void ExecuteAgain()
        {
            base.ExecuteAgain();
            
            if(import != null)
                import.Reset(true);

            ChangeSequenceInternal();
        }

        /// <summary>
        /// Checks the SynchronizationFileName option. On failure it returns false and puts a user
        /// message in errorMessage. An empty path, or a path without a root, fails before the file
        /// system is consulted.
        /// </summary>
        internal bool ValidateSynchronizationPath(out string errorMessage, ValidatePathOptions options)
        {
            errorMessage = null;
            string path = DataImport.Options.GetValue<string>("SynchronizationFileName");

            if (String.IsNullOrEmpty(path))
            {
                errorMessage = ErrorsRes.EmptyFileName;
                return false;
            }

            try
            {
                // For example "script.sql" is not rooted and gives EmptyDirectory, while
                // "C:\out\script.sql" goes on to ValidatePath.
                if (!System.IO.Path.IsPathRooted(path))      // filename only
                {
                    errorMessage = ErrorsRes.EmptyDirectory;
                    return false;
                }

                // The path is passed by ref, and the messages below use the value ValidatePath
                // leaves in it.
                ValidatePathResult result = FileUtils.ValidatePath(ref path, null, options, Window);
                if (result == ValidatePathResult.FileNotFound)
                    errorMessage = string.Format(ErrorsRes.FileNotExists, path);
                else if (result == ValidatePathResult.InvalidFileName)
                {
                    // An invalid name whose file part is empty, as in "C:\out\", reports an empty
                    // file name instead of invalid characters.
                    if (string.IsNullOrEmpty(System.IO.Path.GetFileName(path)))
                        errorMessage = UtilsSR.EmptyFileName;
                    else
                        errorMessage = string.Format(ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false));
                }
                else if (result == ValidatePathResult.InvalidFolderName)
                    errorMessage = string.Format(ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(true));
                else if (result == ValidatePathResult.DirectoryNotFound)
                    errorMessage = string.Format(ErrorsRes.FolderNotExists, System.IO.Path.GetDirectoryName(path));

                // OK passes. FileExist also passes when a timestamp will be added to the name or
                // SkipFileExist is set; with neither, it returns false and errorMessage stays
                // null. All other results return false with the message set above.
                return (result == ValidatePathResult.OK) ||
                  (
                    (DataImport.Options.GetValue<bool>("AddTimestampToSynchronizationFileName") ||
                    MiscUtils.GetBit((int)ValidatePathOptions.SkipFileExist, (int)options)) &&
                  (result == ValidatePathResult.FileExist))
                  ;
            }
            catch(ArgumentException ex)
            {
                // An ArgumentException from the path APIs is reported through HandleException
                // unless SkipMessages is set. Either way errorMessage stays null and the result is
                // false.
                if (!MiscUtils.GetBit((int)ValidatePathOptions.SkipMessages, (int)options))
                    ServiceManager.HandleException(this, new MessageException(ex.Message, ex));
                return false;
            }
        }

        /// <summary>
        /// Invalidates later pages, clears the source column builder's import state, and reloads
        /// the mapping page so it rebuilds from scratch.
        /// </summary>
        internal void ResetMappingAndReload()
        {
            ChangeSequence(); 
            DataImport.GetSourceColumnsBuilder().ResetImport();
            ForcePagesReload("DataImportMapping");
        }

        /// <summary>
        /// Reloads the source schema without clearing the builder's import state, then refreshes
        /// the mapping page.
        /// </summary>
        internal void ReloadMapping()
        {
            DataImport.GetSourceColumnsBuilder().LoadSchema();
            ForcePagesReload("DataImportMapping");
        }

        internal void ReloadFormatOptions()
        {
            ForcePagesReload("DataImportFormatsOptions");
        }

        /// <summary>
        /// Same reset as ResetMappingAndReload without reloading the page. ValidateFileFormat calls
        /// it when a spreadsheet file differs from the one stored in the options.
        /// </summary>
        internal void ResetMapping()
        {
            DataImport.GetSourceColumnsBuilder().ResetImport();
            ChangeSequence();
        }

        /// <summary>
        /// Starts in the given folder, in fileName itself if that is an existing directory, or in
        /// the folder part of fileName otherwise. fileName is changed and true returned only when
        /// the user confirms a file.
        /// </summary>
        internal override bool BrowseFile(ref string fileName, string initialFolder)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            if (!string.IsNullOrEmpty(fileName))
            {
                if (Directory.Exists(fileName))
                    initialFolder = fileName;
                else
                {
                    string curName;
                    FileUtils.DecomposePath(fileName, out initialFolder, out curName);
                }
            }
            openFileDialog.InitialDirectory = initialFolder;
            // The selected format's own filter comes first, followed by the any-file filter.
            openFileDialog.Filter = GetFilterForType(GetFormatItem().Format) + "|" + GlossaryRes.AnyFileFilter;
            openFileDialog.FilterIndex = 0;

            if (openFileDialog.ShowDialog(Window) == DialogResult.OK)
            {
                fileName = openFileDialog.FileName;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The formats options page is reloaded only when the current mappings validate.
        /// </summary>
        internal void RefreshMappingOptions()
        {
            if (DataImport.GetColumnMappings().ValidateMappings())
                ReloadFormatOptions();
        }

        /// <summary>
        /// Drops mappings whose source falls outside index. The options page reloads only when the
        /// count changed: 5 mappings cut to 3 reloads it, 5 left at 5 does not.
        /// </summary>
        internal void RemoveMappedColumn(int index)
        {
            int previousCount = DataImport.GetColumnMappings().Count;
            DataImport.GetColumnMappings().RemoveOutOfRangeSources(index);
            
            if (previousCount != DataImport.GetColumnMappings().Count)
                ReloadFormatOptions();
        }

        /// <summary>
        /// Once execution has started, abort asks first. With no import or no mappings it asks only
        /// for a modified wizard. With mappings it always asks, using the import-specific question
        /// on the progress page, and cancels the import on Yes. Before execution it aborts without
        /// asking.
        /// </summary>
        protected override void Abort(bool waitForCompletion)
        {
            if (ExecutionStarted)
            {
                if (import == null || import.GetColumnMappings().Count == 0)
                {
                    if (Modified == false || ServiceManager.Messages.AskQuestion(Window, Devart.SytaTor.DbStringsRes.AbortWizard))
                        base.Abort(waitForCompletion);
                }
                else
                {
                    string message;
                    if (CurrentPageId == "PageProgress")
                        message = string.Format(CultureInfo.CurrentCulture, Devart.SytaTor.SR.AbortQuestion, Devart.SytaTor.SR.Import);
                    else
                        message = Devart.SytaTor.DbStringsRes.AbortWizard;

                    if (ServiceManager.Messages.AskQuestion(Window, message))
                    {
                        // When waiting for completion, the handlers are detached before
                        // cancelling, so DataImportCompleted does not also run the finish logic
                        // for this run.
                        if (waitForCompletion)
                            SubscribeAsyncOperation(false);
                        DataImport.Cancel();
                        base.Abort(waitForCompletion);
                    }
                }
            }
            else
            {
                if (waitForCompletion)
                    SubscribeAsyncOperation(false);
                base.Abort(waitForCompletion);
            }
        }

        /// <summary>
        /// After the base step, the source column builder is reset on the format, ODBC and
        /// source/target pages, so mappings are rebuilt from the new source.
        /// </summary>
        protected override void ChangeSequenceInternal()
        {
            base.ChangeSequenceInternal();

            switch (CurrentPageId)
            {
                case "PageFileFormat":
                case "PageOdbcOptions":
                case "PageDataImportSourceTarget":
                    DataImport.GetSourceColumnsBuilder().ResetImport();
                    break;
            }
            
            // On the import options page the same reset is applied for the Text format.
            if (CurrentPageId == "PageDataImportOptions")
            {
                if ((CurrentPageId == "DataImportMapping") || DataImport.Format == FileFormats.Text)
                    DataImport.GetSourceColumnsBuilder().ResetImport();
            }
        }

        /// <summary>
        /// After the base checks pass, the mapping options are refreshed. Zero mapped columns
        /// blocks execution with a warning, and then ValidateColumns checks required target
        /// columns.
        /// </summary>
        protected override bool IsWizardValid()
        {
            if (base.IsWizardValid())
            {
                RefreshMappingOptions();
                if (DataImport.GetColumnMappings().Count == 0)
                {
                    ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorNoColumnsMapped);
                    return false;
                }
                
                if (!ValidateColumns())
                    return false;

                return true;
            }

            return false;
        }
        
        /// <summary>
        /// Prepares state in a fixed order and then starts the import: license check, connection
        /// taken from the target table, progress texts built, breakOnError read from the options,
        /// handlers attached, output group opened.
        /// </summary>
        protected override void DoExecuteInternal()
        {
            ILicenseInfo licenseInfo = ServiceManager.Shell.ProductInfo as ILicenseInfo;
            if (licenseInfo != null)
                licenseInfo.ValidateLicense(true);
            
            ConnectionSupport = GetTargetTable().ConnectionSupport;

            statisticsMessage = string.Format(CultureInfo.CurrentCulture, DataExportImportSR.ImportProgress, Path.GetFileName(FileName), DataImport.TargetTable.FullName);

            if (DataImport.InformativeProgress)
                progressTemplate = DataExportImportSR.ProgressTemplatePercents;
            else
                progressTemplate = DataExportImportSR.ProgressTemplateRows;

            // Uses the import field directly. DataImport was already read earlier in this method,
            // so the field is set.
            breakOnError = ((DataImportOptions)(object)import.Options).ErrorHandlingMode == ErrorHandlingMode.RejectErrors;

            // Handlers are attached before Import() starts, so progress, error and completion
            // events of this run reach the wizard.
            SubscribeAsyncOperation(true);

            // The output group opened here is closed by EndGroup in DataImportFinished.
            ServiceManager.Output.StartGroup("General", DataExportImportSR.DataImportStarted, false);
            ServiceManager.Output.OutputString("General", string.Format(CultureInfo.CurrentCulture, DataExportImportSR.DataImportImportingSource, FileName), false);
            ServiceManager.Output.OutputString("General", string.Format(CultureInfo.CurrentCulture, DataExportImportSR.DataImportImportingTarget, import.TargetTable.FullName), false);

            ((IDataImport)DataImport).Import();
        }

        /// <summary>
        /// Registers each page under the string id that CanShowPage, IsPageValid,
        /// ChangeSequenceInternal and GetUISequenceStep compare against, with its caption,
        /// description and help keyword.
        /// </summary>
        protected override void RegisterPages()
        {
            base.RegisterPage(typeof(DataImportFileFormatPage), "PageFileFormat",
                DataExportImportSR.ImportFormatPage_Caption, DataExportImportSR.ImportFormatPage_Description, DbHelpKeywords.DataImportSourcePage);

            base.RegisterPage(typeof(OdbcOptionsPage), "PageOdbcOptions",
                DataExportImportSR.OdbcOptionsPage_Caption, DataExportImportSR.OdbcOptionsPage_Description, DbHelpKeywords.DataImportOdbcOptions);

            base.RegisterPage(typeof(SourceTargetPage), "PageDataImportSourceTarget",
                DataExportImportSR.ImportSourceTargetPage_Caption, DataExportImportSR.ImportSourceTargetPage_Description, DbHelpKeywords.DataImportDestinationTablePage);

            base.RegisterPage(typeof(DataImportOptionsPage), "PageDataImportOptions",
                DataExportImportSR.ImportOptionsPage_Caption, DataExportImportSR.ImportOptionsPage_Description, DbHelpKeywords.DataImportTextOptions);

            base.RegisterPage(typeof(DataImportFormatsOptionsPage), "DataImportFormatsOptions",
                DataExportImportSR.ImportFormatsOptionsPage_Caption, DataExportImportSR.ImportFormatsOptionsPage_Description, DbHelpKeywords.DataImportDataFormatsPage);

            base.RegisterPage(typeof(DataImportWizardPage), "DataImportMapping",
                DataExportImportSR.ImportMappingPage_Caption, DataExportImportSR.ImportTextMappingPage_Description, DbHelpKeywords.DataImportMappingTextPage);

            base.RegisterPage(typeof(DataImportModesPage2), "DmlType",
                DataExportImportSR.ImportModesPage_Caption, DataExportImportSR.ImportModesPage_Description, DbHelpKeywords.DataImportModesPage);

            base.RegisterPage(typeof(DataImportOutputPage), "PageDataImportOutput",
                GlossaryRes.Output, DataExportImportSR.ImportOutputPage_Caption, string.Empty);

            base.RegisterPage(typeof(ErrorOptionsPage), "PageErrorsOptions",
                Devart.SytaTor.SR.ErrorOptionsPage_Caption, Devart.SytaTor.SR.ErrorOptionsPage_Description, DbHelpKeywords.DataImportErrorsPage);

            base.RegisterPage(typeof(ProgressPage), "PageProgress",
                DataExportImportSR.ImportProgressPage_Caption, Devart.SytaTor.SR.ProgressPage_Description, DbHelpKeywords.DataImportProgressPage);

            base.RegisterPage(typeof(DataImportFinishPage2), "PageFinish",
                DataExportImportSR.FinishPageCaption, DbStringsRes.FinishPage_Description, DbHelpKeywords.DataImportFinishPage);
        }

        /// <summary>
        /// With immediate execution only the progress page is shown. Going forward, the ODBC page
        /// appears only for Odbc, and the options page only for formats other than Odbc and Access.
        /// Any other non-empty page is shown. Going backward, the base class decides. For example,
        /// Access going forward skips both pages.
        /// </summary>
        protected override bool CanShowPage(bool forward, string currentPageId, string pageId)
        {
            if (ImmediateExecution)
                return pageId == "PageProgress";

            if (forward)
            {
                if (pageId == "PageOdbcOptions")
                    return GetFormatItem() != null && GetFormatItem().Format == FileFormats.Odbc;
                if (pageId == "PageDataImportOptions")
                    return ((GetFormatItem() != null) && GetFormatItem().Format != FileFormats.Odbc && GetFormatItem().Format != FileFormats.Access);
            }

            return (forward && !string.IsNullOrEmpty(pageId)) || base.CanShowPage(forward, currentPageId, pageId);
        }

        /// <summary>
        /// The errors page marks the recording step, progress the execution step and finish the
        /// last step; every other page gets the base step.
        /// </summary>
        protected override UISequenceSteps GetUISequenceStep(string pageId)
        {
            if (pageId == "PageErrorsOptions")
                return UISequenceSteps.Recording;
            else if (pageId == "PageProgress")
                return UISequenceSteps.Execution;
            else if (pageId == "PageFinish")
                return UISequenceSteps.LastStep;
            return base.GetUISequenceStep(pageId);
        }

        /// <summary>
        /// After the base check passes and past the first step, the wizard is marked modified even
        /// if the page-specific checks below then fail. Abort uses that flag to decide whether to
        /// ask. Pages without a case pass.
        /// </summary>
        protected override bool IsPageValid(string currentPageId)
        {
            if (!base.IsPageValid(currentPageId))
                return false;

            if (CurrentStep > 0)
                SetModified();

            if (currentPageId == "PageFileFormat")
                return ValidateTemplate() && ValidateFileFormat();
            
            if (currentPageId == "PageOdbcOptions")
                return ValidateOdbcOptions();
            
            if (currentPageId == "PageDataImportSourceTarget")
                return ValidateSourceTargetOptions();

            if (currentPageId == "PageDataImportOptions")
            {
                // The Excel formats check the cell range, and Text and Csv check delimiter or
                // width. Other formats pass this page unchecked.
                if (import.Format == FileFormats.Excel || import.Format == FileFormats.Excel2007)
                {
                    if (!ValidateExceOptions())
                        return false;
                }

                if ((import.Format == FileFormats.Text || import.Format == FileFormats.Csv) && !ValidateTextOptions())
                    return false;
            }
            else if (currentPageId == "DataImportMapping")
                return ValidateMappings();
            else if (currentPageId == "PageDataImportOutput")
            {
                // Only saving to a file needs a path check. An existing file passes either way:
                // without timestamps SkipFileExist is added, and with timestamps
                // ValidateSynchronizationPath accepts FileExist through the option itself.
                if (DataImport.Options.GetValue<SynchronizeType>("SynchronizeType") == SynchronizeType.ToFile)
                {
                    bool generateNameViaTamestamp = DataImport.Options.GetValue<bool>("AddTimestampToSynchronizationFileName");
                    ValidatePathOptions options = ValidatePathOptions.SkipComputerPath |
                        ValidatePathOptions.AvoidFolderNameQuestion;
                    if (!generateNameViaTamestamp)
                        options |= ValidatePathOptions.SkipFileExist;

                    string errorMessage;
                    if (!ValidateSynchronizationPath(out errorMessage, options))
                    {
                        ServiceManager.Messages.ShowWarning(Window, errorMessage);
                        return false;
                    }
                }
            }
            else if (currentPageId == "PageErrorsOptions")
                return CheckLogOptions(DataImport.Options, Devart.SytaTor.SR.ErrorOptionsPage_Caption);

            return true;
        }

        /// <summary>
        /// Checks the license and refreshes the mapping options so the saved template carries the
        /// current mapping state, then writes the template.
        /// </summary>
        protected override void SaveTemplate(string fileName)
        {
            ILicenseInfo licenseInfo = ServiceManager.Shell.ProductInfo as ILicenseInfo;
            if (licenseInfo != null)
                licenseInfo.ValidateLicense(true);

            RefreshMappingOptions();

            DataImport.Save(fileName);
        }

        /// <summary>
        /// Delimiter splitting needs a non-empty delimiter, and fixed-width splitting needs a
        /// non-zero ColumnWidth. Any other splitting type passes.
        /// </summary>
        bool ValidateTextOptions()
        {
            TextImportOptions options = (TextImportOptions)(object)DataImport.Options;
            switch (options.ColumnSplittingType)
            {
                case TextImportColumnSplitting.Delimiter:
                    if (string.IsNullOrEmpty(options.Delimiter))
                    {
                        ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorNoDelimiter);
                        return false;
                    }
                    break;
                case TextImportColumnSplitting.FixedWidth:
                    if (options.ColumnWidth == 0)
                    {
                        ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorColumnZeroWidth);
                        return false;
                    }
                    break;
            }

            return true;
        }

        /// <summary>
        /// Embedded formats load from a manifest resource. Custom formats load from a template file
        /// and, when the template names a target table, rebuild that table from the template's
        /// connection.
        /// </summary>
        protected override void LoadFormat()
        {
            switch (GetFormatItem().GetKind())
            {
                case FormatItemType.Embedded:
                    DataImport.LoadManifestResource(GetFormatItem().GetResourceName());
                    break;
                case FormatItemType.Custom:
                    DataImport.Load(GetFormatItem().GetResourceName());
                    if (!string.IsNullOrEmpty(DataImport.TargetInfo.TargetTable))
                        CreateImportTable();
                    break;
            }
        }

        /// <summary>
        /// Opens a connection from the provider and the template's connection string and name. An
        /// invalid string becomes a MessageException naming the string and the reason. The table is
        /// then created by name and described.
        /// </summary>
        private void CreateImportTable()
        {
            IDataConnection connection = null;
            string tableName;

            try
            {
                connection = ServiceManager.GetService<IDataConnectionService>().CreateConnection(GetProviderId(), DataImport.TargetInfo.ConnectionString, DataImport.TargetInfo.ConnectionName, true, false);
            }
            catch (InvalidConnectionStringException ex)
            {
                throw new MessageException(string.Format(Devart.SytaTor.DbErrorsRes.InvalidConnectionString, DataImport.TargetInfo.ConnectionString, ex.Message), ex);
            }

            ConnectionSupport = connection.ConnectionSupport;

            tableName = DataImport.TargetInfo.TargetTable;
            DataImport.TargetTable = (IDbTable)ConnectionSupport.CreateObjectByType(tableName, true, false, true, "",
              "Table");
            // NotExistedException is swallowed, so a table missing from the database does not stop
            // template loading and the created object stays as the target.
            try
            {
                DataImport.TargetTable.Describe(false, null);
            }
            catch (NotExistedException)
            {
            }
        }

        /// <summary>
        /// Checks the chosen source for the selected format. Most checks run only when
        /// ShouldCheckFileName is true, and the first failure shows a warning and returns false. On
        /// success the name is stored in the options, Access connects, and CheckFileName is
        /// cleared.
        /// </summary>
        protected override bool ValidateFileFormat()
        {
            if (!base.ValidateFileFormat())
                return false;

            if (GetFormatItem().GetShowFileName() && ShouldCheckFileName())
            {
                try
                {
                    // The extension is compared with the format's expected one, ignoring case.
                    // Access also accepts "mdb" and "accdb", so "data.accdb" passes for Access.
                    string extension = FileUtils.GetExtension(FileName);
                    if (!string.Equals(GetFileExtension(GetFormatItem().Format), extension, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Access file can have these different formats
                        if (!(GetFormatItem().Format == FileFormats.Access &&
                            (string.Equals("mdb", extension, StringComparison.InvariantCultureIgnoreCase)
                            || string.Equals("accdb", extension, StringComparison.InvariantCultureIgnoreCase))))
                        {
                            throw new MessageException(DataExportImportSR.DataImportFileFormatError);
                        }
                    }

                    // The detected encoding is written only for embedded formats that support an
                    // Encoding option, so custom templates keep the encoding they loaded.
                    Encoding encoding = TextPreviewLoader.GetFileEncoding(FileName, true);
                    if (GetFormatItem().GetKind() == FormatItemType.Embedded &&
                        DataImport.Options.IsOptionSupported("Encoding"))
                        DataImport.Options.SetValue("Encoding", encoding);
                }
                catch (MessageException ex)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }
            }
            if (DataImport.Format == FileFormats.Json && ShouldCheckFileName())
            {
                try
                {
                    JsonImportTask.ValidateFile(FileName);
                }
                catch (MessageException ex)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }
            }

            // The Excel file is opened as a compound document only to check it, and it is disposed
            // in finally. If the options hold a different earlier file name (culture-sensitive,
            // case-sensitive comparison), the mapping is reset.
            if ((DataImport.Format == FileFormats.Excel && (ShouldCheckFileName())))
            {
                CompoundDocument cd = null;
                try
                {
                    cd = BiffExcelReader.OpenCompoundDocument(FileName);
                }
                catch (IOException ex)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }
                catch (ArgumentException ex)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }
                finally
                {
                    if (cd != null)
                        cd.Dispose();
                }
                string currentFileName = (string)(DataImport.Options.GetValue("FileName"));
                if (!string.IsNullOrEmpty(currentFileName) && string.Compare(FileName, currentFileName, StringComparison.CurrentCulture) != 0)
                {
                    ResetMapping();
                }
            }

            // The Excel2007 file is opened read-only with the OpenXml SDK. Format,
            // invalid-operation and package exceptions are collected and reported after the
            // document is disposed. A changed file name resets the mapping, as for Excel.
            if ((DataImport.Format == FileFormats.Excel2007 && (ShouldCheckFileName())))
            {
                SpreadsheetDocument document = null;
                Exception ex = null;
                try
                {
                    document = SpreadsheetDocument.Open(FileName, false);
                }
                catch (FormatException exp)
                {
                    ex = exp;
                }
                catch (System.InvalidOperationException exp)
                {
                    ex = exp;
                }
                catch (OpenXmlPackageException exp)
                {
                    ex = exp;
                }
                finally
                {
                    if (document != null)
                        document.Dispose();
                }

                if (ex != null)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }
                string currentFileName = (string)(DataImport.Options.GetValue("FileName"));
                if (!string.IsNullOrEmpty(currentFileName) && string.Compare(FileName, currentFileName, StringComparison.CurrentCulture) != 0)
                {
                    ResetMapping();
                }
            }
            else if (DataImport.Format == FileFormats.Dbf && (ShouldCheckFileName()))
            {
                try
                {
                    DbfReader.CheckFileVersion(FileName);
                }
                catch (IOException ex)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }
                catch (ArgumentException ex)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }
            }
            else if (DataImport.Format == FileFormats.Xml && ShouldCheckFileName())
            {
                XmlDocument document = new XmlDocument();
                try
                {
                    document.Load(FileName);
                }
                catch (Exception ex)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }
            }
            else if (DataImport.Format == FileFormats.GoogleSheets)
            {
                string sheetName;
                int sheetId;
                try
                {
                    Devart.SytaTor.DataExportImport.GoogleSheetsUtils.ParseSpreadsheetsUrl(GetSourceFileName(), out sheetName, out sheetId);
                }
                catch (ArgumentException ex)
                {
                    ServiceManager.Messages.ShowWarning(Window, ex.Message);
                    return false;
                }

                GoogleSheetsImportOptions dataImportGSOptions = ((GoogleSheetsImportOptions)DataImport.Options);

                // When the first parsed value differs from the stored SpreadsheetId, the import
                // and later pages are reset. On the first use, with no stored id, nothing is
                // reset.
                if (!string.IsNullOrEmpty(dataImportGSOptions.SpreadsheetId))
                    if (sheetName != dataImportGSOptions.SpreadsheetId)
                    {
                        DataImport.Reset(false);
                        ChangeSequence();
                    }
                // The full source text goes to ClientId, the first parsed value to SpreadsheetId
                // and the second to SheetId.
                dataImportGSOptions.ClientId = GetSourceFileName();
                dataImportGSOptions.SpreadsheetId = sheetName;
                dataImportGSOptions.SheetId = sheetId;
            }

            // Odbc and Google Sheets have no file name to store in the options.
            if (DataImport.Format != FileFormats.Odbc && DataImport.Format != FileFormats.GoogleSheets)
                DataImport.Options.SetValue("FileName", FileName);

            // Access generates a read-mode connection string from the file and password only when
            // none is set yet, then connects the source. Connection failures propagate from here.
            if (DataImport.Format == FileFormats.Access)
            {
                AccessImportOptions options = (AccessImportOptions)(object)DataImport.Options;
                if (string.IsNullOrEmpty(GetSourceConnectionString()))
                    options.ConnectionString = OleDbProviderAdapterUtils.GenerateConnectionString(FileName, options.Password, "Read");

                DataImport.GetDataSource().ConnectSource();
            }

            CheckFileName = false;

            return true;
        }

        /// <summary>
        /// Prefers the texts stored by DataImportFinished. Without them, the summary depends on the
        /// abort flag and error count, and the description lists errors, warnings and imported
        /// rows.
        /// </summary>
        protected override void SetResultMessages()
        {
            if (string.IsNullOrEmpty(this.finishMessage))
            {
                if (Aborted == true)
                    wizardResult.Summary = DataEditorSR.ExportWizard_ExportAbortedMsg;
                else
                {
                    if (DataImport.ErrorsCount > 0)
                        wizardResult.Summary = DataEditorSR.ExportFinishPage_ExportSucceededWithErrors;
                    else
                        wizardResult.Summary = DataEditorSR.ExportFinishPage_ExportSuccessMsg;
                }
            }
            else
                wizardResult.Summary = this.finishMessage;
            
            if (string.IsNullOrEmpty(this.finishState))
                wizardResult.Description = new StringBuilder().
                    AppendLine().
                      AppendFormat(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageErrorsOccured, DataImport.ErrorsCount).
                    AppendLine().
                      AppendFormat(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageWarningsOccured, DataImport.WarningsCount).
                    AppendLine().
                      AppendFormat(CultureInfo.CurrentCulture, DataExportImportSR.FinishPage_MessageRowsImported, DataImport.ImportedRecordsCount).
                    ToString();
            else
                wizardResult.Description = this.finishState;
        }

        /// <summary>
        /// With AutoFill on, mappings are rebuilt through InitImportColumns(null), and an empty
        /// result gets its own warning. A keyed mode with no key mapping falls back to Insert and
        /// reloads the DML page, but validation still passes.
        /// </summary>
        bool ValidateMappings()
        {
            if (DataImport.AutoFill)
            {
                DataImport.InitImportColumns(null);
                if (DataImport.GetColumnMappings().Count == 0)
                {
                    ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorCannotAutoMapColumns);
                    return false;
                }
            }

            if (DataImport.GetColumnMappings().Count == 0)
            {
                ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorNoColumnsMapped);
                return false;
            }

            if (Import.IsKeyedMode(DataImport.Mode) && !DataImport.GetColumnMappings().HasKeyMapping())
            {
                DataImport.Mode = DmlType.Insert;
                ForcePagesReload("DmlType");
            }

            return true;
        }

        /// <summary>
        /// An empty connection string rejects the page. Only the Odbc format connects here, and
        /// connection errors propagate to the caller.
        /// </summary>
        bool ValidateOdbcOptions()
        {
            if (string.IsNullOrEmpty(((DbImportOptions)(object)DataImport.Options).ConnectionString))
            {
                ServiceManager.Messages.ShowWarning(Window, ErrorsRes.EmptyConnectionString);
                return false;
            }

            if (DataImport.Format == FileFormats.Odbc)
                DataImport.GetDataSource().ConnectSource();

            return true;
        }

        /// <summary>
        /// A manual range fails only if width or height is negative; zero passes. Auto-detected
        /// ranges skip the check.
        /// </summary>
        bool ValidateExceOptions()
        {
            ExcelImportOptions options = (ExcelImportOptions)(object)DataImport.Options;

            if (!options.AutoDetectRange)
            {
                if (options.RangeBounds.Width < 0 || options.RangeBounds.Height < 0)
                {
                    ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.InvalidRange);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Odbc and Access need a source query. With no target, a stored connection error takes
        /// precedence over the database or table warning. An existing table is described for
        /// general info, columns, constraints and indexes, while a table still in Create state is
        /// not.
        /// </summary>
        bool ValidateSourceTargetOptions()
        {
            if (DataImport.Format == FileFormats.Odbc || DataImport.Format == FileFormats.Access)
            {
                if (string.IsNullOrEmpty(((DbImportOptions)(object)DataImport.Options).Query))
                {
                    ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorSourceNotSelected);
                    return false;
                }
            }

            if (DataImport.TargetTable == null)
            {
                if (connectionError != null)
                {
                    ServiceManager.HandleException(this, connectionError);
                    return false;
                }
                
                if (string.IsNullOrEmpty(database))
                    ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorDatabaseNotSelected);
                else
                    ServiceManager.Messages.ShowWarning(Window, DataExportImportSR.ErrorTableNotSelected);

                return false;
            }
            else if (DataImport.TargetTable.ObjectState != DbObjectState.Create)
            {
                DataImport.TargetTable.PartialDescribe(false, "General", "Columns", "Constraints", "Indexes");
            }

            return true;
        }

        /// <summary>
        /// Delete and Truncate modes write no column values and pass. Otherwise each unmapped NOT
        /// NULL target column must be a string, have a default, or be auto-increment: an INT column
        /// with no default fails, a VARCHAR column passes.
        /// </summary>
        bool ValidateColumns()
        {
            if (DataImport.Mode == DmlType.Delete || DataImport.Mode == DmlType.Truncate)
                return true;

            foreach (UnmappedNotNullTargetColumn pair in DataImport.GetColumnMappings().GetUnmappedColumns())
            {
                DbColumn column = (DbColumn)pair.Column;
                if (!column.DataType.IsString && string.IsNullOrEmpty(pair.DefaultValue) &&
                    !column.IsAutoIncrement)
                {
                    ServiceManager.Messages.ShowWarning(Window, string.Format(DataExportImportSR.ErrorNonNullColumnNoDefault,
                        column.Name, DataExportImportSR.ImportFormatsOptionsPage_Caption));
                    return false;
                }
            }

            return true;
        }
        /// <summary>
        /// Reads the path option that matches the synchronization type and returns if no file
        /// exists there. If the script is not already open, it is opened in a new SQL document
        /// bound to the target's connection and database, or asynchronously through the provider
        /// for StudioExpress.
        /// </summary>
        void OpenSynchronizationScript()
        {
            SynchronizeType type = DataImport.Options.GetValue<SynchronizeType>("SynchronizeType");
            string path = type == SynchronizeType.ToFile
                  ? DataImport.Options.GetValue<string>("SynchronizationFileName")
                  : DataImport.Options.GetValue<string>("SynchronizationEditorFileName");

            if (!File.Exists(path))
                return;

            ISqlDocument doc = ServiceManager.Documents.FindDocument(path) as ISqlDocument;
            bool isDocumentExist = doc != null;
            if (!isDocumentExist)
            {
                if (ServiceManager.Shell.IdeType == IdeType.StudioExpress)
                {
                    IOpenDocumentProvider openDocumentProvider =
                      ServiceManager.GetContainer(GetProviderId()).Resolve<IOpenDocumentProvider>();
                    if (type == SynchronizeType.ToFile)
                    {
                        openDocumentProvider.OpenDocumentFromFileAsync(path,
                          DataImport.TargetTable.ConnectionSupport.ConnectionString,
                          this.GetProviderId(), ((DbObject)DataImport.TargetTable).Database.Name);
                    }
                    else
                    {
                        openDocumentProvider.OpenSqlDocumentAsync(File.ReadAllText(path),
                          DataImport.TargetTable.ConnectionSupport.ConnectionString,
                          this.GetProviderId(), ((DbObject)DataImport.TargetTable).Database.Name);

                        // In editor mode the script's whole containing folder is deleted
                        // recursively once its text has been read.
                        System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(path), true);
                    }
                }
                else
                {
                    doc =
                      ServiceManager.Documents.CreateDocument(
                        DocumentUtils.GenerateSqlMoniker(string.Empty, "Text"),
                        "Code",
                        DataImport.TargetTable.ConnectionSupport.Factory.EditorFactoryId,
                        true, null, null, null) as ISqlDocument;
                    doc.AsyncSqlOperation.ConnectionSupport = DataImport.TargetTable.ConnectionSupport;
                    doc.AsyncSqlOperation.Database = ((DbObject)DataImport.TargetTable).Database.Name;
                    // Editor mode reloads the text, deletes the folder, and then marks the
                    // document new and modified. File mode simply loads the file.
                    if (type == SynchronizeType.ToEditor)
                    {
                        doc.Reload(path);
                        System.IO.Directory.Delete(System.IO.Path.GetDirectoryName(path), true);
                    }
                    else
                    {
                        doc.Load(path);
                    }

                    Devart.Shell.Common.Document.Document d = doc as Devart.Shell.Common.Document.Document;
                    if ((type == SynchronizeType.ToEditor) && (d != null))
                    {
                        d.IsNew = true;
                        d.SetModified(true);
                    }

                    ServiceManager.Windows.CreateDocumentWindow(doc);
                    doc.Window.Activate();
                }
            }

            // Outside the IdeType tested here, a script already open in file mode triggers a
            // Yes/No prompt, and only Yes (index 0) reloads it.
            if (ServiceManager.Shell.IdeType != IdeType.DevartStudio)
            {
                if (isDocumentExist && type == SynchronizeType.ToFile)
                {
                    StringBuilder stringBuilder = new StringBuilder(path);
                    stringBuilder.Append(Environment.NewLine)
                      .Append(Environment.NewLine);
                    stringBuilder.Append("This file was changed.");
                    stringBuilder.Append(Environment.NewLine);
                    stringBuilder.Append("Want to reloat it?");

                    if (ServiceManager.Messages.ShowMessage(null, stringBuilder.ToString(),
                      ServiceManager.Messages.DefaultCaption,
                      new string[] { GlossaryRes.YesButton, GlossaryRes.NoButton },
                      0, 1, MessageIcon.Question) == 0)
                    {
                        doc.Load(path);
                    }
                }
            }
        }
        /// <summary>
        /// Attaches or detaches the three import handlers. Removal works with new delegate
        /// instances because delegate equality compares target and method. Attach and detach calls
        /// must be paired.
        /// </summary>
        void SubscribeAsyncOperation(bool attach)
        {
            if (attach)
            {
                DataImport.Progress += new EventHandler<ProgressChangedEventArgs>(DataImportProgress);
                DataImport.Error += new EventHandler<Devart.SytaTor.DataImport.ErrorEventArgs>(DataImportError);

                DataImport.ImportCompleted += new EventHandler<RunWorkerCompletedEventArgs>(DataImportCompleted);
            }
            else
            {
                DataImport.Progress -= new EventHandler<ProgressChangedEventArgs>(DataImportProgress);
                DataImport.Error -= new EventHandler<Devart.SytaTor.DataImport.ErrorEventArgs>(DataImportError);

                DataImport.ImportCompleted -= new EventHandler<RunWorkerCompletedEventArgs>(DataImportCompleted);
            }
        }

        /// <summary>
        /// Clears the status bar and chooses the summary. Cancelled gives aborted and an exception
        /// gives failed. With no exception: 3 errors and 10 rows gives succeeded with errors, 3
        /// errors and 0 rows gives failed, 0 errors gives succeeded.
        /// </summary>
        void DataImportFinished(bool cancelled, Exception error)
        {
            ServiceManager.StatusBar.Clear();

            string outputMessage = DataExportImportSR.DataImportFinished;
            wizardResult.State = WizardResultState.Ok;
            StringBuilder builder = new StringBuilder();
            if (cancelled)
            {
                outputMessage = DataExportImportSR.DataImportCanceled;
                this.finishMessage = DataExportImportSR.FinishPage_ImportAborted;
            }
            else if (error == null)
                this.finishMessage = DataImport.ErrorsCount > 0 ? (DataImport.ImportedRecordsCount > 0 ? DataExportImportSR.FinishPage_ImportSucceededWithErrors : DataExportImportSR.FinishPage_ImportFailed) : DataExportImportSR.FinishPage_ImportSucceeded;
            else
                this.finishMessage = DataExportImportSR.FinishPage_ImportFailed;

            // The exception text is added only with fewer than two errors and logging off. With
            // logging on, the log presumably holds it.
            if (DataImport.ErrorsCount < 2 && error != null
              && ((bool)DataImport.Options.GetValue("WriteLog")) == false)
            {
                builder.AppendLine().Append(error.Message);
            }

            builder.AppendLine().AppendFormat(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageErrorsOccured, DataImport.ErrorsCount);
            builder.AppendLine().AppendFormat(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageWarningsOccured, DataImport.WarningsCount);
            builder.AppendLine().AppendFormat(CultureInfo.CurrentCulture, DataExportImportSR.FinishPage_MessageRowsImported, DataImport.ImportedRecordsCount);
            this.finishState = builder.ToString();

            // WithErrors is set for an exception, any counted error or a cancel; WithWarning is
            // set for any warning.
            if (error != null || DataImport.ErrorsCount > 0 || cancelled)
                wizardResult.State |= WizardResultState.WithErrors;

            if (DataImport.WarningsCount > 0)
                wizardResult.State |= WizardResultState.WithWarning;

            ServiceManager.Output.OutputString("General", builder.ToString(), false);
            ServiceManager.Output.EndGroup("General", outputMessage, false);

            // Listeners get ExecutionDone before any synchronization script is opened.
            WizardExecutionDoneEventArgs ea = new WizardExecutionDoneEventArgs(error, false);
            OnExecutionDone(ea);

            if (!cancelled && error == null)
            {
                SynchronizeType synchronizeData = DataImport.Options.GetValue<SynchronizeType>("SynchronizeType");
                bool openScriptInEditor = DataImport.Options.GetValue<bool>("OpenScriptInEditor");

                // For editor output, or file output with OpenScriptInEditor, the script is opened
                // 300 ms later by a one-shot timer on the UI thread instead of inside this
                // handler.
                if (synchronizeData == SynchronizeType.ToEditor || (synchronizeData == SynchronizeType.ToFile && openScriptInEditor))
                {
                    Timer timer = new Timer();
                    timer.Tick += new EventHandler(OnTimer);
                    timer.Interval = 300;
                    timer.Start();
                }
            }
        }

        /// <summary>
        /// The timer is one-shot: it is unhooked, stopped and disposed before the script is opened.
        /// </summary>
        void OnTimer(object sender, EventArgs e)
        {
            Timer timer = (Timer)sender;
            timer.Tick -= new EventHandler(OnTimer);
            timer.Stop();
            timer.Dispose();

            OpenSynchronizationScript();
        }

        /// <summary>
        /// Decides in order. Ignorable errors continue silently once ignore-all is active, and
        /// IgnoreErrors mode ignores every error. Otherwise a prompt whose buttons depend on
        /// CanRetry and CanIgnore is shown.
        /// </summary>
        void DataImportError(object sender, Devart.SytaTor.DataImport.ErrorEventArgs e)
        {
            if (breakOnError && e.CanIgnore)
            {
                e.ErrorAction = ErrorAction.Continue;
                return;
            }

            if (((DataImportOptions)(object)DataImport.Options).ErrorHandlingMode == ErrorHandlingMode.IgnoreErrors)
            {
                e.ErrorAction = ErrorAction.Ignore;
                return;
            }

            string[] buttons;
            ErrorAction[] actions;
            // With retry and ignore both allowed, Yes cancels, No ignores, Retry retries and the
            // ignore-all button continues. The default button is No at index 1, or index 0 in the
            // retry-only layout.
            int defaultButtonIndex = 1;
            if (e.CanRetry && e.CanIgnore)
            {
                buttons = new[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.RetryButton, GlossaryRes.IgnoreAllErrors };
                actions = new ErrorAction[] { ErrorAction.Cancel, ErrorAction.Ignore, ErrorAction.Retry, ErrorAction.Continue };
            }
            else if (e.CanRetry)
            {
                buttons = new[] { GlossaryRes.NoButton, GlossaryRes.RetryButton };
                actions = new ErrorAction[] { ErrorAction.Ignore, ErrorAction.Retry };
                defaultButtonIndex = 0;
            }
            else if (e.CanIgnore)
            {
                buttons = new[] { GlossaryRes.YesButton, GlossaryRes.NoButton, GlossaryRes.IgnoreAllErrors };
                actions = new ErrorAction[] { ErrorAction.Cancel, ErrorAction.Ignore, ErrorAction.Continue };
            }
            else
            {
                buttons = new[] { GlossaryRes.OkButton };
                actions = new ErrorAction[] { ErrorAction.Ignore };
            }

            int selection = ServiceManager.Messages.ShowMessage(Window, string.Format(CultureInfo.CurrentCulture, e.CanIgnore ? DbErrorsRes.AskIgnoreError : DataExportImportSR.ErrorOccurred, e.Exception.Message),
                ServiceManager.Messages.DefaultCaption, buttons, 0, defaultButtonIndex, MessageIcon.Warning);
            // The chosen index selects the action from the parallel array. Continue turns on
            // breakOnError, so later ignorable errors skip the prompt.
            e.ErrorAction = actions[selection];
            if (e.ErrorAction == ErrorAction.Continue)
                breakOnError = true;
        }

        /// <summary>
        /// Handlers are detached before finishing, so the completion of this run is handled once.
        /// </summary>
        void DataImportCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            SubscribeAsyncOperation(false);
            DataImportFinished(e.Cancelled, e.Error);
        }

        /// <summary>
        /// The template receives the statistics text, the rows imported so far and the percentage,
        /// in that order.
        /// </summary>
        void DataImportProgress(object sender, ProgressChangedEventArgs e)
        {
            ServiceManager.StatusBar.SetText(DataExportImportSR.Importing);
            OnProgress(new WizardProgressEventArgs(e.ProgressPercentage, string.Format(CultureInfo.CurrentCulture, progressTemplate, statisticsMessage, import.ImportedRecordsCount, e.ProgressPercentage)));
        }

        /// <summary>
        /// Asks for the source password in a masked editor that is 20 pixels wider for the "ru"
        /// culture. Only OK sets e.Password; a cancel leaves it unchanged.
        /// </summary>
        void OnDataImportAuthentication(object sender, AuthEventArgs e)
        {
            CustomValueEditor form = new CustomValueEditor(string.Empty, DataExportImportRes.OdbcOptionsPage_lbPassword_Text, DataExportImportSR.PasswordFormCaption, GlossaryRes.OpenButton);
            if (ServiceManager.Shell.Culture.TwoLetterISOLanguageName.Equals("ru", StringComparison.InvariantCultureIgnoreCase))
                form.Width += 20;
            form.UsePasswordChar = true;
            form.HelpKeyword = DbHelpKeywords.OpenMSAccessDatabase;
            if (form.ShowDialog(Window) == DialogResult.OK)
                e.Password = form.Result.ToString();
        }
    }
}
