/*
 * Runs the command-line "execute" operation. ReadOption parses options into fields, and
 * DoWorkInternal then calls ExecuteScript. ExecuteScript resolves a Restore manager from the
 * provider's service container, gives it the input file, encoding and zip password, and pumps
 * events until the Done event fires. The Restore event handlers share state with it: failed and
 * failedCount decide the outcome, and Done sets operationDone to end the wait. CancelAsync and
 * ExecuteScript read restoreManager and CancelRequested under a lock on this instance, so a cancel
 * either prevents Start or reaches a manager that has already started.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;

using Devart.SytaTor;
using Devart.Shell;
using Devart.Shell.Common.Utils;
namespace Devart.SytaTor.SchemaTools
{
	public class ExecuteCommandLineProvider : ConnectableCommandLineProvider
	{
		public const string ProjectFileKey = "projectfile";

		public const string ProjectFileShortKey = "pf";

		public const string ZipPasswordKey = "zippassword";

		public const string ZipPasswordShortKey = "zippwd";

		public const string EncodingKey = "encoding";

		public const string EncodingShortKey = "e";

		protected string executeProgressText;

		protected string executeDatabaseProgressText;

		protected string executeCompletedText;

		protected string executeFailedText;

		protected string executeMoniker;

		protected string executeToDatabase;

		/// <summary>
		/// Set by the Error and Failed handlers; when it is still true after the run, ExecuteScript
		/// throws exit code 103.
		/// </summary>
		protected bool failed;

		protected string outputFile;

		protected string projectFile;

		/// <summary>
		/// Stays null unless an encoding option is read; null makes ExecuteScript detect the
		/// encoding from the input file.
		/// </summary>
		protected Encoding encoding;

		private string database;

		private string inputFile;

		/// <summary>
		/// Starts empty rather than null; ReadOption rejects an explicitly empty value.
		/// </summary>
		private string zipPassword = string.Empty;

		/// <summary>
		/// Counts the Error events of one run and is shown in the summary when errors are skipped.
		/// </summary>
		private uint failedCount;

		/// <summary>
		/// Created by each ExecuteScript run and read by CancelAsync under the same lock.
		/// </summary>
		private Restore restoreManager;

		public override string OperationDescription
		{
			get
			{
				return ConsoleSR.CommandLineProvider_ExecutionOperationDescription;
			}
		}

		protected string Database
		{
			get
			{
				return this.database;
			}
			set
			{
				this.database = value;
			}
		}

		protected string InputFile
		{
			get
			{
				return this.inputFile;
			}
			set
			{
				this.inputFile = value;
			}
		}

		/// <summary>
		/// Registers pf, e and zippwd as short names for their long option names in the base class.
		/// </summary>
		public ExecuteCommandLineProvider(Guid provider) : base(provider)
		{
			this.executeToDatabase = ProviderSR.WarningExecuteToDatabase;
			base.RegShortOptionName("pf", "projectfile");
			base.RegShortOptionName("e", "encoding");
			base.RegShortOptionName("zippwd", "zippassword");
		}

		/// <summary>
		/// Only the execute argument does any work; any other argument returns 0. The progress,
		/// completion and moniker texts are set here because ExecuteScript and its handlers read
		/// them.
		/// </summary>
		protected override int DoWorkInternal(ICommandLine commandLine)
		{
			string argument = base.Argument;
			if (!(argument == "execute"))
			{
				return 0;
			}
			this.executeProgressText = SR.ExecutingScript;
			this.executeDatabaseProgressText = SR.ExecuteDatabaseProgressText;
			this.executeCompletedText = SR.ExecuteScriptFinishPage_Successfully;
			this.executeMoniker = SR.CommandLineExecuteMoniker;
			return this.ExecuteScript();
		}

		public override IDictionary<string, string> GetArgumentsDescription()
		{
			return new Dictionary<string, string>
			{
				{
					"execute",
					ProviderSR.CommandLineExecuteArgument
				}
			};
		}

		/// <summary>
		/// Adds the execute options to the base list. The empty key describes the bare positional
		/// value, which ReadOption treats as the input file.
		/// </summary>
		public override IDictionary<string, string> GetOptionsDescription(string argument, CommandLineOutputFormatType formatType)
		{
			IDictionary<string, string> optionsDescription = base.GetOptionsDescription(argument, formatType);
			if (string.Compare(argument, "execute", StringComparison.OrdinalIgnoreCase) == 0)
			{
				optionsDescription.Add(string.Empty, ProviderSR.CommandLineExecuteArgument);
				optionsDescription.Add("inputfile", ProviderSR.CommandLineOptionInputFileExecute);
				optionsDescription.Add("database", ProviderSR.CommandLineOptionDatabaseKey);
				optionsDescription.Add("encoding", SR.CommandLineOptionEncoding);
				optionsDescription.Add("zippassword", SR.ExecutingScriptPassword);
			}
			return optionsDescription;
		}

		/// <summary>
		/// Holding the lock keeps a cancel from landing between ExecuteScript resolving the manager
		/// and checking CancelRequested, or between that check and Start.
		/// </summary>
		public override void CancelAsync()
		{
			lock (this)
			{
				base.CancelRequested = true;
				if (this.restoreManager != null)
				{
					this.restoreManager.Cancel();
				}
			}
		}

		/// <summary>
		/// Names are compared in lower case, so Database and DATABASE match. Output and project
		/// file options are rejected for this operation, and names it does not recognise go to the
		/// base class.
		/// </summary>
		public override void ReadOption(string argument, ICommandLineOption option)
		{
			string text = option.Name.ToLowerInvariant();
			base.ValidateOption(argument, text);
			if (text == string.Empty && argument == "execute")
			{
				text = "inputfile";
			}
			// A nameless option given with restore is also taken as the input file.
			if (string.IsNullOrEmpty(text) && (argument == "restore" || argument == "execute"))
			{
				text = "inputfile";
			}
			if (text == "database" || text == "db")
			{
				this.Database = option.Value;
				return;
			}
			if (text == "inputfile" || text == "if")
			{
				// The input file applies only to execute and restore; any other argument reports
				// it as an unknown switch.
				if (argument != "execute" && argument != "restore")
				{
					throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, Devart.Shell.ErrorsRes.CmdLineUnknownSwitch, new object[]
					{
						text
					}));
				}
				this.InputFile = option.Value;
				return;
			}
			else if (text == "outputfile" || text == "of")
			{
				throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, DbErrorsRes.IncompatibleCommandLineOption, new object[]
				{
					"outputfile",
					argument
				}));
			}
			else if (text == "projectfile" || text == "pf")
			{
				throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, DbErrorsRes.IncompatibleCommandLineOption, new object[]
				{
					"projectfile",
					argument
				}));
			}
			else if (text == "encoding" || text == "e")
			{
				if (argument != "restore" && argument != "execute")
				{
					throw new CommandLineUsageException(string.Format(CultureInfo.CurrentCulture, DbErrorsRes.IncompatibleCommandLineOption, new object[]
					{
						"encoding",
						argument
					}));
				}
				// Kept for ExecuteScript, where it takes precedence over detection from the file.
				this.encoding = CommandLineUtils.GetEncoding(option.Value);
				return;
			}
			else
			{
				if (text == "zippassword" || text == "zippwd")
				{
					// An empty zip password is rejected here, while the options are parsed.
					if (string.IsNullOrEmpty(option.Value))
					{
						throw new CommandLineUsageException(ProviderSR.ZipPasswordIsEmpty);
					}
					this.zipPassword = option.Value;
					return;
				}
				base.ReadOption(argument, option);
				return;
			}
		}

		/// <summary>
		/// Hook for subclasses to configure the Restore manager. Returning false makes
		/// ExecuteScript return 2 before the connection is opened.
		/// </summary>
		protected virtual bool SetSpecificRestoreProperties(Restore restore)
		{
			return true;
		}

		/// <summary>
		/// Returns 0 on success and 2 when a subclass declines. A missing file, a connection
		/// failure and script errors throw CommandLineException with codes 105, 40 and 103.
		/// </summary>
		protected int ExecuteScript()
		{
			// Reset on each run so errors from an earlier run do not carry over.
			this.failed = false;
			this.failedCount = 0u;
			// Resolving under the lock lets CancelAsync see the manager, and a cancel that was
			// already requested aborts before any connection work.
			lock (this)
			{
				this.restoreManager = ServiceManager.GetContainer(base.ConnectionSupport.Provider).Resolve<Restore>(new object[0]);
				if (base.CancelRequested)
				{
					throw new OperationCanceledException();
				}
			}
			this.restoreManager.Moniker = this.executeMoniker;
			base.Output.WriteMessage(string.Format(CultureInfo.CurrentCulture, ConsoleSR.CommandLineProvider_Connection, new object[]
			{
				base.ConnectionSupport.ConnectionString
			}));
			base.CheckConnection();
			this.restoreManager.ConnectionSupport = base.ConnectionSupport;
			if (!string.IsNullOrEmpty(this.Database))
			{
				this.restoreManager.Database = this.Database;
				base.WriteLineFormat(Devart.Shell.ErrorsRes.WarningText, new object[]
				{
					this.executeToDatabase
				});
				// Formatting fills the template with the database name and the literal text "{0}".
				// That leaves a fresh {0} for OnRestoreProgress to fill with the percentage.
				this.executeProgressText = string.Format(CultureInfo.CurrentCulture, this.executeDatabaseProgressText, new object[]
				{
					this.restoreManager.Database,
					"{0}"
				});
			}
			if (!File.Exists(this.InputFile))
			{
				// The error shows an absolute path, so a relative input file is expanded first.
				string fullPath = (!Path.IsPathRooted(this.InputFile)) ? FileUtils.GetFullPhysicalPath(this.InputFile) : this.InputFile;
				throw new CommandLineException(105, string.Format(DbErrorsRes.ErrorGeneral, string.Format(Devart.Shell.ErrorsRes.FileNotExists, new object[]
				{
					fullPath
				})));
			}
			// An explicit encoding option wins; otherwise the encoding is detected from the file
			// itself.
			this.restoreManager.SetFileInfo(this.InputFile, this.encoding ?? FileUtils.GetFileEncoding(this.InputFile), this.zipPassword);
			if (!this.SetSpecificRestoreProperties(this.restoreManager))
			{
				return 2;
			}
			// A DbException while opening the connection becomes exit code 40 and keeps the
			// original exception as its inner exception.
			try
			{
				this.restoreManager.ConnectionSupport.Open();
			}
			catch (System.Data.Common.DbException ex)
			{
				throw new CommandLineException(40, ex.Message, ex);
			}
			base.WriteLineFormat(SR.RestoringFile, new object[]
			{
				this.InputFile
			});
			// Handlers are attached only after setup succeeds and are detached in finally, so the
			// manager keeps no references to this provider even if the wait throws.
			this.restoreManager.Error += new EventHandler<SchemaExportErrorEventArgs>(this.OnRestoreError);
			this.restoreManager.Failed += new EventHandler<AsyncExceptionEventArgs>(this.OnRestoreFailed);
			this.restoreManager.Completed += new EventHandler<AsyncOperationEventArgs>(this.OnRestoreCompleted);
			this.restoreManager.Progress += new EventHandler<ProgressEventArgs>(this.OnRestoreProgress);
			this.restoreManager.Done += new EventHandler<AsyncOperationEventArgs>(this.OnRestoreDone);
			try
			{
				// Start(false) runs inside the lock, so a cancel requested now either stops Start
				// from running or arrives after it and reaches the running manager.
				lock (this)
				{
					if (base.CancelRequested)
					{
						throw new OperationCanceledException();
					}
					this.restoreManager.Start(false);
				}
				// Pumps events at least once, then keeps pumping until OnRestoreDone sets
				// operationDone.
				do
				{
					BaseCommandLineProvider.DoEvents();
				}
				while (!base.operationDone);
			}
			finally
			{
				this.restoreManager.Error -= new EventHandler<SchemaExportErrorEventArgs>(this.OnRestoreError);
				this.restoreManager.Failed -= new EventHandler<AsyncExceptionEventArgs>(this.OnRestoreFailed);
				this.restoreManager.Completed -= new EventHandler<AsyncOperationEventArgs>(this.OnRestoreCompleted);
				this.restoreManager.Progress -= new EventHandler<ProgressEventArgs>(this.OnRestoreProgress);
				this.restoreManager.Done -= new EventHandler<AsyncOperationEventArgs>(this.OnRestoreDone);
			}
			// Any Error or Failed event during the run becomes exit code 103, even after
			// OnRestoreCompleted has printed the skipped-errors summary.
			if (this.failed)
			{
				throw new CommandLineException(103, ConsoleSR.ErrorCodesExecutionError);
			}
			return 0;
		}

		/// <summary>
		/// Base requirements are checked first. After that, execute also needs an input file, and
		/// the name of the missing option is returned.
		/// </summary>
		protected override string CheckForRequiredOptions(string argument)
		{
			string text = base.CheckForRequiredOptions(argument);
			if (!string.IsNullOrEmpty(text))
			{
				return text;
			}
			if (argument == "execute" && string.IsNullOrEmpty(this.InputFile))
			{
				return "inputfile";
			}
			return text;
		}

		/// <summary>
		/// Returns null for any argument other than execute and restore.
		/// </summary>
		protected virtual string GetFinishedOutputMessage(string argument)
		{
			if (argument == "execute")
			{
				return ProviderSR.ExecutionFinished;
			}
			if (argument == "restore")
			{
				return ProviderSR.SchemaImportFinished;
			}
			return null;
		}

		/// <summary>
		/// Fills the {0} in executeProgressText with the progress value the manager reports.
		/// </summary>
		private void OnRestoreProgress(object sender, ProgressEventArgs e)
		{
			base.WriteProgressMessage(string.Format(CultureInfo.CurrentCulture, this.executeProgressText, new object[]
			{
				e.Progress
			}), "");
		}

		private void OnRestoreFailed(object sender, AsyncExceptionEventArgs e)
		{
			this.failed = true;
			base.WriteLineFormat(DbErrorsRes.ErrorGeneral, new object[]
			{
                e.Exception.Message
			});
		}

		/// <summary>
		/// When errors were skipped, the progress is completed to 100 and the summary shows
		/// failedCount, so three Error events under SkipError print the succeeded text with 3.
		/// Without skipping, a failed run prints executeFailedText, which falls back to the default
		/// failure text when it is empty.
		/// </summary>
		private void OnRestoreCompleted(object sender, AsyncOperationEventArgs e)
		{
			// SkipError as the manager's default means individual errors were reported while the
			// script kept running.
			bool flag = ((Restore)sender).DefaultErrorAction == ErrorAction.SkipError;
			if (base.ProgressBegun && (!this.failed || flag))
			{
				this.OnRestoreProgress(sender, new ProgressEventArgs(100L));
			}
			if (this.failed)
			{
				if (flag)
				{
					Console.WriteLine(string.Format(CultureInfo.CurrentCulture, SR.ExecuteScriptFinishPage_Succeeded, new object[]
					{
						this.failedCount
					}));
					return;
				}
				if (string.IsNullOrEmpty(this.executeFailedText))
				{
					this.executeFailedText = SR.ExecuteScriptFinishPage_Failed;
				}
				Console.WriteLine(string.Format(CultureInfo.CurrentCulture, this.executeFailedText, new object[0]));
			}
		}

		private void OnRestoreDone(object sender, AsyncOperationEventArgs e)
		{
			base.operationDone = true;
		}

		/// <summary>
		/// Errors with a positive line number are reported with their line and position; all others
		/// use the general error format.
		/// </summary>
		private void OnRestoreError(object sender, SchemaExportErrorEventArgs e)
		{
			this.failed = true;
			this.failedCount += 1u;
			string text;
			if (e.LineNumber > 0)
			{
				text = string.Format(SR.ErrorWithPosition, new object[]
				{
					e.LineNumber,
					e.LinePosition,
					e.Exception.Message
				});
			}
			else
			{
				text = string.Format(DbErrorsRes.ErrorGeneral, new object[]
				{
					e.Exception.Message
				});
			}
			base.WriteMessage(text);
		}
	}
}
