/*
 * Runs the license deactivation dialog. The deactivate command starts DeactivateLicense on a
 * thread-pool task and tracks it with a pending counter, which drives IsWaiting and disables the
 * button. When the work finishes, the completion step is marshalled back to the form's thread,
 * where it clears the cancellation source and closes the form. DeactivateAsync lets a caller await
 * the task in flight. The closing handler asks for confirmation only while the cancellation source
 * exists.
 */
using dd;
using Devart.Shell;
using Devart.Shell.Common;
using dh;
using LicenseCore;
using ShellServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;

namespace ProductDeactivation
{
	internal class DeactivationViewModel : NotifyingViewModel
	{
		private bool cbDeactivateEnabled;
		private string strText;
		private string strTitle;
		private Image imgImage;
		/// <summary>
		/// This counts running deactivations; IsWaiting is true whenever the count is non-zero.
		/// </summary>
		private int nPending;
		private IProductInfo pi;
		private readonly ActivationService cas;
		private CancellationTokenSource ctsDeactivation;
		private Task tDeactivationTask;
		private ICommand deactivateCommand;
		private readonly ICommand cancelCommand;

		public DeactivationViewModel(IProductInfo pi, ActivationService cas) :
			 base(pi)
		{
			this.pi = pi;
			this.cas = cas;

			SetDeactivateCommand(new RelayCommand(DeactivateCommand_Execute));
			this.cancelCommand = new RelayCommand<CancelEventArgs>(ProductDeactivationForm_Closing);

			this.DeactivateEnabled = true;
			this.Image = ServiceLocator.GetImageRepository().GetImage(22, 24, 24);
			this.Text = Devart.SytaTor.TrialRes.DeactivationForm_lbText_Text;
			this.Title = Devart.SytaTor.TrialRes.DeactivationForm_lbTitle_Text;
		}

		public ICommand GetDeactivateCommand()
		{
			return deactivateCommand;
		}

		private void SetDeactivateCommand(ICommand command)
		{
			deactivateCommand = command;
		}

		public ICommand GetCancelCommand()
		{
			return cancelCommand;
		}

		public bool DeactivateEnabled
		{
			get => cbDeactivateEnabled;
			set
			{
				if (cbDeactivateEnabled != value)
				{
					cbDeactivateEnabled = value;
					OnPropertyChanged("DeactivateEnabled");
				}
			}
		}

		public Image Image
		{
			get => imgImage;
			set
			{
				if (!object.Equals(imgImage, value))
				{
					imgImage = value;
					OnPropertyChanged("Image");
				}
			}
		}

		public string Text
		{
			get => strText;
			set
			{
				if (strText != value)
				{
					strText = value;
					OnPropertyChanged("Text");
				}
			}
		}

		public string Title
		{
			get => strTitle;
			set
			{
				if (strTitle != value)
				{
					strTitle = value;
					OnPropertyChanged("Title");
				}
			}
		}

		public bool IsWaiting => nPending != 0;

		/// <summary>
		/// Returns at once when no deactivation has started or the last one has finished. Otherwise
		/// it awaits the task, so an exception from DeactivateLicense surfaces here.
		/// </summary>
		public async Task DeactivateAsync()
		{
			if (this.tDeactivationTask != null && !this.tDeactivationTask.IsCompleted)
			{
				await this.tDeactivationTask;
			}
		}

		private void IncrementWaiting()
		{
			nPending++;
			OnPropertyChanged("IsWaiting");
			// Any increment disables the button, and each decrement enables it again whatever the
			// remaining count.
			DeactivateEnabled = false;
		}

		private void DecrementWaiting()
		{
			nPending--;
			OnPropertyChanged("IsWaiting");
			DeactivateEnabled = true;
		}

		private void ProductDeactivationForm_Closing(CancelEventArgs e)
		{
			// With no deactivation running or the form already disposed, the form closes without
			// asking.
			if (ctsDeactivation == null || ((Form)GetView()).IsDisposed)
			{
				e.Cancel = false;
				return;
			}

			// If the user confirms, the token is cancelled and the form may close. Otherwise
			// closing is cancelled.
			if (ServiceLocator.GetMessageService().AskQuestion((IWin32Window)GetView(), LicenseHelper.GetResourceString("ProductDeactivationCancel")))
			{
				ctsDeactivation?.Cancel();
				e.Cancel = false;
				return;
			}

			e.Cancel = true;
		}

		private void DeactivateCommand_Execute()
		{
			IncrementWaiting();

			// Now we can cancel
			ctsDeactivation = new CancellationTokenSource();

			// This runs on the form's thread through Invoke. Clearing the source first means the
			// Close call below no longer prompts for confirmation.
			Action done = () =>
			{
				ctsDeactivation = null;
				DecrementWaiting();
				((Form)GetView()).Close();
			};

			// The token is read from the field when the task runs. The finally block makes done
			// run even if DeactivateLicense throws, and the exception still faults
			// tDeactivationTask.
			this.tDeactivationTask = Task.Run(() =>
			{
				try
				{
					this.cas.DeactivateLicense(this.pi, ctsDeactivation.Token);
				}
				finally
				{
					((Form)GetView()).Invoke(done);
				}
			});
		}
	}
}
