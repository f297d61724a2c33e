namespace Devart.SytaTor.SchemaTools
{
	using System.Collections.Generic;
	using Devart.SytaTor;
	using Devart.Shell;
	using Devart.SytaTor.SchemaTools.CopyDatabase.Automation;

	/// <summary>
	/// Receives text in chunks; EndWriting marks the end of the stream.
	/// The buffered file stream hands its filled buffers here (a file's text writer, or the dynamic buffer that a database
	/// copy reads from).
	/// </summary>
	internal interface IBufferedFileStreamWriter
	{
		void Write(char[] buffer, int index, int count);
		void EndWriting();
	}

	internal interface ICopyDatabasesComponents
	{
		void SetSourceConnection(IDataConnection connection, IEnumerable<string> databases);
		void SetTargetConnection(IDataConnection connection);
	}

	/// <summary>
	/// Receives progress for each source database while a copy runs.
	/// </summary>
	internal interface CopyDatabasesProgressReporter
	{
		void OnProgress(CopyDatabaseItemModel source, CopyDatabaseProgressInfo progress);
	}

	/// <summary>
	/// Receives errors for each source database, tagged by category.
	/// </summary>
	internal interface IExport
	{
		void ReportError(CopyDatabaseItemModel source, ErrorCategory errorCategory, string errorMessage);
	}
}
