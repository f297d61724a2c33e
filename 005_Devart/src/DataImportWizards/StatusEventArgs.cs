/*
 * Immutable event payload that carries an active flag, a validity flag and a status message, all
 * set once through the constructor.
 */
using System;

namespace DataImportWizards
{
	internal class StatusEventArgs : EventArgs
	{
		private bool isActive;
		private bool isValid;
		private string statusMessage;
		public StatusEventArgs(bool isActive, string statusMessage, bool isValid)
		{
			this.SetIsActive(isActive);
			this.SetStatusMessage(statusMessage);
			this.SetIsValid(isValid);
		}
		public bool GetIsActive()
		{
			return this.isActive;
		}
		private void SetIsActive(bool value)
		{
			this.isActive = value;
		}
		public bool GetIsValid()
		{
			return this.isValid;
		}
		private void SetIsValid(bool value)
		{
			this.isValid = value;
		}
		public string GetStatusMessage()
		{
			return this.statusMessage;
		}
		private void SetStatusMessage(string value)
		{
			this.statusMessage = value;
		}
	}
}
