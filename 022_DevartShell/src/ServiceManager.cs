/*
 * A static registry that maps service interface GUIDs to holders, creates services lazily on first
 * request and unloads them newest-first. Lookups, creation and registration lock
 * ServicesAndModulesSyncRoot, the same object the repository uses as its SyncRoot. GetService
 * finds the holder, has the repository produce an instance and stamps it with a rising order
 * number; it then calls IService.Load and raises ServiceCreated outside the lock.
 * UnloadAllServices sets a flag that blocks new creation, unloads the async-operation service
 * first and then the rest in reverse creation order. Failures go to a pluggable handler delegate,
 * with analytics or tracing as the fallback.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Devart.Common;
using Devart.Shell.Common;

namespace Devart.Shell
{
  public static class ServiceManager
  {
    /// <summary>
    /// Raised after a service is first created and loaded, with its interface GUID and instance;
    /// DoWhenServiceCreated subscribes storage objects to it.
    /// </summary>
    public static event ServiceCreatedEventHandler ServiceCreated;
    public static object ServicesAndModulesSyncRoot = new object();

    private static IWin32Window mainWindow;

    private static bool wasMainWindowEverCreated;
    /// <summary>
    /// Incremented for each created service; it orders the boot sequence that UnloadAllServices
    /// walks backwards, and it is reset to zero after unloading.
    /// </summary>
    private static int serviceOrderNumberCounter;
    private static ExceptionHandler handleExceptionDelegate;
    private static ExceptionHandler traceExceptionDelegate;
    private static System.Globalization.CultureInfo originalCulture;
    private static System.Globalization.RegionInfo originalRegionInfo;
    private static ServiceRepository serviceRepository = new ServiceRepository();
    /// <summary>
    /// Volatile because GetService reads it inside the lock while UnloadAllServices sets and clears
    /// it outside any lock.
    /// </summary>
    private static volatile bool isUnloading;
    private static IDispatcher syncInvoke;

    /// <summary>
    /// Captures the current culture as both working and original culture, then registers the
    /// repository itself as the IServiceContainer instance.
    /// </summary>
    static ServiceManager()
    {
      CultureInfo = System.Globalization.CultureInfo.CurrentCulture;
      OriginalCulture = CultureInfo;

      RegisterService<IServiceContainer>(serviceRepository);
    }

    public static System.Globalization.CultureInfo CultureInfo { get; set; }

    public static System.Globalization.CultureInfo OriginalCulture
    {
      get => originalCulture;
      set
      {
        originalCulture = value;
        try
        {
          // RegionInfo throws ArgumentException for neutral or invalid culture identifiers; the
          // region then becomes null instead of the setter failing.
          originalRegionInfo = new System.Globalization.RegionInfo(originalCulture.LCID);
        }
        catch (ArgumentException)
        {
          originalRegionInfo = null;
        }
      }
    }

    public static System.Globalization.RegionInfo OriginalRegionInfo
    {
      get => originalRegionInfo;
      set => originalRegionInfo = value;
    }

    public static ExceptionHandler HandleExceptionDelegate
    {
      get => handleExceptionDelegate;
      set => handleExceptionDelegate = value;
    }

    public static ExceptionHandler TraceExceptionDelegate
    {
      get => traceExceptionDelegate;
      set => traceExceptionDelegate = value;
    }

    public static IWin32Window MainWindow
    {
      get
      {
        // Falls back to a zero-handle window when none is set or the stored handle no longer names
        // a live window; a stored zero handle is kept.
        if (mainWindow == null || (mainWindow.Handle != IntPtr.Zero && !UnsafeNativeMethods.IsWindow(mainWindow.Handle)))
          mainWindow = new Win32Window(IntPtr.Zero);
        return mainWindow;
      }
      set
      {
        // Only a non-null value turns the flag on; setting null leaves it as it was.
        mainWindow = value;
        if (mainWindow != null)
          wasMainWindowEverCreated = true;
      }
    }

    public static bool WasMainWindowEverCreated => wasMainWindowEverCreated;

    public static IDispatcher SyncInvoke
    {
      get => syncInvoke;
      set => syncInvoke = value;
    }

    public static bool IsUnloading => isUnloading;

    public static void RegisterService<TInterface, TService>()
    {
      RegisterService(new ServiceHolder(typeof(TInterface), typeof(TService)));
    }

    /// <summary>
    /// The instance is stored as is, but it counts as loaded only after the first GetService stamps
    /// its order number and calls Load.
    /// </summary>
    public static void RegisterService<TInterface>(object instance)
    {
      RegisterService(new ServiceHolder(typeof(TInterface), instance));
    }

    public static T GetService<T>() where T : class
    {
      return (T)GetService(typeof(T).GUID);
    }

    public static object GetService(Guid serviceId)
    {
      if (serviceId == Guid.Empty)
      {
        throw new ArgumentException("The service ID cannot be empty.");
      }
      object service = null;
      try
      {
        lock (ServicesAndModulesSyncRoot)
        {
          ServiceHolder holder;
          // An unknown ID leaves holder null; a found but unloaded holder falls through with
          // service null so it is created below.
          service = serviceRepository.TryFindServiceById(serviceId, out holder) && holder.Loaded ? holder.Instance : null;

          // Returns the loaded instance, or null for an unregistered ID, without raising any
          // event.
          if (service != null || holder == null)
          {
            return service;
          }

          // While unloading nothing new is created, so service stays null and the check after the
          // try throws.
          if (!isUnloading)
          {
            service = serviceRepository.CreateService(holder);
            // The order number is assigned only after creation succeeds; if CreateService throws,
            // the counter is unchanged.
            holder.CreationOrderNumber = serviceOrderNumberCounter++;
          }
        }
        // Load and the ServiceCreated event run outside the lock, so their code may request other
        // services.
        if (service != null)
        {
          (service as IService)?.Load();
          OnServiceCreated(serviceId, service);
        }
      }
      catch (Exception ex)
      {
        // Any failure in creation, Load or event handlers is reported first, then surfaced as
        // OperationCanceledException with the original message and the original exception's inner
        // exception.
        HandleException(serviceRepository, ex);
        throw new OperationCanceledException(ex.Message, ex.InnerException);
      }
      // Reached with null when unloading prevented creation of a registered service.
      if (service == null && IsUnloading)
      {
        throw new InvalidOperationException($"The service {serviceId:B} cannot be loaded during unloading the service manager.");
      }
      return service;
    }

    /// <summary>
    /// Returns whatever instance a holder has, loaded or not, and never creates one; unknown IDs
    /// give null.
    /// </summary>
    public static object TryGetService(Guid serviceId)
    {
      lock (ServicesAndModulesSyncRoot)
      {
        return serviceRepository.TryFindServiceById(serviceId, out ServiceHolder holder) ? holder.Instance : null;
      }
    }

    /// <summary>
    /// Returns null and does nothing when T is not registered; otherwise the handle runs the action
    /// now if an instance exists or on T's first creation, and its Dispose runs the clean-up.
    /// </summary>
    public static IDisposable DoWhenServiceCreated<T>(Action<T> serviceCreatedAction, Action<T> cleanUpAction = null) where T : class
    {
      if (IsServiceRegistered<T>())
      {
        ServiceCreatedEventHandlerStorage<T> storage = new ServiceCreatedEventHandlerStorage<T>(serviceCreatedAction, cleanUpAction);
        storage.Subscribe();
        return storage;
      }

      return null;
    }

    public static T TryGetService<T>() where T : class
    {
      return (T)TryGetService(typeof(T).GUID);
    }

    public static bool IsServiceLoaded<T>() where T : class
    {
      lock (ServicesAndModulesSyncRoot)
      {
        // Same Loaded test as GetService, so a registered instance that was never requested
        // reports false.
        return serviceRepository.TryFindServiceById(typeof(T).GUID, out ServiceHolder holder) && holder.Loaded;
      }
    }

    public static bool IsServiceRegistered<T>() where T : class
    {
      return IsServiceRegistered(typeof(T).GUID);
    }

    public static bool IsServiceRegistered(Guid guid)
    {
      return serviceRepository.ContainsService(guid);
    }

    public static void UnloadService(Guid serviceId)
    {
      lock (ServicesAndModulesSyncRoot)
      {
        if (!serviceRepository.TryFindServiceById(serviceId, out ServiceHolder holder))
        {
          // Throws for an unknown ID; a known but unloaded holder only gets CanBeReplaced set.
          throw new InvalidOperationException(string.Format("The service {0} was not registered.", serviceId.ToString("B")));
        }
        UnloadService(holder);
      }
    }

    public static void UnloadAllServices(bool unregister = false)
    {
      // A call made while unloading is already in progress returns at once.
      if (isUnloading)
      {
        return;
      }
      isUnloading = true;
      try
      {
        IList<ServiceHolder> holders;
        ServiceHolder serviceMessagesToUserService;
        lock (ServicesAndModulesSyncRoot)
        {
          // The async-operation service is found up front so it can be unloaded before all others.
          serviceRepository.TryFindServiceById(typeof(IAsyncOperationService).GUID, out serviceMessagesToUserService);
          // Snapshot of loaded holders sorted by creation order, taken under the lock; e.g.
          // services created as 0, 1, 2 unload as 2, 1, 0. The async-operation service is in it
          // too, but unloading it again only sets CanBeReplaced.
          holders = (IList<ServiceHolder>)serviceRepository.GetBootSequenceOfServices();
        }
        if (serviceMessagesToUserService != null)
        {
          UnloadService(serviceMessagesToUserService);
        }

        for (int i = holders.Count - 1; i >= 0; i--)
        {
          UnloadService(holders[i].Identifier);
          if (unregister)
          {
            // With unregister each unloaded holder leaves the registry at once; the finally block
            // clears the rest, including never-loaded registrations.
            serviceRepository.Remove(holders[i].Identifier);
          }
        }

        // Without unregister every holder, loaded or not, may now be replaced by a later
        // registration of the same ID.
        if (!unregister)
        {
          lock (ServicesAndModulesSyncRoot)
          {
            foreach (ServiceHolder holder in serviceRepository)
            {
              holder.CanBeReplaced = true;
            }
          }
        }
      }
      finally
      {
        if (unregister)
        {
          serviceRepository.Clear();
        }

        // Runs even if an unload throws, so the counter restarts and creation is allowed again.
        serviceOrderNumberCounter = 0;
        isUnloading = false;
      }
    }

    public static void HandleException(object sender, Exception exception)
    {
      // With a handler set, the exception is wrapped with the current stack trace and handed on;
      // nothing is thrown here.
      if (handleExceptionDelegate != null)
      {
        handleExceptionDelegate(sender, new DirectHandledException(exception, Environment.StackTrace));
      }
      else
      {
        // Without a handler the exception is wrapped in one whose message reports the manager's
        // state, then tracked if an analytics instance exists, otherwise traced and thrown.
        Exception exception2 = new Exception(string.Format("IsUnloading = {0}, HandleExceptionDelegate is null = {1}, SyncInvoke is null = {2}, TraceExceptionDelegate is null = {3}", IsUnloading, HandleExceptionDelegate == null, SyncInvoke == null, TraceExceptionDelegate == null), exception);
        IAnalyticsService analyticsService = TryGetService<IAnalyticsService>();
        if (analyticsService != null)
        {
          analyticsService.Track(exception2, new { IsHandled = false, Id = Guid.Empty });
        }
        else
        {
          Tracer.WriteException(exception2);
          throw exception2;
        }
      }
    }

    public static void HandleExceptionThreadSafe(object sender, Exception exception)
    {
      // Marshals to the dispatcher's thread when SyncInvoke exists and reports that invoke is
      // required; otherwise handles on the calling thread.
      if (SyncInvoke?.InvokeRequired ?? false)
      {
        SyncInvoke.Invoke(() => HandleException(sender, exception));
      }
      else
      {
        HandleException(sender, exception);
      }
    }

    public static void TraceException(object sender, Exception exception)
    {
      traceExceptionDelegate?.Invoke(sender, exception);
    }

    private static void OnServiceCreated(Guid serviceId, object service)
    {
      ServiceCreated?.Invoke(serviceId, service);
    }

    private static void UnloadService(ServiceHolder holder)
    {
      // Marked replaceable before the Loaded check, so even a never-loaded holder can be
      // re-registered afterward.
      holder.CanBeReplaced = true;
      if (!holder.Loaded)
      {
        return;
      }

      // An instance that is not IService is just dropped, with no Unload call.
      if (!(holder.Instance is IService service))
      {
        holder.Instance = null;
        return;
      }

      try
      {
        service.Unload();
      }
      catch (Exception ex)
      {
        HandleException(service, ex);
      }
      finally
      {
        // Cleared even if Unload throws, which makes Loaded false while the old order number
        // stays.
        holder.Instance = null;
      }
    }

    private static void RegisterService(ServiceHolder serviceHolder)
    {
      lock (ServicesAndModulesSyncRoot)
      {
        // An existing ID is replaced only once an unload marked it replaceable; otherwise
        // registration throws, naming the instance type when loaded.
        if (serviceRepository.TryFindServiceById(serviceHolder.Identifier, out ServiceHolder oldHolder))
        {
          if (oldHolder.CanBeReplaced)
          {
            serviceRepository.ReplaceService(serviceHolder.Identifier, serviceHolder);
          }
          else
          {
            if (oldHolder.Loaded)
            {
              throw new InvalidOperationException(string.Format("The service {0} ID {1} is already registered.", oldHolder.Instance.GetType().FullName, oldHolder.Identifier.ToString("B")));
            }

            throw new InvalidOperationException(string.Format("The service {0} is already registered.", oldHolder.Identifier.ToString("B")));
          }
        }
        else
        {
          serviceRepository.RegisterService(serviceHolder);
        }
      }
    }

    #region Properties

    /// <summary>
    /// Each shortcut calls GetService, so the first read creates and loads the service.
    /// </summary>
    public static IShell Shell => ServiceManager.GetService<IShell>();

    public static IUIShell UIShell => ServiceManager.GetService<IUIShell>();

    public static IGlobalsService Globals => ServiceManager.GetService<IGlobalsService>();

    public static IIocContainer Container => ServiceManager.GetService<IIocContainer>();

    public static IFeaturesService Features => ServiceManager.GetService<IFeaturesService>();

    public static IWindowService Windows => ServiceManager.GetService<IWindowService>();

    public static IEventsService Events => ServiceManager.GetService<IEventsService>();

    public static ITextEditorService TextEditors => ServiceManager.GetService<ITextEditorService>();

    public static IDocumentService Documents => ServiceManager.GetService<IDocumentService>();

    public static ICommandService Commands => ServiceManager.GetService<ICommandService>();

    public static ICommandBarService CommandBars => ServiceManager.GetService<ICommandBarService>();

    public static IUIContextsService UIContexts => ServiceManager.GetService<IUIContextsService>();

    public static IOutputService Output => ServiceManager.GetService<IOutputService>();

    public static IStatusBarService StatusBar => ServiceManager.GetService<IStatusBarService>();

    public static IVisualStyleService VisualStyle => ServiceManager.GetService<IVisualStyleService>();

    public static IErrorListService ErrorList => ServiceManager.GetService<IErrorListService>();

    public static IPropertyBrowserService PropertyBrowser => ServiceManager.GetService<IPropertyBrowserService>();

    public static IOptionService Options => ServiceManager.GetService<IOptionService>();

    public static IHelpService Help => ServiceManager.GetService<IHelpService>();

    public static IMessageService Messages => ServiceManager.GetService<IMessageService>();

    public static IWaitService Wait => ServiceManager.GetService<IWaitService>();

    public static Debugger.IDebuggerService Debugger => ServiceManager.GetService<Debugger.IDebuggerService>();

    public static IFileChangeService FileChange => ServiceManager.GetService<IFileChangeService>();

    public static IAsyncOperationService AsyncOperations => ServiceManager.GetService<IAsyncOperationService>();

    public static IProjectService Projects => ServiceManager.GetService<IProjectService>();

    public static IModuleManager Modules => ServiceManager.GetService<IModuleManager>();

    public static IImageRepository Images => ServiceManager.GetService<IImageRepository>();

    public static IShortcutManager Shortcuts => ServiceManager.GetService<IShortcutManager>();

    public static IAnalyticsService Analytics => ServiceManager.GetService<IAnalyticsService>();

    #endregion Properties

    public static IIocContainer GetContainer(Guid providerId)
    {
      // Picks a provider's container by ID through the IIocContainer service's indexer.
      return GetService<IIocContainer>()[providerId];
    }

    /// <summary>
    /// One-shot bridge for DoWhenServiceCreated: runs the created-action once, at subscription or
    /// on the first matching ServiceCreated event, then unsubscribes.
    /// </summary>
    private sealed class ServiceCreatedEventHandlerStorage<TService> : IDisposable where TService : class
    {
      private bool isActionCalled;
      private bool isDisposed;
      private Action<TService> serviceCreatedAction;
      private Action<TService> cleanUpAction;

      public ServiceCreatedEventHandlerStorage(Action<TService> serviceCreatedAction, Action<TService> cleanUpAction)
      {
        this.serviceCreatedAction = serviceCreatedAction;
        this.cleanUpAction = cleanUpAction;
      }

      private void SetEventHandler(bool subscribe)
      {
        if (subscribe)
        {
          // A new delegate for the same instance method compares equal, so the later removal
          // detaches the handler added here.
          ServiceManager.ServiceCreated += new ServiceCreatedEventHandler(OnServiceCreated);
        }
        else
        {
          ServiceManager.ServiceCreated -= new ServiceCreatedEventHandler(OnServiceCreated);
        }
      }

      private void OnServiceCreated(Guid guid, object service)
      {
        // Events for other services are ignored; the handler unsubscribes in finally even if the
        // action throws.
        if (guid == typeof(TService).GUID)
        {
          try
          {
            this.CallAction((TService)service);
          }
          finally
          {
            SetEventHandler(false);
          }
        }
      }

      private void CallAction(TService service)
      {
        // The flag is set before invoking, so Dispose still runs clean-up if the action threw.
        this.isActionCalled = true;
        this.serviceCreatedAction?.Invoke(service);
      }

      public void Subscribe()
      {
        // TryGetService can return an instance that has not been loaded yet; the action then runs
        // with it at once.
        TService service = ServiceManager.TryGetService<TService>();
        if (service != null)
        {
          this.CallAction(service);
        }
        else
        {
          SetEventHandler(true);
        }
      }

      public void Dispose()
      {
        // Dispose works only once; clean-up runs only if the action ran and an instance of the
        // service still exists.
        if (!this.isDisposed)
        {
          this.isDisposed = true;
          SetEventHandler(false);
          if (this.isActionCalled && this.cleanUpAction != null)
          {
            TService service = ServiceManager.TryGetService<TService>();
            if (service != null)
            {
              this.cleanUpAction(service);
            }
          }
        }
      }
    }
  }
}
