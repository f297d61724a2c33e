/*
 * Implements the deactivate command, which takes no options. It initialises licensing for the
 * current product and runs the controller's deactivation synchronously. It then prints each failed
 * result's message, or a single success line, and maps the results to an exit code. The
 * cancellation source exists only while DoWork runs.
 */
using System.Collections.Generic;
using Devart.Shell;
using LicenseCore;
using Licensing.Products;
using ShellServices;

using System.Threading;

namespace Devart.SytaTor.Trial.CommandLine
{
	[CommandLineProvider(DeactivateParam)]
	public class DeactivateCommandLineProvider : ICommandLineProvider, ITrialCommandLineProvider
	{
		public const string DeactivateParam = "deactivate";

		public string OperationDescription
		{
			get
			{
				return LicenseHelper.GetResourceString("ProductDeactivationStart");
			}
		}

		/// <summary>
		/// Non-null only while DoWork runs, so CancelAsync does nothing outside it.
		/// </summary>
		private System.Threading.CancellationTokenSource cancellation;
		private Devart.Shell.IOutput output;

		public void CancelAsync()
		{
			cancellation?.Cancel();
		}

		public int DoWork(ICommandLine commandLine)
		{
			var currentProductInfo = ServiceLocator.GetShell().ProductInfo;

			ProductLicense.InitializeLicensing(currentProductInfo);

			var provider = ProductLicense.GetLicenseController();
			cancellation = new CancellationTokenSource();
			try
			{
				// Blocks on the task's Result, so a fault or cancellation arrives wrapped in an
				// AggregateException rather than as the original exception.
				var results = provider.DeactivateAsync(currentProductInfo, cancellation.Token).Result;
				OutputResult(results);

				return DeactivationSucceeded(results);
			}
			finally
			{
				cancellation = null;
			}
		}


		public System.Collections.Generic.IDictionary<string, string> GetArgumentsDescription()
		{
			var dictionary = new System.Collections.Generic.Dictionary<string, string>();
			dictionary.Add(DeactivateParam,
				LicenseHelper.GetResourceString("ProductDeactivationCLIDescription"));
			return dictionary;
		}

		public System.Collections.Generic.IDictionary<string, string> GetOptionsDescription(string argument, Devart.Shell.CommandLineOutputFormatType formatType)
		{
			var dictionary = new System.Collections.Generic.Dictionary<string, string>();

			dictionary.Add("exitcodes", Devart.Shell.ShellSR.CmdLineListOfPossibleExit);

			return dictionary;
		}

		public string GetSamples(string argumentName, string optionName, Devart.Shell.CommandLineOutputFormatType formatType)
		{
			return LicenseHelper.GetResourceString("ProductDeactivationCLIExample");
		}

		/// <summary>
		/// DeactivationSucceeded returns 0, 41 or 3.
		/// </summary>
		public System.Collections.Generic.List<Devart.Shell.ExitCodeInfo> GetExitCodes()
		{
			var list = new System.Collections.Generic.List<Devart.Shell.ExitCodeInfo>();
			list.Add(new Devart.Shell.ExitCodeInfo(0, LicenseHelper.GetResourceString("ExitCodeDescriptionDeactivateSuccess")));
			list.Add(new Devart.Shell.ExitCodeInfo(41, LicenseHelper.GetResourceString("ExitCodeDescriptionCannotDeleteLicensesFile")));
			list.Add(new Devart.Shell.ExitCodeInfo(40, LicenseHelper.GetResourceString("ExitCodeDescriptionCantConnectToDeactivationServer")));
			list.Add(new Devart.Shell.ExitCodeInfo(3, LicenseHelper.GetResourceString("ExitCodeDescriptionDeactivationFailed")));

			return list;
		}

		public void Initialize(Devart.Shell.IOutput output)
		{
			this.output = output;
		}

        public void ValidateCommamdLine(Devart.Shell.ICommandLine cmd)
		{
			// Nothing to validate.
		}

		/// <summary>
		/// Prints every non-Valid result's message. The success line appears only when nothing
		/// failed, including when the array is empty.
		/// </summary>
		private void OutputResult(IProductContext[] results)
		{
			bool failure = false;
			foreach (var result in results)
			{
				if (result.ErrorCode != cy.LicenseErrorKind.Valid)
				{
					failure = true;
					output.WriteError(result.ErrorMessage);
				}
			}

			if (!failure)
			{
				output.WriteSuccess(LicenseHelper.GetResourceString("ProductDeactivationSuccess"));
			}
		}

		/// <summary>
		/// The first non-Valid result decides the code, and NoLicenseToDeactivate and
		/// ConnectionFailed count as success. Example: for [Valid, ConnectionFailed,
		/// CanNotDeleteLicenseFile] it returns 0 at the second entry, even though OutputResult
		/// printed both errors.
		/// </summary>
		private static int DeactivationSucceeded(IProductContext[] results)
		{
			foreach (var result in results)
			{
				if (result.ErrorCode != cy.LicenseErrorKind.Valid)
				{

					switch (result.ErrorCode)
					{
						case cy.LicenseErrorKind.CanNotDeleteLicenseFile:
							return 41;
						case cy.LicenseErrorKind.NoLicenseToDeactivate:
						case cy.LicenseErrorKind.ConnectionFailed:
							return 0;
						default:
							return 3;
					}
				}
			}

			return 0;
		}
	}
}
