using System;
using System.Reflection;
using Devart.Shell;
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualStudio.Shell;
using IOleServiceProvider = Microsoft.VisualStudio.OLE.Interop.IServiceProvider;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// The host's side of the add-in (SSMS19/PackageIntegration): registers the services that the host gives the
  /// add-in's shell, and hands on the host's own services.
  /// </summary>
  [System.Runtime.InteropServices.Guid("6C1C6B3B-3E0B-4C58-9B8A-0D7C2E54A1F3")]
  public interface IPackageIntegration
  {
    void Register();

    /// <summary>
    /// The host's service of that type: of an S… service type, the object that the caller casts to the service's
    /// interface (IVsShell of SVsShell), which it is not of the S… type; of a service's own interface, that.
    /// </summary>
    dynamic GetService<T>() where T : class;
  }

  public abstract class PackageIntegrationBase : IPackageIntegration, IServiceProvider
  {
    protected readonly DTE2 dte;
    protected readonly Guid guid;
    protected readonly AddIn addIn;

    protected PackageIntegrationBase(DTE2 application, Guid guid, AddIn addIn)
    {
      dte = application;
      this.guid = guid;
      this.addIn = addIn;
    }

    public abstract void Register();

    public dynamic GetService<T>() where T : class => ServiceProviderHelper.GetService<T, object>(dte);

    /// <summary>The host's services, for the shell's helpers that ask a service provider (VsShellUtilities).</summary>
    object IServiceProvider.GetService(Type serviceType) => ServiceProviderHelper.GetService(dte, serviceType);

    /// <summary>
    /// Registers a service of the host with the add-in's shell. A service that is started with the host
    /// (Initialize(AddIn, DTE2), as the tool window manager) is made and started now; any other when first asked.
    /// </summary>
    protected void RegisterService<TInterface, TService>() where TService : TInterface
    {
      MethodInfo initialize = typeof(TService).GetMethod("Initialize", new[] { typeof(AddIn), typeof(DTE2) });
      if (initialize == null)
      {
        ServiceManager.RegisterService<TInterface, TService>();
        return;
      }
      object service = Activator.CreateInstance(typeof(TService), true);
      initialize.Invoke(service, new object[] { addIn, dte });
      ServiceManager.RegisterService<TInterface>(service);
    }
  }

  /// <summary>The host's services, asked through its DTE (an OLE service provider).</summary>
  public static class ServiceProviderHelper
  {
    public static T GetService<T>(DTE2 dte) where T : class => GetService<T, T>(dte);

    public static TInterface GetService<TService, TInterface>(DTE2 dte) where TInterface : class => (TInterface)GetService(dte, typeof(TService));

    public static object GetService(DTE2 dte, Type serviceType)
    {
      using (ServiceProvider provider = new ServiceProvider((IOleServiceProvider)dte))
        return provider.GetService(serviceType);
    }
  }
}
