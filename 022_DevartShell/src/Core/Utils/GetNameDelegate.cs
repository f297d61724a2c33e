/*
 * Generic signature for a function that returns a name string for one value.
 */
namespace Devart.Shell.Core.Utils
{
    public delegate string GetNameDelegate<T>(T obj);
}
