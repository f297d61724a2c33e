/*
 * Event arguments that carry an opaque user state object for a mail-send event.
 */
using Devart.Common;

namespace Devart.Shell.Common
{
	public class SendMailEventArgs : System.EventArgs
	{
		public SendMailEventArgs(object userState) => UserState = userState;

		public object UserState { get; private set; }
	}
}
