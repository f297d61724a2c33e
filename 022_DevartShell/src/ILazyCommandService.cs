/*
 * Combines command service and command target with BeginUpdate and EndUpdate calls.
 */
namespace Devart.Shell
{
    public interface ILazyCommandService : ICommandService, ICommandTarget
    {
        void BeginUpdate();
        void EndUpdate();
    }
}
