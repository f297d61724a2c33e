using System;

namespace Devart.SytaTor.DataImport
{
	/// <summary>
	/// An error of an import (Import.Error and the log's LogError): the exception, the statement that was running, the
	/// column and the zero-based row (-1: none). The handler answers through ErrorAction; CanIgnore and CanRetry tell it
	/// which answers the import takes.
	/// </summary>
	public class ErrorEventArgs : EventArgs
	{
		public ErrorEventArgs(Exception exception, bool canRetry, string sql, string columnName = null, int row = -1)
		{
			Exception = exception;
			CanRetry = canRetry;
			Sql = sql;
			ColumnName = columnName;
			Row = row;
		}

		public Exception Exception { get; }

		public string Sql { get; }

		public string ColumnName { get; }

		public int Row { get; }

		public bool CanRetry { get; }

		public bool CanIgnore { get; set; } = true;

		/// <summary>Abort until the handler answers otherwise.</summary>
		public ErrorAction ErrorAction { get; set; } = ErrorAction.Abort;
	}
}
