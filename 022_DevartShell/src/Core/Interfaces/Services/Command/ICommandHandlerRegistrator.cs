/*
 * Registers handlers under a command name and group, either as one ICommandHandler or as an invoke
 * and update delegate pair, and removes them by that same pair of keys.
 */
namespace Devart.Shell.Core.Interfaces.Services.Command
{
    public interface ICommandHandlerRegistrator
    {
        void RegisterCommandHandler(string commandName, string commandGroup, ICommandHandler handler);

        void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update);

        void UnregisterCommandHandlers(string commandName, string commandGroup);
    }
}
