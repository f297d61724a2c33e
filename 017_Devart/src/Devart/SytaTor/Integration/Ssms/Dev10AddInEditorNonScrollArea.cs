/*
 * Keeps a query result grid's scrollable area above its bottom padding strip. While BottomPadding
 * is non-zero, the grid control's window procedure is replaced and a 500 ms timer recomputes the
 * scrollable rectangle. That rectangle is the client area minus header, frozen columns, frozen
 * rows and padding, and it is pushed to the scroll manager when it differs. During that update,
 * WM_WINDOWPOSCHANGED skips the previous procedure. It goes to the control's DefWndProc, and the
 * control's private bounds fields and notifications are then updated by reflection. When padding
 * returns to zero, or on Dispose, the original procedure is restored and the scroll manager
 * recomputes its area.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.Shell.Common.Utils;
using Devart.Common;
using Devart.SytaTor.Integration.SSMS19.Contexts.Grid;

namespace Devart.SytaTor.Integration.Ssms
{
  internal class Dev10AddInEditorNonScrollArea : IDisposable
  {
    private QueryResultGrid native;
    private ControHandleReplacer handleRplacer;
    private System.Windows.Forms.Timer timer;

    /// <summary>
    /// Resolved on first use only, so the reflection lookups happen only when frozen columns or
    /// rows exist.
    /// </summary>
    readonly Lazy<MethodInfo> gridControlCalcNonScrollableColumnsWidth;
    readonly Lazy<MethodInfo> gridControlCalcNonScrollableRowsHeight;

    public Dev10AddInEditorNonScrollArea(QueryResultGrid grid)
    {
      this.native = grid;
      this.gridControlCalcNonScrollableColumnsWidth = new Lazy<MethodInfo>(GetGridControlCalcNonScrollableColumnsWidth);
      this.gridControlCalcNonScrollableRowsHeight = new Lazy<MethodInfo>(GetGridControlCalcNonScrollableRowsHeight);

      this.native.BottomPaddingChanged += Grid_BottomPaddingChanged;

      this.handleRplacer = new ControHandleReplacer(grid.GridControl);

      this.timer = new System.Windows.Forms.Timer();
      this.timer.Interval = 500;
      this.timer.Tick += Timer_Tick;

      // Applies the starting padding at once. Zero padding takes the restore branch and still asks
      // the scroll manager to recompute.
      this.PaddingChanged(this.native.BottomPadding);
    }

    public void Dispose()
    {
      if (this.timer != null)
      {
        // This must run while handleRplacer and native are still set, which is why this block
        // comes before the two that clear them.
        PaddingChanged(0);
        this.timer.Dispose();
        this.timer = null;
      }
      if (this.handleRplacer != null)
      {
        handleRplacer.Dispose();
        this.handleRplacer = null;
      }
      if (this.native != null)
      {
        this.native.BottomPaddingChanged -= Grid_BottomPaddingChanged;
        this.native = null;
      }
    }

    private void PaddingChanged(int height)
    {
      // Replace returns early once done, so repeated non-zero changes only restart the timer.
      if (height != 0)
      {
        this.handleRplacer.Replace();
        this.timer.Start();
      }
      else
      {
        this.handleRplacer.Restore();
        this.timer.Stop();
        native.ScrollManager.UpdateScrollableAreaRect();
      }
    }

    private void Timer_Tick(object sender, EventArgs e)
    {
      UpdateScrollableArea();
    }

    private void UpdateScrollableArea()
    {
      // Enabled is true only during this update, so only a WM_WINDOWPOSCHANGED arriving now takes
      // the custom path. The finally block turns it off even if reflection throws.
      this.handleRplacer.Enabled = true;
      try
      {
        var newScrollArea = GetGridControlClientRectangle();
        // The new rectangle is assigned and announced only when it differs, so unchanged ticks
        // cost just the calculation.
        if (newScrollArea != native.GridViewInfo.ScrollableArea)
        {
          native.GridViewInfo.ScrollableArea = newScrollArea;
          native.ScrollManager.OnSAChange(newScrollArea);
        }
      }
      finally
      {
        handleRplacer.Enabled = false;
      }
    }

    /// <summary>
    /// Example: an 800x600 client area with a 20 px header, 100 px of frozen columns, no frozen
    /// rows and 50 px of padding gives X=100, Y=20, W=700, H=530.
    /// </summary>
    private Rectangle GetGridControlClientRectangle()
    {
      Rectangle rect = native.GridControl.ClientRectangle;
      if (native.WithHeader)
      {
        // The header sets Y directly. Frozen rows are then added on top of it.
        rect.Y = native.GridViewInfo.HeaderHeight;
        rect.Height -= native.GridViewInfo.HeaderHeight;
      }
      if (native.ScrollManager.FirstScrollableColumnIndex != 0)
      {
        int width = (int)gridControlCalcNonScrollableColumnsWidth.Value.Invoke(native.GridControl, null);
        rect.X = width;
        rect.Width -= width;
      }

      if (native.ScrollManager.FirstScrollableRowIndex > 0)
      {
        // The boxed result is unboxed as uint, which requires the reflected method to return
        // exactly that type.
        uint height = (uint)gridControlCalcNonScrollableRowsHeight.Value.Invoke(native.GridControl, null);
        rect.Y += (int)height;
        rect.Height -= (int)height;
      }
      rect.Height -= native.BottomPadding;
      return rect;
    }

    private void Grid_BottomPaddingChanged(object sender, EventArgs e)
    {
      PaddingChanged(native.BottomPadding);
    }
    
    private MethodInfo GetGridControlCalcNonScrollableColumnsWidth()
    {
      // The lookup is on BaseType, so a non-public method declared on the parent grid class is
      // found. The columns lookup also requires a parameterless overload.
      return native.GridControl.GetType().BaseType.GetMethod("CalcNonScrollableColumnsWidth",
        BindingFlags.Instance | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
    }

    private MethodInfo GetGridControlCalcNonScrollableRowsHeight()
    {
      return native.GridControl.GetType().BaseType.GetMethod("NonScrollableRowsHeight",
        BindingFlags.Instance | BindingFlags.NonPublic);
    }

    private class ControHandleReplacer : IDisposable
    {
      private bool replaced;
      /// <summary>
      /// Kept in a field so the delegate stays reachable while native code holds its function
      /// pointer.
      /// </summary>
      private UnsafeNativeMethods.WndProc wndProcHandler;
      private IntPtr defaultWndProc = IntPtr.Zero;
      private Control control;

      public ControHandleReplacer(Control control)
      {
        this.control = control;
      }

      public void Dispose()
      {
        this.Restore();
        this.control = null;
      }

      public bool Enabled { get; set; }

      public void Replace()
      {
        if (replaced)
          return;
        replaced = true;

        // With no handle yet, the HandleCreated subscription installs the procedure later. It also
        // installs it again after the handle is recreated.
        if (this.control.IsHandleCreated)
          SetNewWindowProc(this.control.Handle);

        this.control.HandleCreated += Control_HandleCreated;
      }
      public void Restore()
      {
        if (replaced)
        {
          replaced = false;
          this.control.HandleCreated -= Control_HandleCreated;
          // Restores only when a previous procedure was captured and the handle still exists.
          if (defaultWndProc != IntPtr.Zero && this.control.IsHandleCreated)
            UnsafeNativeMethods.SetWndProc(control.Handle, defaultWndProc);
          defaultWndProc = IntPtr.Zero;
        }
      }

      private void Control_HandleCreated(object sender, EventArgs e)
      {
        Control ctrl = (Control)sender;
        SetNewWindowProc(ctrl.Handle);
      }

      private void SetNewWindowProc(IntPtr handle)
      {
        wndProcHandler = new UnsafeNativeMethods.WndProc(this.WindowProc);
        defaultWndProc = UnsafeNativeMethods.SetWndProc(handle, wndProcHandler);
      }

      private int WindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
      {
        // While Enabled, this message never reaches the previous procedure; it goes to DefWndProc
        // and then SetChanges. All other messages, and all messages while disabled, are forwarded
        // unchanged.
        if (this.Enabled && msg == 0x47 /* WM_WINDOWPOSCHANGED */)
        {
          Message message = Message.Create(hwnd, msg, wParam, lParam);
          DefWindowProc(this.control, ref message);
          return 0;
        }
        else
          return UnsafeNativeMethods.CallWindowProc(defaultWndProc, hwnd, msg, wParam, lParam);
      }

      private void DefWindowProc(Control control, ref Message m)
      {
        Accessor.InvokeVoid(control, "DefWndProc", m);
        try
        {
          // If copying the bounds fails, the replacement is undone, so later messages go through
          // the original procedure.
          SetChanges(control);
        }
        catch
        {
          Restore();
        }
      }

      private void SetChanges(Control control)
      {
        // GetClientRect reports an origin of 0,0, so right and bottom are the client width and
        // height.
        NativeMethods.RECT clientRect = new NativeMethods.RECT();
        UnsafeNativeMethods.GetClientRect(control.Handle, ref clientRect);
        int cWidth = clientRect.right;
        int cHeight = clientRect.bottom;
        NativeMethods.RECT r = new NativeMethods.RECT();
        UnsafeNativeMethods.GetWindowRect(control.Handle, ref r);

        // GetWindowRect gives screen coordinates. For a child window, mapping from the desktop
        // (null handle) converts the rect's two corner points into the parent's client
        // coordinates.
        if (!Accessor.Invoke<bool>(control, "GetTopLevel"))
        {
          UnsafeNativeMethods.MapWindowPoints(
              new HandleRef(null, IntPtr.Zero),
              new HandleRef(null, UnsafeNativeMethods.GetParent(control.Handle)),
              ref r,
              2);
        }

        SetBounds(control, r.left, r.top,
            r.right - r.left, r.bottom - r.top, cWidth, cHeight);
      }

      private void SetBounds(Control control, int x, int y, int width, int height, int cWidth, int cHeight)
      {
        int oldX = control.Left;
        int oldY = control.Top;
        int oldWidth = control.Width;
        int oldHeight = control.Height;
        int clientWidth = Accessor.Get<int>(control, "clientWidth");
        int clientHeight = Accessor.Get<int>(control, "clientHeight");

        // Old and new values are compared before writing, so the notifications fire only on real
        // changes.
        bool locationChanging = (oldX != x || oldY != y);
        bool sizeChanging = (oldWidth != width || oldHeight != height ||
                             clientWidth != cWidth || clientHeight != cHeight);

        // The bounds go straight into the control's private fields, so no window move is
        // requested. The notifications below are raised by hand.
        Accessor.Set(control, "x", x);
        Accessor.Set(control, "y", y);
        Accessor.Set(control, "width", width);
        Accessor.Set(control, "height", height);
        Accessor.Set(control, "clientWidth", cWidth);
        Accessor.Set(control, "clientHeight", cHeight);

        if (locationChanging)
        {
          Accessor.InvokeVoid(control, "OnLocationChanged", EventArgs.Empty);
        }
        if (sizeChanging)
        {
          Accessor.InvokeVoid(control, "OnClientSizeChanged", EventArgs.Empty);

          // Clears the cached preferred size and runs layout on the parent for "Bounds", so the
          // parent lays out with the new size.
          Accessor.InvokeVoid(typeof(Control).Assembly.GetType("System.Windows.Forms.Layout.CommonProperties"), "xClearPreferredSizeCache", control);

          Type layoutTransaction = typeof(Control).Assembly.GetType("System.Windows.Forms.Layout.LayoutTransaction");
          object parentInternal = Accessor.Get<object>(control, "ParentInternal");
          Accessor.InvokeVoid(layoutTransaction, "DoLayout", parentInternal, control, "Bounds");
        }
      }
    }
  }
}
