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
    StartAfterFinish = Restartable,
    // Names the wizards of 005 and 020 give the same steps (their pages before the run, the run, the last page); the
    // form reads only the values above.
    InputObjects = BeforeExecute,
    LastStep = Finish,
    PreProcess = BeforeExecute,
    Recording = BeforeExecute,
    Step3 = BeforeExecute,
    Step4 = Progress,
    Work = Progress,
    // Members the parts (010, 011, 020) use.
    ClosePage = 2048,
    DebuggingParameters = 4096,
    Execute = 8192,
    Last = 32768,
    Select = 524288,
    SynchProgress = 4194304,
    wssLoadTemplateMode = 16777216,
    wssSaveTemplateMode = 33554432
}
