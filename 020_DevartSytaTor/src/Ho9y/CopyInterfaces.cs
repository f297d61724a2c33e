namespace Ho9y
{
	using System.Collections.Generic;
	using Devart.SytaTor;
	using Devart.Shell;

	/// <summary>
	/// Receives text in chunks; EndWriting marks the end of the stream.
	/// </summary>
	internal interface BoQB
	{
		void Write(char[] buffer, int index, int count);
		void EndWriting();
	}

	internal interface GoZD
	{
		void SetSourceConnection(IDataConnection connection, IEnumerable<string> databases);
		void SetTargetConnection(IDataConnection connection);
	}

	/// <summary>
	/// Receives progress for each source database while a copy runs.
	/// </summary>
	internal interface Pol1
	{
		void OnProgress(Lolp source, Loln progress);
	}

	/// <summary>
	/// Receives errors for each source database, tagged by category.
	/// </summary>
	internal interface molg
	{
		void ReportError(Lolp source, ErrorCategory errorCategory, string errorMessage);
	}
}
