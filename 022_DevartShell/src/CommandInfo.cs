using System.Diagnostics;

namespace Devart.Shell
{
	/// <summary>
	/// Provides information about custom command.
	/// </summary>
	[DebuggerDisplay("{command.Group}.{command.Name}")]
	public struct CommandInfo
	{
		/// <summary>
		/// This is a struct, so default(CommandInfo) has a null command; the DebuggerDisplay
		/// expression reads command.Group and cannot show it.
		/// </summary>
		private ICommand command;
		private int position;
		private CommandBarControlType controlType;

		/// <summary>
		/// Creates an information about custom command.
		/// </summary>
		/// <param name="command">Command to be executed.</param>
		/// <param name="position">Position for user interface element.</param>
		/// <param name="controlType">Type for menus from <see cref="Devart.Shell.CommandBarControlType"/>.</param>
		public CommandInfo(ICommand command, int position, CommandBarControlType controlType)
		{
			this.command = command;
			// The position is stored as given, with no range check.
			this.position = position;
			this.controlType = controlType;
		}

		/// <summary>
		/// Returns a new command instance.
		/// </summary>
		public ICommand Command
		{
			get { return command; }
		}

		/// <summary>
		/// The position in the menu of the command.
		/// </summary>
		public int Position
		{
			get { return position; }
		}

		/// <summary>
		/// Menu type for the command.
		/// </summary>
		public CommandBarControlType ControlType
		{
			get { return controlType; }
		}
	}
}
