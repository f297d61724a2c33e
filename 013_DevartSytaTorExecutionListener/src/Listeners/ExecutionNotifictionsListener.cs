/*
 * Shows a popup after each query whose run time reaches the configured minimum, when notifications
 * are enabled, with a caption for the execution status and text naming the document and duration.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

using Devart.Shell;

namespace Devart.SytaTor.ExecutionListener.Listeners
{
	class ExecutionNotifictionsListener : BaseExecutionListener
	{
		#region IExecutionListener Members
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void AfterExecution(QueryExecutedEventArgs args)
		{
			IOptionGroup options = ServiceManager.Options.GetOptionGroup("ExecutionNotificationsOptions");
			Guard.ArgumentNotNull(options, "ExecutionNotificationsOptions");
			bool bShowNotificationsPopup = options.GetValue<bool>("EnableNotifications");
			int nMinimumTime = options.GetValue<int>("NotificationsMinTime");

			if (bShowNotificationsPopup)
			{
				// The minimum is whole seconds compared against the fractional duration: with a
				// minimum of 5, a 4.9-second run shows nothing and a 5.0-second run shows a popup.
				if (args.Duration.TotalSeconds >= nMinimumTime)
				{
					int imageId = -1;
					string caption = null;

					TimeSpan durationSpan = args.Duration;
					// Runs of a day or more include the day count: 1 day 2 h 3 min 4 s gives
					// "1:02:03:04", while 5 min 7 s gives "00:05:07".
					string duration = durationSpan >= new TimeSpan(1, 0, 0, 0) ? 
						durationSpan.ToString(@"d\:hh\:mm\:ss") : durationSpan.ToString(@"hh\:mm\:ss");

					switch (args.Status)
					{
						case ExecutionStatus.Success:
							caption = ProviderSR.DocumentStateExecutedSuccessfully;
							imageId = 70;
							break;
						case ExecutionStatus.Errors:
							caption = ProviderSR.DocumentStateExecutedWithErrors;
							imageId = 20;
							break;
						case ExecutionStatus.Canceled:
							caption = ProviderSR.DocumentStateCanceled;
							imageId = 44;
							break;
						case ExecutionStatus.Warnings:
							caption = ProviderSR.DocumentStateExecutedWithWarnings;
							imageId = 21;
							break;
						case ExecutionStatus.Disconnected:
							caption = ProviderSR.DocumentStateDisconnected;
							imageId = 21;
							break;
					}

					// A status with no case leaves caption null, so no popup is shown.
					if (string.IsNullOrEmpty(caption))
						return;

					if (caption[caption.Length - 1] == '.')
					{
						// TrimEnd removes every trailing dot, so "Done.." becomes "Done".
						caption = caption.TrimEnd('.');
					}

					IDocument doc = ServiceManager.Documents.FindDocument(args.Moniker);

					StringBuilder builder = new StringBuilder();
					// Falls back to the moniker when no open document matches it.
					builder.AppendFormat(ExecutionWarningsSR.ExecutionNotificationsTextDocument, doc != null ? (object)doc.Name : (object)args.Moniker);
					builder.AppendLine();
					builder.AppendFormat(ExecutionWarningsSR.ExecutionNotificationsTextDuration, duration);

					ShowNotification(builder.ToString(), caption,
						imageId, args);
				}
			}
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void BeforeExecution(BeforeScriptExecuteEventArgs args)
		{
		}
		#endregion		

	}
}
