/*
 * Plain result object for one activation attempt. LicenseActivator reports success by returning a
 * freshly constructed instance with nothing set.
 */
using Licensing.Activation;

namespace App.Activation.Results
{
	internal class ActivationResult : IActivationCapability
	{
		private string errorMessage;
		/// <summary>
		/// Defaults to true, so success results and most error results allow manual activation;
		/// only the NoAvailableSlots mapping in LicenseActivator sets it false.
		/// </summary>
		private bool canActivateManually = true;
		private d.ActivationErrorCode errorCode;

		public string ErrorMessage
		{
			get
			{
				return errorMessage;
			}
			set
			{
				errorMessage = value;
			}
		}

		public bool CanActivateManually
		{
			get
			{
				return canActivateManually;
			}
			set
			{
				canActivateManually = value;
			}
		}

		public d.ActivationErrorCode ErrorCode
		{
			get
			{
				return errorCode;
			}
			set
			{
				errorCode = value;
			}
		}
	}
}
