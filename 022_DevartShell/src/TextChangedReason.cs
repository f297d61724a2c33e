/*
 * Flags for why text changed; Return is 3, the TypeChar and Delete bits together, so a TypeChar
 * bit test also matches Return.
 */
using System;

namespace Devart.Shell;

[Flags]
public enum TextChangedReason
{
    Other = 0,
    TypeChar = 0x00000001,
    Delete = 0x00000002,
    Return = 0x00000003,
    Undo = 0x00000004,
    // Members the shell controls (024) use.
    Default = Other,
    Insert = 0x00000008,
    Paste = 0x00000010,
    User = 0x00000040,
    Non_User = 0x00000080
}
