/*
 * Flags for which parts of a text element's look are controlled; All is 7, the three bits
 * ForeColor, BackColor and FontStyles together.
 */
using System;

namespace Devart.Shell.Common;

[Flags]
public enum TextElementControls
{
    None = 0,
    ForeColor = 0x00000001,
    BackColor = 0x00000002,
    FontStyles = 0x00000004,
    All = 7,
    // Members the shell controls (024) use.
    Fore = ForeColor,
    Back = BackColor,
    FontStyle = FontStyles
}
