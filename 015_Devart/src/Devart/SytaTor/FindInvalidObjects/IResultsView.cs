using Devart.SytaTor.Controls;
using Devart.SytaTor.FindInvalidObjects.Models;

namespace Devart.SytaTor.FindInvalidObjects
{
	/// <summary>
	/// IsBusy is read-only here; the view decides when it is busy.
	/// </summary>
	internal interface IResultsView
	{
		bool IsBusy { get; }

		/// <summary>
		/// Shows the progress.
		/// </summary>
		/// <param name="progress">The progress.</param>
		void ShowProgress(ProgressControl progress);

		/// <summary>
		/// Hides the progress.
		/// </summary>
		void HideProgress();

		void AddResult(InvalidObjectModel e);
	}
}
