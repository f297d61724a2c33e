/*
 * Manages the database connection and command for one debugger session. Connect, under a lock,
 * gets a connection (a new one, or a locked shared one), binds a command to it and opens it.
 * Disconnect cancels the command and then closes or unlocks the connection. The execute helpers
 * run SQL and trace failures instead of throwing. The trace helpers prefix each line with the
 * session name. Subclasses can override each connect and close step.
 */
using System;
using System.Data;
using Devart;
using Devart.SytaTor;
using Devart.Shell;

namespace Devart.SytaTor.Debugger
{
	public class ConnectableSession : IDisposable
	{
		/// <summary>
		/// Serializes Connect and Disconnect so their steps never interleave across threads.
		/// </summary>
		protected readonly object syncObject = new object();

		protected IDataConnectionSupport connectionSupport;

		/// <summary>
		/// True means the session owns a fresh connection and closes it; false means it borrows a
		/// locked connection and unlocks it.
		/// </summary>
		protected readonly bool createConnection;

		protected IDbConnection connection;

		protected IDbCommand command;

		protected readonly DebugUtils debugUtils;

		private readonly string sessionName;

		/// <summary>
		/// Connect and Disconnect check this flag, so repeated calls do nothing.
		/// </summary>
		private bool isConnected;

		public ConnectableSession(IDataConnectionSupport connectionSupport, bool createConnection, DebugUtils debugUtils, string sessionName)
		{
			Guard.ArgumentNotNull(connectionSupport, "connectionSupport");
			Guard.ArgumentNotNull(debugUtils, "debugUtils");
			this.connectionSupport = connectionSupport;
			this.createConnection = createConnection;
			this.debugUtils = debugUtils;
			this.sessionName = sessionName;
		}

		protected virtual void InitializeConnection()
		{
			connection = (createConnection ? connectionSupport.CreateIDbConnection() : connectionSupport.LockIDbConnection(null));
		}

		protected IDbCommand CreateCommand()
		{
			IDbCommand dbCommand = connectionSupport.CreateCommand(null);
			dbCommand.Connection = connection;
			return dbCommand;
		}

		protected virtual void InitializeCommand()
		{
			command = CreateCommand();
		}

		protected virtual void OpenConnection()
		{
			// Set before Open; if Open throws, the connection is released and the session is
			// marked not connected, so a later Connect opens it again.
			isConnected = true;
			try
			{
				// A borrowed connection may already be open, so Open is called only from the
				// Closed state.
				if (connection.State == ConnectionState.Closed)
				{
					connection.Open();
				}
			}
			catch
			{
				CloseConnection();
				throw;
			}
		}

		protected void Connect()
		{
			lock (syncObject)
			{
				if (!isConnected)
				{
					InitializeConnection();
					InitializeCommand();
					OpenConnection();
				}
			}
		}

		protected virtual void CancelCommand()
		{
			// The disposed command is rebuilt by InitializeCommand on the next Connect.
			if (connection.State == ConnectionState.Open)
			{
				command.Cancel();
				command.Dispose();
			}
		}

		protected virtual void CloseConnection()
		{
			// A borrowed connection is handed back to the connection support rather than closed
			// here.
			if (!createConnection)
			{
				connectionSupport.UnlockIDbConnection(connection, true, false);
			}
			else if (connection.State == ConnectionState.Open)
			{
				connection.Close();
			}
			isConnected = false;
		}

		protected void Disconnect()
		{
			lock (syncObject)
			{
				if (isConnected)
				{
					CancelCommand();
					CloseConnection();
				}
			}
		}

		protected void ExecuteNonQuery(IDbCommand dbCommand, string sqlText, CommandType commandType = CommandType.Text)
		{
			try
			{
				debugUtils.PrepareCommand(dbCommand, sqlText);
				dbCommand.CommandType = commandType;
				dbCommand.ExecuteNonQuery();
			}
			catch (Exception ex)
			{
				// Errors are traced and swallowed, so callers never see an exception.
				ServiceManager.TraceException(this, ex);
			}
		}

		protected object ExecuteSingleValueQuery(IDbCommand dbCommand, string sqlText, CommandType commandType = CommandType.Text)
		{
			// Holds the first column of the first row, or stays null when there are no rows or the
			// query fails.
			object result = null;
			try
			{
				debugUtils.PrepareCommand(dbCommand, sqlText);
				dbCommand.CommandType = commandType;
				using (IDataReader dataReader = dbCommand.ExecuteReader())
				{
					if (dataReader.Read())
					{
						result = dataReader.GetValue(0);
					}
				}
			}
			catch (Exception ex)
			{
				ServiceManager.TraceException(this, ex);
			}
			return result;
		}

		protected void WriteTrace(string pattern, params object[] args)
		{
			string text = string.Format(pattern, args);
			// Example: session "Main", pattern "step {0}" and argument 3 give "Main >> step 3".
			text = string.Format("{0} >> {1}", sessionName, text);
			global::Devart.Shell.Common.Tracer.WriteLine(text);
		}

		protected void TraceException(Exception e)
		{
			global::Devart.Shell.Common.Tracer.WriteLine(string.Format("{0} >> Exception:", sessionName));
			global::Devart.Shell.Common.Tracer.WriteException(e);
		}

		public void Dispose()
		{
			// Disposing a session that is not connected does nothing.
			Disconnect();
		}
	}
}
