namespace Devart.SytaTor
{
  /// <summary>
  /// General texts shared by several parts (missing resource data, written as plain English text).
  /// </summary>
  public static class SR
  {
    public static string ActivateProductCommandText { get { return "Activate Product..."; } }
    public static string DeactivateProductCommandText { get { return "Deactivate Product..."; } }
    public static string LicenseFilesFilter { get { return "License files (*.lic)|*.lic|All files (*.*)|*.*"; } }
    public static string NotSupportedEditionCommandLine { get { return "The command line is not supported in the {0} edition."; } }
  }
}
