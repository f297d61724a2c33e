using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common.Utils;

namespace Devart.Shell.Wizards
{
	/// <summary>
	/// Provides functionality for creating wizards on a high level.
	/// </summary>
	public abstract class Wizard : IWizard, IDisposable, IPropertyProvider, IStandaloneWindow, IWindow
	{
		#region Fields

		private const WizardButtons AllButtons = WizardButtons.Back | WizardButtons.Next | WizardButtons.Help | WizardButtons.Finish
			| WizardButtons.Cancel | WizardButtons.Abort | WizardButtons.SaveTemplate;

		/// <summary>
		/// Describes the result of the wizard's execution.
		/// </summary>
		protected WizardResult wizardResult = new WizardResult();

		/// <summary>
		/// Specifies whether navigation buttons are needed on the wizard form.
		/// </summary>
		protected bool needsNavigationButtons = true;

		/// <summary>
		/// Specifies the text for the Next action button.
		/// </summary>
		protected string actionText = string.Empty;

		private List<KeyValuePair<WizardPageInfo, WizardPage>> pages;
		private Stack<int> pageHistory = new Stack<int>();
		private int currentPageIndex = -1;

		private bool executionStarted = false;
		private bool executionFinished = false;
		private bool success = false;
		private bool aborted = false;
		private bool immediateExecution = false;
		private bool isModified = false;
		private bool modal = true;

		/// <summary>
		/// Specifies whether the Back button is available on the first page of the <see cref="Shell.Wizards.Wizard"/>.
		/// </summary>
		protected bool allowBackOut;

		private string caption = null;
		private Point minimalSizeCorrection = Point.Empty;
		private string name = null;
		private IVisualStyleService visualStyleService;
		private CancellationTokenSource cancellationTokenSource;
		private WizardForm wizardForm;

		#endregion Fields

		#region Constructors

		protected Wizard()
		{
			pages = new List<KeyValuePair<WizardPageInfo, WizardPage>>();

			visualStyleService = ServiceManager.GetService<IVisualStyleService>();

			if (visualStyleService != null)
				visualStyleService.StyleChanged += new EventHandler(visualStyleService_StyleChanged);

			cancellationTokenSource = new CancellationTokenSource();
		}

		#endregion Constructors

		#region Destructors

		/// <summary>
		/// There is no finalizer, so all cleanup here is managed; the StyleChanged handler is
		/// removed so the service no longer keeps this instance alive.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
		}

		#endregion Destructors

		#region Properties

		/// <summary>
		/// This property can be used to get a <see cref="System.Threading.CancellationToken"/>
		/// which indicates whether an operation should be cancelled.
		/// This <see cref="IWizard"/> instance controls the underlying token,
		/// so it can be used by, for example, async methods, and the token
		/// is cancelled when the wizard is aborted.
		/// </summary>
		public CancellationToken CancellationToken
		{
			get { return cancellationTokenSource.Token; }
		}

		/// <summary>
		/// Provides wizard's top caption.
		/// </summary>
		public string Caption
		{
			get { return caption; }
			set
			{
				caption = value;

				if (wizardForm != null)
					wizardForm.Text = caption;
			}
		}

		/// <summary>
		/// Returns an unique name identifying a certain instance of <see cref="Wizard"/> class.
		/// </summary>
		public string Name
		{
			get { return name; }
			protected set { name = value; }
		}

		/// <summary>
		/// Gets whether the wizard's execution has been aborted.
		/// </summary>
		public bool Aborted
		{
			get { return aborted; }
		}

		/// <summary>
		/// Gets <see cref="Shell.Wizards.WizardPage"/> object corresponding to the currently selected page.
		/// </summary>
		public IWizardPage CurrentPage
		{
			get
			{
				if (pages != null && currentPageIndex >= 0 && currentPageIndex < pages.Count)
				{
					// A registered page is created on first access to its index and stored in the
					// list, so later reads get the same instance.
					if (pages[currentPageIndex].Value == null)
						return CreatePage();
					else
						return pages[currentPageIndex].Value;
				}
				else
					return null;
			}
		}

		/// <summary>
		/// Gets <see cref="Shell.Wizards.WizardResult"/> object describing result states of wizard steps.
		/// </summary>
		public WizardResult Result
		{
			get { return wizardResult; }
		}

		/// <summary>
		/// Gets the number of pages registered in the wizard.
		/// </summary>
		public int PagesCount
		{
			get { return pages.Count; }
		}

		/// <summary>
		/// Returns whether wizard form can be resized.
		/// </summary>
		public virtual bool Sizable
		{
			get { return false; }
		}

		/// <summary>
		/// Gets all current UISequenceSteps assigned in Wizard.
		/// </summary>
		public UISequenceSteps Steps
		{
			get { return GetUISequenceStep(CurrentPageId); }
		}
		
		/// <summary>
		/// Specifies whether a wizard supports step-by-step navigation.
		/// </summary>
		public virtual bool IsNavigationSupported
		{
			get { return false; }
		}

		/// <summary>
		/// Specifies whether wizard's step-by-step navigation panel is visible.
		/// </summary>
		public bool NavigationPanelEnabled
		{
			get { return wizardForm.lbxPages_Enabled; }
			set { wizardForm.lbxPages_Enabled = value; }
		}

		/// <summary>
		/// Gets or sets a value that is summed up with minimal size of wizard form.
		/// Its <see cref="Point.X"/> can be used to adjust minimal width of wizard based on
		/// its content, whereas <see cref="Point.Y"/> can be used to adjust
		/// top content panel height of wizard.
		/// </summary>
		public Point MinimalSizeCorrection
		{
			get { return minimalSizeCorrection; }
			protected set { minimalSizeCorrection = value; }
		}

		/// <summary>
		/// Gets whether form is to be opened as modal or not.
		/// </summary>
		public bool IsModal
		{
			get { return modal; }
			set 
			{
				// The mode cannot change once the form is visible, because Show and ShowDialog
				// have already been chosen.
				if (wizardForm != null && wizardForm.Visible)
					throw new ArgumentException("It is forbidden to set modal state while wizard form has been shown");

				modal = value;
			}
		}

		private int? headerImageId = null;

		/// <summary>
		/// Sets up a top large logo image of a wizard.
		/// Upon setting it, <see cref="Wizard.HeaderImage"/> is set too.
		/// </summary>
		public int? HeaderImageId
		{
			get { return headerImageId; }
			set
			{
				headerImageId = value;

				if (headerImageId != null)
					HeaderImage = ServiceManager.Images.GetImage(headerImageId.Value, 48, 48);
			}
		}

		private Image headerImage = null;

		/// <summary>
		/// Gets or sets badge image to be displayed at a wizard's right
		/// upper corner.
		/// </summary>
		public Image HeaderImage
		{
			get { return headerImage; }
			set { headerImage = value; }
		}

		/// <summary>
		/// Gets the wizard title icon.
		/// </summary>
		protected virtual Icon Icon
		{
			get { return null; }
		}

		/// <summary>
		/// Gives wizards the opportunity to specify whether it is possible
		/// to save wizard settings to a template.
		/// </summary>
		protected internal virtual bool AllowSaveTemplate
		{
			get { return false; }
		}

		/// <summary>
		/// Gives wizards the opportunity that settings can be saved to command line script.
		/// </summary>
		protected internal virtual bool AllowSaveToCommandLine
		{
			get { return false; }
		}

		/// <summary>
		/// Gets custom Save Template button caption.
		/// </summary>
		protected internal virtual string SaveTemplateCaption
		{
			get { return null; }
		}

		/// <summary>
		/// Determines whether execution method will be performed asynchronously.
		/// </summary>
		protected internal virtual bool IsAsynchronous
		{
			get { return false; }
		}

		/// <summary>
		/// Determines whether this <see cref="Wizard"/> instance shows itself at all.
		/// If it is overridden in such a way that returns <c>false</c>,
		/// <see cref="Wizard.Execute"/> does not show the wizard's form and
		/// performs <see cref="Wizard.DoExecute"/> and <see cref="Wizard.AfterWork"/> immediately.
		/// </summary>
		protected virtual bool NeedShowWizard
		{
			get { return true; }
		}

		/// <summary>
		/// Determines whether the wizard is being executed in immediate mode not involving the wizard's form.
		/// </summary>
		protected bool ImmediateExecution
		{
			get { return immediateExecution; }
		}

		/// <summary>
		/// Gets current wizard step.
		/// </summary>
		protected int CurrentStep
		{
			get { return currentPageIndex; }
		}

		/// <summary>
		/// Gets current wizard page identifier.
		/// </summary>
		protected string CurrentPageId
		{
			get { return GetPageId(currentPageIndex); }
		}

		/// <summary>
		/// Determines whether the wizard's execution has been already started.
		/// When a wizard is run, <see cref="ExecutionBegun"/> event is raised,
		/// and this property is checked.
		/// </summary>
		protected bool ExecutionStarted
		{
			get { return executionStarted; }
		}

		/// <summary>
		/// Determines whether the wizard's execution has been already finished.
		/// When a wizard is finished, <see cref="ExecutionDone"/> event is raised,
		/// and this property is checked.
		/// </summary>
		protected bool ExecutionFinished
		{
			get { return executionFinished; }
		}

		/// <summary>
		/// Determines whether <see cref="Wizard"/> supports step-by-step navigation.
		/// </summary>
		protected virtual bool AllowNavigation
		{
			get { return true; }
		}

		public IWin32Window Window
		{
			get
			{
				var controlPage = CurrentPage as Control;
				if (controlPage != null)
				{
					var owner = controlPage.FindForm();
					if (owner != null)
						return owner;
				}

				return CurrentPage as IWin32Window;
			}
		}

		/// <summary>
		/// Gets options (<see cref="ValidatePathOptions" />) that are used in method <see cref="ValidateFile" />.
		/// </summary>
		protected virtual ValidatePathOptions ValidatePathOptions
		{
			get { return ValidatePathOptions.AllowEmptyFileName | ValidatePathOptions.ShowMessage; }
		}

		/// <summary>
		/// Determines whether the settings of a <see cref="Wizard"/> have changed.
		/// </summary>
		public bool Modified
		{
			get { return isModified; }
		}
		#endregion Properties

		#region Methods

		/// <summary>
		/// Refreshes the pages in the wizard.
		/// </summary>
		public void UpdatePages()
		{
			wizardForm.UpdateSteps();
		}

		/// <summary>
		/// This method is called when the wizard is being shown to determine whether it's ready to be executed.
		/// By default, it delegates to <see cref="IsNavigationSupported"/> value.
		/// </summary>
		/// <returns>Whether the wizard is ready to be executed, or we can display it.</returns>
		protected virtual bool CanExecuteNow()
		{
			return IsNavigationSupported;
		}

		/// <summary>
		/// Displays the wizard in a modal form and its jobs start running afterwards.
		/// </summary>
		/// <returns>Result of wizard execution.</returns>
		public WizardResult Execute()
		{
			// File change notifications are turned off while the wizard runs and turned back on
			// only if they were on before, so a caller that had them off is not affected.
			var prev = ServiceManager.FileChange.EnableRaisingEvents;
			ServiceManager.FileChange.EnableRaisingEvents = false;
			try
			{
				// When NeedShowWizard is false no pages are registered and no form is created;
				// DoExecute runs at once and AfterWork gets the result.
				if (!NeedShowWizard)
				{
					DoExecute();
					AfterWork(success);
				}
				else
				{
					RegisterPages();

					wizardForm = CreateWizardForm();
					if (HeaderImage != null)
						wizardForm.HeaderImage = HeaderImage;

					if (Icon != null)
					{
						wizardForm.Icon = Icon;
						wizardForm.ShowIcon = true;
					}

					if (IsModal)
					{
						try
						{
							// Navigation buttons are requested when either flag is set, because
							// allowBackOut needs Back even in a wizard without navigation.
							wizardForm.StartExecution(this, needsNavigationButtons || allowBackOut, actionText);

							ServiceManager.GetService<IWindowService>().RegisterWindow(this);

							try
							{
								ShowDialog();
							}
							finally
							{
								// The modal path calls the close handler by hand because the
								// FormClosed subscription is made only in the modeless branch.
								wizardForm_FormClosed(this, new FormClosedEventArgs(CloseReason.None));
							}
						}
						finally
						{
							// Dispose runs after the close handler so AfterWork and Closed still
							// see the pages and form.
							Dispose();
						}
					}
					else
					{
						try
						{
							wizardForm.ShowInTaskbar = true;
							wizardForm.StartExecution(this, needsNavigationButtons || allowBackOut, actionText);

							ServiceManager.GetService<IWindowService>().RegisterWindow(this);
							Activate();
							
							// The close handler is subscribed only after the window is shown and
							// registered; if any step throws, the catch disposes the wizard and
							// the handler is never attached.
							wizardForm.FormClosed += new FormClosedEventHandler(wizardForm_FormClosed);
						}
						catch (Exception e)
						{
							ServiceManager.HandleException(this, e);
							Dispose();
						}

						// A modeless wizard returns at once with state None; the real outcome is
						// reported later through ExecutionDone and Closed.
						wizardResult.State = WizardResultState.None;
						return wizardResult;
					}
				}
			}
			finally
			{
				if (prev)
					ServiceManager.FileChange.EnableRaisingEvents = true;
			}

			// Result flags are OR-ed onto the state, so an Aborted flag already set by
			// OnExecutionDone is kept next to Canceled.
			if (aborted)
			{
				if (!executionStarted)
				{
					// Index -2 is set only by InternalPrevPage when Back is pressed on the first
					// page, so this separates "backed out of the wizard" (Disposed) from an
					// ordinary cancel.
					if (currentPageIndex == -2)
						wizardResult.State |= WizardResultState.Disposed;
					else
						wizardResult.State |= WizardResultState.Canceled;
				}
				else
					wizardResult.State |= WizardResultState.Canceled;
			}
			else if (success)
			{
				wizardResult.State |= WizardResultState.Finished;
			}
			else
			{
				wizardResult.State |= WizardResultState.Failed;
			}

			return wizardResult;
		}
#endregion Methods

#region WizardForm IMPLEMENTATION

		/// <summary>
		/// Retrieves button hint.
		/// </summary>
		/// <param name="wizardButton">Unique specifier of the button.</param>
		/// <returns>Button hint string.</returns>
		protected internal virtual string GetButtonHint(WizardButtons wizardButton)
		{
			return string.Empty;
		}

		/// <summary>
		/// Retrieves button caption.
		/// </summary>
		/// <param name="wizardButton">Unique specifier of the button.</param>
		/// <returns>Button text.</returns>
		protected internal virtual string GetButtonText(WizardButtons wizardButton)
		{
			return string.Empty;
		}

		/// <summary>
		/// Enables or disables specified buttons.
		/// </summary>
		/// <param name="buttons">Buttons that need to have the specified state.</param>
		/// <param name="enabled">New button state.</param>
		public void SetButtonsState(WizardButtons buttons, bool enabled)
		{
			HandleButtonsState(buttons, enabled, true);
		}

		/// <summary>
		/// This method creates wizard form.
		/// </summary>
		/// <returns><see cref="WizardForm"/> object.</returns>
		protected virtual WizardForm CreateWizardForm()
		{
			return new WizardForm();
		}

		/// <summary>
		/// Sets up wizard's result messages that are shown on the wizard form.
		/// </summary>
		protected virtual void SetResultMessages()
		{
		}

		/// <summary>
		/// This method is called by the framework upon performing <see cref="SetButtonsState"/> on a wizard.
		/// </summary>
		/// <param name="buttons">Button values that have been modified.</param>
		/// <param name="enabled">Current button enabled state.</param>
		protected virtual void ButtonsChanged(WizardButtons buttons, bool enabled)
		{
		}
		#endregion WizardForm IMPLEMENTATION

		#region Navigation

		private void HandleButtonsState(WizardButtons buttons, bool enabled, bool applyForm)
		{
			// Back is never enabled on the first page (or before any page, index -1) unless
			// allowBackOut is set; the bit is stripped from the request before the event is
			// raised.
			if (enabled && ((buttons & WizardButtons.Back) == WizardButtons.Back) && (currentPageIndex <= 0 && !allowBackOut))
				buttons &= ~WizardButtons.Back;

			// Only a request coming from SetButtonsState (applyForm true) couples Finish to Next;
			// the recursive calls pass false so they cannot loop back into this branch.
			if (applyForm && ((buttons & WizardButtons.Next) != 0))
			{
				if (!enabled)
					SetButtonsState(WizardButtons.Finish, false);
				else if ((Steps & UISequenceSteps.ActionPage) != 0)
				{
					SetButtonsState(WizardButtons.Finish, true);
					buttons &= ~WizardButtons.Next;
					HandleButtonsState(WizardButtons.Next, false, false);
				}
				else					
					SetButtonsState(WizardButtons.Finish, AbleToExecute());
			}

			if (buttons != WizardButtons.None)
				OnButtonsChange(new WizardButtonsChangeEventArgs(buttons, enabled));
		}

		private bool AbleToExecute()
		{
			if (ImmediateExecution)
				return true;

			// Finish is offered early only on pages that are not final, finish or action pages,
			// since those pages manage Finish themselves in UpdateButtonsByStep.
			return (Steps & (UISequenceSteps.FinalPage | UISequenceSteps.FinishPage | UISequenceSteps.ActionPage)) == 0 && CanExecuteNow();
		}

		/// <summary>
		/// Navigates to the next page of the wizard asynchronously.
		/// </summary>
		/// <returns>An awaitable object that represents this asynchronous operation.</returns>
		public async Task NextPage()
		{
			try
			{
				await NavigateNextAsync().ConfigureAwait(false);
			}
			finally
			{
				// Immediate mode lasts for one Next only and is cleared even if navigation throws.
				immediateExecution = false;
			}
		}

		private async Task NavigateNextAsync()
		{
			// In immediate mode the page was already saved and checked by PrepareToExecute, so it
			// is not saved again.
			if (!ImmediateExecution)
				SaveAsync(true);

			if (CurrentPage != null)
				await CurrentPage.BeforeLeavePageAsync(CancellationToken);

			FinishNavigation();

			if (CurrentPage != null)
			{
				UpdateButtonsByStep(Steps);
				CurrentPage.LoadState();
			}
		}

		/// <summary>
		/// Re-counts the wizard's step sequence and updates its UI accordingly.
		/// </summary>
		public void ChangeSequence()
		{
			ChangeSequenceInternal();
			OnSequenceChanged(EventArgs.Empty);
		}

		/// <summary>
		/// Returns to the previous page.
		/// </summary>
		public void PrevPage()
		{
			InternalPrevPage(true);
		}

		/// <summary>
		/// Initializes a page if needed.
		/// </summary>
		protected virtual WizardPage CreatePage()
		{
			var pageInfo = pages[currentPageIndex].Key;
			var pageInstance = (WizardPage)Activator.CreateInstance(pageInfo.PageType, this);
			pageInstance.Caption = pageInfo.Caption;
			pageInstance.Description = pageInfo.Description;
			pageInstance.HelpKeyword = pageInfo.HelpKeyword;
			pageInstance.Id = pageInfo.Id;
			pages[currentPageIndex] = new KeyValuePair<WizardPageInfo, WizardPage>(pageInfo, pageInstance);

			return pageInstance;
		}

		/// <summary>
		/// Helper backing up functionality of <see cref="Wizard.PrevPage"/> method.
		/// </summary>
		/// <param name="save">Whether the current page is to be saved before going back
		/// and the buttons and the previous page are to be updated afterwards.</param>
		private void InternalPrevPage(bool save)
		{
			if (ExecutionStarted)
				throw new InvalidOperationException("Cannot go back when execution started");

			// Back from the first page ends the wizard: index -2 marks the back-out for Execute,
			// and the exception stops the caller's navigation.
			if (currentPageIndex == 0)
			{
				currentPageIndex = -2;
				aborted = true;
				throw new OperationCanceledException();
			}

			if (save && CurrentPage != null) CurrentPage.SaveState();

			int oldIndex = currentPageIndex;
			var founded = false;

			// The history is copied before any Pop so the error message below can still list every
			// page that was shown.
			var array = pageHistory.ToArray();

			// The top of the history is the current page only when it exists, so it is dropped
			// before searching for a previous page.
			if (CurrentPage != null)
				pageHistory.Pop();

			var oldId = CurrentPageId;

			// The history is searched first so Back returns to the page actually visited, skipping
			// any that CanShowPage now refuses.
			while (pageHistory.Count > 0)
			{
				oldIndex = pageHistory.Pop();
				if (CanShowPage(false, oldId, GetPageId(oldIndex)))
				{
					founded = true;
					break;
				}
			}

			// If the history has nothing usable, the search walks down by index from the current
			// page; the loop stops at -1 so that value means no page was found.
			if (!founded)
			{
				oldIndex = currentPageIndex - 1;
				for (; oldIndex >= -1; oldIndex--)
				{
					if (oldIndex >= 0 && CanShowPage(false, oldId, GetPageId(oldIndex)))
						break;
				}
			}

			// Reaching here with no showable earlier page is an error; the message lists the
			// registered ids and the shown steps to help diagnose the sequence.
			if (oldIndex < 0)
			{
				var sb = new StringBuilder();
				sb.AppendLine("Cannot go back from " + GetPageId(currentPageIndex));
				sb.Append("Available pages: ");
				foreach (var page in pages)
				{
					sb.Append(page.Key.Id);
					sb.Append(", ");
				}

				sb.Append("Shown pages: ");
				foreach (var showStep in array)
				{
					sb.Append("Step " + showStep + " '" + GetPageId(showStep) + "', ");
				}

				throw new InvalidOperationException(sb.ToString());
			}

			currentPageIndex = oldIndex;
			// The page we land on is pushed again so it stays on top of the history, as
			// FinishNavigation leaves it.
			pageHistory.Push(currentPageIndex);

			// SetPage calls this with save false and does the saving and button update once itself
			// after several steps back.
			if (save)
			{
				UpdateButtonsByStep(Steps);
				CurrentPage.LoadState();
			}
		}

		/// <summary>
		/// Validates whether the current wizard state can be executed at all.
		/// </summary>
		/// <returns>Whether it can be executed (true) or not (false).</returns>
		public bool PrepareToExecute()
		{
			if (CurrentPage == null)
				return false;

			try
			{
				// The flag is cleared first so that a failed check never leaves immediate mode on.
				immediateExecution = false;
				SaveAsync(false);
				if (IsValid())
				{
					immediateExecution = true;
					return true;
				}
			}
			catch (OperationCanceledException)
			{
			}

			return false;
		}

		/// <summary>
		/// Forces wizard to restart itself.
		/// </summary>
		public virtual void Restart()
		{
			pageHistory.Clear();
			currentPageIndex = -1;
			executionStarted = false;
			executionFinished = false;
		}

		#endregion Navigation

		#region Execution

		public void DoExecute()
		{
			if (!PreExecute())
			{
				// A PreExecute refusal is recorded as an abort and ExecutionDone is still raised,
				// so listeners always get one completion signal.
				aborted = true;
				OnExecutionDone(new WizardExecutionDoneEventArgs(null, false));

				return;
			}

			Exception error = null;
			try
			{
				executionStarted = true;
				OnExecutionBegun(EventArgs.Empty);
				DoExecuteInternal();
			}
			catch (OperationCanceledException ocEx)
			{
				error = ocEx;
			}
			catch (Exception ex)
			{
				error = ex;
				ServiceManager.HandleException(this, error);
			}
			finally
			{
				// An asynchronous wizard reports completion itself; this path raises ExecutionDone
				// for it only when DoExecuteInternal threw.
				if (!IsAsynchronous || error != null)
					OnExecutionDone(new WizardExecutionDoneEventArgs(error, error != null && !(error is OperationCanceledException)));

				ServiceManager.Analytics?.Track("WizardExecuted", new { Name });
			}
		}

		#endregion Execution

		#region Abstract methods/properties

		protected abstract void DoExecuteInternal();

		protected abstract void RegisterPages();

		#endregion Abstract methods/properties

		#region Misc methods

		/// <summary>
		/// Marks wizard's settings as edited and not yet saved to a template.
		/// </summary>
		public void SetModified()
		{
			isModified = true;
		}

		/// <summary>
		/// Saves template to the file. Unsupported by default.
		/// </summary>
		protected internal virtual void SaveTemplate()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// This method is called before actual wizard's execution.
		/// </summary>
		/// <returns>If the execution is to proceed or not.</returns>
		protected virtual bool PreExecute()
		{
			SetModified();
			return true;
		}

		/// <summary>
		/// This method is called when the wizard successfully completes its work.
		/// </summary>
		protected virtual void OnExecutionSucceeded()
		{
		}

		/// <summary>
		/// This method is called when the wizard ends execution improperly.
		/// </summary>
		/// <param name="aborted">Determines whether the execution was aborted or an exception occurred.</param>
		protected virtual void OnExecutionFailed(bool aborted)
		{
		}

		/// <summary>
		/// This method is called when the wizard ends execution improperly
		/// or successful completion happened.
		/// </summary>
		protected virtual void OnExecutionCompleted()
		{
		}

		/// <summary>
		/// Aborts <see cref="Wizard"/> execution.
		/// </summary>
		/// <remarks>
		/// By default, forwards to the parameter-less <see cref="Abort()"/> method.
		/// </remarks>
		protected internal virtual void Abort(bool closing)
		{
			Abort();
		}

		/// <summary>
		/// Aborts <see cref="Wizard"/> execution.
		/// </summary>
		public virtual void Abort()
		{
			cancellationTokenSource.Cancel(false);
			aborted = true;
		}

		/// <summary>
		/// Fills <paramref name="steps"/> with the information about the pages to be shown, in the order they are to be shown, and returns the index of the current step.
		/// </summary>
		/// <param name="steps">Wizard steps used as a collection contains information about pages, their indices and ids.</param>
		/// <returns>An integer value representing an index in the <paramref name="steps"/> collection or -1 if there is no current page.</returns>
		public int GetSteps(IList<WizardPageInfo> steps)
		{
			steps.Clear();
			int newCurrentPageIndex = -1;
			string oldId = "";
			bool allowNextStep = !ExecutionStarted && AllowNavigation;
			for (int step = 0; step < pages.Count; step++)
			{
				// The current page's position is read before the visibility check, so it is the
				// index it has, or would have, in the filtered list.
				if (step == currentPageIndex)
				{
					newCurrentPageIndex = steps.Count;
				}

				WizardPageInfo pageInfo = pages[step].Key;

				UISequenceSteps uiStep = GetUISequenceStep(pageInfo.Id);
				if (CanShowPage(true, oldId, pageInfo.Id))
				{
					pageInfo.AllowNavigation = allowNextStep;
					steps.Add(pageInfo);
					oldId = pageInfo.Id;
				}

				// Once an action page is passed, later pages are listed with navigation turned
				// off, because they follow the job and cannot be jumped to.
				if ((uiStep & UISequenceSteps.ActionPage) == UISequenceSteps.ActionPage)
				{
					allowNextStep = false;
				}
			}

			return newCurrentPageIndex;
		}

		/// <summary>
		/// Runs the all <see cref="Wizard">Wizard's</see> jobs again.
		/// </summary>
		public virtual void ExecuteAgain()
		{
			success = false;
			executionStarted = false;
			executionFinished = false;
			aborted = false;

			for (int i = 0; i < pages.Count; i++)
			{
				var page = pages[i].Value;
				if (page != null)
				{
					page.IsRepeating = true;
				}
			}

			var previous = pageHistory.ToArray();
			// ToArray on a Stack returns the newest entry first, so the last element is the oldest
			// entry, normally the first page shown. An empty history throws here.
			int stepIndex = previous[previous.Length - 1];
			OnNavigationRequested(new WizardNavigationEventArgs(pages[stepIndex].Key.Id));
		}

		/// <summary>
		/// Sets specified <paramref name="newPageId"/> as current wizard shown page.
		/// </summary>
		/// <returns>True if page exists and has been set</returns>
		/// <exception cref="System.ArgumentException">
		/// Thrown when <paramref name="newPageId"/> cannot be found as any wizard registered page.
		/// </exception>
		/// <param name="newPageId">Id of the new wizard page.</param>
		public bool SetPage(string newPageId)
		{
			if (newPageId == CurrentPageId)
				return false;

			var stepIndex = 0;
			for (; stepIndex < pages.Count; stepIndex++)
			{
				if (newPageId == GetPageId(stepIndex))
					break;
			}

			if (stepIndex == pages.Count)
				throw new ArgumentException("newPageId");

			// The target lies earlier: the current page is saved once, then Back is repeated
			// without saving until the target is reached.
			if (currentPageIndex > stepIndex)
			{
				SaveAsync(false);

				// If the target cannot be reached backward, InternalPrevPage throws instead of
				// looping forever.
				while (newPageId != CurrentPageId)
				{
					InternalPrevPage(false);
				}
			}
			else
			{				
				if (CurrentPage != null) 
					CurrentPage.SaveState();

				// Going forward, each page passed must pass CanExecuteWizzard; a message-type
				// error is shown and stops navigation on that page, any other error is rethrown.
				while (newPageId != CurrentPageId)
				{
					var succeeded = true;
					try
					{
						succeeded = CanExecuteWizzard();

					}
					catch (Exception e)
					{
						if (ServiceManager.GetService<IErrorReportService>().IsMessageException(null, e))
						{
							ServiceManager.HandleException(this, e);
							succeeded = false;
						}
						else
						{
							throw;
						}
					}

					if (succeeded)
					{
						var previousIndex = currentPageIndex;
						FinishNavigation();

						// A target that the forward check skips cannot be reached; the wizard stays
						// on the page it was on before this step.
						if (currentPageIndex > stepIndex)
						{
							if (currentPageIndex < pages.Count)
								pageHistory.Pop();

							currentPageIndex = previousIndex;
							UpdateButtonsByStep(Steps);
							if (CurrentPage != null)
								CurrentPage.LoadState();
							return false;
						}
					}
					else
					{
						UpdateButtonsByStep(Steps);
						CurrentPage.LoadState();
						return false;
					}
				}
			}

			UpdateButtonsByStep(Steps);
			CurrentPage.LoadState();
			
			return true;
		}

		/// <summary>
		/// Releases unmanaged and - optionally - managed resources.
		/// </summary>
		/// <param name="disposing">Whether to clear managed resources.</param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (visualStyleService != null)
					visualStyleService.StyleChanged -= new EventHandler(visualStyleService_StyleChanged);

				// Pages are disposed only if they were ever created; pages is set to null, so any
				// later use of the page list throws.
				if (pages != null)
				{
					for (int i = 0; i < pages.Count; i++)
					{
						if (pages[i].Value != null)
							pages[i].Value.Dispose();
					}

					pages.Clear();
					pages = null;

					if (wizardForm != null)
						wizardForm.Dispose();
				}
			}
		}
		#endregion Misc methods

		#region Virtual Methods

		/// <summary>
		/// Make all pages after current page to be reloaded with Load() when navigating directly, not backward.
		/// Applicable for cross-page operations that change sequence or data severely enough.
		/// </summary>
		protected virtual void ChangeSequenceInternal()
		{
			var pages = new List<string>(this.pages.Count);
			// Only pages after the current one are marked, so the current and earlier pages keep
			// their loaded state.
			for (int i = currentPageIndex + 1; i < this.pages.Count; i++)
			{
				pages.Add(GetPageId(i));
			}
			ForcePagesReload(pages);
		}

		/// <summary>
		/// Checks where the specified page in the wizard is valid.
		/// </summary>
		/// <param name="pageId"></param>
		/// <returns>Default: true</returns>
		protected virtual bool IsPageValid(string pageId)
		{
			return true;
		}

		/// <summary>
		/// Gets <see cref="UISequenceSteps">UISequenceSteps</see> value of a specified <paramref name="pageId"/> page.
		/// </summary>
		/// <param name="pageId">Id of a page.</param>
		/// <returns>Default returns <see cref="UISequenceSteps.FinalPage"/> for final page and <see cref="UISequenceSteps.None"/> for any other pages.</returns>
		protected virtual UISequenceSteps GetUISequenceStep(string pageId)
		{
			int step = -1;
			for (int i = 0; i < pages.Count; i++)
			{
				if (pages[i].Key.Id == pageId)
				{
					step = i;
					break;
				}
			}

			// Only the last registered page counts as final; an unknown id leaves step at -1,
			// which equals pages.Count - 1 only when no pages exist.
			if (step == pages.Count - 1)
			{
				return UISequenceSteps.FinalPage;
			}

			return UISequenceSteps.None;
		}

		/// <summary>
		/// Checks whether the current page is valid and, on an action page, whether the whole wizard is valid.
		/// </summary>
		private bool CanExecuteWizzard()
		{
			// Whole-wizard validation runs only when the page is an action page; other pages check
			// only themselves.
			return IsPageValid(CurrentPageId) && ((GetUISequenceStep(CurrentPageId) & UISequenceSteps.ActionPage) != UISequenceSteps.ActionPage || IsWizardValid());
		}

		/// <summary>
		/// Moves the wizard to the next valid page.
		/// </summary>
		private void FinishNavigation()
		{
			// The search starts after the current page; if no page qualifies, newIndex ends at
			// pages.Count, CurrentPage becomes null and nothing is pushed.
			var oldId = CurrentPageId;
			int newIndex = currentPageIndex;
			newIndex++;
			for (; newIndex < pages.Count; newIndex++)
			{
				if (CanShowPage(true, oldId, GetPageId(newIndex)))
					break;
			}

			// newIndex is always greater than currentPageIndex after the loop, so this branch
			// always runs.
			if (newIndex != currentPageIndex)
			{
				currentPageIndex = newIndex;
				if (CurrentPage != null) pageHistory.Push(currentPageIndex);
			}
		}


		#endregion Virtual Methods

		#region Property Provider

		/// <summary>
		/// This method should be implemented in any wizard that supports IPropertyProvider interface.
		/// By default, this method returns false.
		/// </summary>
		/// <param name="propertyName">Property name to check if it's supported</param>
		/// <returns>Whether this property is supported the wizard</returns>
		public virtual bool IsPropertySupported(string propertyName)
		{
			return false;
		}

		/// <summary>
		/// This method should be implemented in any inherited class if it implements IPropertyProvider interface.
		/// By default, this method throws ArgumentException.
		/// </summary>
		/// <param name="propertyName">Name of property that is to be get.</param>
		/// <returns>Property value.</returns>
		public virtual object GetProperty(string propertyName)
		{
			throw new ArgumentException(propertyName);
		}

		/// <summary>
		/// This method should be implemented in any inherited class if it implements IPropertyProvider interface.
		/// By default, this method throws ArgumentException.
		/// </summary>
		/// <param name="propertyName">Property name to set.</param>
		/// <param name="value">Property value to set.</param>
		public virtual void SetProperty(string propertyName, object value)
		{
			throw new ArgumentException(propertyName);
		}

		#endregion

		#region Utility methods

		/// <summary>
		/// Registers a page class to be used by the framework as a managed wizard page.
		/// </summary>
		/// <param name="pageType">Page Type</param>
		/// <param name="pageId">Page Id</param>
		/// <param name="caption">Page Caption</param>
		/// <param name="description">Page Description</param>
		/// <param name="helpKeyword">Page HelpKeyword</param>
		protected void RegisterPage(Type pageType, string pageId, string caption, string description, string helpKeyword)
		{
			pages.Add(new KeyValuePair<WizardPageInfo, WizardPage>(new WizardPageInfo(caption, description, helpKeyword, pageType, pageId, pages.Count), null));
		}

		/// <summary>
		/// Handles everything after all pages were executed.
		/// </summary>
		/// <param name="success"></param>
		protected virtual void AfterWork(bool success)
		{
		}

		/// <summary>
		/// Determines whether the candidate page can be shown when navigating from the current page.
		/// </summary>
		/// <param name="forward">Whether the navigation goes forward or backward.</param>
		/// <param name="currentPageId">Id of the page the navigation starts from.</param>
		/// <param name="candidateId">Id of the page to be checked.</param>
		protected virtual bool CanShowPage(bool forward, string currentPageId, string candidateId)
		{
			// By default every page may be reached backward before execution and none forward, so
			// a subclass must override this for forward moves to work.
			return !forward && !executionStarted;
		}

		/// <summary>
		/// Get page id by step index
		/// </summary>
		/// <param name="step">step index to search</param>
		/// <returns>Wizard page Id, or an empty string if step is out of the range of wizard registered steps</returns>
		protected string GetPageId(int step)
		{
			if (step < 0 || step >= pages.Count)
				return string.Empty;

			return pages[step].Key.Id;
		}

		/// <summary>
		/// Returns the wizard's page instance with the specified Id.
		/// </summary>
		/// <param name="pageId">Current wizard page Id</param>
		public WizardPage GetPage(string pageId)
		{
			for (var i = 0; i < pages.Count; i++)
			{
				var pair = pages[i];
				if (string.Equals(pair.Key.Id, pageId, StringComparison.Ordinal))
					return pair.Value;
			}

			throw new KeyNotFoundException(string.Format("The page with ID '{0}' was not found.", pageId));
		}

		/// <summary>
		/// Make specified <paramref name="ids">Ids</paramref> pages to be reloaded with Load() when user changes them.
		/// </summary>
		/// <param name="ids">Page Ids</param>
		protected void ForcePagesReload(IList<string> ids)
		{
			for (int i = 0; i < pages.Count; i++)
			{
				var page = pages[i].Value;
				if (page != null)
				{
					// Each id is removed once matched so the loop can stop early; the list passed
					// in is changed by this call.
					if (ids.Contains(page.Id))
					{
						page.NextTimeReload();
						ids.Remove(page.Id);
						if (ids.Count == 0)
							return;
					}
				}
			}
		}

		/// <summary>
		/// Make specified <paramref name="ids">Ids</paramref> pages to be reloaded with Load() when user changes them.
		/// </summary>
		/// <param name="ids">Page Ids</param>
		protected void ForcePagesReload(params string[] ids)
		{
			// The array is copied into a list because the list overload removes entries.
			ForcePagesReload(new List<string>(ids));
		}

		/// <summary>
		/// Validates wizard settings.
		/// </summary>
		/// <returns>Whether settings are valid</returns>
		protected virtual bool IsWizardValid()
		{
			return true;
		}

		/// <summary>
		/// Saves current page.
		/// </summary>
		public void SaveAndCheckPage()
		{
			try
			{
				SaveAsync(false);
			}
			catch
			{
			}
		}

		public virtual void SaveAsCommandLine()
		{

		}
		#endregion

		#region Events

		public event EventHandler Closed;

		public event EventHandler<WizardProgressEventArgs> Progress;

		public event EventHandler PendingError;

		public event EventHandler<WizardButtonsChangeEventArgs> ButtonsChange;

		public event EventHandler SequenceChanged;

		public event EventHandler<WizardExecutionDoneEventArgs> ExecutionDone;

		public event EventHandler Activated;

		internal event EventHandler ExecutionBegun = null;

		internal event EventHandler<WizardNavigationEventArgs> NavigationRequested = null;

		/// <summary>
		/// Raises <see cref="Wizard.Progress"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected void OnProgress(WizardProgressEventArgs e)
		{
			if (Progress == null)
				return;

			// Progress and PendingError can be raised from a worker thread, so they are marshalled
			// to the UI thread when required.
			if (ServiceManager.SyncInvoke.InvokeRequired)
				ServiceManager.SyncInvoke.Invoke(Progress, new object[] { this, e });
			else
				Progress(this, e);
		}

		/// <summary>
		/// Raises <see cref="Wizard.PendingError"/> event (if registered).
		/// </summary>
		protected void OnPendingError()
		{
			if (PendingError == null)
				return;

			if (ServiceManager.SyncInvoke.InvokeRequired)
				ServiceManager.SyncInvoke.Invoke(PendingError, new object[] { this, EventArgs.Empty });
			else
				PendingError(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises <see cref="Wizard.Closed"/> event.
		/// </summary>
		private void OnClosed()
		{
			if (Closed != null)
				Closed(this, EventArgs.Empty);
		}

		/// <summary>
		/// Raises <see cref="Wizard.ButtonsChange"/> event.
		/// </summary>
		/// <param name="e"></param>
		private void OnButtonsChange(WizardButtonsChangeEventArgs e)
		{
			if (ButtonsChange != null)
				ButtonsChange(this, e);

			ButtonsChanged(e.Buttons, e.Enabled);
		}

		/// <summary>
		/// Raises <see cref="Wizard.SequenceChanged"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected void OnSequenceChanged(EventArgs e)
		{
			if (SequenceChanged != null)
				SequenceChanged(this, e);
		}

		/// <summary>
		/// Raises <see cref="Wizard.ExecutionDone"/> event.
		/// </summary>
		/// <param name="e"></param>
		protected void OnExecutionDone(WizardExecutionDoneEventArgs e)
		{
			executionFinished = true;
			// An OperationCanceledException counts as an abort, so success requires no abort and
			// no exception at all.
			aborted = aborted || e.Exception is OperationCanceledException;
			success = !aborted && e.Exception == null;
			if (aborted)
				wizardResult.State |= WizardResultState.Aborted;
			if (!success)
				OnExecutionFailed(aborted);
			else
				OnExecutionSucceeded();
			OnExecutionCompleted();

			SetResultMessages();

			if (ExecutionDone != null)
				ExecutionDone(this, e);
		}

		protected void OnExecutionBegun(EventArgs args)
		{
			if (ExecutionBegun != null)
				ExecutionBegun(this, args);
		}

		protected void OnNavigationRequested(WizardNavigationEventArgs args)
		{
			if (NavigationRequested != null)
				NavigationRequested(this, args);
		}

		private void wizardForm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The handler unsubscribes itself first so that disposing the form cannot call it a
			// second time.
			wizardForm.FormClosed -= new FormClosedEventHandler(wizardForm_FormClosed);
			AfterWork(success);
			OnClosed();
			wizardForm.Dispose();
			Dispose();
		}

		private void visualStyleService_StyleChanged(object sender, EventArgs e)
		{
			SetupVisualStyle();
		}

		#endregion Events

		#region File validator

		/// <summary>
		/// Validate the specified file name.
		/// An empty file name and a path that is not rooted are rejected with a warning.
		/// Use option <see cref="ValidatePathOptions" /> to change the validation settings.
		/// </summary>
		/// <param name="fileName">File Name.</param>
		/// <param name="silent">Whether to suppress validation warnings.</param>
		protected bool ValidateFile(ref string fileName, bool silent)
		{
			// The empty-name warning is shown even when silent is true.
			if (string.IsNullOrEmpty(fileName))
			{
				ServiceManager.Messages.ShowWarning(Window, ErrorsRes.EmptyFileName);
				return false;
			}

			try
			{
				ValidatePathOptions options = this.ValidatePathOptions;
				ValidatePathResult validatePathResult = ValidatePathResult.Success;
				// ValidatePath may rewrite fileName, which is why it is passed by ref to this
				// method's caller too.
				validatePathResult = FileUtils.ValidatePath(ref fileName, null, options, Window);
				if (!silent)
					ShowWarningOfFileValidation(fileName, validatePathResult);
				if (validatePathResult == ValidatePathResult.InvalidFileNameChars || validatePathResult == ValidatePathResult.InvalidFolderNameChars)
					return false;
				// A relative path is refused even when ValidatePath succeeded, so the result
				// always names a full location.
				if (!Path.IsPathRooted(fileName))
				{
					ServiceManager.Messages.ShowWarning(Window, ErrorsRes.EmptyDirectory);
					return false;
				}

				// A file that already exists is accepted only while option bit 2 is clear in the
				// options value.
				return (validatePathResult == ValidatePathResult.Success || (!MiscUtils.GetBit(2, (int)options) && validatePathResult == ValidatePathResult.FileExists));
			}
			catch (ArgumentException e)
			{
				if (!silent)
					ServiceManager.HandleException(this, new MessageException(e.Message, e));

				return false;
			}
		}

		protected virtual void SetupVisualStyle()
		{
			if (headerImageId != null)
				HeaderImage = ServiceManager.Images.GetImage(headerImageId.Value, 48, 48);

			wizardForm.HeaderImage = HeaderImage;
		}

		private void ShowWarningOfFileValidation(string fileName, ValidatePathResult validatePathResult)
		{
			if (validatePathResult == ValidatePathResult.FileNotExists)
				ServiceManager.Messages.ShowWarning(Window, string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNotExists, fileName));
			if (validatePathResult == ValidatePathResult.InvalidFileNameChars)
				ServiceManager.Messages.ShowWarning(Window, string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false)));
			if (validatePathResult == ValidatePathResult.InvalidFolderNameChars)
				ServiceManager.Messages.ShowWarning(Window, string.Format(CultureInfo.CurrentCulture, ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(true)));
		}
		#endregion

		#region Helper methods
		
		/// <summary>
		/// Gets whether all pages and the wizard are valid.
		/// </summary>
		/// <returns>Whether all pages and the whole wizard are valid or they all need some adjustments.</returns>
		private bool IsValid()
		{
			var steps = new List<WizardPageInfo>();
			GetSteps(steps);
			try
			{
				foreach (var stepInfo in steps)
				{
					if (!IsPageValid(stepInfo.Id))
						return false;
				}

				if (!IsWizardValid())
					return false;
			}
			catch (OperationCanceledException)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Updates form's buttons by step.
		/// </summary>
		/// <param name="uiSequenceStep">UI step.</param>
		private void UpdateButtonsByStep(UISequenceSteps uiSequenceStep)
		{
			if (uiSequenceStep == UISequenceSteps.None)
			{
				if (currentPageIndex > 0 || allowBackOut)
				{
					SetButtonsState(WizardButtons.Back | WizardButtons.Next | WizardButtons.Help | WizardButtons.Cancel | WizardButtons.SaveTemplate, true);
				}
				else
				{
					HandleButtonsState(WizardButtons.Back, false, false);
					SetButtonsState(WizardButtons.Next | WizardButtons.Help | WizardButtons.Cancel | WizardButtons.SaveTemplate, true);
				}
			}
			else
			{
				if ((uiSequenceStep & UISequenceSteps.FinalPage) != 0)
				{
					HandleButtonsState(AllButtons, false, false);
					SetButtonsState(WizardButtons.Finish | WizardButtons.Cancel | WizardButtons.SaveTemplate, true);
				}

				if ((uiSequenceStep & UISequenceSteps.ActionPage) != 0)
				{
					if (ImmediateExecution)
					{
						HandleButtonsState(AllButtons, true, false);
					}
					else
					{
						HandleButtonsState(WizardButtons.Back | WizardButtons.Help | WizardButtons.Finish | WizardButtons.Cancel | WizardButtons.SaveTemplate, true, false);
						HandleButtonsState(WizardButtons.Next, false, false);
					}
				}

				if ((uiSequenceStep & UISequenceSteps.FinishPage) != 0)
				{
					HandleButtonsState(AllButtons, false, false);
					SetButtonsState(WizardButtons.Help, true);
				}

				if (CurrentStep == 0)
				{
					SetButtonsState(WizardButtons.Back, allowBackOut);
				}
			}
		}
		
		/// <summary>
		/// Saves the current page and, if requested, checks whether it is valid.
		/// </summary>
		/// <param name="validate">Whether a settings validation is needed.</param>
		/// <exception cref="OperationCanceledException">Thrown when the validation fails.</exception>
		private void SaveAsync(bool validate)
		{
			if (CurrentPage != null)
			{
				CurrentPage.SaveState();
				// A failed check is reported as OperationCanceledException, which PrepareToExecute
				// catches and NextPage lets out to its caller.
				if (validate && !CanExecuteWizzard())
					throw new OperationCanceledException();
			}
		}

		#endregion Helper methods

		#region Window

		public bool Visible
		{
			get { return wizardForm.Visible; }
			set { }
		}

		/// <summary>
		/// Windows Help Context.
		/// </summary>
		public IHelpContext HelpContext
		{
			get { return null; }
			set { throw new NotImplementedException(); }
		}

		/// <summary>
		/// Activates window.
		/// </summary>
		public void Activate()
		{
			if (!wizardForm.Visible)
			{
				// Showing a hidden form this way makes the wizard modeless; this has to happen
				// while the form is still hidden, because IsModal throws once it is visible.
				IsModal = false;
				wizardForm.Show();
			}

			wizardForm.Activate();
		}

		/// <summary>
		/// Closes window.
		/// </summary>
		/// <returns>Whether window has been closed</returns>
		public bool Close()
		{
			if (wizardForm == null || !wizardForm.Visible)
			{
				return true;
			}

			// An unsaved change or a running job is aborted before closing; if an override of
			// Abort does not set Aborted, the close is refused.
			if (Modified ||
				(ExecutionStarted && !executionFinished))
			{
				if (!Aborted)
				{
					Abort(closing: true);
					if (!Aborted)
						return false;
				}
			}

			// An open modal child window blocks closing; it is brought to the front instead.
			foreach (var ownedForm in wizardForm.OwnedForms)
			{
				if (ownedForm.Visible && ownedForm.Modal)
				{
					wizardForm.Activate();
					ownedForm.Activate();
					return false;
				}
			}

			wizardForm.Close();
			// Closing handlers can cancel the close, so the result comes from visibility, not from
			// the call.
			return !wizardForm.Visible;
		}

		/// <summary>
		/// Shows window without making it the foreground window.
		/// </summary>
		public void ShowNoActivate()
		{
			wizardForm.Visible = true;
		}

		/// <summary>
		/// Shows form as modal dialog.
		/// </summary>
		public DialogResult ShowDialog()
		{
			IsModal = true;
			return wizardForm.ShowDialog(ServiceManager.Windows.DialogOwner);
		}
		#endregion
	}
}
