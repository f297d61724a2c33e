/*
 * Runs a two-page wizard: the user selects a procedure, then a progress page compiles it
 * asynchronously, and on success the procedure is handed to the shell debugger. DoExecuteInternal
 * creates a CompileAsyncOperation with the CompileDependants and CompileReferences flags, resets
 * hadExceptions, subscribes the handlers and starts the operation. The Canceled, Completed and
 * Failed handlers set wizardResult.State and tryAgain. Failed also asks the user whether to retry.
 * GetUISequenceStep reads hadExceptions and tryAgain to decide whether the progress page closes
 * and whether Execute is added. Done removes the handlers again.
 */
using System;
using System.ComponentModel;
using System.Drawing;

using Devart.Shell;
using Devart.Shell.Common.AsyncOperation;
using Devart.Shell.Debugger;
using Devart.Shell.UI;
using Devart.Shell.Wizards;

using Devart.SytaTor;
using Devart.SytaTor.UI.Interfaces;
using Devart.SytaTor.Utils;
using Devart.SytaTor.Wizards;
using Devart.SytaTor.Debugger;
using AsyncOperation = Devart.Shell.Common.AsyncOperation.AsyncOperation;

namespace Devart.SytaTor.Debugger
{
	public delegate void AsyncOperationsQueueDelegate(object[] args, ref bool isCancelled);
	public delegate void ContinueOperationDelegate(IAsyncOperation operation, StepKind stepKind);
	public delegate void DebugOperationDelegate(IAsyncOperation operation);
	public class DebugWizard: SytaTorWizard, IDebugWizard
	{
		/// <summary>
		/// The operation is created anew on each DoExecuteInternal. Abort calls Cancel on it once
		/// ExecutionStarted is true.
		/// </summary>
		protected AsyncOperation debugOperation;

		/// <summary>
		/// This flag is reset at each execution and set by the Failed handler. While it is set, the
		/// progress page stays open.
		/// </summary>
		private bool hadExceptions = false;
		/// <summary>
		/// The flag starts true so the first sequence includes Execute. Cancel and completion clear
		/// it, and after a failure it holds the user's retry answer.
		/// </summary>
		private bool tryAgain = true;
		private bool compileDependants;
		private bool compileReferences;
		
		#region Wizard override

		public DebugWizard(IIocContainer container) : base(container)
		{
			Name = "DebugWizard";
			Caption = DebuggerSR.DebugWizard_Caption;
			
			actionText = DebuggerSR.DebugWizard_StartText;
			HeaderImageId = 718;
			
			this.MinimalSizeCorrection = new Point(60, 90);

			needsNavigationButtons = false;
		}

		/// <summary>
		/// Subclasses override this to give the selection page a predicate. The base returns null.
		/// </summary>
		public virtual Predicate<IDbObject> DbObjectsFilter
		{
			get { return null; }
		}

		public override bool Sizable
		{
			get { return true; }
		}

		public bool CompileDependants
		{
			get { return compileDependants; }
			set { compileDependants = value; }
		}

		public bool CompileReferences
		{
			get { return compileReferences; }
			set { compileReferences = value; }
		}

		IDbProcedure procedure;
		protected internal IDbProcedure Procedure
		{
			get { return procedure; }
			set { procedure = value; }
		}

		protected override bool CanExecuteNow()
		{
			// Execution is allowed only once a procedure has been selected.
			return Procedure != null;
		}

		/// <summary>
		/// Subclasses override this to register their own selection page under the same id.
		/// </summary>
		protected virtual Type DebugObjectPageType
		{
			get { return typeof(DebugObjectPage); }
		}

		public override void Abort()
		{
			if (ExecutionStarted)
			{
				// If the user declines, the method returns without cancelling or calling
				// base.Abort, so the compile continues.
				if (!ServiceManager.Messages.AskQuestion(Window, DebuggerSR.QuestionToAbortCompilationWizard))
					return;

				debugOperation.Cancel();
			}

			base.Abort();
		}

		protected override void RegisterPages()
		{
			// The page ids registered here must match the literals checked in GetUISequenceStep
			// and IsPageValid.
			RegisterPage(DebugObjectPageType, "PageObjectDebug",
				DebuggerSR.DebugObjectPage_Caption, DebuggerSR.DebugObjectPage_Description, DbHelpKeywords.DebugWizardSelectionPage);

			RegisterPage(typeof(ProgressPage), "PageProgress",
				DebuggerSR.DebugWizard_ProgressPageCaption, DebuggerSR.DebugWizard_ProgressPageDescription, DbHelpKeywords.DebugWizardCompilingPage);
		}

		// protected internal as in Wizard: 024 lets this assembly see its internals (XmlHelper).
		protected internal override bool IsAsynchronous
		{
			get { return true; }
		}

		protected virtual bool RunDebugInCurrentThread
		{
			get { return false; }
		}

		protected override void DoExecuteInternal()
		{
			debugOperation = new CompileAsyncOperation(Procedure, CompileDependants, CompileReferences, false);
			hadExceptions = false;
			// Progress 0 is reported before the handlers are attached and the operation starts.
			base.OnProgress(new WizardProgressEventArgs(0, DebuggerSR.DebugWizardProgress_Status));
			RegisterAsyncOperationEvents(true);
			// The thread choice is passed to Start. It is false here, and subclasses can override
			// RunDebugInCurrentThread.
			debugOperation.Start(RunDebugInCurrentThread);
		}

		protected override void AfterWork(bool success)
		{
			base.AfterWork(success);
			
			// The debugger is started only after a successful run.
			if (success)
				Shell.ServiceManager.Debugger.StartDebugObject(Procedure);
		}

		protected override bool CanShowPage(bool forward, string currentPageId, string candidateId)
		{
			return true;
		}

		protected override UISequenceSteps GetUISequenceStep(string pageId)
		{
			// Example: for "PageProgress" with no failure and tryAgain true, the result is
			// SynchProgress|ClosePage|Execute. After a failure where the user declines retry, it
			// is SynchProgress alone, so the page stays open. An empty id with tryAgain gives
			// Execute alone. Unknown ids stay None, because Execute is only added to a non-None
			// result.
			UISequenceSteps steps = UISequenceSteps.None;
			if (pageId == "PageObjectDebug")
				steps = UISequenceSteps.Select;

			if (pageId == "PageProgress")
			{
				steps = UISequenceSteps.SynchProgress;
				if (!hadExceptions)
					steps |= UISequenceSteps.ClosePage;
			}

			if (string.IsNullOrEmpty(pageId) && tryAgain)
				return UISequenceSteps.Execute;

			if (tryAgain && steps != UISequenceSteps.None)
				steps |= UISequenceSteps.Execute;

			return steps;
		}

		public override bool IsPropertySupported(string propertyName)
		{
			// "ProgressType" is answered here as Standard, and every other name goes to the base.
			return propertyName == "ProgressType" || base.IsPropertySupported(propertyName);
		}

		public override object GetProperty(string propertyName)
		{
			if (propertyName == "ProgressType")
				return ProgressType.Standard;
			return base.GetProperty(propertyName);
		}

		protected override bool IsPageValid(string pageId)
		{
			// Leaving the selection page with no procedure shows a warning and rejects the page.
			if (pageId == "PageObjectDebug" && Procedure == null)
			{
				ServiceManager.Messages.ShowWarning(Window, DebuggerSR.ErrorNoProcedureSelected);
				return false;
			}

			return base.IsPageValid(pageId);
		}

		#endregion

		#region AsyncOperation

		/// <summary>
		/// Add and remove use the same handler methods, and delegates compare by target and method,
		/// so -= detaches exactly what += attached.
		/// </summary>
		private void RegisterAsyncOperationEvents(bool doRegister)
		{
			if (doRegister)
			{
							debugOperation.Done			+= new EventHandler<AsyncOperationEventArgs>(OnDebugOperationDone);
							debugOperation.Failed		+= new EventHandler<AsyncExceptionEventArgs>(OnDebugOperationFailed);
							debugOperation.Completed	+= new EventHandler<AsyncOperationEventArgs>(OnDebugOperationCompleted);
							debugOperation.Canceled		+= new EventHandler<AsyncOperationEventArgs>(OnDebugOperationCanceled);
			}
			else
			{
							debugOperation.Done			-= new EventHandler<AsyncOperationEventArgs>(OnDebugOperationDone);
							debugOperation.Failed		-= new EventHandler<AsyncExceptionEventArgs>(OnDebugOperationFailed);
							debugOperation.Completed	-= new EventHandler<AsyncOperationEventArgs>(OnDebugOperationCompleted);
							debugOperation.Canceled		-= new EventHandler<AsyncOperationEventArgs>(OnDebugOperationCanceled);
			}
		}

		private bool Retry(string message)
		{
			// The shared try-again prompt is appended on a new line after the error message.
			message = String.Format("{0}{1}{2}", message, Environment.NewLine, DbStringsRes.Wizard_TryAgain);
			return ServiceManager.Messages.AskQuestion(Window, message);
		}

		#region operation completed handlers

		private void OnDebugOperationCanceled(object sender, AsyncOperationEventArgs e)
		{
			wizardResult.State = WizardResultState.Canceled;
			tryAgain = false;
			OnExecutionDone(new WizardExecutionDoneEventArgs());
		}

		private void OnDebugOperationCompleted(object sender, AsyncOperationEventArgs e)
		{
			wizardResult.State = WizardResultState.Successful;
			tryAgain = false;
			OnExecutionDone(new WizardExecutionDoneEventArgs());
		}

		private void OnDebugOperationFailed(object sender, AsyncExceptionEventArgs e)
		{
			hadExceptions = true;
			wizardResult.State = WizardResultState.Failed;
			// The user's answer becomes tryAgain. Its negation is passed with the exception to the
			// done event.
			tryAgain = Retry(e.Exception.Message);
			OnExecutionDone(new WizardExecutionDoneEventArgs(e.Exception, !tryAgain));
		}

		private void OnDebugOperationDone(object sender, AsyncOperationEventArgs e)
		{
			// Done detaches the handlers, so a finished operation keeps no references to this
			// wizard.
			RegisterAsyncOperationEvents(false);
		}

		#endregion

		#endregion
	}
}
