/*
 * Runs a script file against a database connection as a non-modal, asynchronous wizard. The first
 * page collects the file, encoding, password and target database. IsPageValid and IsWizardValid
 * check that the file is readable and that the connection opens, and then DoExecuteInternal
 * resolves a Restore executor from the provider's container and starts it. The executor's
 * Progress, Error, Failed, Done and Completed events feed back into the shared error text, error
 * count and ignore-all flag. OnDone unsubscribes, sets the result state and closes the Output
 * group, after which AfterWork marks errors in an open script document or opens the file or its
 * folder.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Devart.SytaTor;
using Devart.SytaTor.Resources;
using Devart.SytaTor.UI.CommadLineSettingsEditor;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Wizards;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Wizards;

namespace Devart.SytaTor.SchemaTools
{
	public class ExecuteScriptWizard : SytaTorWizard
	{
		/// <summary>
		/// Message of the error that ended the run (fatal, cancelled, failed or user abort). Null
		/// or empty means there was none, and it is reset to null at each start.
		/// </summary>
		private string error;

		/// <summary>
		/// Counts every Error event, ignored ones included. It is reset at each start and displayed
		/// as "1000+" once it reaches 1000.
		/// </summary>
		private int errorCount;

		/// <summary>
		/// Format string that OnProgress fills with the progress value. InitProgressMessage builds
		/// it before each run.
		/// </summary>
		protected string progressMessage;

		/// <summary>
		/// Header of the Output group that OutputMessage(start: true) opens. InitProgressMessage
		/// must set it first.
		/// </summary>
		protected string restoreBeginHeader;

		/// <summary>
		/// Whether the error prompt offers a Retry button.
		/// </summary>
		protected bool allowRetry;

		private string fileName;

		private Encoding encoding;

		/// <summary>
		/// Set when the file extension equals ".zip" exactly, which is an ordinal, case-sensitive
		/// comparison. It switches the open-result text and makes AfterWork open the folder instead
		/// of the file.
		/// </summary>
		private bool isZipFile;

		/// <summary>
		/// State of the finish page's open-result checkbox, written through
		/// SetProperty("OpenResult").
		/// </summary>
		private bool openResultCheckBoxInitialClick;

		/// <summary>
		/// Ensures that the database and connection lookup in the InitialObject setter runs only on
		/// the first assignment.
		/// </summary>
		private bool performConsequentChecks;

		/// <summary>
		/// Once true, every later Error event is answered with IgnoreAll without prompting.
		/// </summary>
		protected bool ignoreAll;

		private string databaseName;

		private string databaseCaption;

		private string password;

		private bool createDbIfNotExists;

		/// <summary>
		/// Open SQL document whose moniker equals FileName. It is looked up in IsPageValid and
		/// again in AfterWork.
		/// </summary>
		private IDocument currentDocument;

		/// <summary>
		/// Executor for the current run, created in DoExecuteInternal and disposed in Dispose.
		/// </summary>
		private Restore executor;

		private Icon icon;

		protected virtual string OutputDoneMessage => ProviderSR.ExecutionFinished;

		protected override bool IsAsynchronous => true;

		protected override Icon Icon
		{
			get
			{
				if (icon == null)
				{
					icon = Resources.Resources.ExecuteScriptIcon;
				}
				return icon;
			}
		}

		/// <summary>
		/// True only when the run recorded errors or error text and FileUtils reports a file length
		/// of at most 50.
		/// </summary>
		protected bool FinalCheckBoxVisible
		{
			get
			{
				if (errorCount != 0 || !string.IsNullOrEmpty(error))
				{
					return FileUtils.GetFileLength(FileName) <= 50;
				}
				return false;
			}
		}

		protected override object InitialObject
		{
			set
			{
				base.InitialObject = value;
				if (performConsequentChecks)
				{
					return;
				}
				performConsequentChecks = true;
				// Without database selection the database comes from the current connection, so no
				// initial object is required.
				if (!AllowDatabaseSelection)
				{
					if (base.ConnectionSupport != null)
					{
						DatabaseName = base.ConnectionSupport.Database;
					}
					return;
				}
				// Otherwise the initial object must be an IDbObject, and anything else, including
				// null, throws.
				if (!(base.InitialObject is IDbObject dbObject))
				{
					throw new InvalidOperationException();
				}
				// For a single selected object its Owner is the database; otherwise the object
				// itself is the database node and its Name is used.
				DatabaseName = (base.SingleObjectSelected ? dbObject.Owner : dbObject.Name);
				base.ConnectionSupport = dbObject.ConnectionSupport;
			}
		}

		protected virtual bool InitDatabase => false;

		protected virtual string ExecutionAbortedText => SR.UserAbort;

		protected virtual string ExecutionSucceededText => SR.ExecuteScriptFinishPage_Successfully;

		protected virtual string ExecutionFailedText => SR.ExecuteScriptFinishPage_Failed;

		protected virtual string ExecutionAbortPartText => SR.FileExecution;

		protected virtual string FilePageDescription => SR.ExecuteScriptFilePage_Description;

		public string DatabaseName
		{
			get
			{
				return databaseName;
			}
			set
			{
				databaseName = value;
			}
		}

		public string FileName
		{
			get
			{
				return fileName;
			}
			set
			{
				fileName = value;
			}
		}

		public Encoding FileEncoding
		{
			get
			{
				return encoding;
			}
			set
			{
				encoding = value;
			}
		}

		public string ConnectionName
		{
			get
			{
				return base.ConnectionSupport.DataConnection.Name;
			}
			// Searches the registered connections only when the name differs from the current one.
			// If no connection matches, ConnectionSupport stays unchanged.
			set
			{
				if (base.ConnectionSupport == null || base.ConnectionSupport.DataConnection == null || value != base.ConnectionSupport.DataConnection.Name)
				{
					foreach (IDataConnection connection in (IEnumerable<IDataConnection>)ServiceManager.GetService<IDataConnectionService>())
					{
						if (connection.Name == value)
						{
							base.ConnectionSupport = connection.ConnectionSupport;
							break;
						}
					}
				}
			}
		}

		public string DatabaseCaption
		{
			get
			{
				return databaseCaption;
			}
			set
			{
				databaseCaption = value;
			}
		}

		public string Password
		{
			get
			{
				return password;
			}
			set
			{
				password = value;
			}
		}

		public virtual bool AllowDatabaseSelection => true;

		public virtual bool AllowDatabaseCreation => false;

		/// <summary>
		/// Requires the "SchemaExportCmd" feature and an IDE type other than IdeType.SsmsPlugin.
		/// </summary>
		protected override bool AllowSaveToCommandLine
		{
			get
			{
				if (ServiceManager.Features.IsAvailable("SchemaExportCmd"))
				{
					return ServiceManager.Shell.IdeType != IdeType.SsmsPlugin;
				}
				return false;
			}
		}

		public override bool Sizable => true;

		public override bool IsNavigationSupported => true;

		internal bool CreateDbIfNotExists
		{
			get
			{
				return createDbIfNotExists;
			}
			set
			{
				createDbIfNotExists = value;
			}
		}

		/// <summary>The connection page's "create the database if it doesn't exist" check: CreateDbIfNotExists.</summary>
		public bool UseExistingDatabase
		{
			get { return CreateDbIfNotExists; }
			set { CreateDbIfNotExists = value; }
		}

		public ExecuteScriptWizard()
		{
			base.Name = "ExecuteScriptWizard";
			base.Caption = SR.ExecuteScriptWizard_Caption;
			base.IsModal = false;
			actionText = SR.ExecuteScriptWizard_ActionText;
			needsNavigationButtons = false;
			base.HeaderImageId = 810;
			progressMessage = string.Empty;
			allowRetry = true;
			databaseName = string.Empty;
			// The minimal size is corrected by 0 horizontally and -50 vertically.
			base.MinimalSizeCorrection = new Point(0, -50);
		}

		public override void SaveAsCommandLine()
		{
			// Saves the current page first so that the parameters reflect the latest edits. The
			// ProviderSR.AsInScript sentinel becomes an empty database name.
			base.CurrentPage.SaveState();
			CmdSettingsEditorForm editorForm = new CmdSettingsEditorForm(base.Container, 810, UISR.ExecuteScript);
			ExecuteCommandLineParameters parameters = new ExecuteCommandLineParameters
			{
				Connection = base.ConnectionSupport,
				DatabaseName = (DatabaseName != ProviderSR.AsInScript) ? DatabaseName : string.Empty,
				InputFile = FileName,
				Encoding = FileEncoding
			};
			ExecuteCmdEditorBuilder builder = new ExecuteCmdEditorBuilder(base.Container, parameters);
			editorForm.Initialize(builder);
			editorForm.SetHelpKeyword(DbHelpKeywords.ExecuteScriptCommandLine);
			editorForm.ShowDialog();
		}

		/// <summary>
		/// The open-result checkbox is enabled only when the script isn't open in an editor,
		/// because in that case AfterWork activates that document instead.
		/// </summary>
		private bool IsCurrentDocumentHandling()
		{
			if (currentDocument == null)
			{
				return FinalCheckBoxVisible;
			}
			return false;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && executor != null)
			{
				// Unsubscribes before disposing so that no handler runs against a disposed
				// executor.
				SubscribeOnExecutorEvents(value: false);
				executor.Dispose();
				executor = null;
			}
			base.Dispose(disposing);
		}

		protected override void RegisterPages()
		{
			// The connection page is registered under the id "PageExecuteScriptFile", which
			// IsPageValid and GetUISequenceStep test for.
			RegisterPage(typeof(ExecuteScriptConnectionPage), "PageExecuteScriptFile", SR.ExecuteScriptFilePage_Caption, FilePageDescription, DbHelpKeywords.ExecuteScriptFilePage);
			RegisterPage(typeof(ProgressPage), "PageProgress", SR.ExecuteScriptProgressPage_Caption, SR.ProgressPage_Description, DbHelpKeywords.ExecuteScriptFilePage);
			RegisterPage(typeof(FinishPage), "PageFinish", SR.FinishPage_Caption, DbStringsRes.FinishPage_Description, DbHelpKeywords.ExecuteScriptFilePage);
		}

		protected override WizardPage CreatePage()
		{
			WizardPage wizardPage = base.CreatePage();
			if (wizardPage is ExecuteScriptConnectionPage executeScriptConnectionPage)
			{
				// Hands the wizard's InitDatabase choice to the connection page each time it is
				// created.
				executeScriptConnectionPage.InitDatabase = InitDatabase;
			}
			return wizardPage;
		}

		protected override bool CanShowPage(bool forward, string currentPageId, string candidateId)
		{
			// Moving forward is always allowed; only backward moves defer to the base rules.
			if (forward)
			{
				return forward;
			}
			return base.CanShowPage(forward, currentPageId, candidateId);
		}

		protected override UISequenceSteps GetUISequenceStep(string pageId)
		{
			if (pageId == "PageExecuteScriptFile")
			{
				return UISequenceSteps.InputObjects;
			}
			if (pageId == "PageProgress")
			{
				return UISequenceSteps.Work;
			}
			return base.GetUISequenceStep(pageId);
		}

		protected virtual void InitProgressMessage()
		{
			// The file caption is shortened to 150 through MiscUtils, and the header is formatted
			// with the connection name.
			progressMessage = MiscUtils.GetShortCaption(FileName, 150) + Environment.NewLine + SR.ExecutingScript;
			restoreBeginHeader = string.Format(SR.SqlDocument_ExecutionStarted, base.ConnectionSupport.DataConnection.Name);
		}

		protected override void DoExecuteInternal()
		{
			// A new executor is resolved for each run from the container of the connection's
			// provider.
			executor = ServiceManager.GetContainer(base.ConnectionSupport.Provider).Resolve<Restore>();
			executor.Moniker = base.Caption;
			executor.ConnectionSupport = base.ConnectionSupport;
			// With the ProviderSR.AsInScript sentinel, executor.Database is left untouched.
			if (DatabaseName != ProviderSR.AsInScript)
			{
				executor.Database = DatabaseName;
			}
			executor.CreateDbIfNotExists = createDbIfNotExists;
			executor.SetFileInfo(FileName, FileEncoding, Password);
			// Clears the last run's error state and this file's entries in the error list before
			// output starts.
			error = null;
			errorCount = 0;
			ServiceManager.ErrorList.RemoveErrors(FileName);
			InitProgressMessage();
			OutputMessage(start: true);
			// Handlers are attached before Start so that no event is missed.
			SubscribeOnExecutorEvents(value: true);
			if (Path.GetExtension(FileName) == ".zip")
			{
				isZipFile = true;
			}
			executor.Start(false);
		}

		public override void Abort()
		{
			// While running, the abort is confirmed first, and then SR.UserAbort is stored as the
			// error, which OutputMessage recognises. Before the start the wizard aborts directly,
			// and after the finish nothing happens.
			if (base.ExecutionStarted && !base.ExecutionFinished)
			{
				if (ServiceManager.Messages.AskQuestion(base.Window, string.Format(SR.AbortQuestion, ExecutionAbortPartText)))
				{
					executor.Cancel();
					base.Abort();
					error = SR.UserAbort;
				}
			}
			else if (!base.ExecutionStarted)
			{
				base.Abort();
			}
		}

		public override bool IsPropertySupported(string propertyName)
		{
			// The open-result properties are always supported, but the description is supported
			// only while the checkbox is visible.
			switch (propertyName)
			{
			case "EnabledOpenResult":
			case "VisibleOpenResult":
			case "OpenResult":
			case "OpenResultText":
				return true;
			case "OpenResultDescription":
				return FinalCheckBoxVisible;
			default:
				return base.IsPropertySupported(propertyName);
			}
		}

		public override void SetProperty(string propertyName, object value)
		{
			if (propertyName == "OpenResult")
			{
				openResultCheckBoxInitialClick = (bool)value;
			}
			else if (propertyName == "WizardPropertyDatabase")
			{
				DatabaseName = (string)value;
			}
			else
			{
				base.SetProperty(propertyName, value);
			}
		}

		public override object GetProperty(string propertyName)
		{
			return propertyName switch
			{
				"VisibleOpenResult" => FinalCheckBoxVisible, 
				"EnabledOpenResult" => IsCurrentDocumentHandling(), 
				"OpenResult" => openResultCheckBoxInitialClick, 
				"OpenResultText" => isZipFile ? SR.OpenFolderAfterImport : SR.OpenSourceFile, 
				"OpenResultDescription" => isZipFile ? SR.RestoreFinishPage_CheckOpenFolder : SR.RestoreFinishPage_CheckOpenScript, 
				_ => base.GetProperty(propertyName), 
			};
		}

		protected override void SetResultMessages()
		{
			wizardResult.Summary = GetTitle();
			wizardResult.Description = GetMessage();
		}

		private string GetTitle()
		{
			// An abort takes precedence. Success requires both no error text and a zero error
			// count.
			if (base.Aborted)
			{
				return ExecutionAbortedText;
			}
			if (string.IsNullOrEmpty(error) && errorCount == 0)
			{
				return ExecutionSucceededText;
			}
			return ExecutionFailedText;
		}

		private string GetMessage()
		{
			// Without error text, the count of ignored errors is reported: 3 gives "3" and 1500
			// gives "1000+". With error text and more than one error, the message refers to the
			// output; otherwise it shows the error itself unless the run was aborted.
			if (string.IsNullOrEmpty(error))
			{
				return string.Format(CultureInfo.CurrentCulture, DbStringsRes.FinishPage_MessageErrorsOccured, (errorCount >= 1000) ? "1000+" : errorCount.ToString());
			}
			if (errorCount > 1)
			{
				return SR.RestoreFinishPage_RestoreFailSeeOutputMsg;
			}
			if (!base.Aborted)
			{
				return error;
			}
			return string.Empty;
		}

		protected override void AfterWork(bool success)
		{
			base.AfterWork(success);
			// If the script is open, each error-list entry becomes a marker in that document.
			// Otherwise a ticked checkbox opens the zip's folder or the script as a new "Code"
			// document.
			currentDocument = GetScriptDocument();
			if (currentDocument != null)
			{
				// The error list is shared, so it is iterated under its SyncRoot lock.
				lock (ServiceManager.ErrorList.SyncRoot)
				{
					for (int i = 0; i < ServiceManager.ErrorList.Count; i++)
					{
						((ExecutableDocument)currentDocument).CreateErrorMarker(ServiceManager.ErrorList[i]);
					}
				}
				currentDocument.Window.Activate();
			}
			else if (openResultCheckBoxInitialClick)
			{
				if (isZipFile)
				{
					Process.Start(Path.GetDirectoryName(FileName));
					return;
				}
				IDocument document = ServiceManager.Documents.CreateDocument(FileName, "Code", Guid.Empty, false, null, null, null, false);
				IDocumentWindow documentWindow = ServiceManager.Windows.CreateDocumentWindow(document);
				documentWindow.Activate();
			}
		}

		protected override bool IsPageValid(string pageId)
		{
			if (!base.IsPageValid(pageId))
			{
				return false;
			}
			// Only the file and connection pages get the extra checks below.
			if (!(pageId == "PageSchemaConnection") && !(pageId == "PageExecuteScriptFile"))
			{
				return true;
			}
			try
			{
				// ValidatePath takes fileName by ref and may rewrite it before the existence
				// check. The folder of an existing file is then remembered under
				// "SchemaExportFolder".
				if (FileUtils.ValidatePath(ref fileName, null, ValidatePathOptions.ExistingFile, null) != ValidatePathResult.FileExists)
				{
					ServiceManager.Messages.ShowWarning(null, string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNotExists, fileName));
					return false;
				}
				RegUtils.SetDirectoryToRegistry(Path.GetDirectoryName(fileName), "SchemaExportFolder");
			}
			catch (ArgumentException ex)
			{
				ServiceManager.HandleException(this, new MessageException(ex.Message, ex));
				return false;
			}
			// The connection is opened or pinged here so that connection problems surface before
			// execution.
			if (!TryOpenConnection())
			{
				return false;
			}
			currentDocument = GetScriptDocument();
			if (currentDocument != null)
			{
				// A modified open script needs the user's consent to save it, and declining keeps
				// the page. The document is then saved with ForceSave, even when it is unmodified.
				if (currentDocument.Modified && !ServiceManager.Messages.AskQuestion(null, string.Format(SR.BackupWizard_SaveAndProceed, FileName)))
				{
					return false;
				}
				ServiceManager.Documents.SaveDocument(currentDocument, SaveOptions.ForceSave, null);
			}
			return true;
		}

		protected override bool IsWizardValid()
		{
			if (base.IsWizardValid())
			{
				// Opening a StreamReader probes that the file can be read. ArgumentException and
				// IOException become warnings and a false result, and the finally block closes the
				// reader.
				StreamReader streamReader = null;
				try
				{
					streamReader = new StreamReader(FileName);
					return true;
				}
				catch (ArgumentException ex)
				{
					ServiceManager.Messages.ShowWarning(base.Window, ex.Message);
				}
				catch (IOException ex2)
				{
					ServiceManager.Messages.ShowWarning(base.Window, ex2.Message);
				}
				finally
				{
					streamReader?.Close();
				}
			}
			return false;
		}

		private IDocument GetScriptDocument()
		{
			// Returns the first ISqlDocument whose Moniker equals FileName exactly, or null.
			foreach (IDocument document in ServiceManager.Documents)
			{
				if (document is ISqlDocument && document.Moniker == FileName)
				{
					return document;
				}
			}
			return null;
		}

		private void SubscribeOnExecutorEvents(bool value)
		{
			// Attaches or detaches the same five handlers, so the calls must be paired.
			if (value)
			{
				executor.Progress += OnProgress;
				executor.Error += OnError;
				executor.Failed += OnFailed;
				executor.Done += OnDone;
				executor.Completed += OnCompleted;
				return;
			}
			executor.Error -= OnError;
			executor.Progress -= OnProgress;
			executor.Failed -= OnFailed;
			executor.Done -= OnDone;
			executor.Completed -= OnCompleted;
		}

		private void OnProgress(object s, ProgressEventArgs e)
		{
			// The progress is truncated to int for the wizard and formatted into progressMessage
			// with the invariant culture.
			OnProgress(new WizardProgressEventArgs((int)e.Progress, string.Format(CultureInfo.InvariantCulture, progressMessage, e.Progress)));
		}

		private bool TryOpenConnection()
		{
			// Without a connection the user is warned. An open connection is pinged and a closed
			// one is opened, and a DbException is reported with a false result.
			if (base.ConnectionSupport == null)
			{
				ServiceManager.Messages.ShowWarning(base.Window, ProviderSR.ErrorWizardNoConnection, DbStringsRes.ManageConnectionsItem);
				return false;
			}
			try
			{
				if (base.ConnectionSupport.IsOpen)
				{
					base.ConnectionSupport.Ping();
				}
				else
				{
					base.ConnectionSupport.Open();
				}
				return true;
			}
			catch (DbException ex)
			{
				ServiceManager.HandleException(this, ex);
				return false;
			}
		}

		private ErrorAction AskIgnoreError(string errText, IDbObject sender, string errTextEx, bool ignoreAll, bool allowRetry)
		{
			// With retry the buttons map 0 Yes to Ignore, 1 No to Cancel, 2 to Retry and 3 to
			// IgnoreAll. Without retry, index 2 is "Ignore All" and reaches the default branch,
			// which returns IgnoreAll.
			string[] buttons = ((!allowRetry) ? new string[3]
			{
				GlossaryRes.YesButton,
				GlossaryRes.NoButton,
				GlossaryRes.IgnoreAllErrors
			} : new string[4]
			{
				GlossaryRes.YesButton,
				GlossaryRes.NoButton,
				GlossaryRes.RetryButton,
				GlossaryRes.IgnoreAllErrors
			});
			switch (ServiceManager.Messages.ShowMessage(null, errTextEx, ServiceManager.Messages.DefaultCaption, buttons, 0, 1, MessageIcon.Exclamation))
			{
			case 0:
				return ErrorAction.Ignore;
			case 1:
				return ErrorAction.Cancel;
			case 3:
				return ErrorAction.IgnoreAll;
			default:
				if (!allowRetry)
				{
					return ErrorAction.IgnoreAll;
				}
				return ErrorAction.Retry;
			}
		}

		private void OnError(object s, SchemaExportErrorEventArgs e)
		{
			errorCount++;
			// Fatal errors, or events that already carry Cancel, record the message, show it and
			// force Cancel without a prompt.
			if (base.ConnectionSupport.IsFatalError(e.Exception) || e.DialogResult == ErrorAction.Cancel)
			{
				error = e.Exception.Message;
				ServiceManager.Messages.ShowError(null, e.Exception.Message);
				e.DialogResult = ErrorAction.Cancel;
				return;
			}
			// The flag is sticky: once any event brings IgnoreAll, every later error is ignored
			// silently.
			ignoreAll = ignoreAll || e.DialogResult == ErrorAction.IgnoreAll;
			if (ignoreAll)
			{
				e.DialogResult = ErrorAction.IgnoreAll;
				return;
			}
			// The line and position are included only when LinePosition is positive.
			string errTextEx = ((e.LinePosition <= 0) ? string.Format(CultureInfo.CurrentCulture, DbErrorsRes.AskIgnoreError, e.Exception.Message) : string.Format(CultureInfo.CurrentCulture, DbErrorsRes.AskIgnoreErrorWithPosition, e.Exception.Message, e.LineNumber, e.LinePosition));
			// A sender is passed only when exactly one database object is attached.
			IDbObject sender = ((e.DbObjects != null && e.DbObjects.Length == 1) ? e.DbObjects[0] : null);
			e.DialogResult = AskIgnoreError(e.Exception.Message, sender, errTextEx, ignoreAll, allowRetry);
			// On Cancel the stored error keeps the line and position when they are known, so
			// GetMessage and OutputMessage can show where it failed.
			if (e.DialogResult == ErrorAction.Cancel)
			{
				if (e.LinePosition > 0)
				{
					error = string.Format(CultureInfo.CurrentCulture, SR.ErrorWithPosition, e.LineNumber, e.LinePosition, e.Exception.Message);
				}
				else
				{
					error = string.Format(CultureInfo.CurrentCulture, DbErrorsRes.ErrorGeneral, e.Exception.Message);
				}
			}
			else if (e.DialogResult == ErrorAction.IgnoreAll)
			{
				ignoreAll = true;
			}
		}

		private void OnCompleted(object s, AsyncOperationEventArgs e)
		{
			// Refreshes the tree node of the connection with the same name, but only when the
			// connection belongs to a hierarchy.
			if (base.ConnectionSupport.Hierarchy != null)
			{
				foreach (IDataConnection item in (IEnumerable<IDataConnection>)ServiceManager.GetService<IDataConnectionService>())
				{
					if (item.Name == base.ConnectionSupport.DataConnection.Name)
					{
						((INode)item).ParentHierarchy.StartRefresh((INode)item);
						break;
					}
				}
			}
		}

		private void OnDone(object s, AsyncOperationEventArgs e)
		{
			if (executor != null)
			{
				SubscribeOnExecutorEvents(value: false);
			}
			// Errors take priority over an abort. Any non-empty error, including the SR.UserAbort
			// text set by Abort, selects ExecutionFailed.
			if (!string.IsNullOrEmpty(error) || errorCount > 0)
			{
				wizardResult.State |= WizardResultState.ExecutionFailed;
			}
			else if (base.Aborted || ((IAsyncOperation)s).CancelRequested)
			{
				wizardResult.State |= WizardResultState.AbortedByUser;
			}
			// The Output group is closed before the wizard is told that execution is done.
			OutputMessage(start: false);
			OnExecutionDone(new WizardExecutionDoneEventArgs());
		}

		private void OnFailed(object s, AsyncExceptionEventArgs e)
		{
			// Cancellation exceptions are skipped, so a cancel doesn't overwrite the stored error
			// text.
			if (e.Exception != null && !(e.Exception is OperationCanceledException))
			{
				error = e.Exception.Message;
			}
		}

		internal void SetProvider(Guid providerGuid)
		{
			// Rejects an empty provider GUID with an ArgumentException.
			if (providerGuid == Guid.Empty)
			{
				throw new ArgumentException("The provider guid can not be empty.");
			}
			base.Provider = providerGuid;
		}

		protected virtual void OutputMessage(bool start)
		{
			// At the start, the Output window is activated only for modal wizards, which the
			// constructor turns off. Scrolling is enabled, the group is opened with
			// restoreBeginHeader and the file name is written.
			if (start)
			{
				if (base.IsModal)
				{
					ServiceManager.Output.Window.Activate();
				}
				ServiceManager.Output.SetScroll("General", enabled: true);
				ServiceManager.Output.StartGroup("General", restoreBeginHeader, activatePane: false);
				ServiceManager.Output.OutputString("General", string.Format(SR.RestoringFile, FileName), false);
			}
			else
			{
				// At the end, a user abort adds the abort message and a run without error text
				// reports the error count. The group is then always closed with OutputDoneMessage.
				if (error != null && error == SR.UserAbort)
				{
					ServiceManager.Output.OutputString("General", string.Format(SR.AbortMessage, new object[0]), false);
				}
				if (error == null || error == string.Empty)
				{
					ServiceManager.Output.OutputString("General", string.Format(SR.ReportMessage, (errorCount >= 1000) ? "1000+" : errorCount.ToString()), false);
				}
				ServiceManager.Output.EndGroup("General", OutputDoneMessage, activatePane: false);
			}
		}
	}
}
