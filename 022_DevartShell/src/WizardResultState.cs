using System;

namespace Devart.Shell;

/// <summary>
/// Success and Failure are separate bits, and HasErrors or HasWarnings can be combined with either
/// result.
/// </summary>
[Flags]
public enum WizardResultState
{
    None = 0,
    Success = 1,
    Failure = 2,
    Cancel = 4,
    BackOut = 8,
    HasErrors = 16, // 0x00000010
    HasWarnings = 32, // 0x00000020
    Aborted = 64, // 0x00000040
    // Names the wizard framework (024) uses for the same states.
    OK = Success,
    Finished = Success,
    Failed = Failure,
    Canceled = Cancel,
    Disposed = BackOut,
    Warning = HasWarnings,
    // Members the parts (005, 010, 020) use: other names of the members above.
    Successful = Success,
    Ok = Success,
    ErrorsOccurred = HasErrors,
    WithErrors = HasErrors,
    WarningsOccurred = HasWarnings,
    WithWarning = HasWarnings,
    AbortedByUser = Aborted,
    ExecutionFailed = Failure
}
