using System;
using System.Windows.Forms;

namespace Devart.Shell
{
	/// <summary>
	/// Contains information about mouse actions in editor text area.
	/// </summary>
	public class TextMouseEventArgs : EventArgs
	{
		private readonly TextMouseAction mouseAction;
		private readonly MouseButtons button;
		private readonly bool mouseDown;
		private readonly int x;
		private readonly int y;
		/// <summary>
		/// Handled is the only mutable field; a handler sets it to tell the raiser the mouse action
		/// was consumed.
		/// </summary>
		private bool handled;

		/// <summary>
		/// Creates a information about a new user mouse action.
		/// </summary>
		/// <param name="mouseAction">Type of new action.</param>
		/// <param name="button">Mouse button associated with the action.</param>
		/// <param name="down">Mouse button is pressed down.</param>
		/// <param name="x">Action X coordinate.</param>
		/// <param name="y">Action Y coordinate.</param>
		public TextMouseEventArgs(TextMouseAction mouseAction, MouseButtons button, bool down, int x, int y)
		{
			this.mouseAction = mouseAction;
			this.button = button;
			this.mouseDown = down;
			this.x = x;
			this.y = y;
		}

		/// <summary>
		/// Type of action.
		/// </summary>
		public TextMouseAction MouseAction => mouseAction;

		/// <summary>
		/// Mouse button associated with the action.
		/// </summary>
		public MouseButtons Button => button;

		/// <summary>
		/// Mouse button is pressed down.
		/// </summary>
		public bool MouseDown => mouseDown;

		/// <summary>
		/// Whether the button is double-clicked.
		/// </summary>
		public bool DoubleClick => mouseAction == TextMouseAction.MouseDblClick;

		/// <summary>
		/// Action X coordinate.
		/// For mouse clicks, the X and Y coordinates correspond with the caret position.
		/// </summary>
		public int X => x;

		/// <summary>
		/// Action Y coordinate.
		/// For mouse clicks, the X and Y coordinates correspond with the caret position.
		/// </summary>
		public int Y => y;

		/// <summary>
		/// Whether the event is handled
		/// </summary>
		public bool Handled
		{
			get
			{
				return handled;
			}
			set
			{
				handled = value;
			}
		}
	}
}
