/*
 * Per-character callback that can change the marker type through ref for the line and char index
 * given.
 */
namespace Devart.Shell;

public delegate void SymbolColorizerDelegate(int lineIndex, int charIndex, ref TextMarkerType markerType);
