using System;

namespace Devart.Shell
{
	/// <summary>
	/// Event argument for <see cref="IWizard.ButtonsChanged"/> event.
	/// </summary> 
	public class WizardButtonsChangeEventArgs : EventArgs
	{
		private WizardButtons buttons;
		private bool enabled;

		/// <summary>
		/// One event can change several buttons at once, since Buttons may hold more than one flag,
		/// and they all get the same enabled state.
		/// </summary>
		public WizardButtonsChangeEventArgs(WizardButtons buttons, bool enabled)
		{
			this.buttons = buttons;
			this.enabled = enabled;
		}

		/// <summary>
		/// Wizard buttons that should be changed ([Back], [Cancel] and/or [Next]).
		/// </summary>
		public WizardButtons Buttons
		{
			get { return buttons; }
		}

		/// <summary>
		/// Enables or disables the specified buttons.
		/// </summary>
		public bool Enabled
		{
			get { return enabled; }
		}
	}
}
