/*
 * Runs the product activation dialog: key entry, online activation, manual activation through a
 * request, activation from a license file, and a display of the license owner on success. Every
 * activation path goes through PerformLicenseActivationAsync, which hides the panels, sets
 * IsWaiting, and subscribes a temporary LicenseLoaded handler that records the owner and edition
 * or a load error. It then awaits the supplied operation with a fresh cancellation source and
 * finally shows either an error or the owner details. The nested request view model feeds back in:
 * a new FileName there starts activation from that file. The closing handler reads
 * ctsLicenseActivation to decide whether an operation is running and the user must confirm
 * cancelling it.
 */
using ActivationRequests;
using App.Activation.Results;
using cb;
using d;
using dd;
using Devart.Common;
using Devart.Shell;
using Devart.Shell.Common.Utils;
using dh;
using EditionColors;
using LicenseCore;
using Licensing.Activation;
using Licensing.Services;
using Licensing.State;
using ShellServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Windows.Input;
using ICommand = System.Windows.Input.ICommand;
using x;

namespace ProductActivation
{
	internal class ActivationViewModel : NotifyingViewModel
	{
		private bool cbErrorVisible;
		private bool cbCanActivateManually;
		private bool cbManualActivationVisible;
		private bool cbActivationVisible;
		private bool cbActivateEnabled;
		private string strError;
		private string strActivationKey;
		private bool cbLicenseInformationVisible;
		private string strLicenseInformationUser;
		private string strLicenseInformationEmail;
		private string strLicenseInformationAvatar;
		private Color clrLicenseInformationAvatarColor;
		private bool cbIsWaiting;
		private CancellationTokenSource ctsLicenseActivation;
		private ActivationService pas;
		private bool cbIsAutoClosed;
		private ActivationRequestViewModel arfModel;
		private readonly ICommand activateCommand;
		private readonly ICommand manualActivationCommand;
		private readonly ICommand openActivationPageCommand;
		private readonly ICommand activateFromFileCommand;
		private readonly ICommand cancelCommand;
		private bool cbCanActivateOnStart;

		public ActivationViewModel(IProductInfo pi, ActivationService pas) :
			 base(pi)
		{
			this.pas = pas;

			SetRequestViewModel(new ActivationRequestViewModel(pi, pas));
			// This subscription is what makes picking a license file in the request view start
			// activation from that file.
			GetRequestViewModel().PropertyChanged += ProductActivationViewModel_PropertyChanged;

			// The Activate button runs the request path (RequestLicenseAsync).
			// ActivateLicenseAsync is reached only through ActivateOnStart.
			this.activateCommand = new RelayCommand(request);
			this.manualActivationCommand = new RelayCommand(ShowManualActivation);
			this.openActivationPageCommand = new RelayCommand(OpenActivate);
			// This uses whatever FileName the request view model holds at that moment.
			this.activateFromFileCommand = new RelayCommand(async () => await PerformLicenseActivationAsync(activateFromServerFile));
			this.cancelCommand = new RelayCommand<CancelEventArgs>(ProductActivationForm_Closing);

			this.ActivationVisible = true;
		}

		public ActivationRequestViewModel GetRequestViewModel()
		{
			return arfModel;
		}

		private void SetRequestViewModel(ActivationRequestViewModel value)
		{
			arfModel = value;
		}

		public ICommand GetActivateCommand()
		{
			return activateCommand;
		}

		public ICommand GetManualActivationCommand()
		{
			return manualActivationCommand;
		}

		public ICommand GetOpenActivationPageCommand()
		{
			return openActivationPageCommand;
		}

		public ICommand GetActivateFromFileCommand()
		{
			return activateFromFileCommand;
		}

		public ICommand GetCancelCommand()
		{
			return cancelCommand;
		}

		public string ActivationKey
		{
			get => strActivationKey;
			set
			{
				// Surrounding whitespace is removed, and a null key stays null.
				var value2 = value?.Trim();

				if (strActivationKey != value2)
				{
					strActivationKey = value2;
					// The button is enabled only for a trimmed key of at least 50 characters. For
					// example, 49 characters padded with spaces trims to 49 and stays disabled.
					ActivateEnabled = strActivationKey != null && strActivationKey.Length >= 50;
					OnPropertyChanged(nameof(ActivationKey));
				}
			}
		}

		public bool GetCanActivateOnStart()
		{
			return cbCanActivateOnStart;
		}

		public void SetCanActivateOnStart(bool value)
		{
			cbCanActivateOnStart = value;
		}

		public bool ErrorVisible
		{
			get => cbErrorVisible;
			set
			{
				if (cbErrorVisible != value)
				{
					cbErrorVisible = value;
					OnPropertyChanged(nameof(ErrorVisible));
				}
			}
		}

		public bool ActivationVisible
		{
			get => cbActivationVisible;
			set
			{
				if (cbActivationVisible != value)
				{
					cbActivationVisible = value;
					OnPropertyChanged("ActivationVisible");
				}
			}
		}

		public bool CanActivateManually
		{
			get => cbCanActivateManually;
			set
			{
				if (cbCanActivateManually != value)
				{
					cbCanActivateManually = value;
					OnPropertyChanged("CanActivateManually");
				}
			}
		}

		public bool ManualActivationVisible
		{
			get => cbManualActivationVisible;
			set
			{
				if (cbManualActivationVisible != value)
				{
					cbManualActivationVisible = value;
					OnPropertyChanged("ManualActivationVisible");
				}
			}
		}

		public bool ActivateEnabled
		{
			get => cbActivateEnabled;
			set
			{
				if (cbActivateEnabled != value)
				{
					cbActivateEnabled = value;
					OnPropertyChanged("ActivateEnabled");
				}
			}
		}

		public string Error
		{
			get => strError;
			set
			{
				if (strError != value)
				{
					strError = value;
					OnPropertyChanged("Error");
				}
			}
		}

		public bool LicenseInformationVisible
		{
			get => cbLicenseInformationVisible;
			set
			{
				if (cbLicenseInformationVisible != value)
				{
					cbLicenseInformationVisible = value;
					OnPropertyChanged(nameof(LicenseInformationVisible));
				}
			}
		}

		public bool IsWaiting
		{
			get => cbIsWaiting;
			set
			{
				if (cbIsWaiting != value)
				{
					cbIsWaiting = value;
					OnPropertyChanged(nameof(IsWaiting));
				}
			}
		}

		public string LicenseInformationUser
		{
			get => strLicenseInformationUser;
			set
			{
				if (strLicenseInformationUser != value)
				{
					strLicenseInformationUser = value;
					OnPropertyChanged("LicenseInformationUser");
				}
			}
		}

		public string LicenseInformationEmail
		{
			get => strLicenseInformationEmail;
			set
			{
				if (strLicenseInformationEmail != value)
				{
					strLicenseInformationEmail = value;
					OnPropertyChanged("LicenseInformationEmail");
				}
			}
		}

		public string LicenseInformationAvatar
		{
			get => strLicenseInformationAvatar;
			set
			{
				if (strLicenseInformationAvatar != value)
				{
					strLicenseInformationAvatar = value;
					OnPropertyChanged(nameof(LicenseInformationAvatar));
				}
			}
		}

		public Color LicenseInformationAvatarColor
		{
			get => clrLicenseInformationAvatarColor;
			set
			{
				if (clrLicenseInformationAvatarColor != value)
				{
					clrLicenseInformationAvatarColor = value;
					OnPropertyChanged(nameof(LicenseInformationAvatarColor));
				}
			}
		}

		public bool IsMainWindowHidden() => !UnsafeNativeMethods.IsWindowVisible(ServiceLocator.GetMainWindow().Handle);

		private void ActivateOnStart()
		{
			// Auto-activation needs both a non-empty key and the start flag. Setting
			// cbIsAutoClosed makes a successful run close the form. The returned task is not
			// awaited, so this method returns at the first await.
			if (!string.IsNullOrEmpty(ActivationKey) && GetCanActivateOnStart())
			{
				cbIsAutoClosed = true;
				PerformLicenseActivationAsync(activate);
			}
		}

		private void ProductActivationForm_Closing(CancelEventArgs args)
		{
			// With no operation running (the source is null) or the form already disposed, the
			// form closes without asking.
			if (ctsLicenseActivation == null ||
				((Form)GetView()).IsDisposed)
			{
				args.Cancel = false;
				return;
			}

			// If the user confirms, the running operation is cancelled and the form may close.
			// Otherwise closing is cancelled and the operation continues.
			if (ServiceLocator.GetMessageService().AskQuestion((IWin32Window)GetView(), LicenseHelper.GetResourceString("ProductActivationCancel")))
			{
				ctsLicenseActivation?.Cancel();
				args.Cancel = false;
				return;
			}

			args.Cancel = true;
		}

		private async void request()
		{
			await PerformLicenseActivationAsync(request);
		}

		private async Task PerformLicenseActivationAsync(Func<CancellationToken, Task<IActivationCapability>> activateLicense)
		{
			IActivationCapability licenseLoadError = null;
			IActivationCapability result = null;
			ILicenseOwner licenseOwner = null;
			string licenseEdition = null;

			// This handler only records what happened during the operation. The status comes from
			// LicenseContext2, not from the event arguments, and an event without an owner is
			// ignored. A Valid status keeps the owner and edition, SubscriptionExpired becomes a
			// CustomError, and any other status becomes SerialNumberIsInvalid.
			EventHandler<ActivationEventArgs> licenseLoadedHandler = delegate (object s, ActivationEventArgs e)
			{
				if (e.GetOwner() == null)
					return;

				switch (LicenseContext2.GetLicenseStatus())
				{
					case LicenseStatus.Valid:
						licenseOwner = e.GetOwner();
						licenseEdition = e.GetEdition();
						break;
					case LicenseStatus.SubscriptionExpired:
						licenseLoadError = new ActivationResult
						{
							ErrorCode = ActivationErrorCode.CustomError,
							ErrorMessage = LicenseHelper.GetResourceString("ProductActivationInvalidSubscription")
						};
						break;
					default:
						licenseLoadError = new ActivationResult
						{
							ErrorCode = ActivationErrorCode.SerialNumberIsInvalid,
							ErrorMessage = LicenseHelper.GetResourceString("ProductActivationInvalidLicense")
						};
						break;
				}
			};

			// The handler is attached only for this call and removed in finally, so later loads
			// never write into this call's locals.
			this.pas.LicenseLoaded += licenseLoadedHandler;

			ActivationVisible = false;
			ManualActivationVisible = false;
			ErrorVisible = false;
			LicenseInformationVisible = false;

			IsWaiting = true;

			try
			{
				// A new source is created for each run. It is non-null only while an operation is
				// in flight, which the closing handler relies on.
				ctsLicenseActivation = new CancellationTokenSource();
				result = await activateLicense(ctsLicenseActivation.Token);
			}
			finally
			{
				IsWaiting = false;

				this.pas.LicenseLoaded -= licenseLoadedHandler;
				// This reset also happens when activateLicense throws. In that case the exception
				// propagates after finally and the result handling below is skipped.
				ctsLicenseActivation = null;
			}

			// An error in the operation result takes priority over a load error. For example, a
			// Valid result combined with a SubscriptionExpired load shows the subscription
			// message. A null result with no load error falls through to the success branch.
			if (result != null && result.ErrorCode != ActivationErrorCode.Valid)
			{
				ErrorVisible = true;
				CanActivateManually = result.CanActivateManually;
				Error = result.ErrorMessage;
			}
			else if (licenseLoadError != null && licenseLoadError.ErrorCode != ActivationErrorCode.Valid)
			{
				ErrorVisible = true;
				CanActivateManually = licenseLoadError.CanActivateManually;
				Error = licenseLoadError.ErrorMessage;
			}
			else
			{
				// The owner is set only when the load handler saw a Valid status, so a success
				// without a load event shows no owner details.
				if (licenseOwner != null)
				{
					ShowLicenseInformation(licenseOwner, licenseEdition);
					LicenseInformationVisible = true;
				}

				if (cbIsAutoClosed)
				{
					((Form)GetView()).Close();
				}
			}
		}

		private void ShowManualActivation()
		{
			ErrorVisible = false;
			ManualActivationVisible = true;
			// The request is built from the service's request context, the product info and the
			// current key. Each call passes a new instance, so SetRequestData always serializes it
			// again.
			GetRequestViewModel().SetRequestData(LicenseServiceClient.CreateLicenseRequest(this.pas.GetRequestContext(), GetProductInfo(), ActivationKey));
		}

		private void ShowLicenseInformation(ILicenseOwner licenseOwner, string licenseEdition)
		{
			// For example, "Ann" and "Lee" give "Ann Lee".
			this.LicenseInformationUser = licenseOwner.FirstName + " " + licenseOwner.LastName;
			this.LicenseInformationEmail = licenseOwner.Email;
			this.LicenseInformationAvatar = LicenseHelper.MakeAcronym(licenseOwner.FirstName, licenseOwner.LastName);
			this.LicenseInformationAvatarColor = EditionColorProvider.GetEditionColor(licenseEdition);
		}

		private void OpenActivate()
		{
			MiscUtils.OpenLinkNewWindow(GetProductInfo().GetString(ProductInfoString.ActivationLink), "Activate");
		}

		private async void ProductActivationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only a non-empty FileName starts activation, so a cancelled browse, which sets null,
			// is ignored.
			if (e.PropertyName == "FileName"
				&& !string.IsNullOrEmpty(GetRequestViewModel().FileName))
			{
				await PerformLicenseActivationAsync(activateFromServerFile);
			}
		}

		private Task<IActivationCapability> activate(CancellationToken token)
		{
			return this.pas.ActivateLicenseAsync(GetProductInfo(), this.ActivationKey, token);
		}

		private Task<IActivationCapability> request(CancellationToken token)
		{
			return this.pas.RequestLicenseAsync(GetProductInfo(), this.ActivationKey, token);
		}

		private Task<IActivationCapability> activateFromServerFile(CancellationToken token)
		{
			// The file activation is synchronous, so it runs on a thread-pool task to keep the
			// dialog responsive while it is awaited.
			return Task.Factory.StartNew<IActivationCapability>(activateFromFile);
		}

		private IActivationCapability activateFromFile()
		{
			return this.pas.ActivateFromFile(GetRequestViewModel().FileName, GetProductInfo());
		}
	}
}
