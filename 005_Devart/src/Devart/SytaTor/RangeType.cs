/*
 * Chooses whether an operation covers all data, the selection, or a given range.
 */
namespace Devart.SytaTor
{
    public enum RangeType
    {
        All = 0,
        Selected = 1,
        Range = 2,
    }
}
