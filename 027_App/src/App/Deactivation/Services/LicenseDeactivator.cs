/*
 * Deactivates licenses by deleting a product's local license files and asking the licensing
 * service to release each one. For the given product it collects the distinct ids found in
 * matching file names, deletes each file and calls the server. When a local activation config
 * exists, every catalog product is then handled the same way, but locally only. Failures become
 * per-id results rather than exceptions, apart from cancellation.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Devart.Shell;
using System.Text.RegularExpressions;
using LicenseActivation;
using LicenseCore;
using LicenseFiles;
using Licensing.Catalog;
using Licensing.Products;
using Licensing.Services;
using LicensingServices;

namespace App.Deactivation.Services
{
	internal class LicenseDeactivator : IProductCatalog
	{
		public LicenseDeactivator() {}

		/// <summary>
		/// Always returns at least one entry, because the single-product pass reports
		/// NoLicenseToDeactivate when no files match; catalog entries are appended after it.
		/// </summary>
		public IProductContext[] LoadProducts(LicenseManager2 licensingInformation, IProductInfo product, string localPath, string licenseGuid, CancellationToken cancellationToken)
		{
			var results = new List<DeactivationResult>();
			results.AddRange(DeactivateSingleProductFromDirectory(licensingInformation, product, localPath, licenseGuid, cancellationToken));

			if (!string.IsNullOrEmpty(licensingInformation.GetActivationConfig()) && File.Exists(licensingInformation.GetActivationConfig()))
			{
				results.AddRange(DeactivateAllProducts(licensingInformation, product, localPath, licenseGuid, cancellationToken));
			}

			return results.ToArray();
		}

		/// <summary>
		/// deactivateOnServer is false for catalog products, so those products only lose their
		/// local files.
		/// </summary>
		private DeactivationResult[] DeactivateSingleProductFromDirectory(LicenseManager2 licensingInformation, IProductInfo product, 
			string localPath, string licenseGuid, CancellationToken cancellationToken, bool deactivateOnServer = true)
		{
			var licenses = GetAvailableLicenses(licensingInformation, product);
			var results = new List<DeactivationResult>();

			if (licenses.Length == 0)
			{
				var result = new DeactivationResult(product, string.Empty);
				result.ErrorCode = cy.LicenseErrorKind.NoLicenseToDeactivate;
				result.ErrorMessage = GetErrorMessage(cy.LicenseErrorKind.NoLicenseToDeactivate, null);
				results.Add(result);

				return results.ToArray();
			}

			foreach (var hardwareId in licenses)
			{
				// A cancellation caught from the server call below is swallowed and only surfaces
				// here on the next id. Cancelling during the last id therefore ends normally.
				cancellationToken.ThrowIfCancellationRequested();

				var result = new DeactivationResult(product, hardwareId);
				results.Add(result);

				// The local file is deleted before the server call and regardless of its outcome;
				// a server error then overwrites any delete error in the same result.
				DeleteLicense(product, result);

				if (deactivateOnServer)
				{
					try
					{
						var trialProvider = new LicenseServiceClient();
						trialProvider.DeactivateLicense(licensingInformation, product, localPath, hardwareId, licenseGuid, cancellationToken);
					}
					catch (br.LicenseException ex)
					{
						if (!(ex.InnerException is OperationCanceledException))
						{
							result.ErrorCode = ToDeactivationResult(ex);
							result.ErrorMessage = GetErrorMessage(result.ErrorCode, ex);
						}
					}
				}
			}

			return results.ToArray();
		}

		/// <summary>
		/// Several files with the same id yield one entry, and files with no id are skipped.
		/// </summary>
		private string[] GetAvailableLicenses(LicenseManager2 licensingInformation, IProductInfo product)
		{
			var licenseFolder = licensingInformation.GetLicenseFolder();
			var searchKey = LicenseHelper.BuildVersionKey(product) + "*";
			var licenseFiles = Directory.GetFiles(licenseFolder, searchKey);

			HashSet<string> guids = new HashSet<string>();
			foreach (var file in licenseFiles)
			{
				string guid = GetGuidFromFileName(file);
				if (guid != null)
					guids.Add(guid);
			}

			return guids.ToArray();
		}


		/// <summary>
		/// Returns the first run of six dash-separated groups of four uppercase hex digits, such as
		/// AB12-CD34-EF56-0123-4567-89AB, or null. Lowercase hex does not match.
		/// </summary>
		private static string GetGuidFromFileName(string fileName)
		{
			string guidRegExPattern = @"([0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4})";
			var match = Regex.Match(fileName, guidRegExPattern);
			if (!match.Success)
				return null;

			return match.Groups[1].Value;
		}

		private DeactivationResult[] DeactivateAllProducts(LicenseManager2 licensingInformation, IProductInfo product, 
			string localPath, string licenseGuid, CancellationToken cancellationToken)
		{
			var results = new List<DeactivationResult>(16);
			var ext = ProductCatalog.LoadFromFile(licensingInformation.GetActivationConfig());
			if (ext != null && ext.GetProducts() != null)
			{
				foreach (var productItem in ext.GetProducts())
				{
					results.AddRange(DeactivateSingleProductFromDirectory(licensingInformation, productItem, 
						localPath, licenseGuid, cancellationToken, false));
				}
			}

			return results.ToArray();
		}

		
		/// <summary>
		/// File errors are recorded rather than thrown, so the remaining ids are still processed; a
		/// missing file counts as success.
		/// </summary>
		private void DeleteLicense(IProductInfo product, DeactivationResult result)
		{
			var licenseFile = LicenseFileHelper.GetLicenseFilePath(product, result.HardwareId);
			try
			{
				if (File.Exists(licenseFile))
				{
					File.Delete(licenseFile);
				}
			}
			catch (Exception ex)
			{
				result.ErrorCode = ToDeactivationResult(ex);
				result.ErrorMessage = GetErrorMessage(result.ErrorCode, ex);
			}
		}


		/// <summary>
		/// Direct IO or access errors are checked before the transport inner exception and the
		/// LicenseException code name; anything unmatched maps to Unknown.
		/// </summary>
		private static cy.LicenseErrorKind ToDeactivationResult(Exception ex)
		{
			if (ex is IOException || ex is UnauthorizedAccessException)
				return cy.LicenseErrorKind.CanNotDeleteLicenseFile;

			if (ex.InnerException is System.ServiceModel.ProtocolException || ex.InnerException is System.ServiceModel.EndpointNotFoundException)
				return cy.LicenseErrorKind.ConnectionFailed;

			var lce = ex as br.LicenseException;
			if (lce != null)
			{
				if (lce.ErrorCode == null || lce.ErrorCode.Name == "Unknown")
				{
					return cy.LicenseErrorKind.Unknown;
				}

				if (lce.ErrorCode.Name == "NoLicenseToDeactivate")
				{
					return cy.LicenseErrorKind.NoLicenseToDeactivate;
				}
			}

			return cy.LicenseErrorKind.Unknown;
		}

		/// <summary>
		/// Kinds that reach the default branch use the exception's message, so they need a non-null
		/// exception; the one caller that passes null passes NoLicenseToDeactivate.
		/// </summary>
		private static string GetErrorMessage(cy.LicenseErrorKind errorCode, Exception exception)
		{
			string message;

			switch (errorCode)
			{
				case cy.LicenseErrorKind.Valid:
					message = string.Empty;
					break;
				case cy.LicenseErrorKind.NoLicenseToDeactivate:
					message = LicenseHelper.GetResourceString("ProductDeactivationNoLicenseToDeactivate");
					break;
				case cy.LicenseErrorKind.ConnectionFailed:
					message = LicenseHelper.GetResourceString("ProductActivationCannotFindServer");
					break;
				default:
					message = exception.Message;
					break;
			}

			return message;
		}
	}
}
