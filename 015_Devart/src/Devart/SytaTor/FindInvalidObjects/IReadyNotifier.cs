using System;

using Devart.Shell;

namespace Devart.SytaTor.FindInvalidObjects
{
	/// <summary>
	/// Passes readiness data to subscribers of Ready.
	/// </summary>
	internal interface IReadyNotifier
	{
		/// <summary>
		/// Called when [ready].
		/// </summary>
		/// <param name="e">The <see cref="ReadyEventData"/> instance containing the event data.</param>
		void OnReady(ReadyEventData e);

		event EventHandler<EventArgs<ReadyEventData>> Ready;
	}
}
