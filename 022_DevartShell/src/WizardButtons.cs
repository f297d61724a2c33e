using System;

namespace Devart.Shell;

[Flags]
public enum WizardButtons
{
    Previous = 1,
    Next = 2,
    Cancel = 4,
    Finish = 8,
    SaveTemplate = 16, // 0x00000010
    ScriptChanges = 32, // 0x00000020
    SaveAsCommandLine = 64, // 0x00000040
    Help = 128, // 0x00000080
    Abort = 256, // 0x00000100
    None = 0,
    // Names the wizard framework (024) uses for the same buttons.
    Back = Previous,
    BackButton = Previous,
    NextButton = Next,
    CancelButton = Cancel,
    FinishButton = Finish,
    SaveTemplateButton = SaveTemplate,
    SaveCommandLineButton = SaveAsCommandLine,
    // Names the data import wizard (005) uses.
    Forward = Next,
    BackAndFinishButtons = Previous | Finish,
    /// <summary>
    /// All is 0x1FF, every button bit; any button added later must also be added here.
    /// </summary>
    All = Abort | Help | SaveAsCommandLine | ScriptChanges | SaveTemplate | Finish | Cancel | Next | Previous, // 0x000001FF
}
