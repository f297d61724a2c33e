using System;

namespace Devart.Shell.Wizards
{
  /// <summary>
  /// What the wizard form does after moving to the next page: the flags come from the page's
  /// UI sequence steps and from the caller (Execute when the user starts the execution).
  /// </summary>
  [Flags]
  internal enum WizardSequenceActions
  {
    None = 0,
    Execute = 1,
    Finish = 2,
    StartWizardAfterFinish = 4
  }
}
