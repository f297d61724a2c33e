/*
 * Adds and removes ICommandTarget objects as command filters, under a fixed Guid attribute.
 */
using System.Runtime.InteropServices;

namespace Devart.Shell
{
    [Guid("3E60259B-5E96-4394-A259-7DE328CD002E")]
    public interface IFilterCommands
    {
        void AddCommandsFilter(ICommandTarget target);
        void RemoveCommandsFilter(ICommandTarget target);
    }
}
