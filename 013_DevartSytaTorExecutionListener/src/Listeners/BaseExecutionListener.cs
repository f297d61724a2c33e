/*
 * Base for execution listeners that show a popup notification after a script runs; subclasses
 * implement both execution callbacks and call ShowNotification. Clicking the popup brings the
 * script's document forward, with different steps for the standalone IDE and for Visual Studio or
 * SQL Server Management Studio.
 */
using System;
using System.Runtime.CompilerServices;

using Devart.Common;
using Devart.Shell;
using ShellUtils = System.Windows.Forms.Control;

using Devart.SytaTor.ExecutionListener.Interfaces;


namespace Devart.SytaTor.ExecutionListener.Listeners
{
	abstract class BaseExecutionListener :
		IExecutionListener
	{
		#region IExecutionListener Members
		public abstract void AfterExecution(QueryExecutedEventArgs args);

		public abstract void BeforeExecution(BeforeScriptExecuteEventArgs args);

		#endregion

		#region Notification

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void ShowNotification(string notificationText, string notificationCaption,
			int notificationImageId, QueryExecutedEventArgs args)
		{
			// The auto-hide delay is read when the popup is built, so later option edits do not
			// affect a popup already shown; NotificationsDuration 5 gives 5000 ms.
			IOptionGroup options = ServiceManager.Options.GetOptionGroup("ExecutionNotificationsOptions");

			NotificationInfo info = new NotificationInfo
			{
				Caption = notificationCaption,
				Text = notificationText,
				Image = ServiceManager.Images.GetImage(notificationImageId, 48, 48),
				AutoHideDelay = options.GetValue<int>("NotificationsDuration") * 1000,
				ItemClick = id =>
				{
					//связь сообщения с окном IDE
					IDocumentService docService = ServiceManager.TryGetService<IDocumentService>();

					// In Visual Studio or Management Studio, the click does nothing when the
					// script's document is already the active one.
					if (docService.ActiveDocument != null &&
						string.Compare(docService.ActiveDocument.Name, args.Moniker, StringComparison.OrdinalIgnoreCase) == 0 &&
						(ServiceManager.Shell.IdeType == IdeType.VisualStudio ||
						ServiceManager.Shell.IdeType == IdeType.SqlServerManagementStudio))
						return;

					IDocument doc = docService.FindDocument(args.Moniker);
					if (ServiceManager.Shell.IdeType == IdeType.SytaTor && doc != null)
					{
						// In the standalone IDE the main window goes through ShowWindow only while
						// minimized; the document is then activated.
						if (((System.Windows.Forms.Form)ShellUtils.FromHandle(ServiceManager.MainWindow.Handle)).WindowState ==
							System.Windows.Forms.FormWindowState.Minimized)
							UnsafeNativeMethods.ShowWindow(ServiceManager.MainWindow.Handle, 3);

						doc.OnActivate();
					}

					if (ServiceManager.Shell.IdeType == IdeType.VisualStudio ||
						ServiceManager.Shell.IdeType == IdeType.SqlServerManagementStudio)
					{
						Guid providerId = args.ConnectionSupport.Provider;
						
						// A document that is no longer open is reopened asynchronously from its
						// file with the execution's connection string, provider and database.
						if (doc != null)
							ServiceManager.Documents.ActiveDocument = doc;
						else
						{
							IOpenDocumentProvider opDocProv = ServiceManager.GetContainer(providerId).Resolve<IOpenDocumentProvider>();
							opDocProv.OpenDocumentFromFileAsync(args.Moniker, args.ConnectionSupport.ConnectionString,
								providerId, args.Database);
						}
					}
				}
			};
			ServiceManager.GetService<INotificationService>().ShowNotivication(info);

		}


		#endregion


	}
}
