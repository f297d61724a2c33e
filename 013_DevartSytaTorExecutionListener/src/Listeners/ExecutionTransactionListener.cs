/*
 * Reminds the user of open transactions after a query finishes. AfterExecution returns early
 * unless the provider registers IExecutionTransactionService and the reminder option is on, then
 * counts open transactions on a BackgroundWorker; the completion handler shows a notification when
 * the count is above zero.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;
using System.ComponentModel;

using Devart.SytaTor.ExecutionListener.Interfaces;
using Devart.Shell;

namespace Devart.SytaTor.ExecutionListener.Listeners
{
	class ExecutionTransactionListener : BaseExecutionListener
	{
		#region Ctor
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public ExecutionTransactionListener()
			: base()
		{
		}
		#endregion

		#region IExecutionListener Members

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void AfterExecution(QueryExecutedEventArgs args)
		{
			if (!ServiceManager.GetContainer(args.ConnectionSupport.Provider)
				.IsRegistered<IExecutionTransactionService>())
				return;


			// Disconnected and cancelled runs, and runs with errors and no connection, are
			// skipped; the count below is taken on args.Connection.
			if (!ServiceManager.Options.GetOptionGroup("ExecutionNotificationsOptions").GetValue<bool>("EnableTransactionReminder") ||
				args.Status == ExecutionStatus.Disconnected || args.Status == ExecutionStatus.Canceled ||
					(args.Status == ExecutionStatus.Errors && args.Connection == null))
				return;

			BackgroundWorker worker = new BackgroundWorker();
			worker.DoWork += BackgroundWorkerOnDoWork;
			worker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
			// The execution arguments reach the worker as its argument, so DoWork needs no shared
			// state.
			worker.RunWorkerAsync(args);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void BackgroundWorkerOnDoWork(object s, DoWorkEventArgs e)
		{
			IExecutionTransactionService service = 
				ServiceManager.GetContainer(((QueryExecutedEventArgs)e.Argument).ConnectionSupport.Provider)
				.Resolve<IExecutionTransactionService>();

			QueryExecutedEventArgs info = (QueryExecutedEventArgs)e.Argument;

			int rows = service.GetOpenTransactionCount(info.Connection, info.Moniker, info.QueryText);
			// Returning the count together with the arguments lets the completion handler build
			// the notification without fields.
			e.Result = new Tuple<int, QueryExecutedEventArgs>(rows, info);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void WorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			// A failure in the count query skips the reminder.
			if (e.Error != null)
				return;

			Tuple<int, QueryExecutedEventArgs> result = (Tuple<int, QueryExecutedEventArgs>)e.Result;
			// A count of zero shows nothing; a count of 2 puts 2 into the transaction line of the
			// text.
			if (result.Item1 > 0)
			{
				StringBuilder builder = new StringBuilder();
				// The document line uses only the file-name part of FileName.
				builder.AppendFormat(ExecutionWarningsSR.ExecutionNotificationsTextDocument, System.IO.Path.GetFileName(result.Item2.FileName));
				builder.AppendLine();
				builder.AppendFormat(ExecutionWarningsSR.ExecutionNotificationsTextTransaction, result.Item1);

				ShowNotification(builder.ToString(), ExecutionWarningsSR.ExecutionTransactionCaption,
					21, result.Item2);
			}
		}


		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public override void BeforeExecution(BeforeScriptExecuteEventArgs args)
		{

		}
		#endregion

	}
}
