/*
 * Handler contract with separate Invoke and Update calls, both able to change the command status
 * through ref.
 */
namespace Devart.Shell.Core.Interfaces.Services.Command
{
    public interface ICommandHandler
    {
        void Invoke(ICommand command, ref CommandStatus status, object instance);

        void Update(ICommand command, ref CommandStatus status, object instance);
    }
}
