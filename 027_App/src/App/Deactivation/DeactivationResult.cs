/*
 * Records the outcome of deactivating one hardware id. The product and hardware id are fixed at
 * construction, while LicenseDeactivator fills in the error kind and message when a step fails.
 */
using Devart.Shell;
using Licensing.Products;

namespace App.Deactivation
{
	internal class DeactivationResult : IProductContext
	{
		private readonly IProductInfo product;
		/// <summary>
		/// Starts as Valid, so a result reports success unless a delete or server step overwrites
		/// it.
		/// </summary>
		private cy.LicenseErrorKind errorCode = cy.LicenseErrorKind.Valid;
		private string errorMessage;
		private readonly string hardwareId;

		public DeactivationResult(IProductInfo product, string hardwareId)
		{
			this.product = product;
			this.hardwareId = hardwareId;
		}

		public IProductInfo Product
		{
			get
			{
				return product;
			}
		}

		public cy.LicenseErrorKind ErrorCode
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

		public string HardwareId
		{
			get
			{
				return hardwareId;
			}
		}
	}
}
