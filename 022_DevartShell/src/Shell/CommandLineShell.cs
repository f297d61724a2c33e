using System;
using System.Collections.Generic;
using System.Configuration;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Devart.Shell
{
  /// <summary>
  /// Shell of the console program. Start registers the shell and its services, has the product
  /// validate its licence and the edition register its features, loads the modules and command-line
  /// providers the features allow, then runs the provider named by the command-line argument and
  /// returns its exit code (also set as the process exit code).
  /// </summary>
  public class CommandLineShell : IShell, IModuleManager, IDisposable
  {
    private static readonly string[] SpecialArguments =
    {
      CommandLineConstants.CmdLineOptionUsage, CommandLineConstants.CmdLineOptionUsageShort, CommandLineConstants.CmdLineOptionArgfile,
      CommandLineConstants.CmdLineOptionQuietMode, CommandLineConstants.CmdLineOptionQuietModeShort
    };

    private readonly ShellInitParameters parameters;
    private readonly FeaturesService features = new FeaturesService();
    private readonly ConsoleOutput output = new ConsoleOutput();
    private readonly List<ILogger> loggers = new List<ILogger>();
    private readonly List<IModule> modules = new List<IModule>();
    private readonly Dictionary<Guid, IModule> moduleIds = new Dictionary<Guid, IModule>();
    private readonly List<IPersistProjectOptions> projectOptions = new List<IPersistProjectOptions>();
    private bool disposed;

    public CommandLineShell(ShellInitParameters parameters)
    {
      this.parameters = parameters;
    }

    public event IdeClosingEventHandler Closing;

    public event EventHandler Unload;

    public IProductInfo ProductInfo => parameters.ProductInfo;

    public IShellInitParameters InitParameters => parameters;

    public string ApplicationName => parameters.ApplicationName ?? ProductInfo.GetString(ProductInfoString.ProductName);

    /// <summary>The command line; a host's shell reports its host.</summary>
    public virtual IdeType IdeType => IdeType.CommandLine;

    public bool IsX86 => IntPtr.Size == 4;

    public bool IsUICacheFileBroken => false;

    public CultureInfo Culture => ServiceManager.CultureInfo;

    /// <summary>
    /// Runs the command line and returns the exit code.
    /// </summary>
    public int Start()
    {
      int exitCode = Run();
      Environment.ExitCode = exitCode;
      return exitCode;
    }

    /// <summary>False for a shell that another program hosts (the add-in's): it starts, and runs no provider.</summary>
    protected virtual bool RunsCommandLine => true;

    /// <summary>The shell's command service; a host's shell gives one that its own command targets reach too.</summary>
    protected virtual CommandService CreateCommandService() => new CommandService();

    /// <summary>The shell's messages: on the command line, written to its output; a host's shell shows them in windows.</summary>
    protected virtual MessageService CreateMessageService() => new MessageService(output);

    /// <summary>The shell's notifications: on the command line, written to its output; a host's shell shows them in windows.</summary>
    protected virtual NotificationService CreateNotificationService() => new NotificationService(output);

    protected virtual void InitializeFeatures(IFeaturesContainer container)
    {
      container.Clear();
    }

    private int Run()
    {
      ServiceManager.RegisterService<IShell>(this);
      ServiceManager.RegisterService<IModuleManager>(this);
      ServiceManager.RegisterService<IFeaturesService>(features);
      MefService mef = new MefService(GetType().Assembly, ProductInfo.GetType().Assembly);
      ServiceManager.RegisterService<IMefService>(mef);
      ServiceManager.ServiceCreated += LoadProjectOptions;
      RegisterServices();

      (ProductInfo as ILicenseInfo)?.ValidateLicense(false);

      ILogger logger = new CommandLineLogger();
      logger.Attach(output);
      loggers.Add(logger);
      try
      {
        InitializeFeatures(features);
      }
      catch (EditionNotRegisterException ex)
      {
        output.WriteError(ex.Message);
        return CommandLineExitCodes.NotSupportedFeature;
      }

      RegisterIocModules(mef);
      LoadModules(mef);
      CommandLineService commandLineService = new CommandLineService(mef, features);
      ServiceManager.RegisterService<ICommandLineService>(commandLineService);
      if (!RunsCommandLine)
        return CommandLineExitCodes.Success;

      ICommandLine commandLine = parameters.CommandLine ?? ParseProcessCommandLine();
      if (commandLine == null)
      {
        WriteHelp(commandLineService);
        return CommandLineExitCodes.UsageError;
      }
      return RunProvider(commandLineService, commandLine);
    }

    /// <summary>
    /// The shell's own services, new for each start and loaded when first asked for. The errors handed to
    /// ServiceManager.HandleException go to the error report service, which shows them through the message service.
    /// </summary>
    private void RegisterServices()
    {
      ServiceManager.RegisterService<IOptionService>(new OptionService());
      ServiceManager.RegisterService<IMessageService>(CreateMessageService());
      ServiceManager.RegisterService<INotificationService>(CreateNotificationService());
      ServiceManager.RegisterService<IGlobalsService>(new GlobalsService());
      ServiceManager.RegisterService<IVisualStyleService>(new VisualStyleService());
      ServiceManager.RegisterService<ICommandService>(CreateCommandService());
      ServiceManager.RegisterService<IOutputService>(new OutputService());
      ServiceManager.RegisterService<IWaitService>(new WaitService());
      ServiceManager.RegisterService<IEventsService>(new EventsService());
      ErrorReportService errorReport = new ErrorReportService();
      ServiceManager.RegisterService<IErrorReportService>(errorReport);
      ServiceManager.HandleExceptionDelegate = errorReport.HandleException;
      ServiceManager.RegisterService<IStatusBarService>(new StatusBarService());
      ServiceManager.RegisterService<IAsyncOperationService>(new AsyncOperationService());
      ServiceManager.RegisterService<IAnalyticsService>(new AnalyticsService());
      ServiceManager.RegisterService<ICategoryService>(new CategoryService());
      ServiceManager.RegisterService<IUIContextsService>(new UIContextsService());
      ServiceManager.RegisterService<IProjectService>(new ProjectService());
      ServiceManager.RegisterService<IFileChangeService>(new FileChangeService());
      ServiceManager.RegisterService<ITextCompareService>(new TextCompareService());
      ServiceManager.RegisterService<IShortcutManager>(new ShortcutManager());
      ServiceManager.RegisterService<IImageRepository>(new Common.ImageRepository.ImageRepository());
      IocContainer.Container container = new IocContainer.Container { RemoveResolvedModule = false };
      container.SetDefaultNativeContainer();
      ServiceManager.RegisterService<IIocContainer>(container);
    }

    /// <summary>
    /// Runs the [IocRegistration] exports that the edition's features allow on the shell's container.
    /// </summary>
    private void RegisterIocModules(IMefService mef)
    {
      foreach (MefService.ExportDefinitionInfo export in mef.GetExports<IIocModuleRegistration>().OfType<MefService.ExportDefinitionInfo>())
      {
        if (features.IsAvailable(export.GetProperty<string>("Feature")))
          ((IIocModuleRegistration)Activator.CreateInstance(export.PartType, true)).Register(ServiceManager.Container);
      }
    }

    private void LoadModules(IMefService mef)
    {
      foreach (MefService.ExportDefinitionInfo export in mef.GetExports<IModule>().OfType<MefService.ExportDefinitionInfo>())
      {
        // The shell itself is exported as a module; it is already running.
        if (!typeof(IModule).IsAssignableFrom(export.PartType) || typeof(CommandLineShell).IsAssignableFrom(export.PartType))
          continue;
        if (!features.IsAvailable(export.GetProperty<string>("Feature")))
          continue;
        IModule module = (IModule)Activator.CreateInstance(export.PartType, true);
        module.Attach();
        // Setup registers the module's services (e.g. the text editor service).
        module.Setup();
        modules.Add(module);
        moduleIds[new Guid(export.GetProperty<string>("Id"))] = module;
      }
      // Then each module adds its commands to the command service, once every module's services are registered.
      foreach (IModule module in modules)
        module.InitializeCommands();
    }

    /// <summary>
    /// A service that keeps project options (the debugger's breakpoints and watches, the editors' bookmarks) reads
    /// them, when it is created, from where the options are kept: Options/&lt;its class&gt;.xml, whose root element
    /// it is handed, as it reads the children of the element it is given up to its end.
    /// </summary>
    private void LoadProjectOptions(Guid serviceId, object service)
    {
      if (!(service is IPersistProjectOptions persistable))
        return;
      projectOptions.Add(persistable);
      string path = OptionService.GetFilePath(service.GetType().Name);
      if (!File.Exists(path))
        return;
      using (XmlTextReader reader = new XmlTextReader(path))
      {
        reader.MoveToContent();
        persistable.LoadProjectOptions(reader);
      }
    }

    /// <summary>
    /// Each such service writes its project options into its own root element; one that has none to keep leaves no file.
    /// </summary>
    private void SaveProjectOptions()
    {
      foreach (IPersistProjectOptions persistable in projectOptions)
      {
        string path = OptionService.GetFilePath(persistable.GetType().Name);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        bool saved;
        using (XmlTextWriter writer = new XmlTextWriter(path, Encoding.UTF8))
        {
          writer.WriteStartElement("ProjectOptions");
          saved = persistable.SaveProjectOptions(writer);
          writer.WriteEndElement();
        }
        if (!saved)
          File.Delete(path);
      }
      projectOptions.Clear();
    }

    public bool IsModuleRegistered(Guid moduleId) => moduleIds.ContainsKey(moduleId);

    /// <summary>The loaded module of that id (its [Module] attribute); null when no such module was loaded.</summary>
    public IModule LoadModule(Guid moduleId) => moduleIds.TryGetValue(moduleId, out IModule module) ? module : null;

    /// <summary>
    /// Parses the process arguments; with /argfile:path the arguments are read from that file.
    /// Returns null when the line can't be parsed.
    /// </summary>
    private ICommandLine ParseProcessCommandLine()
    {
      string[] args = Environment.GetCommandLineArgs();
      string executable = CommandLine.AddQuotes(args[0]);
      string line = string.Join(" ", args.Select(a => a.Length == 0 ? "\"\"" : CommandLine.AddQuotes(a)));
      string argFile = CommandLine.GetFilepathWithArgumentLine(line);
      if (argFile.Length > 0)
        line = executable + " " + File.ReadAllText(argFile);

      CommandLine commandLine = new CommandLine('/', ':', SpecialArguments);
      if (!commandLine.Parse(line))
        return null;
      parameters.CommandLine = commandLine;
      return commandLine;
    }

    private int RunProvider(ICommandLineService service, ICommandLine commandLine)
    {
      bool help = commandLine.HasOption(CommandLineConstants.CmdLineOptionUsage) || commandLine.HasOption(CommandLineConstants.CmdLineOptionUsageShort);
      ICommandLineProvider provider = service.GetCommandLineProvider(commandLine.Argument);
      if (provider == null)
      {
        if (!string.IsNullOrEmpty(commandLine.Argument))
          output.WriteError(string.Format(CultureInfo.CurrentCulture, "Unknown argument: /{0}", commandLine.Argument));
        WriteHelp(service);
        return help && string.IsNullOrEmpty(commandLine.Argument) ? CommandLineExitCodes.Success : CommandLineExitCodes.UsageError;
      }

      provider.Initialize(output);
      if (help)
      {
        WriteProviderHelp(provider, commandLine.Argument);
        return CommandLineExitCodes.Success;
      }

      ConsoleCancelEventHandler cancelHandler = (sender, e) =>
      {
        e.Cancel = true;
        provider.CancelAsync();
      };
      Console.CancelKeyPress += cancelHandler;
      try
      {
        provider.ValidateCommamdLine(commandLine);
        output.StartOperation(provider.OperationDescription);
        int exitCode = provider.DoWork(commandLine);
        output.FinishOperation(provider.OperationDescription);
        return exitCode;
      }
      catch (CommandLineUsageException ex)
      {
        output.WriteError(ex.Message);
        WriteProviderHelp(provider, commandLine.Argument);
        return ex.ExitCode;
      }
      catch (CommandLineException ex)
      {
        output.WriteError(ex.Message);
        return ex.ExitCode;
      }
      catch (Exception ex) when (ex is OperationCanceledException || ex.InnerException is OperationCanceledException)
      {
        return CommandLineExitCodes.CtrlBreak;
      }
      catch (Exception ex)
      {
        output.WriteError(ex.GetBaseException().Message);
        return CommandLineExitCodes.UnhandledException;
      }
      finally
      {
        Console.CancelKeyPress -= cancelHandler;
      }
    }

    private void WriteHelp(ICommandLineService service)
    {
      Dictionary<string, string> arguments = new Dictionary<string, string>();
      foreach (string name in service.Arguments.OrderBy(n => n, StringComparer.OrdinalIgnoreCase))
      {
        ICommandLineProvider provider = service.GetCommandLineProvider(name);
        provider.Initialize(output);
        foreach (KeyValuePair<string, string> pair in provider.GetArgumentsDescription())
          arguments["/" + pair.Key] = pair.Value;
      }

      CommandLineOutputFormatter formatter = new CommandLineOutputFormatter();
      formatter.AppendFormat(CultureInfo.CurrentCulture, "Usage: {0} /<argument> [/<option>[:<value>] ...]", ExecutableName).AppendLine().AppendLine();
      formatter.AppendLine("Arguments:");
      formatter.AppendLine(formatter.FormatOptionsDescription(arguments, null));
      output.WriteMessage(formatter.ToString());
    }

    private void WriteProviderHelp(ICommandLineProvider provider, string argument)
    {
      Dictionary<string, string> options = provider.GetOptionsDescription(argument, CommandLineOutputFormatType.NoFormat)
        .ToDictionary(pair => "/" + pair.Key, pair => pair.Value);

      CommandLineOutputFormatter formatter = new CommandLineOutputFormatter();
      formatter.AppendFormat(CultureInfo.CurrentCulture, "Usage: {0} /{1} [/<option>[:<value>] ...]", ExecutableName, argument).AppendLine().AppendLine();
      formatter.AppendLine("Options:");
      formatter.AppendLine(formatter.FormatOptionsDescription(options, provider.GetSamples(argument, null, CommandLineOutputFormatType.NoFormat)));
      output.WriteMessage(formatter.ToString());
    }

    private string ExecutableName => Path.GetFileName(GetType().Assembly.Location);

    public void Restart()
    {
      throw new NotSupportedException();
    }

    public string GetDirectory(ShellDirectoryType type)
    {
      switch (type)
      {
        case ShellDirectoryType.ApplicationData:
          return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), parameters.ConfigFolderName ?? ApplicationName);
        case ShellDirectoryType.CommonApplicationData:
          return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), parameters.ConfigFolderName ?? ApplicationName);
        case ShellDirectoryType.User:
          return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), parameters.ConfigFolderName ?? ApplicationName);
        default:
          return Path.GetTempPath();
      }
    }

    public string GetRegistryRoot()
    {
      return parameters.RegistryRoot;
    }

    public string GetConfigurationSetting(string settingName)
    {
      return ConfigurationManager.AppSettings[settingName];
    }

    /// <summary>Asks the Closing handlers; false when one of them cancels.</summary>
    public bool QueryClose()
    {
      bool cancel = false;
      Closing?.Invoke(ref cancel);
      return !cancel;
    }

    /// <summary>
    /// Detaches the modules, stops the loggers and unloads the services, so another shell can be
    /// started in the same process.
    /// </summary>
    public void Dispose()
    {
      if (disposed)
        return;
      disposed = true;

      QueryClose();
      ServiceManager.ServiceCreated -= LoadProjectOptions;
      SaveProjectOptions();
      foreach (IModule module in modules)
        module.Detach();
      modules.Clear();
      moduleIds.Clear();
      Unload?.Invoke(this, EventArgs.Empty);
      foreach (ILogger logger in loggers)
        logger.Shutdown();
      loggers.Clear();
      // The services' own errors as they unload go where they went before the shell started.
      ServiceManager.HandleExceptionDelegate = null;
      ServiceManager.UnloadAllServices();
    }
  }
}
