namespace Devart.SytaTor.Debugger
{
	using System;
	using Devart.Shell;
	using Devart.Shell.Debugger;
	using Devart.SytaTor;

	/// <summary>
	/// A class that implements the IBreakpoint interface.
	/// </summary>
	/// 
	/// <remarks>
	/// Additionally supplies some service members.
	/// </remarks>
	internal class BreakpointCharacteristics: IBreakpoint
	{
		/// <param name="location">A breakpoint location.</param>
		/// <param name="kind">A breakpoint kind.</param>
		/// <param name="status">A breakpoint status.</param>
		/// <param name="enabled">A value indicating if the breakpoint is enabled.</param>
		public BreakpointCharacteristics(BreakpointLocation location, BreakpointKind kind, BreakpointStatus status, bool enabled)
		{
			// The constructor assigns fields directly, so no change events fire while the
			// breakpoint is being built.
			this.location = location;
			this.Kind = kind;
			this.status = status;
			this.enabled = enabled;
		}

		// sets and notifies if the value was changed
		private void SetValue<TValue>(ref TValue currentValue, TValue value, EventHandler<ObjectChangedEventArgs<IBreakpoint, TValue>> handler)
		{
			// Equals is called on the current value, so a null reference-typed current value would
			// throw; the value types used here never are.
			if (!currentValue.Equals(value))
			{
				// Handlers receive the old value; the new one is already readable from the
				// breakpoint itself.
				TValue oldValue = currentValue;
				currentValue = value;
				// Handlers run asynchronously, so they may observe a later value than the one set
				// here.
				EventUtils.FireAsync(handler, this, new ObjectChangedEventArgs<IBreakpoint, TValue>(this, oldValue));
			}
		}

		private object tag;
		private BreakpointLocation location;
		private BreakpointStatus status;
		private bool enabled = true;
		private BreakpointKind kind;

		public event EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointStatus>> StatusChanged;
		public event EventHandler<ObjectChangedEventArgs<IBreakpoint, bool>> EnabledChanged;
		public event EventHandler<ObjectChangedEventArgs<IBreakpoint, BreakpointLocation>> LocationChanged;

		public BreakpointKind Kind
		{
			get { return kind; }
			// Kind is fixed at construction and raises no change event.
			private set { kind = value;}
		}

		public BreakpointLocation Location
		{
			get { return location; }
			set { SetValue(ref this.location, value, this.LocationChanged); }
		}

		public BreakpointStatus Status
		{
			get { return status; }
			set
			{
				SetValue(ref this.status, value, this.StatusChanged);
			}
		}

		public bool Enabled
		{
			get { return enabled; }
			set
			{
				SetValue(ref this.enabled, value, this.EnabledChanged);
			}
		}

		/// <summary>
		/// Tag is plain storage with no change notification.
		/// </summary>
		public object Tag
		{
			get
			{
				return tag;
			}
			set
			{
				tag = value;
			}
		}
	}
}
