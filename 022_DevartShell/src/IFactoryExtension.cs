/*
 * Exposes a single read-only Extension string to its implementers' callers.
 */
namespace Devart.Shell
{
    public interface IFactoryExtension
    {
        string Extension { get; }
    }
}
