/*
 * Implements the activate command. It reads the required key option, initialises licensing for the
 * shell's current product, and runs activation through the license controller with a cancellable
 * token. It then prints the licensee or the error and turns the outcome into an exit code.
 * ValidateCommamdLine sets ActivationKey, which is why DoWork calls it first. The exit code comes
 * from ProductLicense state; the returned error code only separates a connection failure (40) from
 * other failures (3).
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Devart.Shell;
using LicenseCore;
using Licensing.Activation;
using ShellServices;

namespace Devart.SytaTor.Trial.CommandLine
{
	[CommandLineProvider(ActivateParam)]
	public class ActivateCommandLineProvider : ICommandLineProvider, ITrialCommandLineProvider
    {
		public ActivateCommandLineProvider() {}

		public const string ActivateParam = "activate";
		public const string KeyOption = "key";

		/// <summary>
		/// Non-null only while DoWork runs, so CancelAsync does nothing before or after it.
		/// </summary>
		private System.Threading.CancellationTokenSource cancellation;
		private string ActivationKey;
		private IOutput output;

		public string OperationDescription
		{
			get
			{
				return LicenseHelper.GetResourceString("ProductActivationStart");
			}
		}

		public void CancelAsync()
		{
			cancellation?.Cancel();
		}

		public void Initialize(IOutput output)
		{
			this.output = output;
		}

		public int DoWork(ICommandLine commandLine)
		{
			// Runs first so a missing key option fails with CommandLineUsageException before any
			// licensing work.
			ValidateCommamdLine(commandLine);

			var currentProductInfo = ServiceLocator.GetShell().ProductInfo;

			ProductLicense.InitializeLicensing(currentProductInfo);

			var provider = ProductLicense.GetLicenseController();
			provider.ActivationCompleted += TrialLicenseProvider_ActivationCompleted;

			cancellation = new System.Threading.CancellationTokenSource();
			try
			{
				var result = provider.Activate(currentProductInfo, ActivationKey, cancellation.Token, true);
				OutputResult(result);

				return ActivationSucceeded(result.ErrorCode);
			}
			finally
			{
				cancellation = null;
			}
		}

		public System.Collections.Generic.IDictionary<string, string> GetArgumentsDescription()
		{
			var dictionary = new System.Collections.Generic.Dictionary<string, string>();
			dictionary.Add(ActivateParam,
				LicenseHelper.GetResourceString("ProductActivationCLIDescription"));
			return dictionary;
		}

		public System.Collections.Generic.IDictionary<string, string> GetOptionsDescription(string argument, Devart.Shell.CommandLineOutputFormatType formatType)
		{
			var dictionary = new System.Collections.Generic.Dictionary<string, string>();

			dictionary.Add(KeyOption, LicenseHelper.GetResourceString("ProductActivationCLIKeyDescription"));

			dictionary.Add("exitcodes", Devart.Shell.ShellSR.CmdLineListOfPossibleExit);

			return dictionary;
		}

		public string GetSamples(string argumentName, string optionName, Devart.Shell.CommandLineOutputFormatType formatType)
		{
			return LicenseHelper.GetResourceString("ProductActivationCLIExample");
		}

		/// <summary>
		/// DoWork itself returns 0, 3 or 40 through ActivationSucceeded.
		/// </summary>
		public System.Collections.Generic.List<Devart.Shell.ExitCodeInfo> GetExitCodes()
		{
			var list = new System.Collections.Generic.List<Devart.Shell.ExitCodeInfo>();
			list.Add(new Devart.Shell.ExitCodeInfo(0, LicenseHelper.GetResourceString("ExitCodeDescriptionActivationSuccess")));
			list.Add(new Devart.Shell.ExitCodeInfo(10, Devart.Shell.ShellSR.ErrorCodesUsageError));
			list.Add(new Devart.Shell.ExitCodeInfo(40, LicenseHelper.GetResourceString("ExitCodeDescriptionCantConnectActivationServer")));
			list.Add(new Devart.Shell.ExitCodeInfo(3, LicenseHelper.GetResourceString("ExitCodeDescriptionActivationFailed")));
			return list;
		}

        /// <summary>
        /// Takes the first option named key, and an empty value still passes. A missing option
        /// leaves ActivationKey null and throws.
        /// </summary>
        public void ValidateCommamdLine(Devart.Shell.ICommandLine commandLine)
		{
			var keyOption = commandLine.Options.Where(o => o.Name == KeyOption).FirstOrDefault();
			ActivationKey = keyOption != null ? keyOption.Value : null;

			if (keyOption == null)
				throw new CommandLineUsageException(
					string.Format(CultureInfo.CurrentCulture, ErrorsRes.CmdLineInvalidSwitch, KeyOption));
		}

		/// <summary>
		/// Chooses between the success and failure output by whether ProductLicense.Owner is set,
		/// not by the result. The result's message is added only when its code is not Valid.
		/// </summary>
		private void OutputResult(IActivationCapability result)
		{
			var licenseInfo = ProductLicense.Owner;
			if (licenseInfo == null)
			{
				output.WriteError(TrialRes.ErrorControl_lbErrorTitle_Text);
				output.WriteError(LicenseHelper.GetResourceString("ProductActivationInvalidLicense"));
				if (result.ErrorCode != d.ActivationErrorCode.Valid)
				{
					output.WriteError(result.ErrorMessage);
				}
				return;
			}

			output.WriteSuccess(TrialRes.LicenseInformation_lbInfoLine1_Text);
			output.WriteMessage(string.Format(CultureInfo.InvariantCulture,
				LicenseHelper.GetResourceString("ProductActivationUserInfo"), licenseInfo.FirstName + " " + licenseInfo.LastName,
				licenseInfo.Email));

		}

		/// <summary>
		/// Success means licensed and not in evaluation. For example, unlicensed with
		/// ConnectionFailed returns 40, and unlicensed with any other code returns 3. A licensed,
		/// non-evaluation state returns 0 even if the result carries an error.
		/// </summary>
		private int ActivationSucceeded(d.ActivationErrorCode result)
		{
			var succeeded = ProductLicense.Licensed && !ProductLicense.EvaluationEnabled;
			if (!succeeded)
			{
				if (result == d.ActivationErrorCode.ConnectionFailed)
					return 40;

				return 3;
			}
			return 0;
		}

		/// <summary>
		/// Feeds the event's own progress status back into ReportProgress; nothing is written to
		/// the output here.
		/// </summary>
		void TrialLicenseProvider_ActivationCompleted(object sender, x.ActivationEventArgs e)
		{
			e.ReportProgress(e.ProgressStatus);
		}

	}
}
