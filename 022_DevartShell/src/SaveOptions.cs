using System;

namespace Devart.Shell;

[Flags]
public enum SaveOptions
{
    /// <summary>
    /// The low byte holds one choice (0 to 3), so ForcePrompt equals NoSave | ForceSave and must be
    /// read through OptionMask, not as separate flags.
    /// </summary>
    Prompt = 0,
    NoSave = 1,
    ForceSave = 2,
    ForcePrompt = 3,
    /// <summary>
    /// Values from 256 upward are independent behavior flags read through BehaviorMask; they are
    /// never inside OptionMask.
    /// </summary>
    ShowItemList = 256, // 0x00000100
    NoCancelButton = 512, // 0x00000200
    OptionMask = 255, // 0x000000FF
    /// <summary>
    /// BehaviorMask covers bits 8 to 30; bit 31 stays clear so the mask remains a positive int.
    /// </summary>
    BehaviorMask = 2147483392, // 0x7FFFFF00
    // Members the parts (010) use: other names of the members above, then new ones.
    Asking = Prompt,
    None = NoSave,
    SaveIfDirty = 1024
}
