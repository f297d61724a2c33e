/*
 * Hosts a step-by-step wizard in a resizable dialog. StartExecution binds a Wizard, sizes the form
 * and runs the first NextPage navigation; after that the Next, Back, Finish and Cancel buttons and
 * the step list drive the wizard and swap its current page control into pnPage. Navigation is
 * async, and a one-second timer shows a wait control and disables the controls if NextPage runs
 * longer; HideProgress then restores them. The wizard reports back through events that update the
 * buttons, the step list and the taskbar progress, and that may close or restart the dialog.
 * Closes made through SetDialogResult record closeDialogResult, and OnClosing asks the wizard to
 * abort only when that recorded result is Cancel or None.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.XtraBars;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Devart.Shell.Controls;
using Devart.Shell.Utils;

namespace Devart.Shell.Wizards
{
	public class WizardForm : Devart.Shell.Controls.SizeableDialog
	{
		public WizardForm()
		{
			InitializeComponent();
			InitializeUI();
			this.Font = VisualStyleConstants.FontUI;
			lbStep.Font = VisualStyleConstants.FontUIBold;
			StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			NeedCenterOnStart = true;
			// Scales the designer's 28-pixel step row height by the display factor; for example, a
			// factor of 1.5 gives 42 pixels.
			lbxPages.ItemHeight = (int)(28d * WinUtils.ScaleFactor);
			// Maps each wrapped button to its WizardButtons flag, so SetButtonText can ask the
			// wizard for the caption of every button, plain or menu item, through one loop.
			buttons = new Dictionary<IWizardButton, WizardButtons>(6);
			buttons.Add(new ControlButton(btBack), WizardButtons.BackButton);
			buttons.Add(new ControlButton(btNext), WizardButtons.NextButton);
			buttons.Add(new ControlButton(btCancel), WizardButtons.CancelButton);
			buttons.Add(new ControlButton(btFinish), WizardButtons.FinishButton);
			buttons.Add(new BarButtonButton(btnSaveTemplate), WizardButtons.SaveTemplateButton);
			buttons.Add(new BarButtonButton(btnSaveCommandLine), WizardButtons.SaveCommandLineButton);
			visualStyleService = ServiceManager.TryGetService<IVisualStyleService>();
			// The handler added here is removed in Dispose, so the service does not keep calling a
			// disposed form.
			visualStyleService.StyleChanged += VisualStyleService_StyleChanged;
			SetDarkColors(visualStyleService);

			XtraTaskbarAssistant = new DevExpress.Utils.Taskbar.TaskbarAssistant();
			XtraTaskbarAssistant.ParentControl = this;

			btnSave.Image = ServiceManager.Images.GetImage(1);

			// Started by ShowProgress and stopped by HideProgress, this timer fires only when a
			// navigation is still pending after 1000 ms.
			tmrFirstExecutionStep = new System.Windows.Forms.Timer();
			tmrFirstExecutionStep.Interval = 1000;
			tmrFirstExecutionStep.Tick += FirstExecutionStepTimerTick;
		}
		public System.Drawing.Image HeaderImage
		{
			get
			{
				return pbHeaderImage.Image;
			}
			set
			{
				pbHeaderImage.Image = value;
			}
		}
		internal bool lbxPages_Enabled
		{
			get
			{
				return lbxPages.Enabled;
			}
			set
			{
				lbxPages.Enabled = value;
			}
		}
		/// <summary>
		/// Keeps the hue and saturation of the skin color and multiplies only its luminosity; for
		/// example, 0.8 × 0.95 gives 0.76, a slightly darker page shade.
		/// </summary>
		private HslColor GetColor(IVisualStyleService vss, SkinColors sc, float l)
		{
			var color = vss.GetColor(sc);
			var hslColor = new HslColor(color);
			hslColor.Luminosity = hslColor.Luminosity * l;
			return hslColor;
		}
		private void SetDarkColors(IVisualStyleService vss)
		{
			// Skin colors are read from the service only under the Skin look-and-feel; other
			// styles fall back to fixed system colors.
			if (DevExpress.LookAndFeel.UserLookAndFeel.Default.Style == LookAndFeelStyle.Skin)
			{
				var backColor = GetColor(vss, SkinColors.Page, 0.95f);
				HslColor lineColor;
				// On dark skins the separator lines use the foreground color at half its
				// luminosity. On light skins they use a fixed luminosity of 0.6 with half the
				// saturation.
				if (vss.IsDark)
				{
					lineColor = new HslColor(vss.GetColor(SkinColors.Foreground));
					lineColor.Luminosity = lineColor.Luminosity / 2;
				}
				else
				{
					lineColor = new HslColor(vss.GetColor(SkinColors.Foreground));
					lineColor.Luminosity = 0.6f;
					lineColor.Saturation = lineColor.Saturation / 2;
				}

				lbxPages.BackColor = backColor.ToColor();
				lbxPages.SetSelectionColor(vss.GetColor(SkinColors.Highlight));
				lbxPages.SetItemTextColor(vss.GetColor(SkinColors.Foreground));
				lbxPages.SetItemSelectedTextColor(vss.GetColor(SkinColors.HighlightText));
				lbxPages.SetLineColor(lineColor.ToColor());
				pnBanner.BackColor = vss.GetColor(SkinColors.Page);
				pnBanner.ForeColor = vss.GetColor(SkinColors.Foreground);
			}
			else
			{
				lbxPages.BackColor = SystemColors.ControlDarkDark;
				lbxPages.SetSelectionColor(SystemColors.Control);
				lbxPages.SetItemSelectedTextColor(Color.Black);
			}
		}
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Unsubscribes before the controls go away. The page control comes from the
				// wizard, so it is taken out of pnPage first and is not disposed together with the
				// form's child controls.
				RegisterWizardEvents(false);
				Control pageControl = ExtractPageControl();
				if (pageControl != null)
				{
					this.pnPage.Controls.Remove(pageControl);
				}

				visualStyleService.StyleChanged -= VisualStyleService_StyleChanged;
			}
			base.Dispose(disposing);
		}
		protected override string HelpKeyword
		{
			get
			{
				return (CurrentPage == null) ? base.HelpKeyword : CurrentPage.HelpKeyword;
			}
		}
		protected override string RegistryBranch
		{
			get
			{
				return wizard.Name;
			}
		}
		private bool IsExecutionStep
		{
			get
			{
				return wizard.Steps == UISequenceSteps.Execution;
			}
		}
		protected IWizardPage CurrentPage
		{
			get
			{
				return wizard.CurrentPage;
			}
		}
		protected override void OnHandleCreated(System.EventArgs e)
		{
			base.OnHandleCreated(e);
			btnSave.Width = btnSave.CalcBestSize().Width;
		}
		/// <summary>
		/// Binds the wizard and lays out the form, but does not navigate; StartExecution calls it
		/// before running the first NextPage.
		/// </summary>
		protected virtual void InternalStartExecution(IWizard wizardToExecute, bool showNavigationButtons, string actionText)
		{
			wizard = (Wizard)wizardToExecute;
			wizard.Progress += wizard_Progress;
			wizard.PendingError += wizard_PendingError;
			wizard.ExecutionDone += wizard_ExecutionDone;
			// The Sizable flag drives the resizable layout below and IsNavigationSupported drives
			// the step list, whatever the local names say.
			bool useNavigationSteps = wizard.Sizable;
			bool useExecutionSteps = wizard.IsNavigationSupported;
			bool allowSaveTemplate = wizard.AllowSaveTemplate;
			bool allowSaveCommandLine = wizard.AllowSaveToCommandLine;
			Text = wizard.Caption;
			this.actionText = actionText;
			btFinish.Text = actionText;
			if (!string.IsNullOrEmpty(wizard.SaveTemplateCaption))
			{
				btnSaveTemplate.Caption = wizard.SaveTemplateCaption;
			}

			btnSaveTemplate.Visibility = allowSaveTemplate ? BarItemVisibility.Always : BarItemVisibility.Never;
			btnSaveCommandLine.Visibility = allowSaveCommandLine ? BarItemVisibility.Always : BarItemVisibility.Never;
			// When only one save action is allowed, btnSave takes that action's caption and drops
			// its menu, and a plain click runs that action through btnSave_Click.
			btnSave.Visible = allowSaveCommandLine | allowSaveTemplate;
			if (allowSaveTemplate && !allowSaveCommandLine)
			{
				btnSave.Text = btnSaveTemplate.Caption;
				btnSave.DropDownControl = null;
				btnSave.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Hide;
			}
			if (allowSaveCommandLine && !allowSaveTemplate)
			{
				btnSave.Text = btnSaveCommandLine.Caption;
				btnSave.DropDownControl = null;
				btnSave.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Hide;
			}

			// Back and Next are shown or hidden together.
			this.btBack.Visible = this.btNext.Visible = showNavigationButtons;
			RegisterWizardEvents(true);
			foreach (KeyValuePair<IWizardButton, WizardButtons> kvp in buttons)
			{
				SetButtonText(kvp.Key, kvp.Value);
				SetButtonHint(kvp.Key, kvp.Value);
			}

			if (!useExecutionSteps & allowSaveTemplate)
			{
				throw new System.NotImplementedException();
			}

			// Showing the step list widens the form by the list's width and adds height. For
			// example, if pnPage is 548 wide and 314 high, 548 / 1.37 = 400, so the form grows by
			// 86.
			if (useExecutionSteps)
			{
				this.Width += lbxPages.Width;
				int stepsExtraHeight = (int)(pnPage.Width / 1.37) - pnPage.Height;
				this.Height += stepsExtraHeight;
				lbxPages.Visible = true;
				wizard.SequenceChanged += wizard_SequenceChanged;
			}

			if (useNavigationSteps)
			{
				Size = new System.Drawing.Size(Width, Height);
				FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
				LayoutInfo |= (LayoutInfo.StickPosition | LayoutInfo.StickSize);
				MaximizeBox = true;
				// The minimal size is the current size, adjusted by the wizard's correction offset
				// when one is set, and passed through WinUtils.Scale. OnShown applies it under the
				// same Sizable condition.
				if (wizard.MinimalSizeCorrection == Point.Empty)
				{
					minimalSize = new System.Drawing.Size(WinUtils.Scale(Width), WinUtils.Scale(Height));
				}
				else
				{
					minimalSize = new System.Drawing.Size(WinUtils.Scale(Size.Width + wizard.MinimalSizeCorrection.X), WinUtils.Scale(Size.Height + wizard.MinimalSizeCorrection.Y));
				}
			}
			else if (wizard.MinimalSizeCorrection != Point.Empty)
			{
				Size = new System.Drawing.Size(Size.Width + WinUtils.Scale(wizard.MinimalSizeCorrection.X), Size.Height + WinUtils.Scale(wizard.MinimalSizeCorrection.Y));
			}

			// Stretches the description label up to the header image, leaving an 8-pixel gap.
			lbDescription.Width = pbHeaderImage.Left - lbDescription.Left - 8;
		}
		private void wizard_PendingError(object sender, EventArgs e)
		{
			XtraTaskbarAssistant.ProgressMode = DevExpress.Utils.Taskbar.Core.TaskbarButtonProgressMode.Error;
		}
		private void wizard_ExecutionDone(object sender, WizardExecutionDoneEventArgs e)
		{
			XtraTaskbarAssistant.ProgressMode = DevExpress.Utils.Taskbar.Core.TaskbarButtonProgressMode.NoProgress;
		}
		/// <summary>
		/// The taskbar bar always uses a 0–100 range, so MainPosition is treated as a percentage.
		/// </summary>
		private void wizard_Progress(object sender, WizardProgressEventArgs e)
		{
			XtraTaskbarAssistant.ProgressMode = DevExpress.Utils.Taskbar.Core.TaskbarButtonProgressMode.Normal;
			XtraTaskbarAssistant.ProgressCurrentValue = e.MainPosition;
			XtraTaskbarAssistant.ProgressMaximumValue = 100;
		}
		public void StartExecution(IWizard wizardToExecute, bool showNavigationButtons, string actionText)
		{
			InternalStartExecution(wizardToExecute, showNavigationButtons, actionText);
			// A modeless wizard behaves like a top-level window: it gets its own taskbar entry, a
			// minimize box and an icon, and does not register as modal.
			if (!wizard.IsModal)
			{
				if (Icon == null)
					Icon = ServiceManager.Shell.ProductInfo.Icon;
				if (wizard.Sizable)
				{
					FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
				}
				else
				{
					FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
				}
				ShowInTaskbar = true;
				MinimizeBox = true;
				registerAsModal = false;
				dialogBorder = false;
			}
			// Reading Handle forces the window handle to exist, because ReinitPage scales fonts
			// only when IsHandleCreated is true and SetDialogResult uses BeginInvoke.
			if (!IsHandleCreated)
			{
				System.IntPtr handle = Handle;
			}
			// Blocks until the first navigation has finished, so the first page is in place when
			// StartExecution returns.
			StartExecutionAsync().Wait();
		}

		protected override bool ProcessKeyPreview(ref System.Windows.Forms.Message msg)
		{
			// 0x101 is the Win32 WM_KEYUP message. During the execution step, Escape closes the
			// dialog with OK instead of running the cancel path.
			if (msg.Msg == 0x101 && (int)msg.WParam == (int)Keys.Escape && IsExecutionStep)
			{
				SetDialogResult(System.Windows.Forms.DialogResult.OK);
			}

			return base.ProcessKeyPreview(ref msg);
		}
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			try
			{
				// A Cancel or None result means the close did not come from an OK or Abort through
				// SetDialogResult, so the wizard is asked to abort and can veto the close through
				// e.Cancel. The finally block resets the field so the next close attempt is judged
				// fresh.
				if (closeDialogResult == System.Windows.Forms.DialogResult.Cancel || closeDialogResult == System.Windows.Forms.DialogResult.None)
				{
					Cancel(e);
				}
				base.OnClosing(e);
			}
			finally
			{
				closeDialogResult = System.Windows.Forms.DialogResult.None;
			}
		}
		protected override void OnClosed(System.EventArgs e)
		{
			RegisterWizardEvents(false);
			base.OnClosed(e);
		}
		protected override void OnShown(System.EventArgs e)
		{
			base.OnShown(e);
			if (wizard.Sizable)
			{
				// minimalSize has a value here because InternalStartExecution assigns it under the
				// same wizard.Sizable condition.
				this.MinimumSize = minimalSize.Value;
			}
		}
		/// <summary>
		/// Each flag bit in buttons switches one button. The canGo fields are written as well, so a
		/// change made while the wait control is showing survives the restore in
		/// SetWaitControlVisible.
		/// </summary>
		protected virtual void UpdateButtons(WizardButtons buttons, bool enabled)
		{
			if ((buttons & WizardButtons.NextButton) != 0)
			{
				btNext.Enabled = nextCanGo = enabled;
			}

			if ((buttons & WizardButtons.BackButton) != 0)
			{
				btBack.Enabled = backCanGo = enabled;
			}

			if ((buttons & WizardButtons.FinishButton) != 0)
			{
				btFinish.Enabled = finishCanGo = enabled;
			}

			if ((buttons & WizardButtons.CancelButton) != 0)
			{
				btCancel.Enabled = enabled;
			}

			if ((buttons & WizardButtons.SaveTemplateButton) != 0)
			{
				btnSaveTemplate.Enabled = enabled;
			}

			if ((buttons & WizardButtons.SaveCommandLineButton) != 0)
			{
				btnSaveCommandLine.Enabled = enabled;
			}

			// && binds tighter than ||, so Save is enabled when either menu item is both enabled
			// and visible.
			btnSave.Enabled = btnSaveCanGo = btnSaveCommandLine.Enabled && btnSaveCommandLine.Visibility == BarItemVisibility.Always || btnSaveTemplate.Enabled && btnSaveTemplate.Visibility == BarItemVisibility.Always;
		}
		private async Task StartExecutionAsync()
		{
			await NavigateToNextState(WizardSequenceActions.None).ConfigureAwait(false);
		}
		private async Task NavigateToNextState(WizardSequenceActions forceAction)
		{
			// Combines the actions implied by the current step with the caller's action. The flags
			// are captured before NextPage runs, and OnExecutionDone reads them later.
			wizardState = GetForceActionForNavigation() | forceAction;
			bool finish = (wizardState & WizardSequenceActions.Finish) == WizardSequenceActions.Finish;
			bool startAfterFinish = (wizardState & WizardSequenceActions.StartWizardAfterFinish) == WizardSequenceActions.StartWizardAfterFinish;
			ShowProgress();
			try
			{
				await wizard.NextPage();
			}
			catch (System.OperationCanceledException)
			{
				return;
			}
			catch (Exception ex)
			{
				if (ServiceManager.GetService<IErrorReportService>().IsMessageException(this, ex))
				{
					ServiceManager.Messages.ShowError(this, ex);
				}
				else
				{
					ServiceManager.HandleExceptionThreadSafe(this, ex);
				}
				return;
			}
			finally
			{
				// Runs on every path, so the timer is stopped and the wait control is removed
				// before ReinitPage looks at pnPage's children.
				HideProgress();
			}

			var execute = (wizardState & WizardSequenceActions.Execute) == WizardSequenceActions.Execute;
			if (this.CurrentPage != null)
			{
				restartWizard = false;
				ReinitPage();
				if (wizard.IsNavigationSupported)
				{
					UpdateSteps();
				}
				SetDefaultButton();
				UpdateButtonText();
			}
			else
			{
				// No next page: a finish that does not restart the wizard closes with OK and
				// disables all buttons. An execute disables the old page while it runs.
				if (finish && !startAfterFinish)
				{
					SetDialogResult(DialogResult.OK);
					UpdateButtons(WizardButtons.All, false);
				}
				if (execute)
				{
					Control pageControl = ExtractPageControl();
					if (pageControl != null)
					{
						pageControl.Enabled = false;
					}
				}
			}

			if (execute)
			{
				// Processes queued window messages so the updates made above can be drawn before
				// the wizard starts executing.
				Application.DoEvents();
				wizard.DoExecute();
			}
		}
		private void ShowProgress()
		{
			tmrFirstExecutionStep.Start();
		}
		private void HideProgress()
		{
			tmrFirstExecutionStep.Stop();
			WaitControl.RemoveStandardWaitControl(pnPage);
			SetWaitControlVisible(false);
		}
		private void SetWaitControlVisible(bool value)
		{
			// Without this guard, a second "show" would overwrite the saved states with the false
			// values already applied.
			if (value == WaitControlVisible)
			{
				return;
			}
			WaitControlVisible = value;
			if (value)
			{
				// Saves every enabled state before disabling, so the else branch can restore them
				// exactly.
				GlobalEnabled = lbxPages_Enabled;
				PageEnabled = pnPage.Enabled;
				backCanGo = btBack.Enabled;
				nextCanGo = btNext.Enabled;
				finishCanGo = btFinish.Enabled;
				btnSaveCanGo = btnSave.Enabled;
				lbxPages_Enabled = pnPage.Enabled = btBack.Enabled = btNext.Enabled = btFinish.Enabled = btnSave.Enabled = false;
			}
			else
			{
				lbxPages_Enabled = GlobalEnabled;
				pnPage.Enabled = PageEnabled;
				btBack.Enabled = backCanGo;
				btNext.Enabled = nextCanGo;
				btFinish.Enabled = finishCanGo;
				btnSave.Enabled = btnSaveCanGo;
			}
		}
		private void NavigateBack()
		{
			// If PrevPage is canceled, the dialog closes with Abort instead of staying on the
			// page.
			bool navigationCanceled = false;
			try
			{
				wizard.PrevPage();
			}
			catch (System.OperationCanceledException)
			{
				navigationCanceled = true;
			}
			if (navigationCanceled)
			{
				SetDialogResult(DialogResult.Abort);
				return;
			}
			ReinitPage();
			SetDefaultButton();
			UpdateButtonText();
			if (wizard.IsNavigationSupported)
			{
				UpdateSteps();
			}
		}
		private async Task FinishAsync()
		{
			// During the execution step Finish only closes the dialog. A step that is ready to
			// execute goes through the normal navigation, where GetForceActionForNavigation adds
			// Execute. Otherwise Execute is forced, but only if PrepareToExecute returns true.
			if (IsExecutionStep)
			{
				SetDialogResult(DialogResult.OK);
				return;
			}
			if ((wizard.Steps & UISequenceSteps.ReadyToExecute) != 0)
			{
				await StartExecutionAsync().ConfigureAwait(false);
			}
			else if (wizard.PrepareToExecute())
			{
				await NavigateToNextState(WizardSequenceActions.Execute).ConfigureAwait(false);
			}
		}
		/// <summary>
		/// Returns the hosted page only when pnPage has exactly one child; with no child, several
		/// children or a child that is not a ScalableControl, it returns null.
		/// </summary>
		private ScalableControl ExtractPageControl()
		{
			if (pnPage.Controls.Count == 1)
			{
				return pnPage.Controls[0] as ScalableControl;
			}
			return null;
		}
		private void SetButtonText(IWizardButton btn, WizardButtons btType)
		{
			// An empty or null text from the wizard keeps the caption the button already has.
			string text = wizard.GetButtonText(btType);
			if (!string.IsNullOrEmpty(text))
			{
				btn.Text = text;
			}
		}
		private void SetButtonHint(IWizardButton btn, WizardButtons btType)
		{
			var control = btn as Control;
			if (control == null)
				return;

			string hint = wizard.GetButtonHint(btType);
			if (!string.IsNullOrEmpty(hint))
			{
				tooltipHint.SetToolTip(control, hint);
			}
		}
		/// <summary>
		/// When the same page comes back, it is only re-enabled, because an execute may have
		/// disabled it. A new page replaces the old one, stays hidden while it is set up inside a
		/// suspended layout, is resized to fill pnPage, and then gets focus.
		/// </summary>
		private void ReinitPage()
		{
			if (CurrentPage == null)
			{
				return;
			}
			ScalableControl pageControl = ExtractPageControl();
			if (ReferenceEquals(pageControl, CurrentPage))
			{
				pageControl.Enabled = true;
				return;
			}
			lbStep.Text = CurrentPage.Caption;
			lbDescription.Text = CurrentPage.Description;
			this.SuspendLayout();
			if (pageControl != null)
			{
				this.pnPage.Controls.Remove(pageControl);
			}
			pageControl = CurrentPage as ScalableControl;
			this.pnPage.Controls.Add(pageControl);
			pageControl.Visible = false;
			pageControl.Enabled = true;
			pageControl.TabIndex = 0;
			pageControl.TabStop = true;
			pageControl.Location = new System.Drawing.Point(0, 0);
			pageControl.Anchor = System.Windows.Forms.AnchorStyles.None;
			if (IsHandleCreated)
			{
				pageControl.PerformFontScaling();
			}
			pageControl.Size = this.pnPage.ClientSize;
			pageControl.Dock = DockStyle.Fill;
			pageControl.Visible = true;
			this.ResumeLayout(true);
			this.ActiveControl = pageControl;
		}
		/// <summary>
		/// Maps the current step flags to forced actions. ReadyToExecute adds Execute;
		/// StartAfterFinish adds StartWizardAfterFinish, and if that is absent, Execution adds
		/// Finish. With no page, or while restarting, nothing is forced.
		/// </summary>
		private WizardSequenceActions GetForceActionForNavigation()
		{
			if (this.CurrentPage == null || restartWizard)
			{
				return WizardSequenceActions.None;
			}
			WizardSequenceActions mask = WizardSequenceActions.None;
			UISequenceSteps steps = wizard.Steps;
			if ((steps & UISequenceSteps.ReadyToExecute) != 0)
			{
				mask |= WizardSequenceActions.Execute;
			}

			if ((steps & UISequenceSteps.StartAfterFinish) != 0)
			{
				mask |= WizardSequenceActions.StartWizardAfterFinish;
			}
			else if ((steps & UISequenceSteps.Execution) != 0)
			{
				mask |= WizardSequenceActions.Finish;
			}
			return mask;
		}
		/// <summary>
		/// e is non-null when called from OnClosing and null from the Cancel button. Abort errors
		/// are reported while closing but rethrown from the button.
		/// </summary>
		private void Cancel(System.ComponentModel.CancelEventArgs e)
		{
			if (IsExecutionStep || wizard.Aborted)
			{
				return;
			}
			// Clears the result so the dialog stays open unless the abort succeeds; btCancel
			// carries DialogResult.Cancel from the designer.
			this.DialogResult = DialogResult.None;
			try
			{
				wizard.Abort(e != null);
			}
			catch (Exception ex)
			{
				if (e != null)
				{
					ServiceManager.HandleException(this, ex);
				}
				else
				{
					throw;
				}
			}
			finally
			{
				// After a successful abort: during closing, the close goes ahead with Cancel. From
				// the button, the dialog closes unless the wizard is at its Finish step, where
				// only Cancel is disabled. A refused abort during closing keeps the form open.
				if (wizard.Aborted)
				{
					if (e != null)
					{
						DialogResult = DialogResult.Cancel;
					}
					else if (wizard.Steps != UISequenceSteps.Finish)
					{
						SetDialogResult(DialogResult.Cancel);
					}
					else
					{
						btCancel.Enabled = false;
					}
				}
				else
				{
					if (e != null)
					{
						e.Cancel = true;
					}
				}
			}
		}

		public void UpdateSteps()
		{
			List<WizardPageInfo> pages = new List<WizardPageInfo>();
			// GetSteps fills pages and returns the index to select. The list is rebuilt only when
			// IsStepsChanged reports a difference, but the selection is set every time.
			selectedIndex = wizard.GetSteps(pages);
			if (lbxPages.IsStepsChanged(pages))
			{
				lbxPages.SetSteps(pages);
			}
			lbxPages.SelectedIndex = selectedIndex;
		}

		/// <summary>
		/// Jumps straight to a page by id, either from the step list or from the wizard's
		/// NavigationRequested event, and refreshes the banner, the steps and the buttons.
		/// </summary>
		private void ChangePage(string id)
		{
			wizard.SetPage(id);
			ReinitPage();
			UpdateSteps();
			UpdateButtonText();
			SetDefaultButton();
		}

		/// <summary>
		/// Subscribes and unsubscribes the same four handlers. It is called with false from both
		/// OnClosed and Dispose.
		/// </summary>
		private void RegisterWizardEvents(bool register)
		{
			if (register)
			{
				wizard.ButtonsChange += OnButtonsChange;
				wizard.ExecutionDone += OnExecutionDone;
				wizard.SequenceChanged += OnUpdateStepsState;
				wizard.NavigationRequested += OnNavigatePage;
			}
			else
			{
				wizard.ButtonsChange -= OnButtonsChange;
				wizard.ExecutionDone -= OnExecutionDone;
				wizard.SequenceChanged -= OnUpdateStepsState;
				wizard.NavigationRequested -= OnNavigatePage;
			}
		}
		private void UpdateButtonText()
		{
			if (IsExecutionStep)
			{
				btFinish.Text = GlossaryRes.FinishBtnText;
			}
			else
			{
				btFinish.Text = actionText;
			}
		}
		/// <summary>
		/// Enter triggers Finish during execution or when the step is ready to execute, and Next
		/// otherwise.
		/// </summary>
		private void SetDefaultButton()
		{
			if (IsExecutionStep || (wizard.Steps & UISequenceSteps.ReadyToExecute) == UISequenceSteps.ReadyToExecute)
			{
				AcceptButton = btFinish;
				btFinish.Focus();
			}
			else
			{
				AcceptButton = btNext;
				btNext.Focus();
			}
		}
		/// <summary>
		/// Records the result first, so OnClosing knows whether to run Cancel. A modal form closes
		/// by setting DialogResult. A modeless one posts Close, so the close runs after the current
		/// handler returns.
		/// </summary>
		private void SetDialogResult(DialogResult result)
		{
			closeDialogResult = result;
			if (this.Modal)
			{
				this.DialogResult = result;
				return;
			}
			BeginInvoke(new System.Windows.Forms.MethodInvoker(Close));
		}

		private async void btNext_Click(object sender, System.EventArgs e)
		{
			// Ignores clicks while an earlier navigation is still awaiting, so repeated clicks
			// cannot start overlapping NextPage calls.
			if (isNavigating)
			{
				return;
			}
			isNavigating = true;
			try
			{
				await StartExecutionAsync().ConfigureAwait(false);
			}
			finally
			{
				isNavigating = false;
			}
		}

		private void btBack_Click(object sender, System.EventArgs e)
		{
			NavigateBack();
		}

		private void btCancel_Click(object sender, System.EventArgs e)
		{
			Cancel(null);
		}

		private async void btFinish_Click(object sender, System.EventArgs e)
		{
			await FinishAsync().ConfigureAwait(false);
		}

		private void OnButtonsChange(object sender, WizardButtonsChangeEventArgs e)
		{
			UpdateButtons(e.Buttons, e.Enabled);
		}

		private void wizard_SequenceChanged(object sender, System.EventArgs e)
		{
			UpdateSteps();
		}

		private void lbxPages_PageSelected(PagesList sender, int index)
		{
			// A click on the step that is already selected does nothing.
			if (index != selectedIndex)
			{
				ChangePage(((WizardPageInfo)lbxPages.Items[index]).Id);
			}
		}

		private void lbxPages_Enter(object sender, System.EventArgs e)
		{
			// The step list is not a tab stop, so focus that lands on it is passed on to the
			// controls after pnPage.
			this.SelectNextControl(pnPage, true, true, true, false);
		}

		private async void OnExecutionDone(object sender, WizardExecutionDoneEventArgs e)
		{
			if (e.Close)
			{
				SetDialogResult(DialogResult.OK);
			}

			UISequenceSteps steps = wizard.Steps;
			// restartWizard makes GetForceActionForNavigation return None on the next navigation
			// and is cleared once a page appears. startAfterFinish and finish come from the flags
			// captured when the execute started.
			restartWizard = (steps & UISequenceSteps.StartAfterFinish) != 0;
			bool startAfterFinish = (wizardState & WizardSequenceActions.StartWizardAfterFinish) == WizardSequenceActions.StartWizardAfterFinish;
			bool finish = (wizardState & WizardSequenceActions.Finish) == WizardSequenceActions.Finish;
			if (startAfterFinish && !restartWizard)
			{
				SetDialogResult(DialogResult.OK);
			}
			// Finish moves on to the next state, a restart resets the wizard and navigates again,
			// and an execution step that was not a finish reloads the page's state.
			if (steps > 0)
			{
				if ((steps & UISequenceSteps.Finish) == UISequenceSteps.Finish)
				{
					await StartExecutionAsync().ConfigureAwait(false);
				}
				else if (restartWizard)
				{
					wizard.Restart();
					await StartExecutionAsync().ConfigureAwait(false);
				}
				else if ((steps & UISequenceSteps.Execution) == UISequenceSteps.Execution && !finish)
				{
					wizard.CurrentPage.LoadState();
				}
			}
		}

		private void OnUpdateStepsState(object sender, System.EventArgs e)
		{
			if (wizard.IsNavigationSupported)
			{
				UpdateSteps();
			}
		}

		private void OnNavigatePage(object sender, WizardNavigationEventArgs e)
		{
			ChangePage(e.PageId);
		}
		private void VisualStyleService_StyleChanged(object sender, System.EventArgs e)
		{
			SetDarkColors((IVisualStyleService)sender);
		}
		private void btnSaveTemplate_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				// Stores the page's current input before the template is saved; errors are
				// reported instead of propagated.
				CurrentPage.SaveState();
				wizard.SaveTemplate();
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		private void btnSaveCommandLine_ItemClick(object sender, DevExpress.XtraBars.ItemClickEventArgs e)
		{
			try
			{
				wizard.SaveAndCheckPage();
				wizard.SaveAsCommandLine();
			}
			catch (Exception ex)
			{
				ServiceManager.HandleException(this, ex);
			}
		}

		private void btnSave_Click(object sender, EventArgs e)
		{
			// When both actions are available, a click on the main part of the button runs Save
			// Template; the menu offers both.
			if (btnSaveTemplate.Visibility == BarItemVisibility.Always && btnSaveTemplate.Enabled)
			{
				btnSaveTemplate_ItemClick(btnSaveTemplate, null);
			}
			else if (btnSaveCommandLine.Visibility == BarItemVisibility.Always && btnSaveCommandLine.Enabled)
			{
				btnSaveCommandLine_ItemClick(btnSaveTemplate, null);
			}
		}

		private void FirstExecutionStepTimerTick(object sender, System.EventArgs e)
		{
			// Stopped first so it fires only once per navigation. It saves and disables the
			// controls, then places the wait control over the page panel.
			tmrFirstExecutionStep.Stop();
			SetWaitControlVisible(true);
			waitControl = WaitControl.PlaceStandardWaitControl(this.pnPage, ControlsRes.WaitControl_lbWait_Text);
			waitControl.Visible = true;
			waitControl.BringToFront();
		}

		/// <summary>
		/// Builds the layout: the banner and top line at the top, the buttons and bottom line at
		/// the bottom, and a two-column table holding the step list (hidden until navigation is
		/// supported) and the page panel.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			upLine = new Devart.Shell.Controls.BorderControl();
			lbStep = new DevExpress.XtraEditors.LabelControl();
			lbDescription = new DevExpress.XtraEditors.LabelControl();
			pbHeaderImage = new System.Windows.Forms.PictureBox();
			bottomLine = new Devart.Shell.Controls.BorderControl();
			btBack = new DevExpress.XtraEditors.SimpleButton();
			btNext = new DevExpress.XtraEditors.SimpleButton();
			btCancel = new DevExpress.XtraEditors.SimpleButton();
			pnBanner = new System.Windows.Forms.Panel();
			btFinish = new DevExpress.XtraEditors.SimpleButton();
			tlButtonsLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			btnSave = new DevExpress.XtraEditors.DropDownButton();
			popupMenu = new DevExpress.XtraBars.PopupMenu(components);
			btnSaveTemplate = new DevExpress.XtraBars.BarButtonItem();
			btnSaveCommandLine = new DevExpress.XtraBars.BarButtonItem();
			barManager1 = new DevExpress.XtraBars.BarManager(components);
			pnPage = new System.Windows.Forms.Panel();
			tooltipHint = new System.Windows.Forms.ToolTip(components);
			tlpLayout = new System.Windows.Forms.TableLayoutPanel();
			lbxPages = new PagesList();
			((System.ComponentModel.ISupportInitialize)pbHeaderImage).BeginInit();
			pnBanner.SuspendLayout();
			tlButtonsLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)popupMenu).BeginInit();
			((System.ComponentModel.ISupportInitialize)barManager1).BeginInit();
			tlpLayout.SuspendLayout();
			this.SuspendLayout();
			// 
			// upLine
			// 
			this.upLine.Dock = DockStyle.Top;
			this.upLine.Location = new System.Drawing.Point(0, 70);
			this.upLine.Margin = new System.Windows.Forms.Padding(0);
			this.upLine.Name = "upLine";
			this.upLine.Size = new System.Drawing.Size(633, 1);
			this.upLine.TabIndex = 8;
			// 
			// lbStep
			// 
			this.lbStep.Location = new System.Drawing.Point(16, 8);
			this.lbStep.Name = "lbStep";
			this.lbStep.Size = new System.Drawing.Size(51, 13);
			this.lbStep.TabIndex = 0;
			this.lbStep.Text = "Step name";
			this.lbStep.UseMnemonic = false;
			// 
			// lbDescription
			// 
			this.lbDescription.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.lbDescription.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.lbDescription.Location = new System.Drawing.Point(24, 34);
			this.lbDescription.Name = "lbDescription";
			this.lbDescription.Size = new System.Drawing.Size(471, 13);
			this.lbDescription.TabIndex = 0;
			this.lbDescription.Text = "Step description";
			// 
			// pbHeaderImage
			// 
			this.pbHeaderImage.Dock = DockStyle.Right;
			this.pbHeaderImage.Location = new System.Drawing.Point(563, 0);
			this.pbHeaderImage.Margin = new System.Windows.Forms.Padding(0);
			this.pbHeaderImage.Name = "pbHeaderImage";
			this.pbHeaderImage.Size = new System.Drawing.Size(70, 70);
			this.pbHeaderImage.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.pbHeaderImage.TabIndex = 1;
			this.pbHeaderImage.TabStop = false;
			// 
			// bottomLine
			// 
			this.bottomLine.Dock = DockStyle.Bottom;
			this.bottomLine.Location = new System.Drawing.Point(0, 385);
			this.bottomLine.Margin = new System.Windows.Forms.Padding(0);
			this.bottomLine.Name = "bottomLine";
			this.bottomLine.Size = new System.Drawing.Size(633, 1);
			this.bottomLine.TabIndex = 9;
			// 
			// btBack
			// 
			this.btBack.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btBack.Location = new System.Drawing.Point(297, 8);
			this.btBack.Margin = new System.Windows.Forms.Padding(0, 8, 4, 0);
			this.btBack.Name = "btBack";
			this.btBack.Size = new System.Drawing.Size(75, 24);
			this.btBack.TabIndex = 55;
			this.btBack.Text = "< &Back";
			this.btBack.Click += btBack_Click;
			// 
			// btNext
			// 
			this.btNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btNext.Location = new System.Drawing.Point(376, 8);
			this.btNext.Margin = new System.Windows.Forms.Padding(0, 8, 12, 0);
			this.btNext.Name = "btNext";
			this.btNext.Size = new System.Drawing.Size(75, 24);
			this.btNext.TabIndex = 56;
			this.btNext.Text = "&Next >";
			this.btNext.Click += btNext_Click;
			// 
			// btCancel
			// 
			this.btCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btCancel.Location = new System.Drawing.Point(550, 8);
			this.btCancel.Margin = new System.Windows.Forms.Padding(0, 8, 8, 0);
			this.btCancel.Name = "btCancel";
			this.btCancel.Size = new System.Drawing.Size(75, 24);
			this.btCancel.TabIndex = 58;
			this.btCancel.Text = "&Cancel";
			this.btCancel.Click += btCancel_Click;
			// 
			// pnBanner
			// 
			this.pnBanner.Controls.Add(lbDescription);
			this.pnBanner.Controls.Add(lbStep);
			this.pnBanner.Controls.Add(pbHeaderImage);
			this.pnBanner.Dock = DockStyle.Top;
			this.pnBanner.Location = new System.Drawing.Point(0, 0);
			this.pnBanner.Margin = new System.Windows.Forms.Padding(0);
			this.pnBanner.Name = "pnBanner";
			this.pnBanner.Size = new System.Drawing.Size(633, 70);
			this.pnBanner.TabIndex = 0;
			// 
			// btFinish
			// 
			this.btFinish.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			this.btFinish.Location = new System.Drawing.Point(463, 8);
			this.btFinish.Margin = new System.Windows.Forms.Padding(0, 8, 12, 0);
			this.btFinish.Name = "btFinish";
			this.btFinish.Size = new System.Drawing.Size(75, 24);
			this.btFinish.TabIndex = 57;
			this.btFinish.Click += btFinish_Click;
			// 
			// tlButtonsLayoutPanel
			// 
			this.tlButtonsLayoutPanel.AutoSize = true;
			this.tlButtonsLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tlButtonsLayoutPanel.ColumnCount = 7;
			this.tlButtonsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlButtonsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlButtonsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlButtonsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlButtonsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlButtonsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlButtonsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlButtonsLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this.tlButtonsLayoutPanel.Controls.Add(btBack, 3, 0);
			this.tlButtonsLayoutPanel.Controls.Add(btNext, 4, 0);
			this.tlButtonsLayoutPanel.Controls.Add(btFinish, 5, 0);
			this.tlButtonsLayoutPanel.Controls.Add(btCancel, 6, 0);
			this.tlButtonsLayoutPanel.Controls.Add(btnSave, 2, 0);
			this.tlButtonsLayoutPanel.Dock = DockStyle.Bottom;
			this.tlButtonsLayoutPanel.Location = new System.Drawing.Point(0, 386);
			this.tlButtonsLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this.tlButtonsLayoutPanel.Name = "tlButtonsLayoutPanel";
			this.tlButtonsLayoutPanel.RowCount = 1;
			this.tlButtonsLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlButtonsLayoutPanel.Size = new System.Drawing.Size(633, 32);
			this.tlButtonsLayoutPanel.TabIndex = 0;
			// 
			// btnSave
			// 
			this.btnSave.DropDownControl = popupMenu;
			this.btnSave.Location = new System.Drawing.Point(8, 8);
			this.btnSave.Margin = new System.Windows.Forms.Padding(8, 8, 0, 0);
			this.btnSave.Name = "btnSave";
			this.barManager1.SetPopupContextMenu(btnSave, popupMenu);
			this.btnSave.Size = new System.Drawing.Size(104, 24);
			this.btnSave.TabIndex = 100;
			this.btnSave.Text = "&Save";
			this.btnSave.Click += btnSave_Click;
			// 
			// popupMenu
			// 
			this.popupMenu.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {new DevExpress.XtraBars.LinkPersistInfo(btnSaveTemplate), new DevExpress.XtraBars.LinkPersistInfo(btnSaveCommandLine)});
			this.popupMenu.Manager = barManager1;
			this.popupMenu.Name = "popupMenu";
			// 
			// btnSaveTemplate
			// 
			this.btnSaveTemplate.Caption = "Save &Template...";
			this.btnSaveTemplate.Id = 0;
			this.btnSaveTemplate.Name = "btnSaveTemplate";
			this.btnSaveTemplate.ItemClick += btnSaveTemplate_ItemClick;
			// 
			// btnSaveCommandLine
			// 
			this.btnSaveCommandLine.Caption = "Save Command &Line...";
			this.btnSaveCommandLine.Id = 1;
			this.btnSaveCommandLine.Name = "btnSaveCommandLine";
			this.btnSaveCommandLine.ItemClick += btnSaveCommandLine_ItemClick;
			// 
			// barManager1
			// 
			this.barManager1.Form = this;
			this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {btnSaveTemplate, btnSaveCommandLine});
			this.barManager1.MaxItemId = 2;
			// 
			// pnPage
			// 
			this.pnPage.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.pnPage.Location = new System.Drawing.Point(120, 0);
			this.pnPage.Margin = new System.Windows.Forms.Padding(0);
			this.pnPage.Name = "pnPage";
			this.pnPage.Size = new System.Drawing.Size(513, 314);
			this.pnPage.TabIndex = 0;
			// 
			// tooltipHint
			// 
			this.tooltipHint.AutoPopDelay = 5000;
			this.tooltipHint.InitialDelay = 500;
			this.tooltipHint.ReshowDelay = 100;
			this.tooltipHint.ShowAlways = true;
			// 
			// tlpLayout
			// 
			this.tlpLayout.ColumnCount = 2;
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this.tlpLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.Controls.Add(lbxPages, 0, 0);
			this.tlpLayout.Controls.Add(pnPage, 1, 0);
			this.tlpLayout.Dock = DockStyle.Fill;
			this.tlpLayout.Location = new System.Drawing.Point(0, 71);
			this.tlpLayout.Name = "tlpLayout";
			this.tlpLayout.RowCount = 1;
			this.tlpLayout.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tlpLayout.Size = new System.Drawing.Size(633, 314);
			this.tlpLayout.TabIndex = 13;
			// 
			// lbxPages
			// 
			this.lbxPages.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.lbxPages.SetLineColor(System.Drawing.SystemColors.Control);
			this.lbxPages.Dock = DockStyle.Fill;
			this.lbxPages.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
			this.lbxPages.SetShowStepNumbers(true);
			this.lbxPages.IntegralHeight = false;
			this.lbxPages.ItemHeight = 28;
			this.lbxPages.Location = new System.Drawing.Point(0, 0);
			this.lbxPages.Margin = new System.Windows.Forms.Padding(0);
			this.lbxPages.SetShowImages(false);
			this.lbxPages.Name = "lbxPages";
			this.lbxPages.SetSelectionColor(System.Drawing.Color.Black);
			this.lbxPages.SetItemSelectedTextColor(System.Drawing.Color.White);
			this.lbxPages.Size = new System.Drawing.Size(120, 314);
			this.lbxPages.TabIndex = 0;
			this.lbxPages.TabStop = false;
			this.lbxPages.SetItemTextColor(System.Drawing.Color.White);
			this.lbxPages.SetShowLines(true);
			this.lbxPages.SetHotTrack(false);
			this.lbxPages.Visible = false;
			this.lbxPages.PageSelected += lbxPages_PageSelected;
			this.lbxPages.Enter += lbxPages_Enter;
			// 
			// WizardForm
			// 
			this.AcceptButton = btNext;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.CancelButton = btCancel;
			this.ClientSize = new System.Drawing.Size(550, 380);
			this.Controls.Add(tlpLayout);
			this.Controls.Add(bottomLine);
			this.Controls.Add(upLine);
			this.Controls.Add(tlButtonsLayoutPanel);
			this.Controls.Add(pnBanner);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "WizardForm";
			this.Padding = new System.Windows.Forms.Padding(0, 0, 0, 8);
			this.Text = "WizardForm";
			((System.ComponentModel.ISupportInitialize)pbHeaderImage).EndInit();
			pnBanner.ResumeLayout(false);
			pnBanner.PerformLayout();
			tlButtonsLayoutPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)popupMenu).EndInit();
			((System.ComponentModel.ISupportInitialize)barManager1).EndInit();
			tlpLayout.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Runs after InitializeComponent and replaces the designer texts with resource strings.
		/// </summary>
		private void InitializeUI()
		{
			lbStep.Text = WizardFormRes.WizardForm_lbStep_Text;
			lbDescription.Text = WizardFormRes.WizardForm_lbDescription_Text;
			btBack.Text = WizardFormRes.WizardForm_btBack_Text;
			btNext.Text = WizardFormRes.WizardForm_btNext_Text;
			btCancel.Text = WizardFormRes.WizardForm_btCancel_Text;
			this.Text = WizardFormRes.WizardForm_this_Text;
			btnSave.Text = WizardFormRes.WizardForm_btnSave_Text;
			btnSaveTemplate.Caption = WizardFormRes.WizardForm_btnSaveTemplate_Caption;
			btnSaveCommandLine.Caption = WizardFormRes.WizardForm_btnSaveCommandLine_Caption;
		}

		private System.Windows.Forms.Panel pnBanner;
		private Devart.Shell.Controls.BorderControl upLine;
		private DevExpress.XtraEditors.LabelControl lbStep;
		private DevExpress.XtraEditors.LabelControl lbDescription;
		private System.Windows.Forms.PictureBox pbHeaderImage;
		private Devart.Shell.Controls.BorderControl bottomLine;
		private DevExpress.XtraEditors.SimpleButton btBack;
		private DevExpress.XtraEditors.SimpleButton btNext;
		private DevExpress.XtraEditors.SimpleButton btCancel;
		private DevExpress.XtraEditors.SimpleButton btFinish;
		protected System.Windows.Forms.TableLayoutPanel tlButtonsLayoutPanel;
		private System.Windows.Forms.Panel pnPage;
		private System.Windows.Forms.ToolTip tooltipHint;
		private IVisualStyleService visualStyleService;
		protected Wizard wizard;
		private bool isNavigating;
		/// <summary>
		/// Has a value only for sizable wizards and is applied as MinimumSize in OnShown.
		/// </summary>
		private System.Nullable<System.Drawing.Size> minimalSize;
		private bool restartWizard;
		private WizardSequenceActions wizardState;
		/// <summary>
		/// Set by SetDialogResult and reset by OnClosing; None means no close was requested through
		/// SetDialogResult.
		/// </summary>
		private DialogResult closeDialogResult;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.TableLayoutPanel tlpLayout;
		private PagesList lbxPages;
		protected Dictionary<IWizardButton, WizardButtons> buttons;
		private DevExpress.XtraEditors.DropDownButton btnSave;
		private DevExpress.XtraBars.BarManager barManager1;
		private DevExpress.XtraBars.BarButtonItem btnSaveTemplate;
		private DevExpress.XtraBars.BarButtonItem btnSaveCommandLine;
		private DevExpress.XtraBars.PopupMenu popupMenu;
		private DevExpress.Utils.Taskbar.TaskbarAssistant XtraTaskbarAssistant;
		private System.Windows.Forms.Timer tmrFirstExecutionStep;
		private WaitControl waitControl;
		/// <summary>
		/// These fields hold the enabled states saved when the wait control appears, for
		/// SetWaitControlVisible to restore.
		/// </summary>
		private bool WaitControlVisible;
		private bool GlobalEnabled;
		private bool PageEnabled;
		private bool backCanGo;
		private bool nextCanGo;
		private bool finishCanGo;
		private bool btnSaveCanGo;
		private string actionText = WizardSR.WizardExecuteBtnText;
		/// <summary>
		/// The index of the selected step from the last UpdateSteps; -1 before any step is known.
		/// </summary>
		private int selectedIndex = -1;

		/// <summary>
		/// Lets a plain control and a menu item share a single Text property through IWizardButton,
		/// so captions can be set the same way for both.
		/// </summary>
		private class ControlButton : IWizardButton
		{
			private Control button;
			public ControlButton(Control button)
			{
				this.button = button;
			}
			public string Text
			{
				get
				{
					return button.Text;
				}
				set
				{
					button.Text = value;
				}
			}
		}
		/// <summary>
		/// Maps Text onto the menu item's Caption.
		/// </summary>
		private class BarButtonButton : IWizardButton
		{
			private DevExpress.XtraBars.BarButtonItem button;
			public BarButtonButton(DevExpress.XtraBars.BarButtonItem button)
			{
				this.button = button;
			}
			public string Text
			{
				get
				{
					return button.Caption;
				}
				set
				{
					button.Caption = value;
				}
			}
		}
		protected interface IWizardButton
		{
			string Text { get; set; }
		}
	}
}
