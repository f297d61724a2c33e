namespace Devart.Shell
{
  /// <summary>
  /// Common words of the user interface (missing resource data, written as plain English text).
  /// </summary>
  public static class GlossaryRes
  {
    public static string YesButton { get { return "&Yes"; } }
    public static string NoButton { get { return "&No"; } }
    // Keys the shell controls (024) use.
    public static string Alpha { get { return "Alpha"; } }
    public static string Beta { get { return "Beta"; } }
    public static string CTP { get { return "CTP"; } }
    public static string CancelButton { get { return "Cancel"; } }
    public static string CancelButtonText { get { return "Cancel"; } }
    public static string Default { get { return "Default"; } }
    public static string FinishBtnText { get { return "Finish"; } }
    public static string General { get { return "General"; } }
    public static string OkButton { get { return "OK"; } }
    public static string QuantitiesOf { get { return "{0} of {1}"; } }
    public static string Ready { get { return "Ready"; } }
    public static string Text { get { return "Text"; } }
    public static string Transparent { get { return "Transparent"; } }
    public static string TextFileFilter { get { return "Text files (*.txt)|*.txt|All files (*.*)|*.*"; } }
  }
}
