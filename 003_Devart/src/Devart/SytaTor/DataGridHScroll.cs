/*
 * Horizontal grid scrollbar that can be blocked. Blocking disables the native window and keeps
 * enabled-change notifications from reaching the base. The bar is then painted as disabled while
 * its Enabled value stays as it was.
 */
namespace Devart.SytaTor
{
	using System;
	using System.Data.Common;
	using System.Drawing;
	using System.Windows.Forms;
	using Devart.Common;
	using DevExpress.Utils;
	using DevExpress.XtraGrid.Scrolling;
	using Devart.Shell.Common;

	public class DataGridHScroll : HCrkScrollBar
	{
		private AppearanceObject scrollBarAppearance;

		private AppearanceObject backAppearance;

		private bool blocked;

		public bool Blocked
		{
			get
			{
				return blocked;
			}
			set
			{
				// The setter does nothing while the control is disposed, being disposed or has no
				// handle, and in that case Blocked keeps its old value.
				if (!(IsDisposed || base.Disposing || !IsHandleCreated))
				{
					UnsafeNativeMethods.EnableWindow(base.Handle, value ? 0 : 1);
					blocked = value;
					BeginUpdate();
					EndUpdate();
				}
			}
		}

		public DataGridHScroll(ScrollInfo scrollInfo) : base(scrollInfo)
		{
			scrollBarAppearance = new AppearanceObject("ScrollBar");
			backAppearance = new AppearanceObject("ScrollBar Back");
			backAppearance.BackColor = SystemColors.WindowText;
		}

		protected override void OnEnabledChanged(EventArgs e)
		{
			if (!Blocked)
			{
				base.OnEnabledChanged(e);
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			bool enabled = base.Enabled;
			if (Blocked)
			{
				// Enabled is turned off only while the base paints. OnEnabledChanged is suppressed
				// while blocked, so this switch does not reach the base handlers.
				base.Enabled = false;
			}
			try
			{
				base.OnPaint(e);
			}
			catch (Exception exception)
			{
				// Database errors raised during painting are traced and swallowed so the paint can
				// finish. Other exceptions propagate.
				if (exception is DbException)
				{
					Tracer.WriteException(exception);
				}
				else
				{
					throw;
				}
			}
			if (Blocked)
			{
				base.Enabled = enabled;
			}
		}
	}
}
