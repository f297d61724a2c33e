/*
 * Supplies popup commands for an item, and updates and invokes commands by name and group.
 */
using System.Collections.Generic;

namespace Devart.Shell
{
	public interface IPopupProvider : ICommandTarget
	{
		IList<CommandInfo> GetPopupCommands(object item, ICommand command);
		CommandStatus UpdateCommand(string commandName, string commandGroup, object instance);
		CommandStatus InvokeCommand(string commandName, string commandGroup, object instance);
	}
}
