/*
 * Carries the SMTP client, the message and the caller's user state together as a single object.
 */
using System.Net.Mail;

namespace Devart.Utils.Web
{
  internal class MailSendState
  {
    public object UserState { get; set; }

    public SmtpClient SmtpClient { get; set; }

    public MailMessage Message { get; set; }
  }
}
