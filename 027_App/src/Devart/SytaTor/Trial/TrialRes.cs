/*
 * Constant English texts of the activation, manual activation, error, licence and deactivation
 * screens, with one read-only property per control caption or tooltip; every getter returns the
 * same literal on each read.
 */
namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the licence screens (missing resource data, written as plain English text).
  /// </summary>
  internal static class TrialRes
  {
    /// <summary>
    /// Becomes the first line of the activation dialog's error label, above the model's error text.
    /// </summary>
    public static string ErrorControl_lbErrorTitle_Text { get { return "Activation failed."; } }
    /// <summary>
    /// First of three lines in the dialog's licence label, followed by the owner's user name and
    /// email.
    /// </summary>
    public static string LicenseInformation_lbInfoLine1_Text { get { return "The product is activated."; } }
    public static string ActivationControl_lbTitle_Text { get { return "Enter your activation key"; } }
    /// <summary>
    /// The &lt;href&gt; and &lt;b&gt; tags here and below are part of the string itself; this class
    /// does not remove them.
    /// </summary>
    public static string ActivationControl_lbHowToActivate_Text { get { return "<href>How to activate?</href>"; } }
    public static string ActivationControl_lbInfo_Text { get { return "The <b>activation key</b> was sent to the email address specified upon registration."; } }
    /// <summary>
    /// The &amp; in button texts marks the next letter as the Windows Forms access key, so this
    /// button answers to Alt+P.
    /// </summary>
    public static string ActivationControl_btnPaste_Text { get { return "&Paste"; } }
    public static string ManualActivationControl_lbStep1_Text { get { return "1. Send the activation request below to the <href>activation page</href> from a computer that is online."; } }
    public static string ManualActivationControl_lbStep2_Text { get { return "2. Load the licence file you received."; } }
    public static string ManualActivationControl_btCopy_Text { get { return "&Copy"; } }
    public static string ManualActivationControl_btSave_Text { get { return "&Save..."; } }
    public static string ManualActivationControl_btLoad_Text { get { return "&Load Licence File..."; } }
    public static string ManualActivationControl_btCopy_ToolTip { get { return "Copy the activation request to the clipboard"; } }
    public static string ManualActivationControl_btSave_ToolTip { get { return "Save the activation request to a file"; } }
    public static string ManualActivationControl_btLoad_ToolTip { get { return "Activate the product with the licence file from the server"; } }
    public static string DeactivationForm_lbTitle_Text { get { return "Deactivate the product"; } }
    public static string DeactivationForm_lbText_Text { get { return "The licence will be removed from this computer and released on the licence server."; } }
  }
}
