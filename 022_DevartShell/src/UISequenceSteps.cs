using System;

namespace Devart.Shell;

[Flags]
public enum UISequenceSteps
{
    None = 0,
    FinalPage = 1,
    ActionPage = 2,
    /// <summary>
    /// These are flags with gaps between the bit values, so other bits can be added without
    /// renumbering.
    /// </summary>
    BeforeExecute = 4,
    Progress = 8,
    Finish = 64,
    Restartable = 1024,
    // Names the wizard framework (024) uses for the same steps.
    ReadyToExecute = BeforeExecute,
    Execution = Progress,
    FinishPage = Finish,
    StartAfterFinish = Restartable
}
