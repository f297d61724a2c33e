/*
 * Holds one progress update: a position plus the minimum and maximum of its range.
 */
namespace ProgressUpdates
{
    internal struct ProgressState
    {
        public int Position;

        public int Maximum;

        public int Minimum;
    }
}
