/*
 * Runs a data import from the command line and reports progress, errors and an exit code.
 * ReadOption stores switch values in fields, and BeforeDoWork loads the template into a new
 * Import, lets those values override it, checks the connection and the target table, verifies
 * column mappings and prepares the progress text. DoWorkInternal then calls ExecuteImport, which
 * subscribes to the import's events, starts it and pumps events until a handler sets
 * operationDone. The handlers share failed, errorHandlingMode and infoMessage, and these decide
 * the messages and the returned code. lock(this) orders creating and starting the import against
 * CancelAsync.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using Devart.SytaTor.DbObjects;
using Devart.Shell;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// Represents a command line service provider implementation for Import.
	/// </summary>
	public class DataImportCommandLineProvider : ConnectableCommandLineProvider
	{
		/// <summary>
		/// CommandLine key for template file.
		/// </summary>
		public const string TemplateFileKey = "templatefile";

		/// <summary>
		/// CommandLine short key for template file.
		/// </summary>
		public const string TemplateFileShortKey = "tf";

		/// <summary>
		/// CommandLine key for target table.
		/// </summary>
		public const string TargetTableKey = "table";

		/// <summary>
		/// CommandLine short key for target table.
		/// </summary>
		public const string TargetTableShortKey = "t";

		/// <summary>
		/// CommandLine key for source table.
		/// </summary>
		public const string SourceTableKey = "inputtable";

		/// <summary>
		/// CommandLine short key for source table.
		/// </summary>
		public const string SourceTableShortKey = "it";

		/// <summary>
		/// CommandLine key for target table creation.
		/// </summary>
		public const string CreateTableKey = "create";

		/// <summary>
		/// CommandLine short key for target table creation.
		/// </summary>
		public const string CreateTableShortKey = "cr";

		/// <summary>
		/// CommandLine key for error handling mode.
		/// </summary>
		public const string ErrorHandlingModeKey = "errormode";

		/// <summary>
		/// "Ignore all" error handling mode.
		/// </summary>
		public const string ErrorHandlingModeIgnoreAllKey = "ignore";

		/// <summary>
		/// "Abort" error handling mode.
		/// </summary>
		public const string ErrorHandlingModeAbortKey = "abort";

		/// <summary>
		/// This is the only required option; CheckForRequiredOptions reports the template key while
		/// it is empty.
		/// </summary>
		private string templateFile;
		private string infoMessage;
		private string progressStringFormat;
		/// <summary>
		/// Makes sure the final 100% line is written at most once.
		/// </summary>
		private bool doneMessageWriten = false;
		/// <summary>
		/// Null until the errormode switch sets it or BeforeDoWork copies the template's mode;
		/// OnError and OnImportComplete read .Value, so they depend on one of these having
		/// happened.
		/// </summary>
		private ErrorHandlingMode? errorHandlingMode;
		/// <summary>
		/// Created in BeforeDoWork under lock(this); CancelAsync reads it under the same lock, so
		/// it sees either null or the finished instance.
		/// </summary>
		private Import import;
		private string sourceFileName;
		private string targetTable;
		/// <summary>
		/// Turned into a "SELECT * FROM" query for formats that support the Query option.
		/// </summary>
		private string selectFromTable;
		private bool createTable = false;
		/// <summary>
		/// Set by import_Failed or by an unignorable error in OnError; it makes ExecuteImport
		/// return 103.
		/// </summary>
		protected bool failed;

		/// <summary>
		/// Initializes a new instance of the <see cref="Devart.SytaTor.DataImport.DataImportCommandLineProvider"/> class.
		/// </summary>
		public DataImportCommandLineProvider()
			: base(ServiceManager.GetService<IDatabaseProviderService>()[0].Guid)
		{
			// Pairs each short key with its long key; ReadOption still matches either spelling
			// itself.
			RegShortOptionName(DataImportCommandLineProvider.TemplateFileShortKey, DataImportCommandLineProvider.TemplateFileKey);
			RegShortOptionName(DataImportCommandLineProvider.TargetTableShortKey, DataImportCommandLineProvider.TargetTableKey);
			RegShortOptionName(DataImportCommandLineProvider.SourceTableShortKey, DataImportCommandLineProvider.SourceTableKey);
			RegShortOptionName(DataImportCommandLineProvider.CreateTableShortKey, DataImportCommandLineProvider.CreateTableKey);
		}

		#region Descriptions and Help

		/// <summary>
		/// Gets description of the operation.
		/// </summary>
		/// <value>Import table description.</value>
		public override string OperationDescription
		{
			get { return ConsoleSR.CommandLineProvider_DataImportOperationDescription; }
		}

		/// <summary>
		/// Gets description of the import target table.
		/// </summary>
		/// <value>description string</value>
		public virtual string ImportTargetTableDescription
		{
			get
			{
				return DataExportImportSR.CommandLineOptionImportTargetTableName;
			}
		}

		/// <summary>
		/// Gets source name in message to user.
		/// </summary>
		/// <value>string.</value>
		private string SourceName
		{
			get
			{
				// Prefers the source file name; otherwise it falls back to a label for ODBC or
				// Access, and returns null for other formats without a file name.
				if (import.Options.IsOptionSupported("FileName"))
				{
					var val = (string)import.Options.GetValue("FileName");
					if (!string.IsNullOrEmpty(val))
						return val;
				}
                
				if (import.Format == FileFormats.Odbc)
					return "ODBC";

				if (import.Format == FileFormats.Access)
					return "MS Access";

				return null;
			}
		}

		/// <summary>
		/// Gets the command line arguments description.
		/// </summary>
		/// <returns>The command line arguments description.</returns>
		public override IDictionary<string, string> GetArgumentsDescription()
		{
			return new Dictionary<string, string>
			{
				{ "dataimport", DataExportImportSR.CommandLineImportArgument }
			};
		}

		/// <summary>
		/// Gets the command line options description.
		/// </summary>
		/// <param name="argument">The argument.</param>
		/// <param name="formatType">Type of the format compact or extended one.</param>
		/// <returns>The options description.</returns>
		public override IDictionary<string, string> GetOptionsDescription(string argument, CommandLineOutputFormatType formatType)
		{
			// The input file option is listed only by its long name, although ReadOption also
			// accepts "if".
			var res = base.GetOptionsDescription(argument, formatType);
			res.Add("inputfile", DataExportImportSR.CommandLineOptionImportInputFile);
			res.Add(DataImportCommandLineProvider.TargetTableKey, ImportTargetTableDescription);
			res.Add(DataImportCommandLineProvider.SourceTableKey, DataExportImportSR.CommandLineOptionImportSourceTableName);
			res.Add(DataImportCommandLineProvider.CreateTableKey, DataExportImportSR.CommandLineOptionImportCreateTableKey);
			res.Add(DataImportCommandLineProvider.TemplateFileKey, DbStringsRes.CommandLineOptionTemplateFile);
			res.Add(DataImportCommandLineProvider.ErrorHandlingModeKey, DbStringsRes.CommandLineOptionErrorHandlingMode);

			return res;
		}
		#endregion

		#region ICommandLine implementation

		/// <summary>
		/// Requests cancellation of the running import.
		/// </summary>
		public override void CancelAsync()
		{
			// The flag is set inside the same lock used by BeforeDoWork and ExecuteImport. A
			// cancel that arrives before the import exists is caught by their flag checks, and a
			// later cancel reaches the running import through Cancel.
			lock (this)
			{
				this.CancelRequested = true;
				if (import != null)
					import.Cancel();
			}
		}

		/// <summary>
		/// Performs main action of operation.
		/// </summary>
		/// <param name="commandLine">Command Line Interface.</param>
		protected override int DoWorkInternal(ICommandLine commandLine)
		{
			return ExecuteImport();
		}

		/// <summary>
		/// Reads and handles command line option. 
		/// Must be overriden in derived classes to handle specific options.
		/// </summary>
		/// <param name="argument">Argument name of command line.</param>
		/// <param name="option">Option of command line..</param>
		public override void ReadOption(string argument, ICommandLineOption option)
		{
			// Lowercasing makes the switch match option names case-insensitively; ValidateOption
			// runs before any value is stored.
			string optionName = option.Name.ToLowerInvariant();
			ValidateOption(argument, optionName);

			switch (optionName)
			{
				case DataImportCommandLineProvider.TemplateFileKey:
				case DataImportCommandLineProvider.TemplateFileShortKey:

					templateFile = option.Value;
					break;

				case "inputfile":
				case "if":

					sourceFileName = option.Value;
					break;

				case DataImportCommandLineProvider.TargetTableKey:
				case DataImportCommandLineProvider.TargetTableShortKey:

					targetTable = option.Value;
					break;

				case DataImportCommandLineProvider.SourceTableKey:
				case DataImportCommandLineProvider.SourceTableShortKey:

					selectFromTable = option.Value;
					break;

				case DataImportCommandLineProvider.CreateTableKey:
				case DataImportCommandLineProvider.CreateTableShortKey:

					// A plain flag: any value given with it is ignored.
					createTable = true;
					break;

				case DataImportCommandLineProvider.ErrorHandlingModeKey:

					// Only "ignore" or "abort" are accepted, in any letter case; any other value
					// throws a usage exception that names the rejected value.
					if (string.Compare(option.Value, DataImportCommandLineProvider.ErrorHandlingModeIgnoreAllKey, StringComparison.OrdinalIgnoreCase) == 0)
						errorHandlingMode = ErrorHandlingMode.IgnoreAll;
					else
					{
						if (string.Compare(option.Value, DataImportCommandLineProvider.ErrorHandlingModeAbortKey, StringComparison.OrdinalIgnoreCase) == 0)
							errorHandlingMode = ErrorHandlingMode.Abort;
						else
							throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineUnknownSwitch, option.Value));
					}

					break;
				// Options not handled here, such as connection options, go to the base provider.
				default: base.ReadOption(argument, option); break;
			}
		}

		/// <summary>
		/// Checks for required command line options.
		/// </summary>
		/// <param name="argument">The argument.</param>
		/// <returns>The missing required options string or null if all required options specified.</returns>
		protected override string CheckForRequiredOptions(string argument)
		{
			// Only the template is required here, because the target table, source, error mode and
			// connection can all come from it.
			if (string.IsNullOrEmpty(templateFile))
				return DataImportCommandLineProvider.TemplateFileKey;

			return null;
		}

		/// <summary>
		/// Before actually running the command.
		/// </summary>
		/// <param name="commandLine">The command line.</param>
		protected override void BeforeDoWork(ICommandLine commandLine)
		{
			// Creating the import under the lock ensures that a cancel requested earlier aborts
			// here instead of being lost.
			lock (this)
			{
				import = new Import();
				if (CancelRequested)
					throw new OperationCanceledException();
			}

			if (!string.IsNullOrEmpty(templateFile))
			{
				try
				{
					import.Load(templateFile);
				}
				catch (Exception ex)
				{
					// Maps load failures to exit codes: a missing file or directory gives 105, and
					// any other error gives 30 with the template path in the message.
					if (ex is FileNotFoundException)
					{
						var fnf = ex as FileNotFoundException;
						throw new CommandLineException(105, 
							string.Format(SytaTor.DbErrorsRes.ErrorGeneral, string.Format(ErrorsRes.FileNotExists, fnf.FileName)), ex);
					}

					if (ex is DirectoryNotFoundException)
					{
						throw new CommandLineException(105, ex.Message, ex);
					}
					throw new CommandLineException(30,
						string.Format(SytaTor.DbErrorsRes.ErrorGeneral, string.Format(ErrorsRes.ErrorWhileWorkingWithFile, templateFile, ex.Message)), ex);
				}

				// The template's connection is assigned before base.BeforeDoWork is called below.
				this.ProjectConnectionName = import.TargetInfo.ConnectionName;
				this.ProjectConnectionString = import.TargetInfo.ConnectionString;

				// The command line wins over the template. For example, with a template table T1
				// and no -t switch, targetTable becomes T1; with -t T2, the template's target is
				// rewritten to T2.
				if (string.IsNullOrEmpty(targetTable))
					targetTable = import.TargetInfo.TargetTable;
				else
					import.TargetInfo.TargetTable = targetTable;

				// If neither the command line nor the template names a table, a usage error is
				// thrown.
				if (string.IsNullOrEmpty(targetTable))
				{
					throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture,
						ErrorsRes.CmdLineInvalidSwitch, DataImportCommandLineProvider.TargetTableKey));
				}

				// The same merge applies to the error mode: a switch value is written into the
				// options; otherwise the template's mode is copied back so the event handlers have
				// a value.
				if (errorHandlingMode != null)
				{
					((DataImportOptions)import.Options).ErrorHandlingMode = (ErrorHandlingMode)(this.errorHandlingMode);
				}
				else
				{
					errorHandlingMode = ((DataImportOptions)import.Options).ErrorHandlingMode;
				}
			}
            
			base.BeforeDoWork(commandLine);            
						
			// For file-based formats, a file given on the command line must exist (exit 105) and
			// replaces the template's file. Without one, the template must supply a file name,
			// except for Access when a connection string is present.
			if (import.Options.IsOptionSupported("FileName"))
			{
                AccessImportOptions accessOptions = import.Options as AccessImportOptions;

				if (!string.IsNullOrEmpty(sourceFileName))
				{
					if (!File.Exists(sourceFileName))
						throw new CommandLineException(105, string.Format(SytaTor.DbErrorsRes.ErrorGeneral, string.Format(ErrorsRes.FileNotExists, sourceFileName)));
					import.Options.SetValue("FileName", sourceFileName);
				}
                else if (import.Format != FileFormats.Access || string.IsNullOrEmpty(accessOptions.ConnectionString))
                {
                    if (string.IsNullOrEmpty((import.Options.GetValue("FileName")) as string))
                    {
                        throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture,
                             ErrorsRes.CmdLineInvalidSwitch, "inputfile"));
                    }
                }

                // For Access, the file name and password fall back to values extracted from the
                // connection string. The connection string is then rebuilt from them with "Read"
                // as the last argument. accessOptions is dereferenced only when the format is
                // Access, because of the short-circuit in the else-if above.
                if (import.Format == FileFormats.Access)
                {
                    string fileName = accessOptions.FileName;
                    string password = accessOptions.Password;
                    if (string.IsNullOrEmpty(fileName))
                    {
                        fileName = OleDbProviderAdapterUtils.ExtractFileName(accessOptions.ConnectionString);
                        if (string.IsNullOrEmpty(fileName))
                        {
                            throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineInvalidSwitch, "inputfile"));
                        }
                    }
                    if (string.IsNullOrEmpty(password))
                    {
                        password = OleDbProviderAdapterUtils.ExtractPassword(accessOptions.ConnectionString);
                    }

                    accessOptions.ConnectionString = OleDbProviderAdapterUtils.GenerateConnectionString(fileName, password, "Read");
                }
			}
			else if (!string.IsNullOrEmpty(sourceFileName))
			{
				// Formats without a FileName option reject inputfile instead of silently ignoring
				// it.
				throw new CommandLineUsageException(string.Format(DataExportImportSR.CmdLineOptionNotSupportedByFormat, "inputfile"));
			}


			// The source table name is inserted verbatim into the query, so -it Customers gives
			// "SELECT * FROM Customers". Without the switch, the template's query must be
			// non-empty.
			if (import.Options.IsOptionSupported("Query"))
			{
				if (!string.IsNullOrEmpty(selectFromTable))
				{
					import.Options.SetValue("Query", string.Format("SELECT * FROM {0}", selectFromTable));
				}
				else
				{
					if (string.IsNullOrEmpty(import.Options.GetValue("Query").ToString()))
					{
						throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture,
							ErrorsRes.CmdLineInvalidSwitch, DataImportCommandLineProvider.SourceTableKey));
					}
				}
			}
			else if (!string.IsNullOrEmpty(selectFromTable))
			{
				throw new CommandLineUsageException(string.Format(DataExportImportSR.CmdLineOptionNotSupportedByFormat, DataImportCommandLineProvider.SourceTableKey));
			}

			try
			{
				// A CommandLineException from the connection check keeps its exit code but gets
				// the general error wording; any other exception is rethrown unchanged with its
				// stack.
				CheckConnection();
			}
			catch (Exception ex)
			{
				CommandLineException clEx = ex as CommandLineException;
				if (clEx != null)
					throw new CommandLineException(clEx.ExitCode, string.Format(SytaTor.DbErrorsRes.ErrorGeneral, clEx.Message), ex);
				else
					throw;
			}

			import.TargetTable = ConnectionSupport.CreateObjectByType(targetTable, true,
				false, true, string.Empty, "Table") as IDbTable;
			// Cancellation is checked before the column describe call. A missing table is
			// tolerated only when the create switch is set; otherwise it ends with exit code 108.
			try
			{
				if (CancelRequested)
					throw new OperationCanceledException();

				import.TargetTable.Describe(new string[] { "Column" }, false, null);
			}
			catch (DbObjects.NotExistedException ex)
			{
				if (!createTable)
				{
					throw new CommandLineException(108, string.Format(SytaTor.DbErrorsRes.ErrorGeneral, ex.Message), ex);
				}
			}

			// A missing table is created only on request, and asking to create a table that
			// already exists is a usage error.
			if (import.TargetTable.ObjectState == DbObjectState.NotExist)
			{
				if (createTable)
				{

					import.CreateNewTable();
				}
			}
            else
			{
				if (createTable)
				{
					throw new CommandLineUsageException(string.Format(SR.TableAlreadyExists, import.TargetTable));
				}
			}

			// Auto-fill builds the mappings itself and reports its own error when nothing could be
			// mapped. The check that follows rejects an empty mapping set in either case.
			if (import.AutoFill)
			{
				import.InitImportColumns(null);
				if (import.GetColumnMappings().Count == 0)
				{
                    throw new MessageException(DataExportImportSR.ErrorCannotAutoMapColumns); 
				}
			}
			if (import.GetColumnMappings().Count == 0)
			{ 
				throw new MessageException(DataExportImportSR.ErrorNoColumnsMapped);
			}
            
			// The template chosen here decides whether the progress line shows percent or rows;
			// Progress passes both values to it.
			if (import.InformativeProgress) 
			{
                progressStringFormat = DataExportImportSR.ProgressTemplatePercentsConsole; 
			}
			else
			{
				progressStringFormat = DataExportImportSR.ProgressTemplateRowsConsole; 
			}
            
			// The header printed before the first progress line. Path.GetFileName strips the
			// directory from a file source and leaves labels such as "ODBC" unchanged.
			infoMessage = string.Format(CultureInfo.CurrentCulture,
                DataExportImportSR.ImportProgress, 
				Path.GetFileName(SourceName), 
                import.TargetTable.FullName);
        }

		/// <summary>
		/// Action of import
		/// </summary>
		protected int ExecuteImport()
		{
			// Reset for each run, so only failures from this run choose the exit code.
			failed = false;
            
			WriteLineFormat(DataExportImportSR.DataImportMode, DataImportOperationModeFormat(import.Mode));
			Console.WriteLine();

			import.Error += new EventHandler<ErrorEventArgs>(OnError);
			import.ImportCompleted += new EventHandler<System.ComponentModel.RunWorkerCompletedEventArgs>(OnImportComplete);
			import.Progress += new EventHandler<ProgressChangedEventArgs>(OnProgress);
			import.Failed += new EventHandler<Devart.Shell.AsyncExceptionEventArgs>(import_Failed);
			import.Done += new EventHandler<Devart.Shell.AsyncOperationEventArgs>(import_Done);
			
            try
			{
				// Starting under the lock means a concurrent CancelAsync either sets the flag
				// before this check or cancels the started import.
				lock (this)
				{
					if (CancelRequested)
						throw new OperationCanceledException();
					import.Start(false);
				}
				// The loop only pumps events; it ends when OnImportComplete or import_Done sets
				// operationDone.
				do
				{
					BaseCommandLineProvider.DoEvents();
				}
				while (!operationDone);
			}
			finally
			{
				import.Error -= new EventHandler<ErrorEventArgs>(OnError);
				import.ImportCompleted -= new EventHandler<System.ComponentModel.RunWorkerCompletedEventArgs>(OnImportComplete);
				import.Progress -= new EventHandler<ProgressChangedEventArgs>(OnProgress);
				import.Failed -= new EventHandler<Devart.Shell.AsyncExceptionEventArgs>(import_Failed);
			}

			// Exit codes: 103 for a failed run, 0 for a run without errors, and 2 when errors were
			// ignored, for example three skipped rows.
			if (failed)
				return 103;
			else if (import.ErrorsCount == 0)
				return 0;
			return 2;
		}

		private void WriteException(Exception ex)
		{
			// The blank line puts the error text on a line of its own, after any progress output.
			string exMessage = string.Format(CultureInfo.CurrentCulture, Devart.SytaTor.DbErrorsRes.ErrorGeneral, ex.Message);
			Console.WriteLine();
			WriteMessage(exMessage);
		}

		private static string DataImportOperationModeFormat(DmlType mode)
		{
			// Unlisted modes throw ArgumentException, which ExecuteImport lets propagate before
			// the import starts.
			switch (mode)
			{
				case DmlType.Append:
					return DataExportImportSR.DataImportModeAppend;
				case DmlType.Update:
					return DataExportImportSR.DataImportModeUpdate;
				case DmlType.AppendUpdate:
					return DataExportImportSR.DataImportModeAppendUpdate;
				case DmlType.Delete:
					return DataExportImportSR.DataImportModeDelete;
				case DmlType.Repopulate:
					return DataExportImportSR.DataImportModeRepopulate;
				default: throw new ArgumentException();
			}
		}

		private string Progress(ProgressChangedEventArgs e)
		{
			// Argument 0 is the imported row count and argument 1 is the percent; the chosen
			// template decides which of them appears.
			return string.Format(CultureInfo.CurrentCulture, 
                this.progressStringFormat, 
				import.ImportedRecordsCount,
				e.ProgressPercentage);
        }

		private void import_Failed(object sender, Devart.Shell.AsyncExceptionEventArgs e)
		{
			// The flag makes OnImportComplete print the failure message and makes ExecuteImport
			// return 103.
			failed = true;

			WriteException(e.Exception);
		}

		private void OnProgress(object sender, ProgressChangedEventArgs e)
		{
			// The header is written once, on the first progress event, and then cleared.
			if (!string.IsNullOrEmpty(infoMessage))
			{
				Console.WriteLine(infoMessage + ":");
				infoMessage = null;
			}

			WriteProgressMessage(Progress(e), string.Empty);
		}

		private void OnImportComplete(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
		{
			// Completion ends the wait loop. Errors count as ignored in any mode except Abort,
			// which OnError may have switched to during the run.
			operationDone = true;
			bool ignoreErrors = errorHandlingMode.Value != ErrorHandlingMode.Abort;

			// The closing 100% line appears only if progress output began, and is skipped after a
			// failure unless errors are ignored. With progress suppressed, it is written as a
			// plain message.
			if (base.ProgressBegun && !doneMessageWriten)
			{
				doneMessageWriten = true;
				if (!failed || ignoreErrors)
				{
					if (base.SuppressProgress)
					{
						base.WriteMessage(Progress(new ProgressChangedEventArgs(100, null)) + Environment.NewLine);
					}
					else
					{
						this.OnProgress(this, new ProgressChangedEventArgs(100, null));
					}
				}
			}

            // A failure prints only the failure message; otherwise a summary with the error count
            // appears when errors were ignored.
            if (failed)
			{
                WriteMessage(DataExportImportSR.FinishPage_ImportFailed); 
				return;
			}

			if (import.ErrorsCount > 0 && ignoreErrors)
			{
				WriteMessage(DataExportImportSR.FinishPage_ImportSucceededWithErrors);
				WriteLineFormat(DbStringsRes.FinishPage_MessageErrorsOccured, import.ErrorsCount);
			}
		}

		private void OnError(object sender, ErrorEventArgs e)
		{
			// In Abort mode, or for an error that cannot be ignored, the import is told to abort
			// and the mode switches to Abort, so OnImportComplete no longer treats errors as
			// ignored. Other errors are printed and the import continues.
			if (errorHandlingMode.Value == ErrorHandlingMode.Abort || !e.CanIgnore)
			{
				failed = true;
				e.ErrorAction = ErrorAction.Abort;
				errorHandlingMode = ErrorHandlingMode.Abort;
			}
			else
			{
				WriteException(e.Exception);
			}
		}

		private void import_Done(object sender, Devart.Shell.AsyncOperationEventArgs e)
		{
			// Also ends the wait loop in ExecuteImport; the finally block there does not remove
			// this handler.
			operationDone = true;

		}
		#endregion
	}
}
