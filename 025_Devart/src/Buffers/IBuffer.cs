/*
 * Exposes a buffer's contents as an untyped object, plus its length.
 */
namespace Buffers
{
    internal interface IBuffer
    {
        object Value { get; }
        long Length { get; }
    }
}
