/*
 * ShowDialog displays nothing. It runs the model's manual activation command with a null parameter
 * and returns OK whatever happens; Dispose releases nothing.
 */
using System;

namespace App.Dialogs
{
	internal class ActivationDialog : Ui.Dialogs.ILicenseDialog, IDisposable
	{
		private ProductActivation.ActivationViewModel Model;

		public ActivationDialog(ProductActivation.ActivationViewModel model)
		{
			Model = model;
		}

		public void Dispose()
		{
		}

		public System.Windows.Forms.DialogResult ShowDialog(
			System.Windows.Forms.IWin32Window owner)
		{
			Model.GetManualActivationCommand().Execute(null);

			return System.Windows.Forms.DialogResult.OK;
		}
	}
}
