using System;

namespace Devart.Shell
{
	/// <summary>
	/// Provides data for the <see cref="ISearchService.FindReplaceParameterChanged"/> event.
	/// </summary>
	public class FindReplaceParametersChangedEventArgs : EventArgs
	{
		/// <summary>
		/// Creates an instance of <see cref="FindReplaceParametersChangedEventArgs"/>.
		/// </summary>
		/// <param name="restartNeeded">Whether the search have to be restared.</param>
		public FindReplaceParametersChangedEventArgs(bool restartNeeded)
		{
			// Fixed at construction, so every handler of one event sees the same restart flag.
			RestartNeeded = restartNeeded;
		}

		/// <summary>
		/// Whether the search have to be restarted.
		/// </summary>
		public bool RestartNeeded { get; private set; }
	}
}
