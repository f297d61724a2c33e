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
    // Members the parts (005, 010, 011, 020) use.
    ClosePage = 2048,
    DebuggingParameters = 4096,
    Execute = 8192,
    InputObjects = 16384,
    Last = 32768,
    LastStep = 65536,
    PreProcess = 131072,
    Recording = 262144,
    Select = 524288,
    Step3 = 1048576,
    Step4 = 2097152,
    SynchProgress = 4194304,
    Work = 8388608,
    wssLoadTemplateMode = 16777216,
    wssSaveTemplateMode = 33554432
}
