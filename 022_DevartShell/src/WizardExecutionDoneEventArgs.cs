namespace Devart.Shell
{
	using System;

	/// <summary>
	/// Event argument for <see cref="Wizard.ExecutionDone"/> event.
	/// </summary>
	public class WizardExecutionDoneEventArgs : EventArgs
	{
		private bool close;
		private Exception exception;

		/// <summary>
		/// Defaults to no exception and keeping the wizard open.
		/// </summary>
		public WizardExecutionDoneEventArgs() 
			: this(null, false)
		{
		}

		/// <summary>
		/// Either argument may be null or false; receivers check Exception for null to tell success
		/// from failure.
		/// </summary>
		public WizardExecutionDoneEventArgs(Exception exception, bool close)
		{
			this.close = close;
			this.exception = exception;
		}

		/// <summary>
		/// Specifies if we should close the wizard when the execution step is done.
		/// </summary>
		public bool Close
		{
			get { return close; }
		}

		/// <summary>
		/// Exception that occured during the execution (if any).
		/// </summary>
		public Exception Exception
		{
			get { return exception; }
		}
	}
}
