/*
 * Describes a module through Attach, Detach, Setup and InitializeCommands calls.
 */
namespace Devart.Shell
{
    public interface IModule
    {
        void Attach();
        void Detach();
        void Setup();
        void InitializeCommands();
    }
}
