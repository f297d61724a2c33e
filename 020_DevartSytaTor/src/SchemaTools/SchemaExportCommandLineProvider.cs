/*
 * Command-line provider that runs a schema export for its export argument, "backup" unless a
 * derived class changes it. ReadOption collects the output file, project file and database.
 * BeforeDoWork builds a SchemaExportTemplate from either the project file or the connection
 * string. DoWorkInternal then calls Export, which resolves a SchemaExport, runs it asynchronously
 * under a token that CancelAsync can cancel, prints progress and results, and rethrows any failure
 * after cleanup. Derived classes supply the option group name and may supply the database name for
 * a connection string.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.Shell.Common;

namespace Devart.SytaTor.SchemaTools
{
    public abstract class SchemaExportCommandLineProvider : ConnectableCommandLineProvider
    {
        protected string executeDatabaseProgressText;
        protected string executeCompletedText;
        protected string executeFailedText;
        protected string executeMoniker;
        protected string schemaExportProgress;
        protected string executeToDatabase;
        protected string outputFile;
        protected string projectFile;
        protected Encoding encoding;
        protected SchemaExportTemplate schemaExportTemplate;
        protected string schemaExportArgument = "backup";

        public SchemaExportCommandLineProvider(Guid providerId)
            : base(providerId)
        {
            // Lets "pf" stand for "projectfile" on the command line.
            this.RegShortOptionName(ProjectFileShortKey, ProjectFileKey);
        }

        private CancellationTokenSource tokenSource = new CancellationTokenSource();
        private string database;
        protected abstract string SchemaExportOptionGroupName
        {
            get;
        }

        protected string Database
        {
            get { return this.database; }
            set { this.database = value; }
        }

        public override void CancelAsync()
        {
            // The token source is shared with the running export, so cancelling it also reaches
            // SchemaExport.ExecuteAsync.
            lock (this)
            {
                this.CancelRequested = true;
                this.tokenSource.Cancel();
            }
        }

        protected override int DoWorkInternal(ICommandLine commandLine)
        {
            // Any other argument does nothing and returns 0.
            if (this.Argument == this.schemaExportArgument)
                return Export();
            return 0;
        }

        public override void ReadOption(string argument, ICommandLineOption option)
        {
            // Option names and arguments are lowercased, so the matching below ignores case.
            string optionName = option.Name.ToLowerInvariant();
            argument = argument.ToLowerInvariant();
            this.ValidateOption(argument, optionName);

            // An unnamed option is the input file for "execute", which the base class handles, and
            // the output file otherwise; for example, "backup" with an unnamed "C:\out.sql" sets
            // outputFile.
            if (optionName == string.Empty && argument == "execute")
                optionName = "inputfile";

            if (string.IsNullOrEmpty(optionName))
                optionName = "outputfile";

            // The database option is accepted for any argument.
            if (optionName == "database" || optionName == "db")
            {
                this.Database = option.Value;
                return;
            }
            switch (optionName)
            {
                case "outputfile":
                case "of":
                    // outputfile is accepted only with the export argument; any other argument
                    // falls through to the usage exception after the switch.
                    if (argument == this.schemaExportArgument)
                    {
                        this.outputFile = option.Value;
                        return;
                    }
                    break;
                case ProjectFileKey:
                case ProjectFileShortKey:
                    // projectfile is likewise accepted only with the export argument.
                    if (argument == this.schemaExportArgument)
                    {
                        this.projectFile = option.Value;
                        return;
                    }
                    throw new CommandLineUsageException(
                        string.Format(CultureInfo.CurrentCulture, SytaTor.DbErrorsRes.IncompatibleCommandLineOption,
                            "projectfile", this.schemaExportArgument));
                default:
                    base.ReadOption(argument, option);
                    return;
            }

            throw new CommandLineUsageException(
                string.Format(CultureInfo.CurrentCulture, SytaTor.DbErrorsRes.IncompatibleCommandLineOption,
                    "outputfile", argument));
        }

        public override string OperationDescription
        {
            get { return ConsoleSR.CommandLineProvider_DatabaseBackupOperationDescription; }
        }

        public const string ProjectFileKey = "projectfile";
        public const string ProjectFileShortKey = "pf";

        protected override string CheckForRequiredOptions(string argument)
        {
            // Returns "connection", the missing option, when no connection string, project
            // connection string or project file is given.
            if (string.IsNullOrEmpty(this.ConnectionString) && string.IsNullOrEmpty(this.ProjectConnectionString) && string.IsNullOrEmpty(this.projectFile))
            {
                return "connection";
            }
            return null;
        }

        protected void CreateSchemaExportTemplate()
        {
            // A project connection string alone is not enough here; a project file or a connection
            // string is required.
            if (string.IsNullOrEmpty(this.projectFile) && string.IsNullOrEmpty(this.ConnectionString))
            {
                throw new CommandLineUsageException(ProviderSR.RequiredCmdLineOptionBackupOrConnection);
            }

            this.schemaExportTemplate = new SchemaExportTemplate();
            // Options are taken from a clone of the registered option group.
            this.schemaExportTemplate.Options = (SchemaExportOptionGroup)ServiceManager.Options.GetOptionGroup(SchemaExportOptionGroupName).Clone();

            if (string.IsNullOrEmpty(this.projectFile))
            {
                // Without a project file, the base file name and the database both come from
                // GetDatabaseName, which returns null unless a derived class overrides it. Output
                // goes to the current directory.
                string databaseName = this.GetDatabaseName(this.ConnectionString);
                this.schemaExportTemplate.BaseFileName = databaseName;
                this.schemaExportTemplate.Database = databaseName;
                this.schemaExportTemplate.OutputDirectory = Directory.GetCurrentDirectory();
                this.schemaExportTemplate.ConnectionString = this.ConnectionString;
            }
            else
            {
                // With a project file, the file's connection becomes the project connection, and a
                // database option overrides the database saved in the file.
                this.schemaExportTemplate.LoadFromFile(this.projectFile);
                this.ProjectConnectionString = this.schemaExportTemplate.ConnectionString;
                this.ProjectConnectionName = this.schemaExportTemplate.ConnectionName;
                if (!string.IsNullOrEmpty(this.Database))
                {
                    this.schemaExportTemplate.Database = this.Database;
                }
            }
        }

        protected override void BeforeDoWork(ICommandLine commandLine)
        {
            // The template is built only for the export argument, compared without regard to case,
            // and before base.BeforeDoWork runs.
            if (string.Compare(commandLine.Argument, this.schemaExportArgument, StringComparison.OrdinalIgnoreCase) == 0)
            {
                this.CreateSchemaExportTemplate();
            }

            base.BeforeDoWork(commandLine);
        }

        protected int Export()
        {
            // Cleared so that an error from an earlier run is not rethrown.
            this.errorException = null;
            var culture = (CultureInfo)CultureInfo.CurrentCulture.Clone();
            // A one-character group separator outside ASCII is replaced by an ordinary space in
            // the culture used for progress text.
            if (culture.NumberFormat.NumberGroupSeparator.Length == 1 && culture.NumberFormat.NumberGroupSeparator[0] > 127)
                culture.NumberFormat.NumberGroupSeparator = " ";

            var converter = this.Container.Resolve<ISchemaObjectNameConverter>();
            // The database name is validated with auto-fix and normalized before the export uses
            // it.
            if (!string.IsNullOrEmpty(schemaExportTemplate.Database))
                schemaExportTemplate.Database = converter.NormalizeObjectName(converter.Validate(schemaExportTemplate.Database, ValidateOptions.ThrowOnlySpecificException | ValidateOptions.AutoFix));

            SchemaExport sender = this.Container.Resolve<SchemaExport>();
            sender.SchemaExportTemplate = this.schemaExportTemplate;
            if (!string.IsNullOrEmpty(outputFile))
            {
                // An explicit output file sets the template's directory and base name, and it may
                // gain a timestamp.
                FillFileInfo(this.schemaExportTemplate, ref outputFile);
            }
            else
            {
                // Otherwise the path is built from the expanded output directory and the base file
                // name, plus an extension chosen by the compression and timestamp settings.
                this.outputFile = Path.Combine(this.schemaExportTemplate.OutputDirectoryExpanded, this.schemaExportTemplate.BaseFileName) + SchemaExport.GenerateExtension(false, this.schemaExportTemplate.CompressionInfo.Compress, this.schemaExportTemplate.AppendTimestamp);
            }

            this.CheckConnection();
            sender.ConnectionSupport = this.ConnectionSupport;
            sender.ErrorTarget = ServiceManager.SyncInvoke;
            // The handler is attached only for this run and removed in the finally below.
            sender.Error += this.OnSchemaExportError;
            try
            {
                // A cancel before the start skips the export, and the exception passes through the
                // finally that removes the handler.
                if (this.CancelRequested)
                {
                    throw new OperationCanceledException();
                }
                Task t = sender.ExecuteAsync(this.tokenSource.Token, new Progress<SchemaExportProgressEventArgs>(c =>
                {
                    string str = string.Empty;
                    SchemaExport.GenerateProgress(c, ref str, this.schemaExportProgress, culture);
                    if (!string.IsNullOrEmpty(str))
                        this.WriteProgressMessage(str, "");
                }));
                BaseCommandLineProvider.WaitForTaskInMessageLoop(t);
                this.operationDone = true;
                // A faulted or canceled run records and prints the error, and the recorded error
                // is rethrown after the handler is removed.
                if (t.IsFaulted || t.IsCanceled)
                {
                    // A cancelled task has no exception, so a cancellation exception is reported instead.
                    this.DealErrorText(t.Exception?.Flatten().InnerException ?? new OperationCanceledException());
                }
                else
                {
                    this.SchemaExportCompleted(sender);
                }
            }
            finally
            {
                sender.Error -= this.OnSchemaExportError;
            }

            if (this.errorException != null)
            {
                throw errorException;
            }

            return 0;
        }

        protected static void FillFileInfo(SchemaExportTemplate schemaExportTemplate, ref string outputFile)
        {
            // The directory and base file name are stored before the timestamp is added, so only
            // outputFile carries it.
            schemaExportTemplate.OutputDirectory = System.IO.Path.GetDirectoryName(outputFile);
            schemaExportTemplate.BaseFileName = System.IO.Path.GetFileName(outputFile);
            if (schemaExportTemplate.AppendTimestamp)
            {
                var newFileName = Path.GetFileNameWithoutExtension(outputFile);
                var directoryName = Path.GetDirectoryName(outputFile);
                var extension = Path.GetExtension(outputFile);

                // The timestamp goes between the name and the extension: "db.sql" becomes "db
                // yyyyMMdd HHmm.sql", filled with the current local time in the invariant culture.
                newFileName += $" {DateTime.Now.ToString("yyyyMMdd' 'HHmm", CultureInfo.InvariantCulture)}{extension}";

                outputFile = Path.Combine(directoryName, newFileName);
            }
        }

        private void OnSchemaExportError(object sender, SchemaExportErrorEventArgs e)
        {
            Console.WriteLine(e.Exception.Message);
            Console.WriteLine();
            // Ignore lets the export go on after the error message is printed.
            e.DialogResult = ErrorAction.Ignore;
        }

        protected virtual void SchemaExportCompleted(SchemaExport sender)
        {
            // Ends the progress line before the totals of processed objects and rows are printed.
            if (this.ProgressBegun)
            {
                Console.WriteLine();
            }

            SchemaExport export1 = sender;
            this.WriteLineFormat(SR.DatabaseBackupResults, new object[]
            {
                export1.TotalProcessedObjects,
                export1.TotalProcessedRows
            });
        }

        protected virtual string GetDatabaseName(string connectionString)
        {
            return null;
        }

        private Exception errorException = null;

        private void DealErrorText(Exception exception)
        {
            // Stored so that Export rethrows it after printing.
            this.errorException = exception;
            if (this.ProgressBegun)
            {
                Console.WriteLine("");
            }

            Console.WriteLine(string.Format(CultureInfo.CurrentCulture, DbErrorsRes.ErrorGeneral, exception.Message));
        }

        protected virtual string GetFinishedOutputMessage(string argument)
        {
            // Completion messages exist only for "execute" and "restore"; other arguments get
            // null.
            if (argument == "execute")
                return ProviderSR.ExecutionFinished;
            if (argument == "restore")
                return ProviderSR.SchemaImportFinished;
            return null;
        }
    }
}
