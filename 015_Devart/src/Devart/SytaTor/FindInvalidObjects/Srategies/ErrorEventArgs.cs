/*
 * Event data carrying one error message, set once in the constructor and read-only afterwards.
 */
using System;

namespace Devart.SytaTor.FindInvalidObjects.Srategies
{
	public class ErrorEventArgs : EventArgs
	{
		private string errorMessage;

		public ErrorEventArgs(string errorMessage)
		{
			this.errorMessage = errorMessage;
		}

		public string ErrorMessage
		{
			get
			{
				return this.errorMessage;
			}
		}
	}
}
