using System;
using System.Windows.Forms;

namespace Devart.Shell.Controls
{
	/// <summary>
	/// A timer that carries a key and a hierarchy in State, so its Tick handler knows what it
	/// belongs to.
	/// </summary>
	internal class HierarchyTimer : Timer
	{
		private HierarchyTimerState state;

		public HierarchyTimer(System.ComponentModel.IContainer container)
			: base(container)
		{
		}

		public HierarchyTimerState State
		{
			get { return state; }
			set { state = value; }
		}
	}
}
namespace Devart.Shell.Controls
{
	/// <summary>
	///  Provides data for an unlock event.
	/// </summary>
	public class UnlockEventArgs : EventArgs
	{
		private bool afterError;

		/// <summary>
		/// Initializes a new instance of the <see cref="UnlockEventArgs"/> class.
		/// </summary>
		/// <param name="afterError">Whether is called after error.</param>
		public UnlockEventArgs(bool afterError) : base()
		{
			this.afterError = afterError;
		}

		/// <summary>
		/// Gets value indicating whether the unlock is fired after error
		/// </summary>
		public bool AfterError
		{
			get { return afterError; }
		}
	}
}
