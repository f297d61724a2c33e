/*
 * Processes a key by virtual-key and scan code; target defaults to null.
 */
namespace Devart.Shell
{
    public interface IKeyboardProcessor
    {
        ICommandTarget ExternalTarget { get; set; }
        bool ProcessKey(int vkCode, int scanCode, ICommandTarget target = null);
    }
}
