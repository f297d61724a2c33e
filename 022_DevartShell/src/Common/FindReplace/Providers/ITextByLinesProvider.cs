/*
 * Gives text line by line, with hidden-line checks, Point bounds, and replacement of a TextSpan
 * that returns a string.
 */
using System.Drawing;

namespace Devart.Shell.Common.FindReplace.Providers;

public interface ITextByLinesProvider
{
    bool IsLineHidden(int line);

    string this[int index] { get; }

    Point End { get; }

    Point Start { get; }

    string Replace(string replaceWith, TextSpan span);
}
