namespace Devart.Shell.Wizards
{
  /// <summary>
  /// Messages of the wizard framework (missing resource data, written as plain English text).
  /// </summary>
  public static class WizardSR
  {
    public static string WizardExecuteBtnText { get { return "&Execute"; } }
    public static string WizardFinishPage_NotSpecifiedLogFilePath { get { return "The log file path is not specified."; } }
  }
}
