/*
 * Keeps a grid's scrollable area in step with the grid view's bottom padding. While the padding is
 * nonzero, a window procedure hook is attached to the grid control and a 500 ms timer recomputes
 * the scrollable area, writing it back only when it changed. When the padding returns to zero, the
 * hook and timer stop and the grid control recomputes the area itself. During each write, the hook
 * handles position-changed messages, setting the control's bounds fields and raising its location,
 * size and layout updates by reflection instead of passing the message on.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Devart.Common;
using Devart.Shell.Common.Utils;
using PHnqbjEu6snyxLpuxY2;

namespace ScrollableAreaSync
{
	internal class ScrollableAreaSynchronizer : IDisposable
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ScrollableAreaSynchronizer(GridView gridControl)
		{
			this.gridView = gridControl;
			// Subscribed before the initial UpdateSynchronization, so later padding changes switch
			// the hook and timer on or off.
			this.gridView.BottomPaddingChanged += this.OnBottomPaddingChanged;
			this.windowPosHook = new ScrollableAreaSynchronizer.WindowPosHook(gridControl.GridControl);
			this.timer = new System.Windows.Forms.Timer();
			this.timer.Interval = 500;
			this.timer.Tick += this.OnTimerTick;
			// Applies the current padding at once, so a grid that already has padding starts
			// synchronizing without waiting for a change event.
			this.UpdateSynchronization(gridControl.BottomPadding);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			// UpdateSynchronization(0) runs here while the hook and grid view are still set,
			// because it detaches the hook and calls into the grid; the null checks make a second
			// Dispose skip every block.
			if (this.timer != null)
			{
				this.UpdateSynchronization(0);
				this.timer.Dispose();
				this.timer = null;
			}
			if (this.windowPosHook != null)
			{
				this.windowPosHook.Dispose();
				this.windowPosHook = null;
			}
			if (this.gridView != null)
			{
				this.gridView.BottomPaddingChanged -= this.OnBottomPaddingChanged;
				this.gridView = null;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateSynchronization(int bottomPadding)
		{
			// Any nonzero value, including a negative one, turns synchronization on; repeated
			// calls are fine because Attach installs the hook only once.
			if (bottomPadding != 0)
			{
				this.windowPosHook.Attach();
				this.timer.Start();
				return;
			}
			this.windowPosHook.Detach();
			this.timer.Stop();
			// Once the hook and timer are off, the grid control is asked to recompute its
			// scrollable rectangle.
			this.gridView.Y3SqLimlOm().UpdateScrollableAreaRect();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnTimerTick(object sender, EventArgs e)
		{
			this.SynchronizeScrollableArea();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SynchronizeScrollableArea()
		{
			// The flag is raised only while the area is computed and written, so the hook takes
			// over position-changed messages only then; the finally block lowers it even if the
			// calculation throws.
			this.windowPosHook.WriteSuspended(true);
			try
			{
				Rectangle rectangle = this.CalculateScrollableArea();
				// Comparing first means ticks with an unchanged area neither assign nor send
				// OnSAChange.
				if (rectangle != this.gridView.jo4qztEFaB().ScrollableArea)
				{
					this.gridView.jo4qztEFaB().ScrollableArea = rectangle;
					this.gridView.Y3SqLimlOm().OnSAChange(rectangle);
				}
			}
			finally
			{
				this.windowPosHook.WriteSuspended(false);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private Rectangle CalculateScrollableArea()
		{
			// Example: a client area of 800 by 600 with ltveeWaI4H() true, a 20 pixel header, 100
			// pixels of non-scrollable columns, no non-scrollable rows and a bottom padding of 30
			// gives X 100, Y 20, width 700 and height 550.
			Rectangle clientRectangle = this.gridView.GridControl.ClientRectangle;
			if (this.gridView.ltveeWaI4H())
			{
				clientRectangle.Y = this.gridView.jo4qztEFaB().HeaderHeight;
				clientRectangle.Height -= this.gridView.jo4qztEFaB().HeaderHeight;
			}
			if (this.gridView.Y3SqLimlOm().FirstScrollableColumnIndex != 0)
			{
				int num = Accessor.Invoke<int>(this.gridView.GridControl, "CalcNonScrollableColumnsWidth", new object[0]);
				// X is set rather than offset, so the area starts right after the non-scrollable
				// columns, measured from the client's left edge.
				clientRectangle.X = num;
				clientRectangle.Width -= num;
			}
			if (this.gridView.Y3SqLimlOm().FirstScrollableRowIndex > 0U)
			{
				uint num2 = Accessor.Invoke<uint>(this.gridView.GridControl, "NonScrollableRowsHeight", new object[0]);
				// Added to Y, so these rows start below any header height already applied.
				clientRectangle.Y += (int)num2;
				clientRectangle.Height -= (int)num2;
			}
			clientRectangle.Height -= this.gridView.BottomPadding;
			return clientRectangle;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnBottomPaddingChanged(object sender, EventArgs e)
		{
			this.UpdateSynchronization(this.gridView.BottomPadding);
		}

		private GridView gridView;

		private ScrollableAreaSynchronizer.WindowPosHook windowPosHook;

		private System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();

		private class WindowPosHook : IDisposable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public WindowPosHook(Control grid)
			{
				this.control = grid;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Dispose()
			{
				this.Detach();
				this.control = null;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ReadSuspended()
			{
				return this.suspended;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void WriteSuspended(bool value)
			{
				this.suspended = value;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Attach()
			{
				// A nonzero originalWndProc marks the hook as installed, so repeated Attach calls
				// have no effect.
				if (this.originalWndProc == IntPtr.Zero)
				{
					// The delegate is kept in a field so it stays reachable for as long as the
					// window calls into it.
					this.wndProc = new Devart.Common.UnsafeNativeMethods.WndProc(this.HookWndProc);
					this.originalWndProc = Devart.Common.UnsafeNativeMethods.SetWndProc(this.control.Handle, this.wndProc);
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Detach()
			{
				if (this.originalWndProc != IntPtr.Zero)
				{
					// Restores the saved procedure and clears the marker so a later Attach can
					// install the hook again.
					Devart.Common.UnsafeNativeMethods.SetWndProc(this.control.Handle, this.originalWndProc);
					this.originalWndProc = IntPtr.Zero;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private int HookWndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam)
			{
				// Message 71 is the Win32 WM_WINDOWPOSCHANGED value; it is handled here only while
				// suspended is set, and then 0 is returned without calling the original procedure.
				// Every other message, and this one outside a write, goes to the saved procedure.
				if (this.ReadSuspended() && msg == 71)
				{
					Message message = Message.Create(hwnd, msg, wParam, lParam);
					this.ProcessWindowPosChanged(this.control, ref message);
					return 0;
				}
				return Devart.Common.UnsafeNativeMethods.CallWindowProc(this.originalWndProc, hwnd, msg, wParam, lParam);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void ProcessWindowPosChanged(Control ctrl, ref Message m)
			{
				// Default handling runs first; if updating the bounds then throws, the hook
				// removes itself so later messages reach the control's own procedure again.
				Accessor.InvokeVoid(ctrl, "DefWndProc", new object[] { m });
				try
				{
					this.UpdateBounds(ctrl);
				}
				catch
				{
					this.Detach();
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void UpdateBounds(Control ctrl)
			{
				Devart.Common.NativeMethods.RECT rect = default(Devart.Common.NativeMethods.RECT);
				// The client rectangle starts at 0,0, so its right and bottom are the client width
				// and height, saved before rect is reused for the window rectangle.
				Devart.Common.UnsafeNativeMethods.GetClientRect(ctrl.Handle, ref rect);
				int right = rect.right;
				int num = rect.bottom;
				Devart.Common.UnsafeNativeMethods.GetWindowRect(ctrl.Handle, ref rect);
				if (!Accessor.Invoke<bool>(ctrl, "GetTopLevel", new object[0]))
				{
					object obj = Accessor.Get<object>(ctrl, "window", null);
					object obj2 = Accessor.Get<object>(ctrl, "window", null);
					// GetWindowRect gives screen coordinates; for a child control the two corner
					// points are mapped into the parent's coordinates. Width and height come from
					// differences, so a rectangle from 100 to 400 horizontally gives 300 either
					// way.
					Devart.Common.UnsafeNativeMethods.MapWindowPoints(new HandleRef(null, IntPtr.Zero), new HandleRef(null, Devart.Common.UnsafeNativeMethods.GetParent(ctrl.Handle)), ref rect, 2);
				}
				this.UpdateBoundsCore(ctrl, rect.left, rect.top, rect.right - rect.left, rect.bottom - rect.top, right, num);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			private void UpdateBoundsCore(Control ctrl, int x, int y, int width, int height, int clientWidth, int clientHeight)
			{
				int left = ctrl.Left;
				int top = ctrl.Top;
				int width2 = ctrl.Width;
				int height2 = ctrl.Height;
				int num = Accessor.Get<int>(ctrl, "clientWidth", null);
				int num2 = Accessor.Get<int>(ctrl, "clientHeight", null);
				// Changes are measured against the control's values before its fields are
				// overwritten, so the events below fire only for a real move or resize.
				bool flag = left != x || top != y;
				bool flag2 = width2 != width || height2 != height || num != clientWidth || num2 != clientHeight;
				// The fields are written before any event is raised, so handlers already see the
				// new bounds.
				Accessor.Set(ctrl, "x", x);
				Accessor.Set(ctrl, "y", y);
				Accessor.Set(ctrl, "width", width);
				Accessor.Set(ctrl, "height", height);
				Accessor.Set(ctrl, "clientWidth", clientWidth);
				Accessor.Set(ctrl, "clientHeight", clientHeight);
				if (flag)
				{
					Accessor.InvokeVoid(ctrl, "OnLocationChanged", new object[] { EventArgs.Empty });
				}
				if (flag2)
				{
					// A size change also clears the control's cached preferred size and lays out
					// its parent for the Bounds property.
					Accessor.InvokeVoid(ctrl, "OnClientSizeChanged", new object[] { EventArgs.Empty });
					Accessor.InvokeVoid(typeof(Control).Assembly.GetType("System.Windows.Forms.Layout.CommonProperties"), "xClearPreferredSizeCache", new object[] { ctrl });
					Type type = typeof(Control).Assembly.GetType("System.Windows.Forms.Layout.LayoutTransaction");
					object obj = Accessor.Get<object>(ctrl, "ParentInternal", null);
					Accessor.InvokeVoid(type, "DoLayout", new object[] { obj, ctrl, "Bounds" });
				}
			}

			private Devart.Common.UnsafeNativeMethods.WndProc wndProc;

			private Control control;

			private bool suspended;

			private IntPtr originalWndProc = IntPtr.Zero;
		}
	}
}
