/*
 * Provides a WinForms container for shell tool windows that ties activation, help keywords,
 * keyboard handling and command routing to the shell services, plus an abstract subclass that adds
 * a DevExpress toolbar whose buttons are bound to shell commands. ToolWindowControl answers
 * command updates and invocations first from its lazily created CommandTargetHelper and then falls
 * back to the active child control. The toolbar subclass postpones setup in OnCreateControl until
 * the command and image services are registered, then runs InitializeToolbar and UpdateControls
 * once. UpdateControls refreshes the enabled state, checked state and shortcut hint of bar items
 * tagged with a command.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Diagnostics.CodeAnalysis;
using System.Resources.Tools;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.Common;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;

using DevExpress.XtraBars;

namespace Devart.Shell.Controls
{
  public class ToolWindowControl: SkinableContainer, IToolWindowControl, ICommandTarget, IHelpContextProvider
  {
    #region Private

    private System.ComponentModel.IContainer components;

    /// <summary>
    /// Hosting tool window; assigning it through Window hands this control's help context to it.
    /// </summary>
    private IToolWindow window;
    private string helpKeyword;

      // Command handlers helper
      //
    protected CommandTargetHelper commandHelper;
    private IHelpContext helpContext;
    /// <summary>
    /// Set in the constructor when the shell's IdeType differs from its default value; when true,
    /// WM_SETFOCUS raises OnEnter. Stays false if no IShell service is registered.
    /// </summary>
    private bool activateOnEnter;

    #endregion

    #region Constructor / destructor

    public ToolWindowControl() : base()
    {
      InitializeComponent();

        //Global Font
      this.Font = VisualStyleConstants.FontUI;

      IShell shellService = ServiceManager.GetService<IShell>();
      if (shellService != null)
      {
        IdeType ideType = shellService.IdeType;
        this.activateOnEnter = (ideType != default(IdeType));
      }
    }

    /// <summary>
    /// Disposes the designer container and, if one was ever created, the command helper.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
           components.Dispose();
           components = null;
        }
        if (this.commandHelper != null)
          this.commandHelper.Dispose();
      }
      base.Dispose( disposing );
    }

    #endregion

    #region IHelpContextProvider methods

    public virtual IHelpContext HelpContext
    {
      get
      {
        // Created on first read. If the help service is missing or returns null, this returns null
        // and creation is retried on the next read.
        if (helpContext == null)
        {
          IHelpService helpService = ServiceManager.Help;
          if (helpService != null)
          {
            helpContext = helpService.CreateEmptyHelpContext();
            if (helpContext != null)
            {
              if (!string.IsNullOrEmpty(helpKeyword))
                helpContext.Keywords.Add(new HelpKeyword(helpKeyword, HelpKeywordUsage.RegisterKeyword));
            }
          }
        }
        return helpContext;
      }
    }

    #endregion
    
    #region Public Properties

    /// <summary>
    /// Returns true if tool window visible on screen.
    /// </summary>
    public virtual bool IsOnScreen
    {
      get 
      {
        // A control without a handle, or one whose window is hidden, is never reported as on
        // screen.
        if (!this.IsHandleCreated || !UnsafeNativeMethods.IsWindowVisible(this.Handle))
        {
          return false;
        }

        Rectangle visibleRect = WinUtils.GetWindowRect(this.Handle);

        IntPtr currentParent = UnsafeNativeMethods.GetAncestor(this.Handle, UnsafeNativeMethods.GA_PARENT);
        IntPtr desktopWindow = UnsafeNativeMethods.GetDesktopWindow();

        bool onScreen = true;

        // Walks up the parent chain and clips the rectangle by each ancestor. For example, a rect
        // of (0,0,100,100) inside a parent at (150,0,200,200) intersects to an empty area, so the
        // result is false. The desktop itself is not intersected, so lying outside the monitor
        // does not make this false.
        while (currentParent != IntPtr.Zero && currentParent != desktopWindow)
        {
          visibleRect.Intersect(WinUtils.GetWindowRect(currentParent));
          if (visibleRect.Width <= 0 || visibleRect.Height <= 0)
          {
            onScreen = false;
            break;
          }
          currentParent = UnsafeNativeMethods.GetAncestor(currentParent, UnsafeNativeMethods.GA_PARENT);
        }

        return onScreen;
      }
    }

    public string HelpKeyword
    {
      get { return this.helpKeyword; }
      set
      {
        if (this.helpKeyword != value)
        {
          helpKeyword = value;
          // Keywords are rebuilt only if the context already exists. Otherwise the HelpContext
          // getter adds the keyword when it creates the context.
          if (helpContext != null)
          {
            helpContext.Keywords.Clear();
            if (!string.IsNullOrEmpty(helpKeyword))
              helpContext.Keywords.Add(new HelpKeyword(helpKeyword, HelpKeywordUsage.RegisterKeyword));
          }
        }
      }
    }

    public virtual IToolWindow Window
    {
      get { return window; }
      set
      {
        if (this.window != value)
        {
          window = value;
          // Reading HelpContext here may create the context as a side effect.
          if (window != null)
                        window.HelpContext = HelpContext;
        }
      }
    }

    /// <summary>
    /// When in Floating mode, this will be used to determine initial size of tool window. 
    /// This can be changed during runtime.
    /// </summary>
    public virtual Size FloatingSize
    {
      get
      {
        // Size.Empty by default; subclasses override this to give a real floating size.
        return Size.Empty;
      }
    }

    protected CommandTargetHelper CommandHelper
    {
      // Created on first registration. UpdateCommand and InvokeCommand read the field directly, so
      // a mere query never creates a helper.
      get { 
        if (commandHelper == null)
        {
          commandHelper = new CommandTargetHelper();
        }
        return commandHelper;
      }
    }

    protected virtual ICommandTarget ActiveCommandTarget
    {
      get
      {
        return this.ActiveControl as ICommandTarget;
      }
    }

    #endregion

    #region Floating size event handling

    private EventHandler floatingSizeChanged;
    public event EventHandler FloatingSizeChanged
    {
      add { floatingSizeChanged = (EventHandler)Delegate.Combine(floatingSizeChanged, value); }
      remove { floatingSizeChanged = (EventHandler)Delegate.Remove(floatingSizeChanged, value); }
    }

    protected void OnFloatingSizeChanged()
    {
      // Subscribers are notified only while the hosting window is floating.
      if (this.window != null && this.window.IsFloating && floatingSizeChanged != null)
      {
        floatingSizeChanged(this, EventArgs.Empty);
      }
    }

    #endregion

    #region Overrides 

    protected override bool ProcessMnemonic(char charCode)
    {
      // Mnemonics are processed only when this control's tool window is the shell's active window.
      return (this.window != null &&
              ServiceManager.Windows.ActiveWindow == window &&
              base.ProcessMnemonic(charCode));
    }

    /// <summary>
    /// Adds the modifier flags used by Keys (Shift 0x10000, Control 0x20000, Alt 0x40000) when
    /// GetKeyState reports the key down through its high bit 0x8000. For example, S (0x53) with
    /// Ctrl held gives 0x20053, which is Shortcut.CtrlS.
    /// </summary>
    public static Shortcut GetShortcut(int vkCode)
    {
      ushort shift = UnsafeNativeMethods.GetKeyState(16);
      ushort ctrl  = UnsafeNativeMethods.GetKeyState(17);
      ushort alt   = UnsafeNativeMethods.GetKeyState(18);

      if ((ctrl & 0x8000) != 0)
        vkCode += 0x020000;
      if ((alt & 0x8000) != 0)
        vkCode += 0x040000;
      if ((shift & 0x8000) != 0)
        vkCode += 0x010000;

      return (Shortcut)vkCode;
    }

    protected override void WndProc(ref Message m)
    {
      // A mouse click that activates the window raises Activated before the base handles the
      // message.
      if (m.Msg == UnsafeNativeMethods.WM_MOUSEACTIVATE)
      {
        FireActivated();
      } 
      else if (activateOnEnter && m.Msg == UnsafeNativeMethods.WM_SETFOCUS)
      {
        OnEnter(EventArgs.Empty);
      }

      base.WndProc(ref m);
    }

    protected override bool ProcessKeyPreview(ref Message m)
    {
      if (m.Msg == UnsafeNativeMethods.WM_KEYDOWN)
      {
        Shortcut shortcut = GetShortcut((int)m.WParam);

        // The child that owns the focused handle gets the first chance at the key. If it consumes
        // the key, no further handling happens.
        Control childControl = Control.FromChildHandle(m.HWnd);
        if (childControl != null && childControl != this && childControl.PreProcessMessage(ref m))
          return true;

        // Outside the unmanaged IDE, Escape returns focus to the active document's window when it
        // is not already the active window, and the key is consumed.
        if (ServiceManager.Shell.IdeType != IdeType.UnmanagedIde && shortcut == (Shortcut)Keys.Escape)
        {
          IDocument document = ServiceManager.Documents.ActiveDocument;
          if (document != null && document.Window != ServiceManager.Windows.ActiveWindow)
          {
                        document.Window.Activate();
            return true;
          }
        }
      }
      return base.ProcessKeyPreview(ref m);
    }

    /// <summary>
    /// When this is true, Tab cycles only through this control's own children.
    /// </summary>
    protected virtual bool CanProcessTab
    {
      get
      {
        return true;
      }
    }

    protected override bool ProcessTabKey(bool forward)
    {
      if (CanProcessTab)
      {
        // Arguments are: tab-stop controls only, include nested children, and wrap around at the
        // ends.
        return this.SelectNextControl(this.ActiveControl, forward, true, true, true);
      }
      else
        return base.ProcessTabKey(forward);
    }
    #endregion

    #region Control Methods

    private void FireActivated()
    {
      if (Activated != null)
        Activated(this, EventArgs.Empty);
    }
    
    private void InitializeComponent()
    {
      // 
      // ToolWindowControl
      // 
      this.Name = "ToolWindowControl";
    }

    #endregion

    #region ToolWindow events

    public virtual void OnToolWindowActivated()
    {
    }

    /// <summary>
    /// Returning true allows the tool window to close; overrides can return false to veto.
    /// </summary>
    public virtual bool OnToolWindowClosing()
    {
      return true;
    }

    public virtual void OnToolWindowClosed()
    {
    }
    #endregion

    #region ICommandTarget implementation

    /// <summary>
    /// Null by default. The toolbar subclass looks up shortcut hints in this context first and
    /// falls back to "Global".
    /// </summary>
    public virtual string ShortcutContext
    {
      get { return null; }
    }

    public virtual string UIContext
    {
      get { return null; }
    }

    public event EventHandler Activated;

    public virtual void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update)
    {
      this.CommandHelper.RegisterCommandHandlers(commandName, commandGroup, invoke, update);
    }

    /// <summary>
    /// Own handlers take precedence. If they don't report Enabled, the active child (excluding this
    /// control) is asked, and a child's NotSupported keeps the earlier status. For example, own
    /// Disabled plus child NotSupported gives Disabled, while own Disabled plus child Enabled gives
    /// Enabled.
    /// </summary>
    public virtual CommandStatus UpdateCommand(ICommand command, object instance)
    {
      CommandStatus status = CommandStatus.NotSupported;

      if (commandHelper != null)
        status = commandHelper.UpdateCommand(command, instance);

      if (status != CommandStatus.Enabled)
      {
        CommandStatus prevStatus = status;

        // Retrieve child's update status
        ICommandTarget childTarget = this.ActiveCommandTarget;
        if (childTarget != null && childTarget != this)
          status = childTarget.UpdateCommand(command, instance);

        if (status == CommandStatus.NotSupported)
          status = prevStatus;
      }

      return status;
    }

    /// <summary>
    /// Uses the same fallback order as UpdateCommand: own handlers first, then the active child
    /// control, keeping the earlier status when the child returns NotSupported.
    /// </summary>
    public virtual CommandStatus InvokeCommand(ICommand command, object instance)
    {
      CommandStatus status = CommandStatus.NotSupported;

      if (commandHelper != null)
        status = commandHelper.InvokeCommand(command, instance);

      if (status != CommandStatus.Enabled)
      {
        CommandStatus prevStatus = status;

        // Let the active child handle the command
        ICommandTarget childTarget = this.ActiveCommandTarget;
        if (childTarget != null)
          status = childTarget.InvokeCommand(command, instance);

        if (status == CommandStatus.NotSupported)
          status = prevStatus;
      }
      return status;
    }
    #endregion
  }

  /// <summary>
  /// Tool window with a single DevExpress toolbar docked on top.
  /// </summary>
  public abstract class ToolWindowControlWithToolbar : ToolWindowControl
  {
    private System.ComponentModel.Container components;

    protected BarManager barManager;
    protected StyledBarAndDockingController barAndDockingController;
    protected Bar toolBar;
    protected BarDockControl barDockControlTop;
    /// <summary>
    /// Guards OnCreateControl so the toolbar is set up only once.
    /// </summary>
    private bool controlInitialized;

    public ToolWindowControlWithToolbar()
    {
      InitializeComponent();

      if (ServiceManager.Images != null)
        barManager.Images = ServiceManager.Images.ImageList;
    }

    protected override void Dispose(bool disposing)
    {
      if ( disposing )
      {
        if(!IsDisposed && components != null)
            components.Dispose();
      }
      base.Dispose( disposing );
    }

    protected void BindButton(BarItem button, string commandName, string commandGroup, bool setTextFromCommand, bool setTooltipFromCommand)
    {
      // The command is expected to exist, since its members are read without a null check. Storing
      // it in Tag is what lets UpdateControls find and refresh this button later.
      ICommand command = ServiceManager.Commands.FindCommand(commandName, commandGroup);
      button.Tag = command;

      if (setTextFromCommand)
        button.Caption = command.Text.Replace("&", "");
      if (setTooltipFromCommand)
        button.Hint = command.ToolTip;

      button.ImageIndex = ServiceManager.Images.GetImageIndex(command.ImageId);
      button.Enabled = command.Enabled;
      button.Visibility = command.Visible ? BarItemVisibility.Always : BarItemVisibility.Never;
      button.ItemClick += delegate(object sender, ItemClickEventArgs args) {
        // Clicks run through the command service with this control as the target, which reaches
        // InvokeCommand above.
        ServiceManager.Commands.InvokeCommand(command, null, new ICommandTarget[] { this });
      };
	  
      BarCheckItem checkItem = button as BarCheckItem;
      if (checkItem != null)
      {
        checkItem.Checked = command.Checked;
      }
    }

    #region Initialization

    protected override void OnCreateControl()
    {
      base.OnCreateControl();

      // In designer mode do not try set window type and don't init.
      // Do not initialize twice. legal cases: when first onCreateControl are fired, ServiceManager would not be initialized with all services, thats why we will initialize UI in next onCreateControl.
      if (controlInitialized
        || !ServiceManager.IsServiceRegistered<ICommandService>()
        || !ServiceManager.IsServiceRegistered<IImageRepository>())
        return;
      
     
      InitializeToolbar();
      UpdateControls();
      
      controlInitialized = true;
    }

    /// <summary>
    /// Subclasses override this to add toolbar items. The base version only attaches the bar
    /// manager to this control.
    /// </summary>
    protected virtual void InitializeToolbar()
    {
      barManager.Form = this;
    }
    #endregion

    #region Events

    private EventHandler controlsUpdated;
    public event EventHandler ControlsUpdated
    {
      add { controlsUpdated = (EventHandler)Delegate.Combine(controlsUpdated, value); }
      remove { controlsUpdated = (EventHandler)Delegate.Remove(controlsUpdated, value); }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Goes through every bar item tagged with a command and asks the command service, with this
    /// control as the target, for its state. Only an Enabled status copies the command's Enabled
    /// and Checked flags; any other status leaves the item disabled and unchecked. Listeners are
    /// notified afterwards.
    /// </summary>
    protected virtual void UpdateControls()
    {
      if (this.IsDisposed)
        return;
      
      // If no shortcut manager is available, existing hints are left unchanged.
      IShortcutManager shortcutManager = ServiceManager.TryGetService<IShortcutManager>();
      
      for (int i = 0; i < barManager.Items.Count; ++i)
      {
        BarItem item = barManager.Items[i];
        ICommand command = item.Tag as ICommand;
        if (command != null)
        {
          bool enabled = false;
          bool check   = false;
          if (ServiceManager.Commands.UpdateCommand(command, null, new ICommandTarget[] { this }) == CommandStatus.Enabled)
          {
            enabled = command.Enabled;
            check = command.Checked;
          }
          item.Enabled = enabled;

          BarCheckItem checkItem = item as BarCheckItem;
          if (checkItem != null)
            checkItem.Checked = check;

          if (shortcutManager != null)
          {
            IShortcutTableEntry entry = FindEntry(shortcutManager, ShortcutContext, command);
            if (entry == null)
              entry = FindEntry(shortcutManager, "Global", command);

            if (entry != null)
              item.Hint = string.Format(CultureInfo.CurrentCulture, "{0} ({1})", command.ToolTip, new BarShortcut((Keys) entry.FirstKey, (Keys) entry.SecondKey));
          }
        }
      }
      FireControlsUpdated();
    }

    /// <summary>
    /// Resolves the context by id, then the table in the active scheme by that context's name. A
    /// null at either step yields null.
    /// </summary>
    private IShortcutTableEntry FindEntry(IShortcutManager shortcutManager, string ctxId, ICommand command)
    {
      IShortcutContext context = shortcutManager.Contexts[ctxId];
      if (context == null)
        return null;

      IShortcutTable shortcutTable = shortcutManager.ActiveScheme.ShortcutTables[context.Name];
      if (shortcutTable == null)
        return null;

      return shortcutTable.FindEntry(command);
    }
    #endregion

    #region Events

    private void FireControlsUpdated()
    {
      if (controlsUpdated != null)
        controlsUpdated(this, EventArgs.Empty);
    }
    #endregion

    #region Component Designer generated code
    /// <summary>
    /// Builds a bar manager with one top-docked toolbar and disables all user customization.
    /// BeginInit and EndInit bracket the setup, and the controller and bar manager are owned by the
    /// components container, so Dispose releases them.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.barManager = new DevExpress.XtraBars.BarManager();
      this.toolBar = new DevExpress.XtraBars.Bar();
      this.barAndDockingController = new StyledBarAndDockingController(this.components);
      this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            this.barAndDockingController.BeginInit();
      this.SuspendLayout();

      // 
      // barManager
      // 

      this.barManager.AllowQuickCustomization = false;
      this.barManager.AllowCustomization = false;
      this.barManager.AllowShowToolbarsPopup = false;

      this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
			                                                          this.toolBar});
      this.barManager.Controller = this.barAndDockingController;
      this.barManager.DockControls.Add(this.barDockControlTop);
      this.barManager.MaxItemId = 1;
      this.barManager.MenuAnimationType = DevExpress.XtraBars.AnimationType.System;
      this.barManager.ShowScreenTipsInToolbars = true;
      
      // 
      // toolBar
      // 
      this.toolBar.BarName = "toolBar";
      this.toolBar.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
      this.toolBar.DockCol = 0;
      this.toolBar.DockRow = 0;
      this.toolBar.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
      this.toolBar.OptionsBar.AllowQuickCustomization = false;
      this.toolBar.OptionsBar.DisableClose = true;
      this.toolBar.OptionsBar.DisableCustomization = true;
      this.toolBar.OptionsBar.DrawDragBorder = false;
      this.toolBar.OptionsBar.UseWholeRow = true;
      this.toolBar.Text = "";

      // 
      // ConnectableToolWindowControl
      // 
      this.components.Add(this.barManager);
      this.Name = "ConnectableToolWindowControl";
            this.barAndDockingController.EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
      this.ResumeLayout(false);
    }
    #endregion
  }
}
