/*
 * Runs the integration as an async package that loads in the background. Initialization on the
 * main thread takes the DTE and shell, joins the host's begin-shutdown, subscribes to shell
 * property changes and loads the integration module. Once the shell reports it is initialized, the
 * subscription ends, the module finishes startup and the command target service is replaced by one
 * that routes through the module. Closing asks the module first, and disposal closes it.
 */
using Devart.SytaTor.Integration.Interop.Management;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.ComponentModel.Design;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.VisualStudio;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// Registration attributes for background loading and auto-load on the given UI context; the
  /// concrete package adds nothing to SqlVsPackage.
  /// </summary>
  [Microsoft.VisualStudio.Shell.PackageRegistration(UseManagedResourcesOnly = true, AllowsBackgroundLoading = true)]
  [Microsoft.VisualStudio.Shell.ProvideAutoLoad("E80EF1CB-6D64-4609-8FAA-FEACFD3BC89F", PackageAutoLoadFlags.BackgroundLoad)]
  [Microsoft.VisualStudio.Shell.InstalledProductRegistration("#200", "#202", "1.0.29.0", IconResourceID = 205)]
  [Guid("EC5E6241-A072-4554-96F2-06BFBA70310F")]
  public sealed class MonitorPackage : SqlVsPackage
  {
    public MonitorPackage()
    { }
  }

  public class SqlVsPackage : AsyncPackage, IVsShellPropertyEvents
  {
    /// <summary>
    /// Static, so the log and the resolver built from it are shared by every package instance.
    /// </summary>
    private static readonly Log _Log = IntegrationUtil.CreateLog();
    private static readonly AssemblyResolver _AssemblyResolver = new AssemblyResolver(_Log);
    private DTE2 _dte;
    private DTEEvents _dteEvents;
    private Devart.SytaTor.Integration.Interfaces.IIntegrationModule _integrationModule;
    private IVsShell _vsShell;
    /// <summary>
    /// Cookie from AdviseShellPropertyChanges, needed to unadvise.
    /// </summary>
    private uint _cookie;

    public SqlVsPackage()
    {
      _Log.TraceInformation("Entering constructor for: " + ToString());
    }

    /// <summary>
    /// On the main thread: takes the host's DTE and shell, listens to the shell's properties until it is
    /// initialized (OnShellPropertyChange) and to the host's shutdown (CacheIntegration), and starts the integration
    /// module.
    /// </summary>
    protected override async Task InitializeAsync(CancellationToken cancellationToken, IProgress<ServiceProgressData> progress)
    {
      await JoinableTaskFactory.SwitchToMainThreadAsync(cancellationToken);
      _dte = (DTE2)await GetServiceAsync(typeof(DTE));
      // The host's begin-shutdown asks the module to begin closing; the events object is kept so its handler stays joined.
      _dteEvents = _dte.Events.DTEEvents;
      _dteEvents.OnBeginShutdown += CacheIntegration;
      _vsShell = (IVsShell)await GetServiceAsync(typeof(SVsShell));
      // A failing HRESULT throws here, so the module is then not loaded.
      ErrorHandler.ThrowOnFailure(_vsShell.AdviseShellPropertyChanges(this, out _cookie));
      EnsureIntegrationModuleLoaded();
    }

    /// <summary>
    /// Returns 0 (S_OK) in every case; failures are logged and reported instead of reaching the
    /// shell.
    /// </summary>
    public int OnShellPropertyChange(int propid, object var)
    {
      try
      {
        if (propid == (int)__VSSPROPID4.VSSPROPID_ShellInitialized)
        {
          // Unsubscribed before startup so later property changes don't rerun it, even if startup
          // throws.
          _vsShell.UnadviseShellPropertyChanges(_cookie);
          OnShellInitialized();
        }
      }
      catch (Exception e)
      {
        _Log.TraceException(e);
        Devart.SytaTor.Integration.ErrorReportHelper.ProcessErrorReport(e, _Log, _dte);
      }

      return 0;
    }

    /// <summary>
    /// Swaps the package's IOleCommandTarget service for an IOleCommandTargetWithIntegrationService that wraps
    /// the original target.
    /// </summary>
    private void RegisterLocalizableServiceProvider()
    {
      SqlVsPackage sqlVsPackage = this;
      Type iOleCommandTargetType = typeof(IOleCommandTarget);
      _Log.TraceInformation("Try request IOleCommandTarget by type: " + iOleCommandTargetType.AssemblyQualifiedName);
      object oleCommandTarget = ((System.IServiceProvider)sqlVsPackage).GetService(iOleCommandTargetType);
      if (oleCommandTarget == null)
        _Log.TraceInformation("--IOleCommandTarget is null");
      if (!(oleCommandTarget is IOleCommandTarget))
        _Log.TraceInformation("--Service is not implementing " + iOleCommandTargetType.AssemblyQualifiedName + ". ServiceType: " + oleCommandTarget.GetType().AssemblyQualifiedName);
      // The wrapper takes the original target and the module, then is registered under
      // IOleCommandTarget in place of the original.
      Ssms.IOleCommandTargetWithIntegrationService service = new Ssms.IOleCommandTargetWithIntegrationService((IOleCommandTarget)oleCommandTarget, _integrationModule);
      ((IServiceContainer)sqlVsPackage).RemoveService(iOleCommandTargetType);
      ((IServiceContainer)sqlVsPackage).AddService(iOleCommandTargetType, service);
    }

    private void CacheIntegration()
    {
      // Nothing is closed when the shell marks its UI cache file as broken.
      if (Devart.Shell.ServiceManager.Shell.IsUICacheFileBroken)
        return;
      this._integrationModule?.BeginClose();
    }

    private void OnShellInitialized()
    {
      try
      {
        // using accepts null, so without a registered protector FinishStartup runs unguarded;
        // otherwise the returned object is disposed after it.
        using (Devart.Shell.ServiceManager.IsServiceRegistered<IGlobalSettingsProtector>() ? Devart.Shell.ServiceManager.GetService<IGlobalSettingsProtector>().ProtectGlobalSettings() : null)
        {
          this._integrationModule?.FinishStartup();
        }
      }
      catch (OperationCanceledException ex)
      {
      }
      // Cancelled startup is swallowed so the command target is still replaced; other exceptions
      // skip this and reach OnShellPropertyChange's handler.
      this.RegisterLocalizableServiceProvider();
    }

    protected override int QueryClose(out bool canClose)
    {
      // Without a module the base decides; if the module refuses, S_OK is returned with canClose
      // false and the base isn't consulted.
      if (this._integrationModule == null)
        return base.QueryClose(out canClose);
      this._integrationModule.QueryClose(out canClose);
      if (!canClose)
        return 0;
      return base.QueryClose(out canClose);
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      _AssemblyResolver.Dispose();
      // The module is closed after the base disposal and the field is cleared.
      if (this._integrationModule != null)
      {
        this._integrationModule.Close();
        this._integrationModule = null;
      }
      _AssemblyResolver.Dispose();
    }

    private void EnsureIntegrationModuleLoaded()
    {
      this._integrationModule = IntegrationModuleLoader.Load(Devart.SytaTor.Integration.SqlVsPackage._Log, _dte);
    }
  }
}
