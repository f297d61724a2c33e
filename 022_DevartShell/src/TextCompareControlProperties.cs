/*
 * Flags for text compare control settings, one bit each from 0x1 to 0x10.
 */
using System;

namespace Devart.Shell;

[Flags]
public enum TextCompareControlProperties
{
    None = 0,
    LineNumbers = 0x00000001,
    WordWrap = 0x00000002,
    Font = 0x00000004,
    SymbolColoring = 0x00000008,
    ShowWhiteSpaces = 0x00000010
}
