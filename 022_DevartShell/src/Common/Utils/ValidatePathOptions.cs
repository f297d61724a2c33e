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
    ShowMessage = 0x80,
    // Members the parts (005, 020) use: other names of the members above, then new ones.
    Default = 0,
    CheckFileExists = CheckFileExist,
    OverwritePrompt = OverwriteFilePrompt,
    SkipMessages = SilentValidation,
    AvoidFolderNameQuestion = 256,
    CheckDevice = 512,
    CheckFilePath = 1024,
    CheckFolderExists = 2048,
    CheckInvalidFileNameCharacters = 4096,
    ExistingFile = 8192,
    FileShouldExist = 16384,
    NotNull = 32768,
    NotPathRoot = 65536,
    PathMustExist = 131072,
    SkipComputerPath = 262144,
    SkipFileExist = 524288,
    ThrowErrorChecks = 1048576,
    TrimmedPath = 2097152
}
