namespace Devart.Shell.DocumentHistory
{
	using System;
	using System.Collections.Generic;
	using System.Runtime.InteropServices;

	/// <summary>
	/// The document history as the module, the tool window and the host see it: whether restoring is on, the
	/// documents closed in this run, and a backup or restore of the current session.
	/// </summary>
	[Guid("CF53510A-7CF6-4AAF-9596-8925955A4CEE")]
	internal interface IDocumentHistoryService
	{
		event EventHandler EnabledChanged;

		bool Enabled { get; }

		bool Restoring { get; }

		IEnumerable<DocumentInfo> ClosedDocuments { get; }

		void Backup();

		void Restore();

		void StartCollectHistory();

		void StopCollectHistory();
	}
}
