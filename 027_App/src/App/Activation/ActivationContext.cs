/*
 * Holds the state of one activation attempt: product info, activation key, an activated flag and a
 * WinForms dialog result. Each is a plain get/set pair with no checks, and unset fields keep their
 * defaults (null, false, DialogResult.None). ActivationContextEvent carries this type as its
 * payload.
 */
using Devart.Shell;

namespace App.Activation
{
	internal class ActivationContext
    {
		public ActivationContext() {}

		private IProductInfo productInfo;
		private string activationKey;
		private bool activated;
		private System.Windows.Forms.DialogResult dialogResult;

		public IProductInfo GetProductInfo()
		{
			return productInfo;
		}

		public void SetProductInfo(IProductInfo value)
		{
			productInfo = value;
		}

		public string ActivationKey
		{
			get
			{
				return activationKey;
			}
			set
			{
				activationKey = value;
			}
		}

		public bool GetActivated()
		{
			return activated;
		}

		public void SetActivated(bool value)
		{
			activated = value;
		}

		public System.Windows.Forms.DialogResult GetDialogResult()
		{
			return dialogResult;
		}

		public void SetDialogResult(System.Windows.Forms.DialogResult value)
		{
			dialogResult = value;
		}
	}
}
