using System;
using Devart.Shell;

namespace Devart.SytaTor
{
	/// <summary>
	/// Published by the editor before it runs a script; a handler may set CancelExecution.
	/// </summary>
	public class BeforeScriptExecuteEventArgs : EventArgs
	{
		public string Text { get; set; }

		public Guid CategoryId { get; set; }

		public Guid ProviderId { get; set; }

		public string Database { get; set; }

		public string Server { get; set; }

		public bool CancelExecution { get; set; }
	}

	public class BeforeScriptExecuteEvent : CompositePresentationEventWithSender<BeforeScriptExecuteEventArgs>
	{
	}
}
