using System;
using Devart.Shell;

namespace Devart.Shell.DocumentHistory.ViewModel
{
	internal static class TimeUtil
	{
		/// <summary>
		/// If day == today then  Today
		/// If day == yesterday then  Yesterday
		/// If day is within a week then Day of week
		/// Otherwise month and day
		/// </summary>
		public static string ToPrettyString(DateTime bt)
		{
			// Only calendar dates are compared, so 23:59 yesterday and 00:01 today count as one
			// day apart. Future dates give negative days and fall into the weekday branch.
			TimeSpan tsd = DateTime.Now.Date - bt.Date;
			var culture = ServiceManager.Shell.Culture;
			if (tsd.Days == 0)
				return "Today at " + bt.ToString("HH:mm", culture);
			if (tsd.Days == 1)
				return "Yesterday at " + bt.ToString("HH:mm", culture);
			if (tsd.Days < 7)
				return bt.ToString("dddd", culture) + " at " + bt.ToString("HH:mm", culture);
			return bt.ToString("MMMM dd", culture) + " at " + bt.ToString("HH:mm", culture);
		}
	}
}
