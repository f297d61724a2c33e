namespace Devart.Shell.Controls {
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using Microsoft.Win32;
  using DevExpress.XtraEditors;
  using DevExpress.XtraEditors.Controls;
  using DevExpress.XtraEditors.ViewInfo;
  using Devart.Common;
  using Devart.Shell;
  using Devart.Shell.Common;
  using Devart.Shell.Common.Utils;
  using DevExpress.Skins;
  using DevExpress.Skins.XtraForm;
  using DevExpress.LookAndFeel;

  /// <summary>
  /// This is a base class for resizable toolkit dialogs.
  /// </summary>
  /// <example>Example of usage:
  /// <code>
  ///  public class ExampleDialog: SizeableDialog {
  ///    // Design and implement your dialog here (.i.e. implement InitializeComponent like other forms).
  ///    public ExampleDialog(): base() {
  ///      LayoutInfo = LayoutInfo.RegSizeCentered;
  ///    }
  ///    
  ///    protected override void Dispose( bool disposing ) {
  ///      base.Dispose( disposing );
  ///    }
  ///    
  ///    protected override string HelpKeyword { 
  ///      // Define a help context here.
  ///      get { 
  ///        return "";
  ///      }
  ///    }
  ///  }
  /// </code>
  /// </example>
  public class SizeableDialog: XtraForm {
    #region Constructors
    /// <summary>
    /// A constructor for the <see cref="SizeableDialog"/> class.
    /// </summary>
    public SizeableDialog() {
      // Manual centering stays off until a subclass sets NeedCenterOnStart.
      InitializeComponent();
      if (SkinManager.AllowFormSkins)
        FormBorderEffect = FormBorderEffect.Glow;
      Font = VisualStyleConstants.FontUI;
      prepareShowDone = false;
      NeedCenterOnStart = false;
    }
    #endregion

    #region Scaling
    public SizeF ScaleFactor {
      get { return DevExpress.Utils.ScaleUtils.ScaleFactor; }
    }
    protected virtual bool SuppressCustomScaleProcessing {
      get { return false; }
    }
    #endregion

    #region Fields

    private LayoutInfo layout;
    private bool haveBeenShown;
    protected bool useRegistrySaving;
    private bool help;
    protected bool hasParentWindow;
    private bool scaleModeInitialized;

    #region Form Decorators
    private XtraFormDecorator decorator;
    private bool inCreateHandle;
    private bool restoreOnActivate;
    private bool showIconOnActivate;
    private Devart.Common.NativeMethods.WINDOWPLACEMENT savedWindowPlacement;
    private IContainer components;

    private bool prepareShowDone;

    #endregion

    #endregion
    #region Properties

    /// <summary>
    /// Gets or sets a help keyword that is shown when help is requested for the dialog.
    /// </summary>
    protected virtual string HelpKeyword {
      get { return helpKeyword; }
      set { helpKeyword = value; }
    }

    private string helpKeyword = string.Empty;

    protected bool registerAsModal = true;

    /// <summary>
    /// Any value other than None turns registry saving on. Setting None later does not turn it off.
    /// </summary>
    protected LayoutInfo LayoutInfo {
      get { return layout; }
      set {
        if (layout != value) {
          layout = value;
          if (layout != LayoutInfo.None) useRegistrySaving = true;
        }
      }
    }

    /// <summary>
    /// Gets or sets a registry key branch to fetch/store form's layout info. If doesn't override, defaults to a form's name.
    /// </summary>
    protected virtual string RegistryBranch {
      // Dialogs that share a Name also share their stored layout.
      get {
        return this.Name;
      }
    }

    protected XtraFormDecorator Decorator {
      get {
        if (decorator == null)
          decorator = new XtraFormDecorator(this);
        return decorator;
      }
    }

    
    #endregion
		#region Methods
    /// <summary>
    /// Initializes control's layout to local machine layout if not defined.
    /// </summary>
    protected virtual void AdjustControls() {
    }

    /// <summary>
    /// Runs once per instance. The flag is set in finally, so a throwing AdjustControls is not
    /// retried. AutoScaleMode is left unchanged when hasParentWindow is set.
    /// </summary>
    protected virtual void InitScaleMode() {
      if (scaleModeInitialized)
        return;
      SuspendLayout();
      try {
        AdjustControls();
        if (!hasParentWindow)
          AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        AutoScaleDimensions = new SizeF(6, 13);
      } finally {
        ResumeLayout(false);
        scaleModeInitialized = true;
      }
    }

    protected override void OnHandleCreated(EventArgs e) {
      base.OnHandleCreated(e);
      // Subclasses that return true from SuppressCustomScaleProcessing keep their own scale
      // settings.
      if (!SuppressCustomScaleProcessing)
        InitScaleMode();
    }

    #endregion
    #region Shown/Closing event handlers
    /// <summary>
    /// Registers the dialog as modal in the window service when it is owned (directly or indirectly) by the main window.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnShown(System.EventArgs e) {
      base.OnShown(e);
      if (this.registerAsModal) {
        // The owner chain must reach the main window. A chain that ends in null clears
        // registerAsModal for the rest of this instance's life. If the main window was never
        // created, the check is skipped.
        if (ServiceManager.WasMainWindowEverCreated) {
          Form owner = Owner;
          while (owner != ServiceManager.MainWindow) {
            if (owner == null) {
              registerAsModal = false;
              break;
            }
            owner = owner.Owner;
          }
        }
        if (this.registerAsModal) {
          var svc = ServiceManager.TryGetService<IWindowService>();
          // Modal mode is entered only on the first show. A missing service clears
          // registerAsModal, so OnClosed will not try to leave a mode it never entered.
          if (svc != null && !haveBeenShown) {
            svc.EnterModalMode(this.Handle);
          }
          else
            this.registerAsModal = false;
        }
      }
      this.haveBeenShown = true;
    }
    #endregion

    #region Closing event handler
    /// <summary>
    /// Leaves the modal mode entered when the dialog was shown.
    /// </summary>
    /// <param name="e"></param>
    protected override void OnClosed(System.EventArgs e) {
      // Leaves only when registration survived OnShown and the dialog was actually shown.
      if (this.registerAsModal) {
        var svc = ServiceManager.TryGetService<IWindowService>();
        if (svc != null && this.haveBeenShown)
          svc.LeaveModalMode();
      }
      base.OnClosed(e);
      // Cleared after closing so a reshown dialog can enter modal mode again.
      this.haveBeenShown = false;
    }
    #endregion
    #region Dispose
    protected override void Dispose(bool disposing) {
      if (disposing && components != null) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }
    #endregion
    #region CreateParams
    protected override CreateParams CreateParams {
      get {
        CreateParams cp = base.CreateParams;
        // Borderless forms keep the base styles. Otherwise the dialog gets a modal frame, and
        // WS_EX_APPWINDOW puts it on the taskbar while visible.
        if (dialogBorder)
          if (FormBorderStyle != FormBorderStyle.None)
            cp.ExStyle |= User32.WS_EX_DLGMODALFRAME | User32.WS_EX_APPWINDOW;
        return cp;
      }
    }
    protected bool dialogBorder = true;
    #endregion
		#region Layout Model and Registry
		protected bool NeedCenterOnStart {
			get { return needCenterOnStart; }
			set { needCenterOnStart = value; }
		}
		private bool needCenterOnStart;
    
    protected bool IsRegistryWindowInfoLoaded {
      get { return isRegistryWindowInfoLoaded; }
      private set { isRegistryWindowInfoLoaded = value; }
    }
    private bool isRegistryWindowInfoLoaded;
    
    /// <summary>
    /// It is highly recommended to save the information about the hosting Window before the handle of such a Window is destroyed.
    /// So it won't hurt to also load the info in CreateHandle().
    /// </summary>
    protected override void CreateHandle() {
      // The form is hidden while the handle is created and the stored layout is applied, then
      // shown again.
      bool saveVisible = Visible;
      if (!this.DesignMode) {
          if (saveVisible)
            Visible = false;
          base.CreateHandle();

      // This is still inside the !DesignMode block, so the designer never reads stored layout. For
      // a branch of "MyDialog" the key is the shell root plus "Dialogs\MyDialog".
      if (this.useRegistrySaving) 
            isRegistryWindowInfoLoaded = RegUtils.LoadRegistryWindowInfo(
              ServiceManager.Shell.GetRegistryRoot() + "Dialogs\\" + this.RegistryBranch,
              this, layout, this.WindowState, ScaleFactor.Height,
              LoadRegistryAdditionalInfo);
      }
      else
        base.CreateHandle();
      if (!this.DesignMode) {
        // With ShowIcon off, both the small and big icons are cleared on the native window so none
        // is drawn.
        if (!ShowIcon) {
          UnsafeNativeMethods.SendMessage(Handle, User32.WM_SETICON, User32.ICON_SMALL, 0);
          UnsafeNativeMethods.SendMessage(Handle, User32.WM_SETICON, User32.ICON_BIG, 0);
        }
        if (saveVisible)
          Visible = true;
      }
    }

    #region Template Methods
    protected virtual void LoadRegistryAdditionalInfo(RegistryKey key) {
    }

    protected virtual void SaveRegistryAdditionalInfo(RegistryKey key) {
    }
    #endregion

    protected override void InitFormShadow() {
      base.InitFormShadow();
      this.Decorator.InitFormShadow(FormShadow);
    }

    protected override DevExpress.Skins.XtraForm.FormPainter CreateFormBorderPainter() {
      return Decorator.CreateFormBorderPainter();
    }

    /// <summary>
    /// It is highly recommended to save the information about the hosting Window before the handle of such a Window is destroyed.
    /// So it won't hurt to also save such info in WM_DESTROY (inside WndProc()).
    /// </summary>
    /// <param name="m"></param>
    protected override void WndProc(ref Message m) {
        #region WM_SYSCOMMAND
        if (m.Msg == User32.WM_SYSCOMMAND) {
          int wParam = m.WParam.ToInt32();
          // For the caption help button, LParam carries the screen point. The command falls
          // through to default handling unless help was shown.
          if (wParam == User32.SC_CONTEXTHELP) {
            HelpEventArgs hlpEvent = new HelpEventArgs(new Point((int)m.LParam));
            OnHelpRequested(hlpEvent);
            if (hlpEvent.Handled) {
              return;
            }
          }
          else if (wParam == User32.SC_MINIMIZE) {
            // Minimizing an owned dialog minimizes its owner instead and swallows the command. An
            // unowned dialog minimizes normally.
            IntPtr owner = UnsafeNativeMethods.GetWindow(Handle, User32.GW_OWNER);
            if (owner != IntPtr.Zero) {
              UnsafeNativeMethods.ShowWindow(owner, User32.SW_MINIMIZE);
              m.Result = IntPtr.Zero;
              return;
            }
          }
        }
        #endregion

        #region WM_ACTIVATEAPP
        if (m.Msg == User32.WM_ACTIVATEAPP) {
          // This pairs with the SW_PARENTCLOSING branch below. If the dialog was foreground when
          // hidden, the first activation only clears that flag. Later, the owner's placement is
          // restored and the dialog is shown again.
          if (showIconOnActivate) {
            showIconOnActivate = false;
          }
          else if (restoreOnActivate) {
            IntPtr owner = UnsafeNativeMethods.GetWindow(Handle, User32.GW_OWNER);
            if (owner != IntPtr.Zero) {
              // restore minimized state of application:
              UnsafeNativeMethods.ShowWindow(owner, savedWindowPlacement.showCmd);
              UnsafeNativeMethods.SetWindowPlacement(owner, ref savedWindowPlacement);
            }
            UnsafeNativeMethods.ShowWindow(Handle, User32.SW_SHOW);
            restoreOnActivate = false;
          }
        }
        #endregion

        #region WM_SHOWWINDOW
        else if (m.Msg == User32.WM_SHOWWINDOW) {
          // Set just before the SW_HIDE below, so the WM_SHOWWINDOW that call produces is
          // swallowed exactly once.
          if (inCreateHandle) {
            inCreateHandle = false;
            m.Result = IntPtr.Zero;
            return;
          }
          // The owner is being minimized. The dialog records the owner's placement, hides itself,
          // and waits for the next activation.
          if ((int)m.LParam == User32.SW_PARENTCLOSING) {
            IntPtr owner = UnsafeNativeMethods.GetWindow(Handle, User32.GW_OWNER);
            if (owner != IntPtr.Zero) {
              showIconOnActivate = (UnsafeNativeMethods.GetForegroundWindow() == Handle);
              // GetWindowPlacement requires length to be the structure size.
              savedWindowPlacement.length = Marshal.SizeOf(typeof (Devart.Common.NativeMethods.WINDOWPLACEMENT));
              UnsafeNativeMethods.GetWindowPlacement(owner, ref savedWindowPlacement);
              inCreateHandle = true;
              UnsafeNativeMethods.ShowWindow(Handle, User32.SW_HIDE);
              restoreOnActivate = true;
              m.Result = IntPtr.Zero;
              return;
            }
          }
        }
        #endregion

        #region WM_DESTROY
        else if (m.Msg == User32.WM_DESTROY) {
          // Layout is written while the handle still exists. Nothing is saved once the shell
          // service is no longer loaded.
          if (useRegistrySaving && ServiceManager.IsServiceLoaded<IShell>()) {
            // saving the information about the hosting Window before the handle of such a Window is destroyed.
            RegUtils.SaveRegistryWindowInfo(ServiceManager.Shell.GetRegistryRoot() + "Dialogs\\" + this.RegistryBranch,
              this, layout, ScaleFactor.Height, SaveRegistryAdditionalInfo);
          }
        }
        #endregion

        base.WndProc(ref m);
    }
    #endregion
    #region Help I/O

    protected override void OnHelpRequested(HelpEventArgs e) {
      // A request that is already handled is only forwarded to base handlers.
      if (e.Handled) {
        base.OnHelpRequested (e);
        return;
      }
      // Blocks re-entry, so a nested request raised while help is being opened is dropped.
      if (help)
        return;
      try {
        help = true;
        e.Handled = MiscUtils.ShowHelpFromF1Keyword(HelpKeyword);

        base.OnHelpRequested (e);
      } finally {
        help = false;
      }
    }
    protected void ShowHelp(){
      // The current cursor position serves as the request point.
      HelpEventArgs e = new HelpEventArgs( Cursor.Position);
      OnHelpRequested(e);
    }
    #endregion

    #region Show Modeless
    protected override void OnVisibleChanged(EventArgs e) {
      base.OnVisibleChanged(e);
      // When the form itself holds focus, focus moves to the first tab-stop child. With no such
      // child, the form refocuses itself.
      if (Visible && Focused && !SelectNextControl(null, true, true, true, true))
        Focus();

      // Centers once on the main window for CenterParent dialogs that have no Owner. Main window
      // bounds (100,50) 1000x800 and a 400x300 dialog give Left 400, Top 300.
      if (NeedCenterOnStart && !prepareShowDone && 
        (StartPosition == FormStartPosition.CenterParent) && (Owner == null)) {
        // A loaded layout flagged DontOverwrite keeps its position. prepareShowDone then stays
        // false, so the check repeats on each visibility change.
        if (!IsRegistryWindowInfoLoaded || (layout & LayoutInfo.DontOverwrite) == 0) {
          Control parentControl = Control.FromHandle(ServiceManager.MainWindow.Handle);
          if (parentControl != null) {
            Left = parentControl.Left + ((parentControl.Width - Width) / 2);
            Top = parentControl.Top + ((parentControl.Height - Height) / 2);
          }
          prepareShowDone = true;
        }
      }
    }
    #endregion
		#region Controls

		private void InitializeComponent() {
			// 
			// SizeableDialog
			// 
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SizeableDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.ShowIcon = false;
		}
		#endregion
  }
}
