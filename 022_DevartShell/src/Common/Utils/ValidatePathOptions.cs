using System;

namespace Devart.Shell.Common.Utils;

[Flags]
public enum ValidatePathOptions
{
    /// <summary>
    /// These are flags, so several checks can be requested in one call.
    /// </summary>
    CreateFolderPrompt = 0x01,
    OverwriteFilePrompt = 0x02,
    // ReSharper disable once UnusedMember.Global
    EmptyFileNameWarning = 0x04,
    // ReSharper disable once UnusedMember.Global
    ValidateFolderPath = 0x08,
    CheckFileExist = 0x10,
    SilentValidation = 0x20,
    // Members the shell controls (024) use.
    AllowEmptyFileName = 0x40,
    ShowMessage = 0x80
}
