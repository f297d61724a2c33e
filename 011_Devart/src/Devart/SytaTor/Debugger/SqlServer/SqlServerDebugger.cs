/*
 * SQL Server debug session built on TargetSession. It hooks events of the ADP connection and
 * command and turns lost connections, server info messages and statement completions into debugger
 * error and batch events. The hooks come in pairs: InitializeConnection subscribes and
 * CloseConnection unsubscribes, and InitializeCommand and CancelCommand do the same. Message
 * positions are shifted by currentStatement, which is shared with the base session.
 */
using System;
using System.Collections.Generic;
using System.Data;
using ADP = Devart.Data.SqlServer;

using Devart.SytaTor.Debugger;
using Devart.Shell;
using Devart.Shell.Debugger;
using Devart.Shell.Common;

namespace Devart.SytaTor.Debugger.SqlServer
{
    internal class SqlServerDebugger : TargetSession
    {
        /// <summary>
        /// Holds the connection's FireInfoMessageEventOnUserErrors value from before
        /// InitializeConnection, so that CloseConnection can put it back.
        /// </summary>
        bool orig = false;
        public SqlServerDebugger(DebugContext debugContext, DebugUtils utils)
            : base(debugContext, true, utils)
        {
        }

        protected override void InitializeConnection()
        {
            base.InitializeConnection();

            var sqlConnection = connection as ADP.SqlConnection;
            if (sqlConnection != null)
            {
                // The old value is saved before it is overwritten. Calling InitializeConnection
                // twice without a close in between would save true here.
                orig = sqlConnection.FireInfoMessageEventOnUserErrors;
                sqlConnection.FireInfoMessageEventOnUserErrors = true;
                sqlConnection.ConnectionLost += SqlConnection_ConnectionLost;
                sqlConnection.InfoMessage += sqlConnection_InfoMessage;
            }
        }

        protected override void CloseConnection()
        {
            var sqlConnection = connection as ADP.SqlConnection;
            if (sqlConnection != null)
            {
                // The setting is restored and the handlers are removed before the base class
                // closes the connection. A reused connection therefore does not keep firing into
                // this session.
                sqlConnection.FireInfoMessageEventOnUserErrors = orig;
                sqlConnection.ConnectionLost -= SqlConnection_ConnectionLost;
                sqlConnection.InfoMessage -= sqlConnection_InfoMessage;
            }

            base.CloseConnection();
        }

        protected override void InitializeCommand()
        {
            base.InitializeCommand();

            var sqlCommand = command as ADP.SqlCommand;
            if (sqlCommand != null)
            {
                // Each completed statement triggers sqlCommand_StatementCompleted, which reports
                // the batch result and its records-affected message.
                sqlCommand.StatementCompleted += sqlCommand_StatementCompleted;
            }
        }

        protected override void CancelCommand()
        {
            var sqlCommand = command as ADP.SqlCommand;
            if (sqlCommand != null)
            {
                // The handler is removed before the base cancels, so a late StatementCompleted is
                // not reported for a cancelled command.
                sqlCommand.StatementCompleted -= sqlCommand_StatementCompleted;
            }

            base.CancelCommand();
        }

        public override object GetSessionId()
        {
            // Runs on utilCommand, not on the debugged command. @@spid returns the server session
            // id of this connection.
            this.utilCommand.CommandText = "SELECT @@spid;";
            return utilCommand.ExecuteScalar();
        }

        protected override Data.IDbScript CreateScript()
        {
            ADP.SqlScript sqlScript = new ADP.SqlScript();
            // A timeout of 0 means no limit, so a script paused in the debugger is not cut off by
            // a timeout.
            sqlScript.CommandTimeout = 0;
            return sqlScript;
        }

        protected override void DeriveParameters(IDbCommand command)
        {
            // The cast means only ADP.SqlCommand instances are accepted; any other command throws
            // InvalidCastException.
            ADP.SqlCommandBuilder.DeriveParameters((ADP.SqlCommand)command);
        }

        private void SqlConnection_ConnectionLost(object sender, Devart.Common.ConnectionLostEventArgs e)
        {
            // A lost connection is reported as a single Generic error that carries the library's
            // exception.
            OnError(new DebugErrorEventArgs(DebugErrorType.Generic, e.Exception));
        }
        private Shell.Error CreateError(ErrorCategory errorCategory, string errorMessage, int line, int col)
        {
            // The same column and line are passed as both the start and the end of the span.
            var pos = new TextSpan(col, line, col, line);
            return new Shell.Error(null, errorCategory, errorMessage, null, pos);
        }
        void sqlConnection_InfoMessage(object sender, ADP.SqlInfoMessageEventArgs e)
        {
            var list = new List<IError>();
            foreach (ADP.SqlError sqlError in e.Errors)
            {
                // Severity classes below 11 count as messages and the rest as warnings; for
                // example, Class 10 gives Message and Class 16 gives Warning.
                ErrorCategory errorCategory = sqlError.Class < 11 ? ErrorCategory.Message : ErrorCategory.Warning;
                int line = 1, col = 1;
                if (string.IsNullOrEmpty(sqlError.Procedure))
                {
                    line = sqlError.LineNumber;
                    if (currentStatement != null)
                    {
                        line += currentStatement.Line;
                        col += currentStatement.Column;
                    }
                }

                list.Add(CreateError(errorCategory, sqlError.Message, line, col));
            }

            // All errors from one InfoMessage event are reported together as a single Info event.
            OnError(new DebugErrorEventArgs(DebugErrorType.Info, list));
        }

        void sqlCommand_StatementCompleted(object sender, StatementCompletedEventArgs e)
        {
            // The result set collected for this statement goes out with the batch event and is
            // then cleared, so the next statement starts without one.
            OnBatchExecutionComplete(new Shell.Core.Interfaces.Services.Debugger.BatchExecutedEventArgs(currentStatement, command, e.RecordCount, currentResultSet));
            currentResultSet = null;
            Error error = CreateError(ErrorCategory.Message, string.Format(DebuggerSR.RecordsAffected, e.RecordCount),
                currentStatement.Line + 1, currentStatement.Column + 1);
            OnError(new DebugErrorEventArgs(DebugErrorType.Info, new List<IError> { error }));
        }

        protected override IDebugQueryResultsReader CreateQueryResultsReader(System.Data.IDataReader reader)
        {
            // The cast requires the provider's reader to derive from DbDataReaderBase.
            return new SqlServerQueryResultsReader((Devart.Common.DbDataReaderBase)reader);
        }
    }
}
