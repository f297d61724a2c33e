using System;
using System.Collections.Generic;

namespace Devart.Shell
{
	/// <summary>
	/// Contains information about error list message.
	/// </summary>
	public class ErrorListEventArgs : EventArgs
	{
		private IList<IError> errors;
		/// <summary>
		/// Creates information about error list message
		/// </summary>
		/// <param name="errors">Error list with information about particular errors</param>
		public ErrorListEventArgs(IList<IError> errors)
		{
			// The list is shared, not copied, so handlers see later changes made by the sender and
			// may change it themselves.
			this.errors = errors;
		}

		/// <summary>
		/// Error list with information about particular errors.
		/// </summary>
		public IList<IError> Errors
		{
			get { return errors; }
		}
	}
}
