namespace Devart.SytaTor.Trial
{
  /// <summary>
  /// Texts of the licence screens (missing resource data, written as plain English text).
  /// </summary>
  internal static class TrialRes
  {
    public static string ErrorControl_lbErrorTitle_Text { get { return "Activation failed."; } }
    public static string LicenseInformation_lbInfoLine1_Text { get { return "The product is activated."; } }
  }
}
