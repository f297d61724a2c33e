using System.ComponentModel;
using Devart.Shell;
using Devart.Shell.Common.OptionGroup;

namespace Devart.SytaTor.ExecutionListener.Listeners
{
	/// <summary>
	/// Options of the notes shown after a run: the long-run note (on, from how many seconds, shown for how
	/// many seconds) and the reminder of an open transaction.
	/// </summary>
	[OptionGroup(Name = "ExecutionNotificationsOptions", Feature = "ExecutionListener")]
	internal class ExecutionNotificationsOptionGroup : OptionGroup
	{
		[Persistent]
		[DefaultValue(true)]
		public bool EnableNotifications { get; set; } = true;

		[Persistent]
		[DefaultValue(10)]
		public int NotificationsMinTime { get; set; } = 10;

		[Persistent]
		[DefaultValue(5)]
		public int NotificationsDuration { get; set; } = 5;

		[Persistent]
		[DefaultValue(true)]
		public bool EnableTransactionReminder { get; set; } = true;
	}
}
