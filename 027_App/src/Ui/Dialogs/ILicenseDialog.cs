/*
 * Declares a disposable dialog that is shown over an owner window.
 */
using System;

namespace Ui.Dialogs
{
	internal interface ILicenseDialog : IDisposable
	{
		System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.IWin32Window owner);
    }
}
