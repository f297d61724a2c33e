namespace Devart.SytaTor.Trial
{
  /// <summary>
  /// Texts of the licence screens (missing resource data, written as plain English text).
  /// </summary>
  internal static class TrialRes
  {
    public static string ErrorControl_lbErrorTitle_Text { get { return "Activation failed."; } }
    public static string LicenseInformation_lbInfoLine1_Text { get { return "The product is activated."; } }
    public static string ActivationControl_lbTitle_Text { get { return "Enter your activation key"; } }
    public static string ActivationControl_lbHowToActivate_Text { get { return "<href>How to activate?</href>"; } }
    public static string ActivationControl_lbInfo_Text { get { return "The <b>activation key</b> was sent to the email address specified upon registration."; } }
    public static string ActivationControl_btnPaste_Text { get { return "&Paste"; } }
  }
}
