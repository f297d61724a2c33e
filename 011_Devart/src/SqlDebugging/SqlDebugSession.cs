/*
 * Adapts the generic debug target session to SQL Server. It hooks connection and command events
 * when they are set up and unhooks them on close or cancel. Server info messages, lost connections
 * and completed statements become debug error events. Info message lines are shifted by the
 * current statement's position so they point back into the script. The connection's user-error
 * flag is saved on initialization and put back on close, so these two calls come in pairs.
 */
using System;
using System.Collections.Generic;
using Devart.Common;
using Devart.Data.SqlServer;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.Debugger;
using Devart.SytaTor.Debugger.SqlServer;
using Devart.Shell.Debugger;
using Shell = Devart.Shell;

namespace SqlDebugging
{
	internal class SqlDebugSession : TargetSession
	{
		/// <summary>
		/// Holds the connection's flag value from before initialization so that CloseConnection can
		/// restore it.
		/// </summary>
		private bool initialFireInfoMessageEventOnUserErrorsProperty;

		#region Constructors

		public SqlDebugSession(DebugContext context, DebugUtils utils): base(context, true, utils)
		{
		}

		#endregion

		#region Override methods

		protected override void InitializeConnection()
		{
			base.InitializeConnection();
			SqlConnection sqlConnection = connection as SqlConnection; 
			if (sqlConnection != null)
			{
				initialFireInfoMessageEventOnUserErrorsProperty =
					sqlConnection.FireInfoMessageEventOnUserErrors;
				sqlConnection.FireInfoMessageEventOnUserErrors = true;
				sqlConnection.ConnectionLost += OnConnectionLost;
				sqlConnection.InfoMessage += OnInfoMessageReceived;
			}
		}

		protected override void CloseConnection()
		{
			SqlConnection sqlConnection = connection as SqlConnection;
			if (sqlConnection != null)
			{
				sqlConnection.FireInfoMessageEventOnUserErrors =
					initialFireInfoMessageEventOnUserErrorsProperty;
				sqlConnection.ConnectionLost -= OnConnectionLost;
				sqlConnection.InfoMessage -= OnInfoMessageReceived;
			}
			base.CloseConnection();
		}

		protected override void InitializeCommand()
		{
			base.InitializeCommand();
			SqlCommand sqlCommand = command as SqlCommand;
			if (sqlCommand != null)
			{
				sqlCommand.StatementCompleted += OnStatementCompleted;
			}
		}

		protected override void CancelCommand()
		{
			SqlCommand sqlCommand = command as SqlCommand;
			if (sqlCommand != null)
			{
				sqlCommand.StatementCompleted -= OnStatementCompleted;
			}
			base.CancelCommand();
		}

		public override object GetSessionId()
		{
			// @@spid returns the server process id of the connection that runs utilCommand.
			utilCommand.CommandText = "SELECT @@spid;";
			return utilCommand.ExecuteScalar();
		}

		protected override IDbScript CreateScript()
		{
			SqlScript result = new SqlScript();
			result.CommandTimeout = 0;
			return result;
		}

		protected override void DeriveParameters(System.Data.IDbCommand dbCommand)
		{
			// The cast requires a SqlCommand; any other command type throws InvalidCastException.
			SqlCommandBuilder.DeriveParameters((SqlCommand)dbCommand);
		}

		#endregion

		#region Event handlers

		private void OnConnectionLost(object sender, ConnectionLostEventArgs e)
		{
			OnError(new DebugErrorEventArgs(DebugErrorType.Fatal, e.Exception));
		}

		private Shell.Error CreateError(Shell.ErrorCategory category, string message, int line, int column)
		{
			// Start and end are the same point, so the span marks a single position.
			Shell.TextSpan span = new Shell.TextSpan(column, line, column, line);
			return new Shell.Error(null, category, message, null, span);
		}


		private void OnInfoMessageReceived(object sender, SqlInfoMessageEventArgs e)
		{
			List<Shell.IError> errors = new List<Shell.IError>();
			foreach (SqlError error in e.Errors)
			{
				// Severity class 10 and below becomes a warning, and 11 and above becomes an
				// error, so class 16 gives Error.
				Shell.ErrorCategory category = error.Class < 11 ? Shell.ErrorCategory.Warning : Shell.ErrorCategory.Error;
				int line = 1;
				int column = 1;
				if(string.IsNullOrEmpty(error.Procedure))
				{
					line = error.LineNumber;
					if (currentStatement != null)
					{
						line = line + currentStatement.Line;
						column = column + currentStatement.Column;
					}
				}
				errors.Add(CreateError(category, error.Message, line, column));
			}
			OnError(new DebugErrorEventArgs(DebugErrorType.Debug, errors));
		}

		private void OnStatementCompleted(object sender, System.Data.StatementCompletedEventArgs e)
		{
			OnBatchExecutionComplete(new Shell.Core.Interfaces.Services.Debugger.BatchExecutedEventArgs(
				currentStatement, command, e.RecordCount, currentResultSet));
			// Cleared so that a later statement's completion does not pass this result set again.
			currentResultSet = null;

			// Adds a warning with the affected-record count, placed one past the statement's line
			// and column.
			Shell.Error error = CreateError(Shell.ErrorCategory.Warning, 
				String.Format(DebuggerSR.RecordsAffected, e.RecordCount),
				currentStatement.Line + 1, currentStatement.Column + 1);

			OnError(new DebugErrorEventArgs(DebugErrorType.Debug, new List<Shell.IError>(new Shell.IError[] { error })));
		}

		#endregion

		protected override IDebugQueryResultsReader CreateQueryResultsReader(System.Data.IDataReader dataReader)
		{
			// The cast requires a DbDataReaderBase; any other reader throws InvalidCastException.
			return new SqlServerQueryResultsReader((DbDataReaderBase)dataReader);
		}
	}
}
