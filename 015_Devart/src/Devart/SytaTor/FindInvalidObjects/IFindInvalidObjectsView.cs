using System.ComponentModel;

using Devart.SytaTor.Controls;

namespace Devart.SytaTor.FindInvalidObjects
{
	/// <summary>
	/// Synchronizes through ISynchronizeInvoke so callers can marshal to the view's thread.
	/// </summary>
	internal interface IFindInvalidObjectsView : ISynchronizeInvoke
	{
		bool CanAnalyze { get; set; }

		bool CanGenerateScript { get; set; }

		/// <summary>
		/// Called when [ready].
		/// </summary>
		/// <param name="message">The message.</param>
		void OnReady(string message);

		/// <summary>
		/// Shows the progress.
		/// </summary>
		/// <param name="progress">The progress.</param>
		void ShowProgress(ProgressControl progress);

		/// <summary>
		/// Hides the progress.
		/// </summary>
		void HideProgress();
	}
}
