using System;
using System.Text;
using App.Launcher;
using Devart.Shell;
using EnvDTE80;

namespace Devart.SytaTor.Integration
{
  /// <summary>The add-in's start parameters: the product and the host (its DTE; null where no host runs).</summary>
  public class AddInInitParameters : ShellInitParameters
  {
    public AddInInitParameters(IProductInfo productInfo, DTE2 dte, Action registerHost) : base(productInfo)
    {
      DTE = dte;
      RegisterHost = registerHost;
    }

    public DTE2 DTE { get; }

    /// <summary>The host's version; Unknown where no host runs.</summary>
    public IdeTypeVersion IDETypeVersion => DTE == null ? IdeTypeVersion.Unknown : IdeTypeVersions.OfHost();

    /// <summary>Where no host runs, registers the services of the host's stand-in (stubs/Ssms's SsmsHost.Register).</summary>
    public Action RegisterHost { get; }
  }

  /// <summary>
  /// The add-in's shell: the program's shell (services, the product's licence question, the edition's features,
  /// the [IocRegistration] exports and the modules) with the host edition's features, which runs no command line.
  /// It reports the host's type (SSMS), opens files and editors in the host's documents (IUIShell) and shows its messages
  /// in message boxes and its notifications in windows.
  /// </summary>
  internal sealed class AddInShell : CommandLineApp, IUIShell
  {
    /// <summary>
    /// The host edition's features beside the command line's: those that the parts' modules, registrations and
    /// option pages ask for and that the package holds (tool window panes, menus, editor taggers).
    /// </summary>
    internal static readonly string[] HostFeatures =
    {
      "DataEditorModule", "DataGrid", "DataWindow", "DataExport", "Debugger", "DocumentHistory", "ExecutionHistory",
      "ExecutionListener", "FindInvalidObjects", "SchemaTools", "SchemaExportWizard", "ExecuteScript", "SchemaComparer",
      "CRUD", "CRUDSqlCompleteAddin", "OutlineRegions", "ExportToCsv", "ExecutionWarningsIgnoreCodeFragments",
      "ExecutionWarningsDynamicCategory", "SchemaExportCmd"
    };

    public AddInShell(AddInInitParameters parameters) : base(parameters)
    {
    }

    protected override bool RunsCommandLine => false;

    protected override CommandService CreateCommandService() => new VsCommandService(((AddInInitParameters)InitParameters).DTE);

    public override IdeType IdeType => IdeType.Ssms;

    protected override MessageService CreateMessageService() => new MessageService();

    protected override NotificationService CreateNotificationService() => new NotificationService();

    protected override void InitializeFeatures(IFeaturesContainer c)
    {
      ServiceManager.RegisterService<IUIShell>(this);
      base.InitializeFeatures(c);
      foreach (string feature in HostFeatures)
        c.AddFeature(feature);
      // The host's services (windows, documents, command bars), which the modules use as they load: in the host,
      // SSMS19/PackageIntegration's on the host's DTE; where none runs, the stand-in's.
      AddInInitParameters parameters = (AddInInitParameters)InitParameters;
      if (parameters.DTE == null)
      {
        parameters.RegisterHost?.Invoke();
        return;
      }
      SSMS19.PackageIntegration integration = new SSMS19.PackageIntegration(parameters.DTE, typeof(SqlVsPackage).GUID);
      ServiceManager.RegisterService<IPackageIntegration>(integration);
      integration.Register();
      integration.Register(ServiceManager.Container);
    }

    public bool IsProjectOpening => false;

    public bool OpenFile(string filePath, Encoding encoding) => OpenEditor(filePath, "Code", Guid.Empty, encoding, null, null) != null;

    public IDocumentWindow OpenEditor(string moniker, string view, Guid factoryId, Encoding encoding, IHierarchy hierarchy, INode node, bool activate = true)
    {
      IDocument document = ServiceManager.Documents.FindDocument(moniker)
        ?? ServiceManager.Documents.CreateDocument(moniker, view, factoryId, false, encoding, hierarchy, node);
      if (document == null)
        return null;
      // A document has no window until it is shown: the host makes its frame then.
      if (document.Window == null)
        return ServiceManager.Windows.CreateDocumentWindow(document, activate);
      if (activate)
        document.Window.Activate();
      return document.Window;
    }

    // The host (SSMS) opens no projects of the add-in, and no part asks for them.
    public bool OpenProject(string projectFilePath) => throw new NotSupportedException();

    public bool OpenProject(IProject project) => throw new NotSupportedException();

    public bool SaveProject(IProject project, SaveOptions saveOptions) => throw new NotSupportedException();

    public bool CloseProject(IProject project, SaveOptions saveOptions) => throw new NotSupportedException();

    public bool ShowNewItemDialog(string[] groups, IProject project, INode folder) => throw new NotSupportedException();

    public string[] SelectDocumentFilesViaOpenDialog(string initialDirectory, out Encoding encoding, string defaultFileFilter) => throw new NotSupportedException();

    public void OpenFilesViaOpenDialog(string initialDirectory, out Encoding encoding, string defaultFileFilter) => throw new NotSupportedException();
  }
}
