using System;
using System.Collections;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.Shell;
using Devart.SytaTor.Integration.Services;
using Microsoft.VisualStudio;
using Microsoft.VisualStudio.Shell;
using Microsoft.VisualStudio.Shell.Interop;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// A window of the add-in in the host: a window frame of the host, made when first asked, whose pane shows the
  /// add-in's control. The frame tells it when it is activated and closed.
  /// </summary>
  public abstract class HostFrameWindow : IWindow, ISelectedObjectsContainer, IVsWindowFrameNotify3
  {
    protected readonly PackageWindowService service;
    private IVsWindowFrame frame;

    protected HostFrameWindow(PackageWindowService service)
    {
      this.service = service;
    }

    protected IVsWindowFrame Frame
    {
      get
      {
        // Made on first use; ViewHelper set to this makes the frame call the IVsWindowFrameNotify3
        // members below.
        if (frame == null)
        {
          frame = CreateFrame();
          ErrorHandler.ThrowOnFailure(frame.SetProperty((int)__VSFPROPID.VSFPROPID_ViewHelper, this));
        }
        return frame;
      }
    }

    protected abstract IVsWindowFrame CreateFrame();

    /// <summary>
    /// False until the frame has been made.
    /// </summary>
    internal bool IsFrame(object windowFrame) => frame != null && frame == windowFrame;

    /// <summary>
    /// Reading or writing a property makes the frame if there is none yet.
    /// </summary>
    protected object GetProperty(int id)
    {
      ErrorHandler.ThrowOnFailure(Frame.GetProperty(id, out object value));
      return value;
    }

    protected void SetProperty(int id, object value) => ErrorHandler.ThrowOnFailure(Frame.SetProperty(id, value));

    public string Caption
    {
      get => GetProperty((int)__VSFPROPID.VSFPROPID_Caption) as string;
      set => SetProperty((int)__VSFPROPID.VSFPROPID_Caption, value);
    }

    public bool Visible
    {
      // Does not make the frame, so a window never shown reads as hidden.
      get => frame != null && frame.IsVisible() == VSConstants.S_OK;
      set => ErrorHandler.ThrowOnFailure(value ? Frame.Show() : Frame.Hide());
    }

    public IHelpContext HelpContext { get; set; }

    public object SelectedObject { get; set; }

    public ICollection SelectedObjects { get; set; }

    public void Activate() => ErrorHandler.ThrowOnFailure(Frame.Show());

    /// <summary>
    /// True with no frame; with PromptSave the user can cancel, and then the result is false.
    /// </summary>
    public bool Close() => frame == null || frame.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_PromptSave) == VSConstants.S_OK;

    public void ShowNoActivate() => ErrorHandler.ThrowOnFailure(Frame.ShowNoActivate());

    public void Dispose() => frame?.CloseFrame((uint)__FRAMECLOSE.FRAMECLOSE_NoSave);

    int IVsWindowFrameNotify3.OnShow(int fShow)
    {
      // Activation of the window or of its tab both count as activation.
      if (fShow == (int)__FRAMESHOW3.FRAMESHOW_WinActivated || fShow == (int)__FRAMESHOW.FRAMESHOW_TabActivated)
        service.OnActivated(this);
      return VSConstants.S_OK;
    }

    int IVsWindowFrameNotify3.OnClose(ref uint pgrfSaveOptions)
    {
      // The window's own cleanup runs before the service is told it is closed.
      OnClosing();
      service.OnClosed(this);
      return VSConstants.S_OK;
    }

    protected virtual void OnClosing()
    {
    }

    int IVsWindowFrameNotify3.OnMove(int x, int y, int w, int h) => VSConstants.S_OK;

    int IVsWindowFrameNotify3.OnSize(int x, int y, int w, int h) => VSConstants.S_OK;

    int IVsWindowFrameNotify3.OnDockableChange(int fDockable, int x, int y, int w, int h) => VSConstants.S_OK;

    /// <summary>The pane of a frame that the add-in makes: it shows a WinForms control.</summary>
    protected sealed class HostPane : WindowPane
    {
      private readonly Panel panel = new Panel { Dock = DockStyle.Fill };

      public override IWin32Window Window => panel;

      public void Show(Control control)
      {
        // The pane holds one control at a time; null leaves it empty.
        panel.Controls.Clear();
        if (control == null)
          return;
        control.Dock = DockStyle.Fill;
        panel.Controls.Add(control);
      }
    }
  }

  /// <summary>How a tool window of the host is shown: its frame mode.</summary>
  public enum VsToolWindowStyle
  {
    /// <summary>
    /// Values are the host's frame modes, so Style passes them to the frame unchanged.
    /// </summary>
    Dock = VSFRAMEMODE.VSFM_Dock,
    Float = VSFRAMEMODE.VSFM_Float,
    MdiChild = VSFRAMEMODE.VSFM_MdiChild,
    FloatOnly = VSFRAMEMODE.VSFM_FloatOnly
  }

  /// <summary>
  /// A tool window of a module in the host: the package's pane of that GUID (VsToolWindowPaneBase, which shows
  /// HostedControl), else a tool window that the add-in makes for the control.
  /// </summary>
  public class VsToolWindow : HostFrameWindow, IToolWindow
  {
    private readonly string caption;

    public VsToolWindow(PackageWindowService service, Guid id, string caption, Control control) : base(service)
    {
      Id = id;
      this.caption = caption;
      HostedControl = control;
    }

    protected override IVsWindowFrame CreateFrame()
    {
      IVsUIShell shell = service.UIShell;
      Guid id = Id;
      // ForceCreate returns the package's pane registered under this GUID; only when there is none
      // does the add-in make its own.
      if (shell.FindToolWindow((uint)__VSFINDTOOLWIN.FTW_fForceCreate, ref id, out IVsWindowFrame frame) == VSConstants.S_OK && frame != null)
        return frame;
      HostPane pane = new HostPane();
      pane.Show(HostedControl);
      // The GUID is the tool window's slot; the other GUIDs are left empty.
      Guid slot = id, empty = Guid.Empty;
      ErrorHandler.ThrowOnFailure(shell.CreateToolWindow((uint)__VSCREATETOOLWIN.CTW_fInitNew, 0, pane, ref empty, ref slot, ref empty,
        null, caption, null, out frame));
      return frame;
    }

    public Guid Id { get; }

    public Control HostedControl { get; }

    public bool IsControlCreated => HostedControl != null && HostedControl.IsHandleCreated;

    public string FullCaption
    {
      get => Caption;
      set => Caption = value;
    }

    public VsToolWindowStyle Style
    {
      // Auto-hide is not a member of VsToolWindowStyle, so an auto-hidden frame reads as an
      // unnamed value.
      get => (VsToolWindowStyle)(int)GetProperty((int)__VSFPROPID.VSFPROPID_FrameMode);
      set => SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, (int)value);
    }

    public bool AutoHides
    {
      get => (int)GetProperty((int)__VSFPROPID.VSFPROPID_FrameMode) == (int)VSFRAMEMODE2.VSFM_AutoHide;
      // Clearing auto-hide docks the window.
      set => SetProperty((int)__VSFPROPID.VSFPROPID_FrameMode, value ? (int)VSFRAMEMODE2.VSFM_AutoHide : (int)VSFRAMEMODE.VSFM_Dock);
    }

    public bool IsFloating
    {
      get => Style == VsToolWindowStyle.Float || Style == VsToolWindowStyle.FloatOnly;
      // Clearing floating docks the window, whatever mode it had.
      set => Style = value ? VsToolWindowStyle.Float : VsToolWindowStyle.Dock;
    }

    /// <summary>Shown as a tab among the host's documents.</summary>
    public bool Tabbed
    {
      get => Style == VsToolWindowStyle.MdiChild;
      set => Style = value ? VsToolWindowStyle.MdiChild : VsToolWindowStyle.Dock;
    }

    public WindowVisibility Visibility { get; set; }

    protected override void OnClosing()
    {
      (HostedControl as IToolWindowControl)?.OnToolWindowClosed();
    }
  }

  /// <summary>A document of the add-in in a document window of the host, showing its active view.</summary>
  public class VsDocumentWindow : HostFrameWindow, IDocumentWindow
  {
    private readonly HostPane pane = new HostPane();
    private IDocumentView activeView;

    public VsDocumentWindow(PackageWindowService service, IDocument document) : base(service)
    {
      Document = document;
    }

    protected override IVsWindowFrame CreateFrame()
    {
      Guid editor = Guid.Empty, commandUI = Guid.Empty;
      // Adds a COM reference, released in finally once the shell has made the window.
      IntPtr view = Marshal.GetIUnknownForObject(pane);
      try
      {
        ErrorHandler.ThrowOnFailure(service.UIShell.CreateDocumentWindow(0, Document.Moniker, null, 0, view, view, ref editor, null,
          ref commandUI, null, Document.Name, null, null, out IVsWindowFrame frame));
        return frame;
      }
      finally
      {
        Marshal.Release(view);
      }
    }

    public IDocument Document { get; }

    public IHierarchy Hierarchy => Document.Hierarchy;

    public INode Item => Document.Item;

    public IDocumentView ActiveView
    {
      get => activeView;
      set => OpenView(value);
    }

    /// <summary>The document's initial view, else its first.</summary>
    internal void OpenInitialView()
    {
      // A document without views gives an empty list, and then no view is opened.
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
      // The document may refuse the switch; then the active view stays as it was.
      Document.OnActiveViewChanging(view, ref cancel);
      if (cancel)
        return;
      IDocumentView oldView = activeView;
      // The new view is active before the pane, the document and the service hear of it, and the
      // old view is passed along.
      activeView = view;
      view.Visible = true;
      pane.Show(view.Control as Control);
      Document.OnActiveViewChanged(view);
      service.OnActiveViewChanged(this, view, oldView);
    }

    public void CloseView(IDocumentView view)
    {
      view.Visible = false;
      // Any view is hidden; the pane is emptied only when it was the active one.
      if (view != activeView)
        return;
      activeView = null;
      pane.Show(null);
    }

    public void SwapViews()
    {
      IDocumentView[] views = Document.Views.Cast<IDocumentView>().ToArray();
      // Cycles to the next view: with three views and the third active, the first opens; with none
      // active, IndexOf gives -1, so the first opens.
      if (views.Length > 1)
        OpenView(views[(Array.IndexOf(views, activeView) + 1) % views.Length]);
    }

    /// <summary>
    /// A trailing '*' marks a modified document.
    /// </summary>
    public void OnDocumentStateChanged() => Caption = Document.Name + (Document.Modified ? "*" : string.Empty);

    public void OnDocumentClosed() => Dispose();
  }
}
