// Stand-in for the host (SSMS): its window service, for runs and tests here. Tool windows and document
// windows are plain WinForms forms hosting the control they are given; there is no docking or layout.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Shell;

namespace Ssms
{
  /// <summary>
  /// Keeps the host's windows, tracks the active one and finds a tool window by its
  /// <see cref="ToolWindowAttribute"/> export, creating it on first request.
  /// </summary>
  public sealed class WindowService : IWindowService
  {
    private readonly List<IWindow> windows = new List<IWindow>();
    private readonly List<Form> disabledForms = new List<Form>();
    private IWindow activeWindow;
    private IDocumentWindow activeDocumentWindow;

    public event WindowEventHandler WindowCreated;
    public event WindowEventHandler WindowReady;
    public event DocumentWindowEventHandler WindowActiveViewChanged;
    public event WindowEventHandler WindowActivated;
    public event WindowEventHandler WindowDeactivated;
    public event WindowEventHandler WindowClosed;

    public IWindow ActiveDocumentWindow => activeDocumentWindow;

    public IWindow ActiveWindow
    {
      get => activeWindow;
      set => value?.Activate();
    }

    /// <summary>
    /// Dialogs are owned by the host's main window.
    /// </summary>
    public IWin32Window DialogOwner => ServiceManager.MainWindow;

    public WindowsLayout Layout { get; set; }

    public int Count => windows.Count;

    public object SyncRoot => windows;

    public bool IsSynchronized => false;

    public void Load()
    {
    }

    public void Unload()
    {
      foreach (IWindow window in windows.ToArray())
        window.Dispose();
      windows.Clear();
    }

    public IDocumentWindow CreateDocumentWindow(IDocument document) => CreateDocumentWindow(document, true);

    public IDocumentWindow CreateDocumentWindow(IDocument document, bool activate)
    {
      DocumentWindow window = new DocumentWindow(this, document);
      // The document's view callbacks read its window, so it is set before the first view opens.
      document.Window = window;
      window.OpenInitialView();
      Add(window);
      if (activate)
        window.Activate();
      else
        window.ShowNoActivate();
      return window;
    }

    public IToolWindow FindToolWindow(Guid windowId)
    {
      IToolWindow window = windows.OfType<IToolWindow>().FirstOrDefault(w => w.Id == windowId);
      if (window != null)
        return window;

      IExportDefinition export = ServiceManager.GetService<IMefService>().GetExports<IToolWindowControl>()
        .FirstOrDefault(e => Guid.TryParse(e.GetProperty<string>("Id"), out Guid id) && id == windowId
          && ServiceManager.Features.IsAvailable(e.GetProperty<string>("Feature")));
      if (export == null)
        return null;

      Type type = Assembly.Load(export.Assembly).GetType(export.Type, true);
      ToolWindow toolWindow = null;
      // As in the host, the window's control is made when it is first asked for (shown), not with the window.
      toolWindow = new ToolWindow(this, windowId, GetCaption(export), () =>
      {
        Control control = (Control)Activator.CreateInstance(type, true);
        if (control is IToolWindowControl toolWindowControl)
          toolWindowControl.Window = toolWindow;
        return control;
      });
      Add(toolWindow);
      return toolWindow;
    }

    public void EnterModalMode(IntPtr exceptWindow)
    {
      foreach (Form form in windows.OfType<Form>())
      {
        if (form.Enabled && (!form.IsHandleCreated || form.Handle != exceptWindow))
        {
          form.Enabled = false;
          disabledForms.Add(form);
        }
      }
    }

    public void LeaveModalMode()
    {
      foreach (Form form in disabledForms)
        form.Enabled = true;
      disabledForms.Clear();
    }

    public IDocumentWindow CreateDocumentDialog(IDocument document) => throw new NotSupportedException("The host stand-in has no document dialogs.");

    public void ShowDocumentDialog(IDocumentWindow documentWindow) => throw new NotSupportedException("The host stand-in has no document dialogs.");

    public IDocumentWindow CreateDocumentWindowPane(IDocument document) => throw new NotSupportedException("The host stand-in has no document panes.");

    public IWindow GetWindowFromControl(Control control)
    {
      for (Control current = control; current != null; current = current.Parent)
      {
        if (current is IWindow window && windows.Contains(window))
          return window;
      }
      return null;
    }

    public void ShowWindowThreadSafe(IWindow window, bool activate)
    {
      if (window is Control control && control.InvokeRequired)
        control.Invoke(() => ShowWindowThreadSafe(window, activate));
      else if (activate)
        window.Activate();
      else
        window.ShowNoActivate();
    }

    public void RegisterWindow(IStandaloneWindow window)
    {
      windows.Add(window);
      window.Closed += (sender, e) => OnClosed(window);
      WindowCreated?.Invoke(window);
      WindowReady?.Invoke(window);
    }

    public void CopyTo(Array array, int index) => ((ICollection)windows).CopyTo(array, index);

    public IEnumerator GetEnumerator() => windows.ToArray().GetEnumerator();

    internal void OnActivated(IWindow window)
    {
      if (activeWindow == window)
        return;
      IWindow previous = activeWindow;
      activeWindow = window;
      if (window is IDocumentWindow documentWindow)
        activeDocumentWindow = documentWindow;
      if (previous != null)
        WindowDeactivated?.Invoke(previous);
      (window as HostWindow)?.OnHostActivated();
      WindowActivated?.Invoke(window);
    }

    internal void OnActiveViewChanged(IDocumentWindow window, IDocumentView view, IDocumentView oldView)
    {
      WindowActiveViewChanged?.Invoke(window, view, oldView);
    }

    internal void OnClosed(IWindow window)
    {
      if (!windows.Remove(window))
        return;
      if (activeWindow == window)
        activeWindow = null;
      if (activeDocumentWindow == window)
        activeDocumentWindow = windows.OfType<IDocumentWindow>().LastOrDefault();
      WindowClosed?.Invoke(window);
    }

    internal void Add(IWindow window)
    {
      windows.Add(window);
      WindowCreated?.Invoke(window);
      WindowReady?.Invoke(window);
    }

    /// <summary>
    /// The caption is the Resource type's static property named by Name, else Name itself.
    /// </summary>
    private static string GetCaption(IExportDefinition export)
    {
      string name = export.GetProperty<string>("Name");
      PropertyInfo property = name == null ? null : export.GetProperty<Type>("Resource")?.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
      return property?.GetValue(null) as string ?? name;
    }
  }

  /// <summary>
  /// A host window: a form showing one control, with the caption, help context and selection that
  /// the host keeps for each window.
  /// </summary>
  public abstract class HostWindow : Form, IWindow, ISelectedObjectsContainer
  {
    protected readonly WindowService service;

    protected HostWindow(WindowService service)
    {
      this.service = service;
      Size = new System.Drawing.Size(640, 480);
    }

    public string Caption
    {
      get => Text;
      set => Text = value;
    }

    public IHelpContext HelpContext { get; set; }

    public object SelectedObject { get; set; }

    public ICollection SelectedObjects { get; set; }

    public new void Activate()
    {
      Show();
      base.Activate();
      service.OnActivated(this);
    }

    public new bool Close()
    {
      base.Close();
      return IsDisposed || !Visible;
    }

    public void ShowNoActivate()
    {
      if (!Visible)
        Show();
    }

    protected override void OnActivated(EventArgs e)
    {
      base.OnActivated(e);
      service.OnActivated(this);
    }

    /// <summary>
    /// Called when the window becomes the active one.
    /// </summary>
    internal virtual void OnHostActivated()
    {
    }

    protected void Host(Control control)
    {
      Controls.Clear();
      if (control == null)
        return;
      control.Dock = DockStyle.Fill;
      Controls.Add(control);
    }
  }

  /// <summary>
  /// A tool window: closing hides it, as the host keeps its tool windows for the next request.
  /// </summary>
  public sealed class ToolWindow : HostWindow, IToolWindow
  {
    private Func<Control> createControl;
    private Control control;

    public ToolWindow(WindowService service, Guid id, string caption, Control control) : this(service, id, caption, () => control)
    {
    }

    public ToolWindow(WindowService service, Guid id, string caption, Func<Control> createControl) : base(service)
    {
      Id = id;
      Text = caption;
      this.createControl = createControl;
    }

    public Guid Id { get; }

    public Control HostedControl
    {
      get
      {
        if (createControl != null)
        {
          Func<Control> create = createControl;
          createControl = null;
          control = create();
          Host(control);
        }
        return control;
      }
    }

    public bool IsControlCreated => control != null && control.IsHandleCreated;

    protected override void OnLoad(EventArgs e)
    {
      _ = HostedControl;
      base.OnLoad(e);
    }

    public string FullCaption
    {
      get => Text;
      set => Text = value;
    }

    public bool AutoHides { get; set; }

    public bool IsFloating { get; set; }

    public bool Tabbed { get; set; }

    public WindowVisibility Visibility { get; set; }

    internal override void OnHostActivated()
    {
      (HostedControl as IToolWindowControl)?.OnToolWindowActivated();
    }

    protected override void OnFormClosing(FormClosingEventArgs e)
    {
      base.OnFormClosing(e);
      if (e.CloseReason == CloseReason.ApplicationExitCall)
        return;
      e.Cancel = true;
      if (control is IToolWindowControl toolWindowControl && !toolWindowControl.OnToolWindowClosing())
        return;
      Hide();
      (control as IToolWindowControl)?.OnToolWindowClosed();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        service.OnClosed(this);
      base.Dispose(disposing);
    }
  }

  /// <summary>
  /// A document window: shows the control of the document's active view.
  /// </summary>
  public sealed class DocumentWindow : HostWindow, IDocumentWindow
  {
    private IDocumentView activeView;

    public DocumentWindow(WindowService service, IDocument document) : base(service)
    {
      Document = document;
      OnDocumentStateChanged();
    }

    public IDocument Document { get; }

    public IHierarchy Hierarchy => Document.Hierarchy;

    public INode Item => Document.Item;

    public IDocumentView ActiveView
    {
      get => activeView;
      set => OpenView(value);
    }

    internal override void OnHostActivated()
    {
      Document.OnActivate();
    }

    /// <summary>
    /// Opens the document's initial view, else its first.
    /// </summary>
    internal void OpenInitialView()
    {
      IDocumentView[] views = Document.Views?.Cast<IDocumentView>().ToArray() ?? new IDocumentView[0];
      IDocumentView view = views.FirstOrDefault(v => v.Name == Document.InitialView) ?? views.FirstOrDefault();
      if (view != null)
        OpenView(view);
    }

    public void OpenView(IDocumentView view)
    {
      if (view == activeView)
        return;
      bool cancel = false;
      Document.OnActiveViewChanging(view, ref cancel);
      if (cancel)
        return;
      IDocumentView oldView = activeView;
      activeView = view;
      view.Visible = true;
      Host(view.Control as Control);
      Document.OnActiveViewChanged(view);
      service.OnActiveViewChanged(this, view, oldView);
    }

    public void CloseView(IDocumentView view)
    {
      view.Visible = false;
      if (view != activeView)
        return;
      activeView = null;
      Host(null);
    }

    /// <summary>
    /// Shows the next view of the document.
    /// </summary>
    public void SwapViews()
    {
      IDocumentViewCollection views = Document.Views;
      if (views.Count < 2)
        return;
      int index = 0;
      while (index < views.Count && views[index] != activeView)
        index++;
      OpenView(views[(index + 1) % views.Count]);
    }

    public void OnDocumentStateChanged()
    {
      Text = Document.Name + (Document.Modified ? "*" : string.Empty);
    }

    public void OnDocumentClosed()
    {
      base.Close();
    }

    protected override void OnFormClosed(FormClosedEventArgs e)
    {
      base.OnFormClosed(e);
      service.OnClosed(this);
    }
  }
}
