using System;

namespace Devart.Shell.Common.Utils;

[Flags]
public enum LayoutInfo
{
    None = 0,
    Location = 1,
    Width = 2,
    Height = 4,
    /// <summary>
    /// Size is Width | Height (6), and Layout adds Location to give 7.
    /// </summary>
    Size = Height | Width, // 0x00000006
    Layout = Size | Location, // 0x00000007
    // Members the shell controls (024) use.
    StickPosition = Location,
    StickSize = Size,
    DontOverwrite = 8,
    // Members the parts (010) use.
    NoTiling = 16
}
