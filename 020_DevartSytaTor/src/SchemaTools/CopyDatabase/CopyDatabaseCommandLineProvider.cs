/*
 * Implements the copydatabase console command. ReadOption collects connection options, database
 * names and flags into a CopyDatabaseItemModel. CheckForRequiredOptions builds both connections,
 * and DoWorkInternal depends on it having run first, because only there are the connection fields
 * assigned. DoWorkInternal then opens the connections, settles the source and target names, runs a
 * DatabaseCopier and waits for it. The provider passes itself as both the progress sink and the
 * error reporter. CancelAsync cancels the token source whose token the copy task receives.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;

using Devart.SytaTor;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.SchemaTools.CopyDatabase.Automation;
using Devart.Shell;

namespace Devart.SytaTor.SchemaTools.CopyDatabase
{
	/// <summary>
	/// Represents the provider for the copydatabase command.
	/// </summary>
	public class CopyDatabaseCommandLineProvider : BaseCommandLineProvider, IProgress<int>, IExport
  {
    protected CommandLineOptionsReader optionsReader;
    private Progress<SchemaExportProgressEventArgs> progress;
    private IDataConnectionSupport sourceDataConnection;
    private IDataConnectionSupport targetDataConnection;
    private CommandLineConnectionReader sourceConnectionReader;
    private CommandLineConnectionReader targetConnectionReader;
    private IIocContainer iocContainer;
    private IOptionGroup schemaExportOptions;

		public const string ProjectFileKey = "projectfile";
		public const string ProjectFileShortKey = "pf";
		public const string SourceKey = "source";
		public const string TargetKey = "target";
		public const string SourceDatabaseKey = "sourcedatabase";
		public const string TargetDatabaseKey = "targetdatabase";
		public const string RecreateKey = "recreate";
		public const string DataKey = "data";
		public const string OptionsKey = "options";

		private CancellationTokenSource cts = new CancellationTokenSource();
		/// <summary>
		/// Holds the names and flags read from the options; DoWorkInternal later fills in empty
		/// source and target names.
		/// </summary>
		private CopyDatabaseItemModel copyDatabaseOptions = new CopyDatabaseItemModel();

    public CopyDatabaseCommandLineProvider(Guid providerId) : base(providerId)
    {
      iocContainer = ServiceManager.GetContainer(providerId);
      sourceConnectionReader = iocContainer.Resolve<CommandLineConnectionReader>();
      targetConnectionReader = iocContainer.Resolve<CommandLineConnectionReader>();
      schemaExportOptions = ServiceManager.Options.GetOptionGroup("CopyDatabase");
      optionsReader = new CommandLineOptionsReader(schemaExportOptions);
    }

    public override string OperationDescription
		{
			get
			{
				return ConsoleSR.CommandLineProvider_CopyDatabaseOperationDescription;
			}
		}

		public override void CancelAsync()
		{
			CancelRequested = true;
			cts.Cancel();        
		}

		public override void ReadOption(string argument, ICommandLineOption option)
		{
			// Both the name and the argument are lowered, so option keys match the lowercase
			// constants however they were typed.
			var name = option.Name.ToLowerInvariant();
			argument = argument.ToLowerInvariant();
			ValidateOption(argument, name);

			// A name that matches no case is ignored here after ValidateOption has run.
			switch (name)
			{
        case SourceKey:
					// Each connection option is validated as soon as it is read, not after all
					// options are in.
					sourceConnectionReader.ReadOption(option);
					sourceConnectionReader.Validate();
          break;
				case TargetKey:
					targetConnectionReader.ReadOption(option);
					targetConnectionReader.Validate();
          break;
				case SourceDatabaseKey:
          copyDatabaseOptions.SourceDatabase = option.Value;
          break;
        case TargetDatabaseKey:
          copyDatabaseOptions.TargetDatabase = option.Value;
					break;
				// data and recreate are flags: their presence alone sets the value, and the
				// option's value is not read.
				case DataKey:
          copyDatabaseOptions.IncludeData = true;
          break;
				case RecreateKey:
          copyDatabaseOptions.DropTargetDatabase = true;
          break;
        case OptionsKey:
          optionsReader.ReadOptions(option);
					break;
			}
		}

    public override IDictionary<string, string> GetOptionsDescription(string argument, CommandLineOutputFormatType formatType)
		{
			var options = base.GetOptionsDescription(argument, formatType);

      // The empty key carries the description of the command argument itself.
      options.Add("", SchemaToolsSR.CmdLineCopyDatabaseArgument);
			options.Add(SourceKey, SchemaToolsSR.CmdLineOptionSource + Environment.NewLine + Environment.NewLine + sourceConnectionReader.GetParametersDescription());
      options.Add(SourceDatabaseKey, SchemaToolsSR.CmdLineOptionSourceDatabase);
			options.Add(TargetKey, SchemaToolsSR.CmdLineOptionTarget + Environment.NewLine + Environment.NewLine + sourceConnectionReader.GetParametersDescription());
			options.Add(TargetDatabaseKey, SchemaToolsSR.CmdLineOptionTargetDatabase);      
			options.Add(DataKey, SchemaToolsSR.CmdLineOptionData);
			options.Add(RecreateKey, SchemaToolsSR.CmdLineOptionRecreate);
			options.Add(OptionsKey, SchemaToolsSR.CmdLineOptionOptions + optionsReader.GetOptionsDescription());

			return options;
		}

		public override IDictionary<string, string> GetArgumentsDescription()
		{
			var arguments = new Dictionary<string, string>(1);

			arguments.Add("copydatabase", SchemaToolsSR.CmdLineCopyDatabaseArgument);

			return arguments;
		}

		protected override string CheckForRequiredOptions(string argument)
    {
			// Both connections are built here and stored for DoWorkInternal. The source database
			// is required only when neither the sourcedatabase option nor the source connection
			// names one. In that case the missing option's key is returned; null means nothing is
			// missing.
			sourceDataConnection = sourceConnectionReader.GetConnection();
			targetDataConnection = targetConnectionReader.GetConnection();

			if (string.IsNullOrEmpty(copyDatabaseOptions.SourceDatabase) && string.IsNullOrEmpty(sourceDataConnection.Database))
      {
        return SourceDatabaseKey;
      }

			return null;
		}

		protected override int DoWorkInternal(ICommandLine commandLine)
		{
      OpenDataConnections();

      // Example: with no sourcedatabase option and a source connection to database Sales, Sales
      // becomes the source name. CheckForRequiredOptions has already ensured that this is not
      // empty.
      if (string.IsNullOrEmpty(copyDatabaseOptions.SourceDatabase))
        copyDatabaseOptions.SourceDatabase = sourceDataConnection.Database;

      // Must come after the line above, because the target name may be derived from the source
      // name.
      TargetDatabaseProcess();

			var runner = new DatabaseCopier(((CopyDatabaseOptions)schemaExportOptions).GetSchemaExportOptions(), sourceDataConnection, targetDataConnection);

			var task = runner.ExecuteAsync(cts.Token, this, this, copyDatabaseOptions);

			WaitForTaskInMessageLoop(task);

			try
			{
				// Wait rethrows any failure of the copy task wrapped in an AggregateException;
				// only on success is 100 percent reported.
				task.Wait();

				Report(100);
			}
			catch (AggregateException ex)
			{
				// The failure is flattened and unwrapped from a TargetInvocationException.
				// Cancellation and message exceptions are rethrown bare, so the caller receives
				// them directly; anything else rethrows the original AggregateException.
				var inner = ex.Flatten().InnerException;

				inner = ((inner as TargetInvocationException)?.InnerException) ?? inner;

				if (inner is OperationCanceledException || ServiceManager.GetService<IErrorReportService>().IsMessageException(this, inner))
					throw inner;
				else
					throw;
			}

			return 0;
		}

    private void OpenDataConnections()
    {
      try
      {
        sourceDataConnection.Open();
        targetDataConnection.Open();
      }
      catch (DbException ex)
      {
        // A database error on opening either connection becomes a CommandLineException with code
        // 40, carrying the driver's message.
        throw new CommandLineException(40, ex.Message, ex);
      }
    }

    private event EventHandler<EventArgs<FontSize>> SettingsApplied;

    /// <summary>
    /// Settles the target database name. With recreate set, an empty target defaults to the source
    /// name and the target server is not checked. Otherwise an explicit target that already exists,
    /// compared case-insensitively as a database name, raises an error naming the recreate option.
    /// With no explicit target, a free name is generated from the source name.
    /// </summary>
    private void TargetDatabaseProcess()
		{
			SettingsApplied = null;
      if (copyDatabaseOptions.DropTargetDatabase)
      {
        if (string.IsNullOrEmpty(copyDatabaseOptions.TargetDatabase))
          copyDatabaseOptions.TargetDatabase = copyDatabaseOptions.SourceDatabase;
        return;
      }

      var databases = targetDataConnection.GetDatabaseNames(false);

      var comparer = iocContainer.Resolve<ISchemaObjectNameConverter>();
      if (!string.IsNullOrEmpty(copyDatabaseOptions.TargetDatabase))
      {
        if (databases.Any(database => comparer.Compare(database, copyDatabaseOptions.TargetDatabase, ValidateOptions.IgnoreCase | ValidateOptions.Database) == 0))
        {
          throw new CommandLineException(12,
          string.Format(SchemaToolsSR.CmdLineCopyDatabaseNoRecreateSpecified, copyDatabaseOptions.TargetDatabase,
            RecreateKey));
        }
        return;
      }

      var newTarget = copyDatabaseOptions.SourceDatabase;
      int i = 0;

      // Example: source Sales, with Sales and Sales_copy both present. The first pass gives
      // Sales_copy; the second (i = 1) gives Sales_copy1, which is free, so the loop ends. Later
      // names are built from the source name, not appended, giving Sales_copy2, Sales_copy3 and so
      // on.
      while (databases.Any(database => comparer.Compare(database, newTarget, ValidateOptions.IgnoreCase | ValidateOptions.Database) == 0))
      {
        if (i == 0)
          newTarget = newTarget + "_copy";
        else
          newTarget = copyDatabaseOptions.SourceDatabase + "_copy" + i.ToString();

        i++;
      }

      copyDatabaseOptions.TargetDatabase = newTarget;
    }

    public void Report(int value)
    {
      var message = string.Format(SchemaToolsSR.CmdLineCopyDatabaseProgress, copyDatabaseOptions.SourceDatabase, copyDatabaseOptions.TargetDatabase, value);

      if (!string.IsNullOrEmpty(message))
      {
        // When called off the thread SyncInvoke serves, the write is posted with BeginInvoke,
        // which does not wait, so the message may appear after Report returns.
        if (ServiceManager.SyncInvoke.InvokeRequired)
        {
          ServiceManager.SyncInvoke.BeginInvoke(new Action(() =>
          {
            WriteProgressMessage(message, "");
          }), null);
        } else
        {
          WriteProgressMessage(message, "");
        }
      }
    }

    /// <summary>
    /// Only the message is written to the error output; sender and category are not used.
    /// </summary>
    void IExport.ReportError(CopyDatabaseItemModel sender, ErrorCategory category, string message)
    {
      Output.WriteError(message);
    }
  }
}
