namespace Devart.Shell.Common
{
  using System;
  using System.Runtime.InteropServices;
  using SetupUtils.Mail;

  /// <summary>
  /// Provides static methods to send email.
  /// </summary>
  public static class SendMail
  {
    /// <summary>
    /// Simple MAPI recipient classes and flags. MAPISendMail returns 0 on success.
    /// </summary>
    private const uint MAPI_ORIG = 0;
    private const uint MAPI_TO = 1;
    private const uint MAPI_LOGON_UI = 0x00000001;
    private const uint MAPI_DIALOG = 0x00000008;
    private const int SUCCESS_SUCCESS = 0;

    [DllImport("MAPI32.DLL")]
    static extern int MAPISendMail(IntPtr session, IntPtr hwndParent, ref MapiMessage message, uint flg, uint rsv);

    /// <summary>
    /// Sends a mail message using the provided Simple MAPI capabilities.
    /// </summary>
    /// <param name="mailToAddr">Email address of the mail recipient.</param>
    /// <param name="mailToName">Name of the mail recipient.</param>
    /// <param name="mailFromName">Name of the mail sender.</param>
    /// <param name="mailSubject">Subject of the mail message.</param>
    /// <param name="mailText">Text of the mail message.</param>
    /// <param name="mailAttachment">File path of the mail attachment, or null.</param>
    /// <param name="windowHandle">Windows handle of the starting point.</param>
    /// <returns>True if succeeded, otherwise false.</returns>
    public static bool Send(string mailToAddr, string mailToName, string mailFromName, string mailSubject, string mailText, string mailAttachment, IntPtr windowHandle)
    {
      MapiMessage message = new MapiMessage();

      MapiRecipDesc from = new MapiRecipDesc();
      MapiRecipDesc recipient = new MapiRecipDesc();

      IntPtr pFiles = IntPtr.Zero;

      from.ulRecipClass = MAPI_ORIG;
      from.lpszName = mailFromName;

      recipient.ulRecipClass = MAPI_TO;
      // The "SMTP:" prefix tells MAPI which address type to use.
      recipient.lpszAddress = "SMTP:" + mailToAddr;
      recipient.lpszName = mailToName;

      // This unmanaged memory is freed after the call whatever the outcome. The catch below
      // guarantees the frees are reached.
      IntPtr pFrom = Marshal.AllocHGlobal(Marshal.SizeOf(from));
      Marshal.StructureToPtr(from, pFrom, false);
      IntPtr pRecipient = Marshal.AllocHGlobal(Marshal.SizeOf(recipient));
      Marshal.StructureToPtr(recipient, pRecipient, false);
      message.lpszSubject = mailSubject;
      message.lpszNoteText = mailText;
      message.lpOriginator = pFrom;
      message.nRecipCount = 1;
      message.lpRecips = pRecipient;

      if (mailAttachment != null)
      {
        MapiFileDesc file = new MapiFileDesc();
        // uint.MaxValue is the Simple MAPI position -1, which means the attachment isn't placed
        // inside the body text.
        file.nPosition = uint.MaxValue;
        file.lpszPathName = mailAttachment;
        pFiles = Marshal.AllocHGlobal(Marshal.SizeOf(file));
        Marshal.StructureToPtr(file, pFiles, false);
        message.nFileCount = 1;
        message.lpFiles = pFiles;
      }

      // Stays -1 if the call throws, so Send returns false.
      int res = -1;
      try
      {
        // MAPI_DIALOG opens the compose window and MAPI_LOGON_UI allows a logon prompt. Cancelling
        // the dialog gives a nonzero result, so Send returns false.
        res = MAPISendMail(IntPtr.Zero, windowHandle, ref message, MAPI_DIALOG | MAPI_LOGON_UI, 0);
      }
      catch (Exception e)
      {
        ServiceManager.TraceException(null, e);
      }

      Marshal.FreeHGlobal(pFrom);
      Marshal.FreeHGlobal(pRecipient);
      if (mailAttachment != null)
        Marshal.FreeHGlobal(pFiles);

      return res == SUCCESS_SUCCESS;
    }
  }
}
