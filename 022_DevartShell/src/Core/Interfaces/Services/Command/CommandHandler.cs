/*
 * Signature for a command callback that can read and change the command status through ref.
 */
namespace Devart.Shell.Core.Interfaces.Services.Command
{
    public delegate void CommandHandler(ICommand command, ref CommandStatus status, object instance);
}
