/*
 * Scroll bar flags: the horizontal modes use the low values 0x1 to 0x4, the vertical modes 0x8 to
 * 0x20, and each Forced value is its Auto and side bits combined.
 */
using System;

namespace Devart.Shell;

[Flags]
public enum ScrollBars
{
    None = 0,
    HorizontalAuto = 0x00000001,
    HorizontalBottom = 0x00000002,
    /// <summary>
    /// 3 is HorizontalAuto|HorizontalBottom, so HasFlag(HorizontalAuto) is also true for
    /// HorizontalForced.
    /// </summary>
    HorizontalForced = 0x00000003,
    HorizontalTop = 0x00000004,
    VerticalAuto = 0x00000008,
    VerticalRight = 0x00000010,
    VerticalForced = 0x00000018,
    VerticalLeft = 0x00000020,
    // Members the shell controls (024) use.
    Horizontal = 0x00000040,
    Vertical = 0x00000080,
    ForceHorizontal = 0x00000100,
    ForceVertical = 0x00000200,
    Auto = 0x00000400,
    Rectangular = 0x00000800,
    Manual = 0x00001000,
    ShowScrollBlock = 0x00002000,
    Left = VerticalLeft
}
