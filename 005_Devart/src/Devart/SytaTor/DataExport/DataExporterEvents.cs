using System;

namespace Devart.SytaTor.DataExport
{
	public class RowExportEventArgs : EventArgs
	{
		#region Fields
		
		private RowExportAction action;
		private object[] values;
		private int rowNumber;
		
		#endregion

		#region Ctors

		/// <summary>
		/// Initializes a new instance of the <see cref="RowExportEventArgs"/> class.
		/// </summary>
		/// <param name="values">The values.</param>
		/// <param name="rowNumber">The rowNumber.</param>
		public RowExportEventArgs(object[] values, int rowNumber)
		{
			Values = values;
			RowNumber = rowNumber;
		}
		
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the action.
		/// </summary>
		/// <value>The action.</value>
		public RowExportAction Action
		{
			get { return action; }
			set { action = value; }
		}

		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>The values.</value>
		public object[] Values
		{
			get { return values; }
			private set { values = value; }
		}

		/// <summary>
		/// Gets the rowNumber.
		/// </summary>
		/// <value>The rowNumber.</value>
		public int RowNumber
		{
			get { return rowNumber; }
			private set { rowNumber = value; }
		}

		#endregion
	}

	public class RowErrorEventArgs : EventArgs
	{
		#region Fields
		
		private object[] values;
		private Exception exception;
		/// <summary>
		/// Defaults to Ignore, so a handler that leaves Action unset skips the failed row.
		/// </summary>
		private RowErrorAction action = RowErrorAction.Ignore;
		private bool allowRetry;
		
		#endregion

		#region Ctors

		/// <summary>
		/// Internal callers always allow a retry.
		/// </summary>
		internal RowErrorEventArgs(object[] values, Exception exception)
			: this(values, exception, true)
		{ }

		public RowErrorEventArgs(object[] values, Exception exception, bool allowRetry)
		{
			this.values = values;
			this.exception = exception;
			this.allowRetry = allowRetry;
		}
		#endregion

		#region Properties

		/// <summary>
		/// Gets or sets the action.
		/// </summary>
		/// <value>The action.</value>
		public RowErrorAction Action
		{
			get { return action; }
			set { action = value; }
		}

		/// <summary>
		/// Gets the allow retry.
		/// </summary>
		/// <value>The allow retry.</value>
		public bool AllowRetry
		{
			get { return allowRetry; }
		}

		/// <summary>
		/// Gets the exception.
		/// </summary>
		/// <value>The exception.</value>
		public Exception Exception
		{
			get { return exception; }
		}

		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>The values.</value>
		public object[] Values
		{
			get { return values; }
		}

		#endregion
	}

	public class ExportFinishedEventArgs : EventArgs
	{
		#region Fields
		
		private bool canceled;
		private Exception failException;
		private int exportedRecordsCount;
		
		#endregion

		#region Ctors

		/// <summary>
		/// The exception is null when the export did not fail.
		/// </summary>
		internal ExportFinishedEventArgs(bool canceled, Exception failException, int exportedRecordCount)
		{
			this.canceled = canceled;
			this.failException = failException;
			this.exportedRecordsCount = exportedRecordCount;
		}
		
		#endregion

		#region Properties

		public int ExportedRecordsCount
		{
			get { return exportedRecordsCount; }
		}

		public bool Canceled
		{
			get { return canceled; }
		}

		public Exception FailException
		{
			get { return failException; }
		}

		#endregion
	}
}
