/*
 * Remembers which nested window had focus, so that focus can return to the same descendant instead
 * of the default first control. Leaving the container, or losing focus from a watched control,
 * stores in _fixedHierarchy the window chain from the focused window up to this container's
 * handle. When custom tracking is on and no ActiveControl is set, WM_SETFOCUS, Select and OnEnter
 * replay that chain through DequeueHierarchy. StartLostFocusWatcher hooks LostFocus on the
 * currently focused control. _changingActiveControl marks focus moves made by the container
 * itself, so OnEnter does not replay a second time.
 */
using Devart.Common;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace Devart.Shell.Controls {

  /// <summary>
  /// Container with tracking of activeControl changing.
  /// </summary>
  public class CustomContainer : XtraUserControl {
    /// <summary>
    /// Holds the deepest focused window first, then each ancestor up to but excluding this
    /// container.
    /// </summary>
    private Queue<IntPtr> _fixedHierarchy = new Queue<IntPtr>();

    private Control _lostFocusWatcher;

    private bool _changingActiveControl;

    private bool _useCustomActiveControlTracking;

    public bool UseCustomActiveControlTracking {
      get { return _useCustomActiveControlTracking; }
      set {
        _useCustomActiveControlTracking = value;

        StartLostFocusWatcher();
      }
    }

    protected override void Select(bool directed, bool forward) {
      if (!_useCustomActiveControlTracking) {
        base.Select(directed, forward);

        return;
      }

      // Set while this container moves focus itself, so the nested OnEnter skips its own replay.
      _changingActiveControl = true;
      try {

        if (ActiveControl == null && _fixedHierarchy.Count > 0) {
          DequeueHierarchy();
        } else {
          base.Select(directed, forward);
        }

      } finally {
        _changingActiveControl = false;
      }
      StartLostFocusWatcher();
    }

    protected override void WndProc(ref Message m) {
      // The message is consumed without reaching base when a saved chain is replayed.
      if (_useCustomActiveControlTracking && m.Msg == 0x0007 && //WM_SETFOCUS
               _fixedHierarchy.Count > 0 && ActiveControl == null) {

        _changingActiveControl = true;
        try {
          DequeueHierarchy();
          StartLostFocusWatcher();
        } finally {
          _changingActiveControl = false;
        }
      } else {
        base.WndProc(ref m);
      }
    }

    protected override void OnEnter(EventArgs e) {
      if (_useCustomActiveControlTracking && !_changingActiveControl) {
        if (_fixedHierarchy.Count > 0) {
          DequeueHierarchy();
        }
        // Deferred until the focus change settles, so the watcher attaches to the control that
        // finally holds focus.
        BeginInvoke(new MethodInvoker(StartLostFocusWatcher));
      } else {
        base.OnEnter(e);
      }
    }

    protected override void OnLeave(EventArgs e) {
      // Recorded before base.OnLeave, while the focused descendant is still inside the container.
      if (_useCustomActiveControlTracking && ContainsFocus) {
        FixHierarchy(IntPtr.Zero);
      }

      base.OnLeave(e);
    }

    protected void ResetCustomTracking() {
      _fixedHierarchy.Clear();
    }

    private void StartLostFocusWatcher() {
      if (!ContainsFocus) return;
      var focused = Control.FromHandle(UnsafeNativeMethods.GetFocus());
      if (focused != null && focused != _lostFocusWatcher) {
        _lostFocusWatcher = focused;
        focused.LostFocus += LostFocusWatcherOnLostFocus;
      }
    }

    private void DequeueHierarchy() {
      // Tries windows from deepest outward and stops once something becomes active. For example,
      // with a queue of [TextBox, Panel] and a hidden TextBox, the Panel gets selected. The loop
      // also stops once focus sits on a descendant.
      while (ActiveControl == null && (!ContainsFocus || Focused) && _fixedHierarchy.Count > 0) {
        IntPtr handle = _fixedHierarchy.Dequeue();

        if (UnsafeNativeMethods.IsWindow(handle) && UnsafeNativeMethods.IsWindowVisible(handle) && UnsafeNativeMethods.IsWindowEnabled(handle)) {
          Control control = Control.FromHandle(handle);

          if (control != null) {
            control.Select();
          } else {
            UnsafeNativeMethods.SetFocus(handle);
          }
        }
      }
      // Any entries left over are dropped, so a later entry does not reuse a stale chain.
      _fixedHierarchy.Clear();
    }

    /// <summary>
    /// Fix hierarchy to last active child.
    /// </summary>
    /// <param name="child">Top entrance.</param>
    private void FixHierarchy(IntPtr child) {
      // With child zero, the chain is taken from the current focus, so the container must hold it.
      if (child == IntPtr.Zero && !ContainsFocus || IsDisposed || !IsHandleCreated) return;

      _fixedHierarchy.Clear();
      IntPtr ptr =
        child == IntPtr.Zero
        ? UnsafeNativeMethods.GetFocus()
        : child;
      while (ptr != IntPtr.Zero && ptr != Handle) {
        _fixedHierarchy.Enqueue(ptr);
        ptr = UnsafeNativeMethods.GetAncestor(ptr, 1);
      }
    }

    private void LostFocusWatcherOnLostFocus(object sender, EventArgs e) {
      Control lost_control = (Control)sender;
      IntPtr focus = UnsafeNativeMethods.GetFocus();
      // If focus went nowhere, the select is posted back to the control that lost it.
      if (focus == IntPtr.Zero) {
        BeginInvoke(new MethodInvoker(lost_control.Select));
      } else {
        int fgId;
        if (focus != IntPtr.Zero
            && UnsafeNativeMethods.GetWindowThreadProcessId(focus, out fgId) == UnsafeNativeMethods.GetCurrentThreadId()) {
          // The handler stays hooked only while focus sits in another thread's window.
          lost_control.LostFocus -= LostFocusWatcherOnLostFocus;
          _lostFocusWatcher = null;
        }
      }

      // Still focused inside means the newly focused control becomes the entry point and is
      // watched. Otherwise the chain starts from the control that lost focus.
      if (ContainsFocus) {
        FixHierarchy(IntPtr.Zero);
        StartLostFocusWatcher();
      } else {
        FixHierarchy(lost_control.Handle);
      }
    }
  }
}
