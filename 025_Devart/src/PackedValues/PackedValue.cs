/*
 * Groups a short tag with a long offset and a long size.
 */
namespace PackedValues
{
    internal struct PackedValue
    {
        public short Tag;
        public long Offset;
        public long Size;
    }
}
