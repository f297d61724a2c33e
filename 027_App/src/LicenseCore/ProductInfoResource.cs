/*
 * Constant English texts for product activation and deactivation: window titles, command-line
 * help, error messages and descriptions of exit codes. Each is returned by a read-only property
 * whose getter gives the same literal on every read. The activation dialog's title is the text
 * under the key ProductActivationStart. Several texts are composite format strings, and a caller
 * must fill their {0} and {1} placeholders with as many arguments.
 */
namespace LicenseCore
{
  /// <summary>
  /// Texts of activation and deactivation (missing resource data, written as plain English text);
  /// looked up by key through LicenseHelper.GetResourceString.
  /// </summary>
  internal static class ProductInfoResource
  {
    public static string ProductActivationStart { get { return "Product activation"; } }
    public static string ProductActivationCLIDescription { get { return "Activates the product with a licence key."; } }
    public static string ProductActivationCLIKeyDescription { get { return "The licence key to activate the product with."; } }
    /// <summary>
    /// The \r\n splits the help text, so the example starts on its own indented line.
    /// </summary>
    public static string ProductActivationCLIExample { get { return "Example:\r\n  /activate /key:XXXX-XXXX-XXXX-XXXX"; } }
    public static string ProductActivationInvalidLicense { get { return "The product is not activated."; } }
    /// <summary>
    /// Takes two arguments; String.Format with fewer throws a FormatException.
    /// </summary>
    public static string ProductActivationUserInfo { get { return "Licensed to {0} ({1})."; } }
    public static string ProductActivationCannotFindServer { get { return "Cannot connect to the activation server."; } }
    public static string ProductActivationInvalidLicenseNumber { get { return "The licence key is not valid."; } }
    public static string ProductActivationInvalidVersion { get { return "The licence key is not valid for version {0}."; } }
    public static string ProductActivationNoMasterKey { get { return "The licence key has no master key."; } }
    public static string ProductActivationExpiredLicenseNumber { get { return "The licence key has expired."; } }
    /// <summary>
    /// {1} names where more activations can be bought; the command-line variant below drops it and
    /// needs only one argument.
    /// </summary>
    public static string ProductActivationNoAvailableSlots { get { return "All activations of the {0} licence key are in use. Buy more at {1}."; } }
    public static string CommandLineProductActivationNoAvailableSlots { get { return "All activations of the {0} licence key are in use."; } }
    public static string ProductActivationInvalidSubscription { get { return "The subscription of the licence has expired."; } }
    /// <summary>
    /// Phrased as a question, to confirm cancelling while an activation runs; the next text is its
    /// deactivation counterpart.
    /// </summary>
    public static string ProductActivationCancel { get { return "Activation is in progress. Cancel it?"; } }
    public static string ProductDeactivationCancel { get { return "Deactivation is in progress. Cancel it?"; } }
    public static string ProductActivationTrialExpired { get { return "The trial period has expired."; } }
    public static string TrialDaysLeft { get { return "{0} days of the trial left."; } }
    public static string ProductDeactivationStart { get { return "Product deactivation"; } }
    public static string ProductDeactivationCLIDescription { get { return "Deactivates the product on this computer."; } }
    public static string ProductDeactivationCLIExample { get { return "Example:\r\n  /deactivate"; } }
    public static string ProductDeactivationSuccess { get { return "The product was deactivated."; } }
    public static string ProductDeactivationNoLicenseToDeactivate { get { return "There is no licence to deactivate."; } }
    /// <summary>
    /// Two of these repeat wording used elsewhere, such as the connection failure above, so a
    /// change in wording may need making in both places.
    /// </summary>
    public static string ExitCodeDescriptionActivationSuccess { get { return "The product was activated."; } }
    public static string ExitCodeDescriptionActivationFailed { get { return "Activation failed."; } }
    public static string ExitCodeDescriptionCantConnectActivationServer { get { return "Cannot connect to the activation server."; } }
    public static string ExitCodeDescriptionDeactivateSuccess { get { return "The product was deactivated."; } }
    public static string ExitCodeDescriptionDeactivationFailed { get { return "Deactivation failed."; } }
    public static string ExitCodeDescriptionCannotDeleteLicensesFile { get { return "The licence file cannot be deleted."; } }
    public static string ExitCodeDescriptionCantConnectToDeactivationServer { get { return "Cannot connect to the deactivation server."; } }
  }
}
