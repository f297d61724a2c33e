using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.Win32;

namespace Devart.SytaTor.Integration.Services
{
  /// <summary>Keeps the tool windows' layout (SSMS19/WindowLayoutService).</summary>
  public interface ILayoutStorage
  {
    void RestoreLayout();

    void SaveLayout();
  }

  /// <summary>A module's tool window, by the id of its control's export.</summary>
  public class ToolWindowHolder
  {
    public ToolWindowHolder(Guid id, VsToolWindow window)
    {
      Id = id;
      Window = window;
    }

    public Guid Id { get; }

    public VsToolWindow Window { get; }
  }

  /// <summary>
  /// The add-in's windows in the host (the shell's IWindowService): the modules' tool windows (their controls'
  /// exports, shown in the package's panes of the same GUID) and the documents, in the host's window frames.
  /// </summary>
  public class PackageWindowService : IWindowService
  {
    protected readonly List<ToolWindowHolder> toolWindows = new List<ToolWindowHolder>();
    private readonly List<IWindow> windows = new List<IWindow>();
    private readonly Ssms.WindowLayoutManager layoutManager = new Ssms.DebugLayoutManager();
    private IWindow activeWindow;

    public PackageWindowService()
    {
      UIShell = (IVsUIShell)ServiceManager.GetService<IPackageIntegration>().GetService<SVsUIShell>();
    }

    internal IVsUIShell UIShell { get; }

    public event WindowEventHandler WindowCreated;
    public event WindowEventHandler WindowReady;
    public event DocumentWindowEventHandler WindowActiveViewChanged;
    public event WindowEventHandler WindowActivated;
    public event WindowEventHandler WindowDeactivated;
    public event WindowEventHandler WindowClosed;

    public IWindow ActiveDocumentWindow => FromFrame(VSConstants.VSSELELEMID.SEID_DocumentFrame);

    public IWindow ActiveWindow
    {
      get => FromFrame(VSConstants.VSSELELEMID.SEID_WindowFrame);
      set => value?.Activate();
    }

    /// <summary>Dialogs are owned by the host's dialog owner window.</summary>
    public IWin32Window DialogOwner
    {
      get
      {
        ErrorHandler.ThrowOnFailure(UIShell.GetDialogOwnerHwnd(out IntPtr handle));
        return new Owner(handle);
      }
    }

    /// <summary>The layout, which the debugger sets, is the host's debugging UI context while it is Debug.</summary>
    public WindowsLayout Layout
    {
      get => layoutManager.Layout;
      set => layoutManager.Layout = value;
    }

    public int Count => windows.Count;

    public object SyncRoot => windows;

    public bool IsSynchronized => false;

    /// <summary>A service that keeps the tool windows' layout restores it as it loads and saves it as it unloads.</summary>
    public void Load() => (this as ILayoutStorage)?.RestoreLayout();

    public void Unload()
    {
      (this as ILayoutStorage)?.SaveLayout();
      foreach (IWindow window in windows.ToArray())
        window.Dispose();
    }

    public IDocumentWindow CreateDocumentWindow(IDocument document) => CreateDocumentWindow(document, true);

    public IDocumentWindow CreateDocumentWindow(IDocument document, bool activate)
    {
      VsDocumentWindow window = new VsDocumentWindow(this, document);
      document.Window = window;
      window.OpenInitialView();
      Add(window);
      ShowWindowThreadSafe(window, activate);
      return window;
    }

    // The host's documents are its window frames: the add-in opens none as a dialog or a pane of another window.
    public IDocumentWindow CreateDocumentDialog(IDocument document) => throw new NotSupportedException();

    public void ShowDocumentDialog(IDocumentWindow documentWindow) => throw new NotSupportedException();

    public IDocumentWindow CreateDocumentWindowPane(IDocument document) => throw new NotSupportedException();

    public IToolWindow FindToolWindow(Guid windowId) => FindToolWindowInternal(windowId);

    /// <summary>The module's tool window of that id, made with its control the first time it is asked.</summary>
    protected VsToolWindow FindToolWindowInternal(Guid id)
    {
      VsToolWindow window = toolWindows.FirstOrDefault(h => h.Id == id)?.Window;
      if (window != null)
        return window;
      IExportDefinition export = FindExport<IToolWindowControl>((exportId, e) => exportId == id);
      if (export == null)
        return null;
      Control control = CreateExport<Control>(export);
      string name = export.GetProperty<string>("Name");
      string caption = (name == null ? null : export.GetProperty<Type>("Resource")?.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(null) as string) ?? name;
      window = new VsToolWindow(this, id, caption, control);
      if (control is IToolWindowControl toolWindowControl)
        toolWindowControl.Window = window;
      toolWindows.Add(new ToolWindowHolder(id, window));
      Add(window);
      return window;
    }

    /// <summary>The first export of the contract whose feature is available and whose id matches.</summary>
    internal static IExportDefinition FindExport<T>(Func<Guid, IExportDefinition, bool> match) => ServiceManager.GetService<IMefService>().GetExports<T>()
      .FirstOrDefault(e => Guid.TryParse(e.GetProperty<string>("Id"), out Guid id)
        && ServiceManager.Features.IsAvailable(e.GetProperty<string>("Feature")) && match(id, e));

    internal static T CreateExport<T>(IExportDefinition export) =>
      (T)Activator.CreateInstance(Assembly.Load(export.Assembly).GetType(export.Type, true), true);

    public void EnterModalMode(IntPtr exceptWindow) => ErrorHandler.ThrowOnFailure(UIShell.EnableModeless(0));

    public void LeaveModalMode() => ErrorHandler.ThrowOnFailure(UIShell.EnableModeless(1));

    public IWindow GetWindowFromControl(Control control)
    {
      for (Control current = control; current != null; current = current.Parent)
      {
        IWindow window = windows.FirstOrDefault(w => (w as IToolWindow)?.HostedControl == current
          || ((w as IDocumentWindow)?.ActiveView?.Control as Control) == current || (w as IStandaloneWindow)?.Window == current);
        if (window != null)
          return window;
      }
      return null;
    }

    /// <summary>The host's windows are shown on its main thread.</summary>
    public void ShowWindowThreadSafe(IWindow window, bool activate) => ThreadHelper.Generic.Invoke(() =>
    {
      if (activate)
        window.Activate();
      else
        window.ShowNoActivate();
    });

    public void RegisterWindow(IStandaloneWindow window)
    {
      window.Closed += (sender, e) => OnClosed(window);
      Add(window);
    }

    public void CopyTo(Array array, int index) => ((ICollection)windows).CopyTo(array, index);

    public IEnumerator GetEnumerator() => windows.ToArray().GetEnumerator();

    /// <summary>The root of the add-in's tool windows' layout in the user's registry (one subkey a window).</summary>
    protected RegistryKey GetKey(bool readOnly)
    {
      string path = ServiceManager.Shell.GetRegistryRoot() + "Layout";
      return readOnly ? Registry.CurrentUser.OpenSubKey(path, false) : Registry.CurrentUser.CreateSubKey(path);
    }

    /// <summary>Runs the action on each subkey named by a window's id; the key is closed after.</summary>
    protected static void ProcessRegistryKeys(RegistryKey key, Action<Guid, RegistryKey> action)
    {
      using (key)
      {
        foreach (string name in key?.GetSubKeyNames() ?? new string[0])
        {
          if (!Guid.TryParse(name, out Guid id))
            continue;
          using (RegistryKey subKey = key.OpenSubKey(name, false))
            action(id, subKey);
        }
      }
    }

    internal void OnActivated(IWindow window)
    {
      if (activeWindow == window)
        return;
      IWindow previous = activeWindow;
      activeWindow = window;
      if (previous != null)
        WindowDeactivated?.Invoke(previous);
      if (window is IDocumentWindow documentWindow)
        documentWindow.Document.OnActivate();
      else
        ((window as IToolWindow)?.HostedControl as IToolWindowControl)?.OnToolWindowActivated();
      WindowActivated?.Invoke(window);
    }

    internal void OnActiveViewChanged(IDocumentWindow window, IDocumentView view, IDocumentView oldView) =>
      WindowActiveViewChanged?.Invoke(window, view, oldView);

    /// <summary>A closed tool window is hidden, and shown again when asked; any other window is gone.</summary>
    internal void OnClosed(IWindow window)
    {
      if (!(window is IToolWindow))
        windows.Remove(window);
      if (activeWindow == window)
        activeWindow = null;
      WindowClosed?.Invoke(window);
    }

    private void Add(IWindow window)
    {
      windows.Add(window);
      WindowCreated?.Invoke(window);
      WindowReady?.Invoke(window);
    }

    /// <summary>The add-in's window of the host's active frame of that kind.</summary>
    private IWindow FromFrame(VSConstants.VSSELELEMID element)
    {
      IVsMonitorSelection selection = (IVsMonitorSelection)ServiceManager.GetService<IPackageIntegration>().GetService<SVsShellMonitorSelection>();
      ErrorHandler.ThrowOnFailure(selection.GetCurrentElementValue((uint)element, out object frame));
      return windows.OfType<HostFrameWindow>().FirstOrDefault(w => w.IsFrame(frame));
    }

    private sealed class Owner : IWin32Window
    {
      public Owner(IntPtr handle)
      {
        Handle = handle;
      }

      public IntPtr Handle { get; }
    }
  }
}
