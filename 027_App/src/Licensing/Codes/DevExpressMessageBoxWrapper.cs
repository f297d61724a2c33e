/*
 * Declares settable message box caption, text and gradient colors, plus named integer license
 * codes kept as constants.
 */
using System.Drawing;

public interface MessageBoxInterface
{
	string MessageBoxCaption { get; set; }
	string MessageBoxText { get; set; }
	Color MessageBoxGradientBegin { get; set; }
	Color MessageBoxGradientEnd { get; set; }
}

namespace Licensing.Codes
{
    internal static class LicenseCodes
    {
        public const int CodeZero = 0;
        public const int CodeThree = 3;
        public const int CodeForty = 40;
        public const int CodeFortyOne = 41;
    }
}
