/*
 * Activates licenses in one of two ways. Online, it fetches license bytes from
 * LicenseServiceClient and writes them into the product's license folder; offline, it copies a
 * user-supplied key file there. Online activation handles the given product alone or, when a local
 * activation config file exists, every product in that catalog, and it fails only if the main
 * product fails. Each saved license raises Activated. Errors come back as ActivationResult values
 * built by ConvertExceptionToResult, while a cancelled token surfaces as
 * OperationCanceledException.
 */
using System;
using System.IO;
using System.Threading;
using System.ServiceModel;
using App.Activation.Results;
using Devart.Shell;
using LicenseActivation;
using LicenseCore;
using LicenseFiles;
using Licensing.Activation;
using Licensing.Activation.Events;
using Licensing.Services;
using LicensingServices;
using ShellServices;

namespace App.Activation.Services
{
	internal class LicenseActivator : IActivationService
	{
		public LicenseActivator() {}

		public event EventHandler<ci.ActivatedEventArgs> Activated;

		/// <summary>
		/// A LicenseException wrapping an OperationCanceledException is swallowed. The finally
		/// block then throws if the token is cancelled; otherwise the method returns an empty
		/// success result. The finally block also runs after an error result is returned, so
		/// cancellation takes precedence over that result.
		/// </summary>
		public IActivationCapability ActivateLicense(LicenseManager2 licenseInfo, Devart.Shell.IProductInfo product, string hardwareId, CancellationToken cancellationToken, bool useLocalLicense)
		{
			try
			{
				var provider = new LicenseServiceClient();

				// With useLocalLicense false the path is null, so the catalog branch below is
				// skipped.
				var useLicenseStorage = useLocalLicense ? licenseInfo.GetActivationConfig() : null;

				var useLicenseFile = false;

				if (!string.IsNullOrEmpty(useLicenseStorage) && File.Exists(useLicenseStorage))
					useLicenseFile = ActivateFromLicenseStorage(licenseInfo, useLicenseStorage, product, 
						hardwareId, provider, cancellationToken);
				// When catalog activation returns false (no catalog or no product list), the given
				// product is activated on its own.
				if (!useLicenseFile)
					ActivateProduct(licenseInfo, product, hardwareId, provider, cancellationToken);
			}
			catch (br.LicenseException exception)
			{
				if (!(exception.InnerException is OperationCanceledException))
					return ConvertExceptionToResult(exception, product);
			}
			finally
			{
				cancellationToken.ThrowIfCancellationRequested();
			}

			return new ActivationResult();
		}

		/// <summary>
		/// Only IO and access errors are caught. Wrapping them lets ConvertExceptionToResult report
		/// them as CantSaveLicense with the system message.
		/// </summary>
		public IActivationCapability ActivateLicense(Devart.Shell.IProductInfo product, string filePath, string key)
		{
			try
			{
				CopyKeyFile(product, filePath, key);
			}
			catch (IOException ex)
			{
				return ConvertExceptionToResult(new br.LicenseException(ex), product);
			}
			catch (UnauthorizedAccessException ex)
			{
				return ConvertExceptionToResult(new br.LicenseException(ex), product);
			}

			return new ActivationResult();
		}


		/// <summary>
		/// A failure for a product other than the main one (same product code, case ignored) is
		/// skipped; a main-product failure is rethrown and ends the loop. Returns true whenever a
		/// product list loaded, even if no item matches the main product, and the caller then skips
		/// separate activation.
		/// </summary>
		private bool ActivateFromLicenseStorage(LicenseManager2 licenseInfo, 
			string realUseLicenseStorage, Devart.Shell.IProductInfo product, 
			string hardwareId, LicenseServiceClient provider, System.Threading.CancellationToken cancellationToken)
		{
			var ext = ProductCatalog.LoadFromFile(realUseLicenseStorage);
			if (ext == null || ext.GetProducts() == null)
				return false;

			foreach (var productItem in ext.GetProducts())
			{
				try
				{
					ActivateProduct(licenseInfo, productItem, hardwareId, provider, cancellationToken);
				}
				catch (br.LicenseException)
				{
					if (IsMainProduct(product, productItem))
						throw;
				}
			}

			return true;
		}


		private void ActivateProduct(LicenseManager2 licenseInfo, 
			Devart.Shell.IProductInfo product, 
			string hardwareId, LicenseServiceClient provider, 
			System.Threading.CancellationToken cancellationToken)
		{
			var licenseData = provider.GetProductLicense(licenseInfo, hardwareId, product, cancellationToken);
			// Checked between the download and the write, so a cancelled run stores no file;
			// Activated below is raised only after the write succeeds.
			cancellationToken.ThrowIfCancellationRequested();

			try
			{
				SaveLicense(product, licenseData);
			}
			catch (IOException ex)
			{
				throw new br.LicenseException(ex);
			}
			catch (UnauthorizedAccessException ex)
			{
				throw new br.LicenseException(ex);
			}

			if (Activated != null)
				Activated(this, new ci.ActivatedEventArgs(hardwareId, product));
		}

		private void SaveLicense(IProductInfo product, byte[] licenseFile)
		{
			// The name is built from ProductLicense.HardwareId. WriteAllBytes replaces any
			// existing file of that name.
			var licenseFileName = LicenseFileHelper.BuildLicenseFileName(product, Devart.SytaTor.Trial.ProductLicense.HardwareId);

			File.WriteAllBytes(Path.Combine(EnsureLicenseFolderExists(product), licenseFileName), licenseFile);
		}

		private void CopyKeyFile(Devart.Shell.IProductInfo product, string filePath, string key)
		{
			var licenseFileName = LicenseFileHelper.BuildLicenseFileName(product, key);
			var target = Path.Combine(EnsureLicenseFolderExists(product), licenseFileName);

			File.Copy(filePath, target, true);
		}

		private string EnsureLicenseFolderExists(Devart.Shell.IProductInfo product)
		{
			var pathToLicenses = LicenseFileHelper.GetLicenseFolder(product);
			if (!Directory.Exists(pathToLicenses))
				Directory.CreateDirectory(pathToLicenses);
			return pathToLicenses;
		}

		/// <summary>
		/// Transport and file errors, identified by the inner exception type, take precedence over
		/// the server's code name. Only NoAvailableSlots disables manual activation. An
		/// unrecognised name keeps its raw text: a name of Blocked gives the message Error code:
		/// Blocked with code Unknown.
		/// </summary>
		private ActivationResult ConvertExceptionToResult(br.LicenseException exception, IProductInfo product)
		{
			var ce = exception.ErrorCode;
			string message;

			var activateManually = true;
			d.ActivationErrorCode code;
			if (exception.InnerException is ProtocolException || exception.InnerException is EndpointNotFoundException)
			{
				message = LicenseHelper.GetResourceString("ProductActivationCannotFindServer");
				code = d.ActivationErrorCode.ConnectionFailed;
			}
			else if (exception.InnerException is IOException || exception.InnerException is UnauthorizedAccessException)
			{
				message = exception.InnerException.Message;
				code = d.ActivationErrorCode.CantSaveLicense;
			}
			else
			{
				if (ce == null || ce.Name == "Unknown")
				{
					message = exception.Message;
					code = d.ActivationErrorCode.Unknown;
				}
				else if (ce.Name == "NoAvailableSlots")
				{
					// The console text takes only the product name; the GUI text also takes the
					// buy page address.
					if (ServiceLocator.GetShell().IdeType == IdeType.Console)
						message = string.Format(LicenseHelper.GetResourceString("CommandLineProductActivationNoAvailableSlots"), product.GetString(ProductInfoString.ProductName));
					else
						message = string.Format(LicenseHelper.GetResourceString("ProductActivationNoAvailableSlots"), product.GetString(ProductInfoString.ProductName), product.GetString(ProductInfoString.BuyNowPageAddress));

					activateManually = false;
					code = d.ActivationErrorCode.NoAvailableSlots;
				}
				else if (ce.Name == "InvalidLicenseNumber")
				{
					message = LicenseHelper.GetResourceString("ProductActivationInvalidLicenseNumber");
					code = d.ActivationErrorCode.InvalidLicenseNumber;
				}
				else if (ce.Name == "InvalidActivationKey")
				{
					message = LicenseHelper.GetResourceString("ProductActivationInvalidLicenseNumber");
					code = d.ActivationErrorCode.InvalidActivationKey;
				}
				else if (ce.Name == "InvalidVersion")
				{
					message = string.Format(LicenseHelper.GetResourceString("ProductActivationInvalidVersion"), product.Version);
					code = d.ActivationErrorCode.VersionMissmatch;
				}
				else if (ce.Name == "NoMasterKey")
				{
					message = LicenseHelper.GetResourceString("ProductActivationNoMasterKey");
					code = d.ActivationErrorCode.NoMasterKey;
				}
				else if (ce.Name == "ExpiredLicenseNumber")
				{
					message = LicenseHelper.GetResourceString("ProductActivationExpiredLicenseNumber");
					code = d.ActivationErrorCode.ExpiredLicenseNumber;
				}
				else
				{
					message = "Error code: " + ce.Name;
					code = d.ActivationErrorCode.Unknown;
				}
			}

			return new ActivationResult()
			{
				CanActivateManually = activateManually,
				ErrorMessage = message,
				ErrorCode = code
			};
		}

		private static bool IsMainProduct(IProductInfo product, IProductInfo productItem)
		{
			return string.Compare(product.GetString(ProductInfoString.ProductCode), productItem.GetString(ProductInfoString.ProductCode), true) == 0;
		}
	}
}
