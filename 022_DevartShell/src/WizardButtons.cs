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
    /// <summary>
    /// All is 0x7F, every button bit; any button added later must also be added here.
    /// </summary>
    All = SaveAsCommandLine | ScriptChanges | SaveTemplate | Finish | Cancel | Next | Previous, // 0x0000007F
}
