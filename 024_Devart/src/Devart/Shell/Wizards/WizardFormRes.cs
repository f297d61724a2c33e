namespace Devart.Shell.Wizards
{
  /// <summary>
  /// Texts of the wizard form and its pages (missing resource data, written as plain English text).
  /// </summary>
  public static class WizardFormRes
  {
    public static string FinishPage_btShowLogFile_Text { get { return "Show log file"; } }
    public static string FinishPage_chkCloseFinishPage_Properties_Caption { get { return "Close finish page"; } }
    public static string ProgressPage_btMinimize_Text { get { return "Minimize"; } }
    /// <summary>
    /// In Windows Forms button text the ampersand marks the access key, so Alt+B presses Back and
    /// Alt+N presses Next; a literal ampersand would have to be doubled.
    /// </summary>
    public static string WizardForm_btBack_Text { get { return "< &Back"; } }
    public static string WizardForm_btCancel_Text { get { return "Cancel"; } }
    public static string WizardForm_btNext_Text { get { return "&Next >"; } }
    public static string WizardForm_btnSaveCommandLine_Caption { get { return "Save command line"; } }
    public static string WizardForm_btnSaveTemplate_Caption { get { return "Save template"; } }
    public static string WizardForm_btnSave_Text { get { return "Save"; } }
    public static string WizardForm_lbDescription_Text { get { return "Description:"; } }
    public static string WizardForm_lbStep_Text { get { return "Step:"; } }
    public static string WizardForm_this_Text { get { return "Wizard"; } }
  }
}
