/*
 * Converts a rectangle given in line and column terms into a span of a text snapshot: Top and
 * Bottom are line numbers, and X and Right are offsets from the starts of those lines.
 */
using System;
using System.Drawing;
using Microsoft.VisualStudio.Text;
namespace Devart.SytaTor.Integration.Text {
public static class ITextSnapshotExtensions{
public static SnapshotSpan GetSnapshotSpan(this ITextSnapshot snapshot, Rectangle rect){
if (snapshot.LineCount <= rect.Top){
return new SnapshotSpan(snapshot, snapshot.Length, 0);
}
var lineStart = snapshot.GetLineFromLineNumber(rect.Top).Start;
var startPosition = lineStart.Position + rect.X;
if (lineStart.Position + rect.X >= snapshot.Length){
return new SnapshotSpan(snapshot, snapshot.Length, 0);
}
if (snapshot.LineCount <= rect.Bottom){
return new SnapshotSpan(snapshot, startPosition, snapshot.Length - startPosition);
}
var endPosition = snapshot.GetLineFromLineNumber(rect.Bottom).Start.Position + rect.Right;
if (endPosition > snapshot.Length){
endPosition = snapshot.Length;
}
return new SnapshotSpan(snapshot, startPosition, endPosition - startPosition);
}
public static ITextSnapshotLine GetLineFromLineNumberSafe(this ITextSnapshot snapshot, int number){
// Only the upper bound is clamped, so a number past the end yields the last line.
return snapshot.GetLineFromLineNumber(Math.Min(number, snapshot.LineCount - 1));
}
}
}
