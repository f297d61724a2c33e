/*
 * Registers the SQL Server implementations in the IoC container and supplies the SQL Server parts
 * of the script tools: command-line providers for running a script and for generating a schema
 * script, editor and generator classes for the "script" command line, settings pages, a restore
 * lexer, and a presenter that runs one script against several databases. The registrations in
 * Register let base wizards and editors resolve these classes by their base types. In the
 * multi-target feature, OnViewReady fills the shared view model with connections.
 * OnConnectionChanged or OnRefresh then load database names into its Targets collection. OnExecute
 * reads the script and runs it either as one combined document or as one document per checked
 * database. The command-line providers keep option values in fields that later hooks, such as
 * SetSpecificRestoreProperties and GetDatabaseName, consult.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.SytaTor;
using Devart.SytaTor.SchemaTools;
using Devart.SytaTor.SchemaTools.SqlServer;
using Devart.SytaTor.SqlServer;
using Devart.Data.SqlServer;
using SqlSchemaExport;
using Devart.SytaTor.Common;
using Devart.Common;
using Devart.SytaTor.SchemaTools.Internal;
using Devart.SytaTor.SchemaTools.Views;


namespace Devart.SytaTor.ScriptExecution.SqlServer
{
	/// <summary>
	/// The attribute marks the class as a module registration, and Register maps each concrete type
	/// to the base type or interface that other code resolves.
	/// </summary>
	[IocRegistration]
	public class IocModuleRegistration : IIocModuleRegistration
	{
		public void Register(IIocContainerBuilder builder)
		{
			// Restore jobs resolve the SQL Server variant, whose lexer and database-synonym rule
			// are defined at the end of this file.
			builder.Register<SqlRestore, Restore>();
			builder.Register<SqlSchemaExporter, SchemaExport>();
			// The Generate Script wizard's tree of the connection's objects (its "StructureHierarchy" property).
			builder.Register<Devart.Shell.Common.Hierarchy.External.DataConnectionHierarchy, IDataConnectionHierarchy>("StructureHierarchy");
			#region Execute Script
			builder.Register<SqlExecuteScriptWizard, ExecuteScriptWizard>();
			builder.Register<SqlCommandLineConnectionReader, Devart.SytaTor.SchemaTools.CopyDatabase.CommandLineConnectionReader>();
			// These two are registered under string names as well as base types, so a lookup by
			// that name gets the execute-script generator and parameters.
			builder.Register<ExecuteCommandLineGenerator, BaseCommandLineGenerator>("ExecuteCommandLineGenerator");
			builder.Register<ExecuteCommandLineParameters, BaseCommandLineParameters>("ExecuteCommandLineParameters");
			#endregion Execute Script
			// Generate Script's Save Command Line: the editor's model resolves its generator by the base type.
			builder.Register<SqlSchemaExportCommandLineGenerator, SchemaExportCommandLineGenerator>();

			#region run on multiple targets
			// These are the three parts of the multi-target run: the view, the presenter that
			// drives it, and the model they share.
			builder.Register<RunScriptOnMultipleTargetView, IRunScriptView>();
			builder.Register<RunScriptViewPresenter, IRunScriptViewPresenter>();
			builder.Register<RunScriptViewModel, IRunScriptViewModel>();
			#endregion
		}
	}
}

namespace SqlSchemaExport
{
	/// <summary>
	/// Handles the "execute" argument. Only the create-database option is read here, and every
	/// other option name goes to the base provider.
	/// </summary>
	[CommandLineProvider("execute", Feature = "SchemaExportCmd")]
	class SqlExecuteCommandLineProvider : 
		ExecuteCommandLineProvider
	{
		public SqlExecuteCommandLineProvider()
			: base(Constants.SqlProviderId)
		{
		}

		public override void ReadOption(string argument, ICommandLineOption option)
		{
			// Option names are matched case-insensitively, so "CB", "cb" and "CreateDatabase" all
			// reach the first case.
			switch (option.Name.ToLowerInvariant())
			{
				case "createdatabase":
				case "cb":
					// The flag is set only while the argument is "execute". For any other argument
					// the switch breaks without passing the option on to the base provider.
					if (argument == "execute")
					{
						createDatabase = true;
						return;
					}
					break;
				default:
					base.ReadOption(argument, option);
					return;
			}
		}

		protected override bool SetSpecificRestoreProperties(Restore restore)
		{
			// With the flag set, an explicit database option is required; without one, the method
			// throws a usage exception before restore is changed. It returns true whether or not
			// the flag is set.
			if (createDatabase)
			{
				if (string.IsNullOrEmpty(base.Database))
				{
					throw new CommandLineUsageException(DbErrorsRes.RequiredCmdLineOptionDatabase);
				}
				restore.CreateDbIfNotExists = createDatabase;
			}
			return true;
		}

		/// <summary>
		/// ReadOption sets this field and SetSpecificRestoreProperties reads it. It stays false
		/// unless the option came with the "execute" argument.
		/// </summary>
		private bool createDatabase;
	}
}
namespace Devart.SytaTor.SchemaTools.SqlServer
{
	/// <summary>
	/// Builds the command-line editor for Generate Script. Its main attribute name is the same
	/// "script" that the SQL Server provider answers to.
	/// </summary>
	public class SqlSchemaExportCmdEditorBuilder : SchemaExportCmdEditorBuilder
	{
		public SqlSchemaExportCmdEditorBuilder(IIocContainer container, SchemaExportCommandLineParameters parameters) :
			base(container, parameters)
		{
		}

		public override string MainAttributeName
		{
			get
			{
				return "script";
			}
		}

		protected override void InitializeModel(BaseCommandLineParameters parameters)
		{
			// The parameters must be SchemaExportCommandLineParameters; any other
			// BaseCommandLineParameters makes this cast throw InvalidCastException.
			this.Model = new SchemaExportCmdEditorBuilderModel(this.Container, (SchemaExportCommandLineParameters)parameters);
		}
	}

	/// <summary>Writes Generate Script's command line under the argument of the SQL Server provider, "script".</summary>
	public class SqlSchemaExportCommandLineGenerator : SchemaExportCommandLineGenerator
	{
		public SqlSchemaExportCommandLineGenerator(IIocContainer container, ConnectableCommandLineParameters parameters) :
			base(container, parameters)
		{
		}

		public override string MainArgument
		{
			get
			{
				return "script";
			}
		}
	}
}

namespace SqlSchemaExport
{
	/// <summary>
	/// Handles the "script" argument. It exports a schema script from the database named by the
	/// database option, or else by the connection string's initial catalog.
	/// </summary>
	[CommandLineProvider("script", Feature = "SchemaExportCmd")]
	class SqlScriptCommandLineProvider :
		SchemaExportCommandLineProvider
	{
		public SqlScriptCommandLineProvider()
			: base(Constants.SqlProviderId)
		{
			this.schemaExportProgress = Devart.SytaTor.SqlServer.MsSqlSR.DatabaseExportWizardDdlExportingDatabase;
			this.schemaExportArgument = "script";
		}

		public override string OperationDescription
		{
			get
			{
				return Devart.SytaTor.SqlServer.MsSqlSR.CommandLineProvider_SchemaExportOperationDescription;
			}
		}

		protected override string SchemaExportOptionGroupName
		{
			get
			{
				// This is the same key that SqlGenerateScriptsSettingsProvider declares in its
				// UserSettingsOption attribute.
				return "SqlServerGenerateScriptsWizard";
			}
		}

		public override IDictionary<string, string> GetOptionsDescription(string argument, CommandLineOutputFormatType format)
		{
			// The extra entries are added only for "script", compared ignoring case. The empty key
			// gets the same text that GetArgumentsDescription gives "script". IDictionary.Add
			// throws if the base already returned one of these keys.
			IDictionary<string, string> descriptions = base.GetOptionsDescription(argument, format);
			if (string.Compare(argument, "script", StringComparison.OrdinalIgnoreCase) == 0)
			{
				descriptions.Add(string.Empty, Devart.SytaTor.SqlServer.MsSqlSR.CommandLineBackupArgument);
				descriptions.Add("outputfile", Devart.SytaTor.SqlServer.MsSqlSR.CommandLineOptionOutputFile);
				descriptions.Add("projectfile", Devart.SytaTor.SqlServer.MsSqlSR.CommandLineOptionProjectFile);
				descriptions.Add("database", Devart.SytaTor.SqlServer.MsSqlSR.CommandLineOptionBackupDatabase);
			}
			return descriptions;
		}

		public override IDictionary<string, string> GetArgumentsDescription()
		{
			IDictionary<string, string> descriptions = new Dictionary<string, string>();
			descriptions.Add("script", Devart.SytaTor.SqlServer.MsSqlSR.CommandLineBackupArgument);
			return descriptions;
		}

		protected override void BeforeDoWork(ICommandLine commandLine)
		{
			base.BeforeDoWork(commandLine);
			// The base step runs first. The connection is opened only if it is still closed, so
			// the server information below is read from an open connection.
			if (!base.ConnectionSupport.IsOpen)
			{
				base.ConnectionSupport.Open();
			}
			// Servers whose version number is below 9000000 are refused with a message before any
			// export starts.
			if (base.ConnectionSupport.ServerInformation.ServerVersionNumber < 9000000)
			{
				throw new MessageException(Devart.SytaTor.SqlServer.MsSqlSR.SchemaExport_ServerNotSupported);
			}
		}

		protected override int DoWorkInternal(ICommandLine commandLine)
		{
			// This is an ordinal, case-sensitive test, unlike the one in GetOptionsDescription.
			// "script" exports, and any other argument falls back to the base DoWork.
			if (base.Argument == "script")
			{
				return base.Export();
			}
			return base.DoWork(commandLine);
		}

		protected override string GetDatabaseName(string connectionString)
		{
			// An explicit database option takes precedence over the connection string.
			if (!string.IsNullOrEmpty(base.Database))
			{
				return base.Database;
			}
			SqlConnectionStringBuilder builder;
			try
			{
				// Parsing is wrapped so that a malformed string surfaces as a MessageException
				// carrying the string and the parser's message, with the original exception as the
				// inner one.
				builder = new SqlConnectionStringBuilder(connectionString);
			}
			catch (ArgumentException ex)
			{
				throw new MessageException(string.Format(CultureInfo.InvariantCulture, DbErrorsRes.InvalidConnectionString, connectionString, ex.Message), ex);
			}
			// Example: "Data Source=srv;Initial Catalog=Shop" with no database option yields
			// "Shop". The same string without Initial Catalog ends in a usage exception asking for
			// the database option.
			if (string.IsNullOrEmpty(builder.InitialCatalog))
			{
				throw new CommandLineUsageException(DbErrorsRes.RequiredCmdLineOptionDatabase);
			}
			return builder.InitialCatalog;
		}
	}
}
namespace Devart.SytaTor.SchemaTools.SqlServer
{

#region RunScriptViewModel

	/// <summary>
	/// Holds the state shared by the multi-target view and its presenter. These are plain fields,
	/// and only the Targets collection itself raises change notifications.
	/// </summary>
	public class RunScriptViewModel : IRunScriptViewModel
	{
		public RunScriptViewModel()
		{
			// Targets is created once here and has a private setter, so loading clears and refills
			// this same instance rather than replacing it.
			this.Targets = new System.Collections.ObjectModel.ObservableCollection<TargetItem>();
		}

		public IDataConnectionSupport SelectedConnection
		{
			get
			{
				return this.selectedConnection;
			}
			set
			{
				this.selectedConnection = value;
			}
		}

		public IEnumerable<IDataConnectionSupport> AvailableConnections
		{
			get
			{
				return this.availableConnections;
			}
			set
			{
				this.availableConnections = value;
			}
		}

		public RunScriptMode ExecutionMode
		{
			get
			{
				return this.executionMode;
			}
			set
			{
				this.executionMode = value;
			}
		}

		public string ScriptFileName
		{
			get
			{
				return this.scriptFileName;
			}
			set
			{
				this.scriptFileName = value;
			}
		}

		public string DocumentName
		{
			get
			{
				return this.documentName;
			}
			set
			{
				this.documentName = value;
			}
		}

		public string TargetName
		{
			get
			{
				return this.targetName;
			}
			set
			{
				this.targetName = value;
			}
		}

		public System.Collections.ObjectModel.ObservableCollection<TargetItem> Targets
		{
			get
			{
				return this.targets;
			}
			private set
			{
				this.targets = value;
			}
		}

		private IDataConnectionSupport selectedConnection;
		private IEnumerable<IDataConnectionSupport> availableConnections;
		private RunScriptMode executionMode;
		private string scriptFileName;
		private string documentName;
		private string targetName;
		private System.Collections.ObjectModel.ObservableCollection<TargetItem> targets;
	}

#endregion RunScriptViewModel

#region RunScriptViewPresenter

	/// <summary>
	/// Drives the multi-target run. It fills the model when the view is ready, loads database names
	/// on connection change or refresh, and builds and starts query documents on execute. View and
	/// ViewModel must be set before any On method is called.
	/// </summary>
	public class RunScriptViewPresenter : IRunScriptViewPresenter
	{
		public IRunScriptView View
		{
			get
			{
				return this.view;
			}
			set
			{
				this.view = value;
			}
		}

		public IRunScriptViewModel ViewModel
		{
			get
			{
				return this.viewModel;
			}
			set
			{
				this.viewModel = value;
			}
		}

		public void OnExecute()
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc == null)
			{
				throw new InvalidOperationException();
			}

			//
			// get script text and documant name depending on how execution was invoked
			// - execute script document
			// - execute script file
			//

			string documentName;
			string script;
			Guid factoryId;

			// The file is read only when a name is set and it differs, ignoring case, from the
			// active document's own file. Otherwise the editor text is used, so unsaved edits in
			// the active document are what runs.
			if ( !string.IsNullOrEmpty(this.ViewModel.ScriptFileName)
				&& !this.ViewModel.ScriptFileName.Equals(doc.FileName, StringComparison.OrdinalIgnoreCase))
			{
				//
				// read file content
				//

				if (!global::System.IO.File.Exists(this.ViewModel.ScriptFileName))
				{
					// Errors are shown against the view when it is a Win32 window, and the method
					// then returns without running anything.
					ServiceManager.Messages.ShowError(this.View as global::System.Windows.Forms.IWin32Window,
						Devart.SytaTor.SqlServer.MsSqlSR.FileDesNotExistVerify);
					return;
				}
				try
				{
					// The file's encoding is detected first, and the text is then decoded with
					// that encoding.
					global::System.Text.Encoding e = Devart.Shell.Common.Utils.FileUtils.GetFileEncoding(this.ViewModel.ScriptFileName);

					script = global::System.IO.File.ReadAllText(this.ViewModel.ScriptFileName, e);
				}
				catch (Exception ex)
				{
					ServiceManager.Messages.ShowError(this.View as global::System.Windows.Forms.IWin32Window, ex);
					return;
				}
				factoryId = doc.EditorFactoryId;
				documentName = global::System.IO.Path.GetFileName(this.ViewModel.ScriptFileName);
			}
			else
			{
				//
				// get text from active script
				//

				ITextEditor textEditor = DocumentUtils.GetTextEditor(doc);
				// A document without a text editor yields an empty script, which still goes on to
				// execution.
				if (textEditor == null)
				{
					script = string.Empty;
				}
				else
				{
					script = textEditor.Text;
				}
				factoryId = doc.EditorFactoryId;
				documentName = doc.Name;
			}

			//
			// execute script
			//

			switch (this.ViewModel.ExecutionMode)
			{
				// MultiTargets builds one combined document with a USE block for each checked
				// database. SingleJob opens a separate document for each checked database. Any
				// other mode throws.
				case RunScriptMode.MultiTargets:
					this.ExecuteAsSingleDocument(documentName, factoryId, script);
					break;
				case RunScriptMode.SingleJob:
					this.ExecuteAsSeparateDocuments(documentName, factoryId, script);
					break;
				default:
					throw new InvalidOperationException();
			}
		}

		public async void OnRefresh()
		{
			if (this.ViewModel.SelectedConnection == null)
			{
				return;
			}

			// Checked names are saved before reloading because LoadTargetsAsync clears Targets.
			// They are reapplied in finally, so a failed load still restores whatever names are
			// present.
			List<string> checkedDatabases = this.GetCheckedTargets();

			this.View.BeginWait();
			try
			{
				await this.LoadTargetsAsync();
			}
			finally
			{
				this.RestoreCheckedTargets(checkedDatabases);
				this.View.EndWait();
			}
		}

		public void OnViewReady()
		{
			IDocument doc = ServiceManager.Documents.ActiveDocument;
			if (doc == null)
			{
				throw new InvalidOperationException();
			}

			// The active document's connection, if it has one, decides which entry is preselected.
			IDataConnectionSupport connectionSupport = null;
			IConnectable connectable = doc as IConnectable;
			if (connectable != null)
			{
				connectionSupport = connectable.ConnectionSupport;
			}

#pragma warning disable CS0612 // Type or member is obsolete
			IDataConnectionService connectionService = ServiceManager.GetService<IDataConnectionService>();
#pragma warning restore CS0612 // Type or member is obsolete
			List<IDataConnectionSupport> connectionSupports = new List<IDataConnectionSupport>(connectionService.Count);

			foreach (IDataConnection connection in connectionService)
			{
				connectionSupports.Add(connection.ConnectionSupport);
			}

			// all or some connections

			this.ViewModel.SelectedConnection = null;
			// Matching uses LoginEquivalentTo, so a listed connection with equivalent login
			// details is chosen. If none matches, the document's own connection is appended and
			// selected. With no document connection, nothing is selected.
			if (connectionSupport != null)
			{
				string connectionString = connectionSupport.ConnectionString;
				for (int i = 0; i < connectionSupports.Count; i++)
				{
					if (connectionSupports[i].LoginEquivalentTo(connectionString))
					{
						this.ViewModel.SelectedConnection = connectionSupports[i];
						break;
					}
				}
				if (this.ViewModel.SelectedConnection == null)
				{
					connectionSupports.Add(connectionSupport);
					this.ViewModel.SelectedConnection = connectionSupport;
				}
			}

			this.ViewModel.AvailableConnections = connectionSupports.ToArray();
			this.ViewModel.DocumentName = doc.Name;
			// New documents leave ScriptFileName unchanged, so only a saved document's file is
			// placed there.
			if (!doc.IsNew)
			{
				this.ViewModel.ScriptFileName = doc.FileName;
			}
			this.ViewModel.TargetName = GlossaryRes.Databases;
		}

		public async Task OnConnectionChanged()
		{
			if (this.ViewModel.SelectedConnection == null)
			{
				return;
			}

			this.View.BeginWait();
			try
			{
				await this.LoadTargetsAsync();
			}
			finally
			{
				this.View.EndWait();
			}
		}

		private Task LoadTargetsAsync()
		{
			// Runs on a task-pool thread with the view model passed as state. It opens the
			// selected connection if closed, then clears Targets and refills it in the order
			// GetDatabaseNames returns.
			Task task = Task.Factory.StartNew(delegate (object state)
			{
				IRunScriptViewModel runScriptViewModel = (IRunScriptViewModel)state;
				if (!runScriptViewModel.SelectedConnection.IsOpen)
				{
					runScriptViewModel.SelectedConnection.Open();
				}
				// The flag passed depends on whether the shell's IDE type is DevEnv.
				string[] databaseNames = runScriptViewModel.SelectedConnection.GetDatabaseNames(ServiceManager.Shell.IdeType == IdeType.DevEnv);
				runScriptViewModel.Targets.Clear();
				for (int i = 0; i < databaseNames.Length; i++)
				{
					runScriptViewModel.Targets.Add(new TargetItem
					{
						Name = databaseNames[i],
						IsSystem = RunScriptViewPresenter.IsSystemDatabase(databaseNames[i])
					});
				}
			}, this.ViewModel);
			return task;
		}

		/// <summary>
		/// Four names are matched ignoring case: "MASTER" and "TempDB" count as system databases,
		/// but "master2" does not.
		/// </summary>
		private static bool IsSystemDatabase(string name)
		{
			return string.Equals(name, "master", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(name, "tempdb", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(name, "model", StringComparison.OrdinalIgnoreCase)
				|| string.Equals(name, "msdb", StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Names are compared ordinally and case-sensitively. Each saved name checks only the first
		/// target with that name, and names no longer present are ignored.
		/// </summary>
		private void RestoreCheckedTargets(List<string> checkedNames)
		{
			for (int i = 0; i < checkedNames.Count; i++)
			{
				for (int j = 0; j < this.ViewModel.Targets.Count; j++)
				{
					if (string.Equals(checkedNames[i], this.ViewModel.Targets[j].Name, StringComparison.Ordinal))
					{
						this.ViewModel.Targets[j].Checked = true;
						break;
					}
				}
			}
		}

		private List<string> GetCheckedTargets()
		{
			List<string> names = new List<string>();
			for (int i = 0; i < this.ViewModel.Targets.Count; i++)
			{
				if (this.ViewModel.Targets[i].Checked)
				{
					names.Add(this.ViewModel.Targets[i].Name);
				}
			}
			return names;
		}

		/// <summary>
		/// Opens one query document per checked target, all with the same script and connection and
		/// that target passed as the database. Execution starts only after every document has
		/// opened. A document that isn't query-executable throws before any of them starts.
		/// </summary>
		private async void ExecuteAsSeparateDocuments(string documentName, Guid factoryId, string script)
		{
			List<IQueryExecutableDocument> documents = new List<IQueryExecutableDocument>();
			IIocContainer container = ServiceManager.GetContainer(this.ViewModel.SelectedConnection.Provider);
			IOpenDocumentProvider documentProvider = IocContainerExtentions.Resolve<IOpenDocumentProvider>(container, new object[0]);
			for (int i = 0; i < this.ViewModel.Targets.Count; i++)
			{
				if (this.ViewModel.Targets[i].Checked)
				{
					IDocument document = await documentProvider.OpenSqlDocumentAsync(script, this.ViewModel.SelectedConnection.ConnectionString, this.ViewModel.SelectedConnection.Provider, this.ViewModel.Targets[i].Name);
					// Example: document "deploy.sql" and target "Sales" give the base name "deploy
					// Sales" for the moniker.
					document.Name = DocumentUtils.GenerateSqlMoniker(string.Format("{0} {1}", global::System.IO.Path.GetFileNameWithoutExtension(documentName), this.ViewModel.Targets[i].Name), "Text");

					IQueryExecutableDocument queryExecutableDocument = document as IQueryExecutableDocument;

					if (queryExecutableDocument == null)
					{
						throw new InvalidOperationException("Can't execute script on active document");
					}
					documents.Add(queryExecutableDocument);
				}
			}
			for (int i = 0; i < documents.Count; i++)
			{
				documents[i]?.StartExecution();
			}
		}

		/// <summary>
		/// A single document on the selected connection holds the combined script, so its USE
		/// statements switch databases within one run.
		/// </summary>
		private async void ExecuteAsSingleDocument(string documentName, Guid factoryId, string script)
		{
			IIocContainer container = ServiceManager.GetContainer(this.ViewModel.SelectedConnection.Provider);
			IOpenDocumentProvider odp = IocContainerExtentions.Resolve<IOpenDocumentProvider>(container, new object[0]);

			IDocument doc = await odp.OpenSqlDocumentAsync(this.BuildMultiTargetScript(script), this.ViewModel.SelectedConnection.ConnectionString, this.ViewModel.SelectedConnection.Provider);

			// Example: "deploy.sql" becomes "deploy" before the moniker is generated.
			doc.Name = DocumentUtils.GenerateSqlMoniker(global::System.IO.Path.GetFileNameWithoutExtension(documentName), "Text");
			IQueryExecutableDocument queryExecutableDocument = doc as IQueryExecutableDocument;

			if (queryExecutableDocument == null)
			{
				throw new InvalidOperationException("Can't execute script on active document");
			}
			queryExecutableDocument.StartExecution();
		}

		/// <summary>
		/// For each checked target in list order, appends a header of 30 dashes, the converted name
		/// and 30 dashes, then a blank line, "USE name;", a "GO" line and the script. Every block
		/// after the first is preceded by two line breaks. With no checked targets the result is an
		/// empty string.
		/// </summary>
		private string BuildMultiTargetScript(string script)
		{
			ISchemaObjectNameConverter nameConverter = IocContainerExtentions.Resolve<ISchemaObjectNameConverter>(ServiceManager.GetContainer(this.ViewModel.SelectedConnection.Provider), new object[0]);
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 0; i < this.ViewModel.Targets.Count; i++)
			{
				if (this.ViewModel.Targets[i].Checked)
				{
					// The converter unquotes and then always quotes the name, and that one form
					// goes into both the header and the USE statement.
					string text = nameConverter.Validate(this.ViewModel.Targets[i].Name, ValidateOptions.AlwaysQuote | ValidateOptions.Unquote);
					if (stringBuilder.Length > 0)
					{
						stringBuilder.AppendLine().AppendLine();
					}
					stringBuilder.Append('-', 30).Append(text).Append('-', 30).AppendLine()
						.AppendLine()
						.Append("USE ")
						.Append(text)
						.Append(';')
						.AppendLine()
						.AppendLine("GO")
						.Append(script);
				}
			}
			return stringBuilder.ToString();
		}

		private IRunScriptView view;
		private IRunScriptViewModel viewModel;
	}

#endregion RunScriptViewPresenter
}
namespace SqlSchemaExport
{
	/// <summary>
	/// Declares the Generate Scripts options page. The class body is empty, so its behavior comes
	/// from UserSettingsProvider and these attributes.
	/// </summary>
	[UserSettingsProvider(Feature = "SchemaExportWizard")]
    [OptionsUserSettingsCategory]
    [UserSettingsOption("SqlServerGenerateScriptsWizard", Resource = typeof(MsSqlSR),
							Category = "Options", Name = "SqlGenerateScriptOptionPage",
							Description = "SqlGenerateScriptOptionsDescription", Order = 30)]
	class SqlGenerateScriptsSettingsProvider :
		UserSettingsProvider
	{
	}

	/// <summary>
	/// Follows the same pattern for the Generate Script As page, under the SchemaTools feature and
	/// with Order 40.
	/// </summary>
	[UserSettingsOption("SqlServerGenerateScriptAs", Resource = typeof(MsSqlSR),
							Category = "Options", Name = "SqlGenerateScriptAsOptionPage",
							Description = "SqlGenerateScriptAsOptionPage", Order = 40)]
	[OptionsUserSettingsCategory]
	[UserSettingsProvider(Feature = "SchemaTools")]
	class SqlGenerateScriptAsSettingsProvider :
		UserSettingsProvider
	{
	}
}
namespace Devart.SytaTor.SchemaTools.SqlServer
{
	/// <summary>
	/// An Execute Script wizard fixed to the SQL Server provider, with its own database caption and
	/// a warning on the script file page.
	/// </summary>
	public class SqlExecuteScriptWizard : ExecuteScriptWizard
	{
		public SqlExecuteScriptWizard()
		{
			this.ignoreAll = true;
			base.Provider = Constants.SqlProviderId;
			base.DatabaseCaption = MsSqlRes.SqlDataConnectionEditor_lbDatabase_Text;
		}

		protected override Devart.Shell.Wizards.WizardPage CreatePage()
		{
			Devart.Shell.Wizards.WizardPage page = base.CreatePage();
			// Only the page with Id "PageExecuteScriptFile" gets the warning. That page must be an
			// ExecuteScriptConnectionPage, or the cast throws.
			if (page.Id == "PageExecuteScriptFile")
			{
				((ExecuteScriptConnectionPage)page).WarningText = MsSqlSR.WarningExecuteToSchema;
			}
			return page;
		}
	}
}

namespace SqlSchemaExport
{
	class SqlRestore :
		Restore
	{
		/// <summary>
		/// The word "database" in any case, for example "DATABASE", counts as a synonym; every
		/// other name returns false.
		/// </summary>
		protected override bool IsDatabaseSynonym(string name)
		{
			return string.Equals(name, "database", StringComparison.InvariantCultureIgnoreCase);
		}

		protected override Lexer GetLexer(string text)
		{
			// Restore text is tokenized with the SQL keyword and symbol tables and with the three
			// behavior flags combined bitwise.
			return new Lexer(text, SqlLexerRules.Keywords, SqlLexerRules.Symbols, LexerBehavior.AllowToken | LexerBehavior.Sql2005Identifiers | LexerBehavior.Unicode);
		}
	}
}
