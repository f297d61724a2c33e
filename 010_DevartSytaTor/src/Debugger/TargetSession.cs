/*
 * Runs the SQL being debugged as the target side of a debugging session on its own connection, and
 * reports each stage through events. A caller connects with Initialize, then calls
 * PrepareExecution, which sets up the command either as a stored procedure or function with
 * derived parameters, or as script text. Execute then hands DoExecute to a background async
 * operation. DoExecute splits the script into statements, announces the whole list, and runs each
 * statement through ExecuteExpression and ReadData, stopping after a statement once cancel is
 * requested or Closing was called. Parameter values move between the command and either the
 * document's async SQL operation or a private copy list, and Close cancels any running work and
 * then disconnects even if cancelling throws.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using Devart.Shell;
using Devart.Shell.Core.Interfaces.Services.Debugger;
using Devart.Shell.Debugger;
using Devart.SytaTor.Data;
using System.ComponentModel.Design;

namespace Devart.SytaTor.Debugger
{
	/// <summary>
	/// Represents the target execution session of the debugger.
	/// </summary>
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public abstract class TargetSession : ConnectableSession, ITargetSession
	{
		#region Fields

		protected readonly DebugContext debugContext;
		private readonly DebugAsyncOperation executeOperation;
		protected IDbCommand utilCommand;
		protected DebugStatementInfo currentStatement;
		/// <summary>
		/// Set by Closing, possibly from another thread, and read by the statement loop in
		/// DoExecute; volatile so the worker sees the change.
		/// </summary>
		private volatile bool closing;
		/// <summary>
		/// Snapshot of parameter names and values taken by PrepareProcedureParams when the document
		/// has no async SQL operation; null when the command has no parameters.
		/// </summary>
		private List<IDbDataParameter> procedureParams;
		/// <summary>
		/// The reader being filled inside ReadData; reset to null once its result sets are read.
		/// </summary>
		protected IDebugQueryResultsReader currentResultSet;
		/// <summary>
		/// Reported with any failure of the execute operation; switched to Database when
		/// ExecuteReader throws.
		/// </summary>
		private DebugErrorType errorType = DebugErrorType.Process;

		#endregion

		#region Constructors

		/// <summary>
		/// Handlers are attached here, before Execute can start the operation, so completion and
		/// failure are always observed.
		/// </summary>
		public TargetSession(DebugContext debugContext, bool createConnection, DebugUtils debugUtils)
			: base(debugContext.ConnectionSupport, createConnection, debugUtils, "Target Session")
		{
			this.debugContext = debugContext;
			this.executeOperation = new DebugAsyncOperation();
			this.executeOperation.Done += OnExecuteOperationDone;
			this.executeOperation.Failed += OnExecuteOperationFailed;
		}

		#endregion

		#region Abstract members

		protected abstract IDbScript CreateScript();

		protected abstract void DeriveParameters(IDbCommand command);

		protected abstract IDebugQueryResultsReader CreateQueryResultsReader(IDataReader dataReader);

		#endregion

		#region Properties

		private bool IsStoredRoutine
		{
			// Procedures and functions run as a stored routine command; every other unit type runs
			// as script text.
			get { return debugContext.UnitType.IsOneOf(UnitType.Procedure, UnitType.Function); }
		}

		private IAsyncSqlOperation AsyncSqlOperation
		{
			get
			{
				// Null when the document is not an ISqlDocument; parameter code then falls back to
				// procedureParams.
				var sqlDocument = debugContext.Document as ISqlDocument;
				return (sqlDocument == null) ? null : sqlDocument.AsyncSqlOperation;
			}
		}

		#endregion

		#region Connection

		protected override void OpenConnection()
		{
			base.OpenConnection();

			IAsyncSqlOperation aso = AsyncSqlOperation;
			if (aso != null)
			{
				if (aso.ConnectionSupport != null)
				{
					// After the base class opens the connection, switch it to the database chosen
					// on the document's operation.
					aso.ConnectionSupport.ChangeDatabase(connection, aso.Database);
				}
			}
		}

		#endregion

		/// <summary>
		/// Creates new <see cref="DebugUtils"/> object for the current <see cref="Session"/>.
		/// </summary>
		protected virtual DebugUtils CreateDebugUtils()
		{
			return new DebugUtils();
		}

		#region Event Handlers

		private void OnExecuteOperationFailed(object sender, AsyncExceptionEventArgs e)
		{
			OnError(new DebugErrorEventArgs(errorType, SessionType.Target, e.Exception));
		}

		private void OnExecuteOperationDone(object sender, AsyncOperationEventArgs e)
		{
			// Finished is raised only for a completed, uncancelled run; it carries a clone of the
			// command, or null when the command is not ICloneable.
			if (e.AsyncOperation.HasCompleted && !e.AsyncOperation.CancelRequested)
				OnFinished(new DebugTargetSessionFinishedEventArgs((command as ICloneable)?.Clone() as IDbCommand, debugContext.DbObject));
		}

		#endregion

		#region Execute

		protected override void InitializeCommand()
		{
			base.InitializeCommand();
			// A timeout of 0 lets a statement wait indefinitely, which stepping through code can
			// require.
			command.CommandTimeout = 0;
			// utilCommand must exist before CancelCommand runs, since that cancels it as well.
			this.utilCommand = CreateCommand();
		}

		protected override void CancelCommand()
		{
			base.CancelCommand();
			utilCommand.Cancel();
		}

		private DebugStatementInfo ConvertStatement(ISqlStatement statement)
		{
			return new DebugStatementInfo(statement.LineNumber, statement.LinePosition, statement.Offset, statement.Length, statement.Text);
		}

		/// <summary>
		/// Wait until the debugging session completed.
		/// </summary>
		protected void WaitUntilExecutionDone()
		{
			executeOperation.WaitUntilDone();
		}

		private void PrepareProcedureParams()
		{
			// With an async operation, values go from the command into same-named parameters
			// there; for example command @a=5 sets the operation's @a to 5, and names it lacks are
			// skipped. Without one, the values are copied into a new list.
			if (command.Parameters.Count > 0)
			{
				var aso = AsyncSqlOperation;
				if (aso != null)
				{
					var parameters = aso.Parameters;
					foreach (IDbDataParameter parameter in command.Parameters)
					{
						if (parameters.Contains(parameter.ParameterName))
						{
							var actualParameter = parameters[parameter.ParameterName] as IDbDataParameter;
							if (actualParameter != null)
							{
								actualParameter.Value = parameter.Value;
							}
						}
					}
				}
				else
				{
					procedureParams = new List<IDbDataParameter>(command.Parameters.Count);
					foreach (IDbDataParameter parameter in command.Parameters)
					{
						var param = command.CreateParameter();
						param.ParameterName = parameter.ParameterName;
						param.Value = parameter.Value;
						procedureParams.Add(param);
					}
				}
			}
			else
			{
				procedureParams = null;
			}
		}


		/// <summary>
		/// Reverse of PrepareProcedureParams: values flow back into the command, from the operation
		/// or from the saved list, so each statement runs with the latest values.
		/// </summary>
		private void UpdateProcedureParams()
		{
			var aso = AsyncSqlOperation;
			if (aso != null)
			{
				var parameters = aso.Parameters;
				foreach (IDbDataParameter parameter in command.Parameters)
				{
					if (parameters.Contains(parameter.ParameterName))
					{
						var actualParameter = parameters[parameter.ParameterName] as IDbDataParameter;
						if (actualParameter != null)
						{
							parameter.Value = actualParameter.Value;
						}
					}
				}
			}
			else if (procedureParams != null)
			{
				foreach (IDbDataParameter parameter in command.Parameters)
				{
					// Names match only when exactly equal, using string ==.
					IDbDataParameter candidate = procedureParams.Find(delegate(IDbDataParameter internalParam) { return (internalParam.ParameterName == parameter.ParameterName); });
					if (candidate != null)
					{
						parameter.Value = candidate.Value;
					}
				}
			}
		}

		private void ExecuteExpression(IAsyncOperation operation)
		{
			// A stored routine's command was already set up in PrepareExecution; for a script, the
			// command text is replaced by the current statement.
			if (!IsStoredRoutine)
			{
				debugUtils.PrepareCommand(command, currentStatement.Text);
				UpdateProcedureParams();
			}

			var executingArgs = new ExpressionExecuteEventArgs(currentStatement);
			OnExpressionExecuting(executingArgs);

			DbDataReader dataReader;
			try
			{
				dataReader = (DbDataReader)command.ExecuteReader();
			}
			catch
			{
				// Marks the failure as coming from the database before rethrowing to the async
				// operation.
				errorType = DebugErrorType.Database;
				throw;
			}

			try
			{
				// The reader is disposed even if ReadData or a handler throws; ExpressionExecuted
				// is then not raised.
				ReadData(operation, dataReader);

				OnExpressionExecuted(executingArgs);
			}
			finally
			{
				if (dataReader != null)
					dataReader.Dispose();
			}
		}

		#endregion


		/// <summary>
		/// Execute.
		/// </summary>
		protected virtual void DoExecute(IAsyncOperation operation)
		{
			WriteTrace("Executing Script...");

			var script = CreateScript();
			script.ScriptText = debugContext.SqlText;
			script.Connection = (IDbConnectionExtension)connection;
			// The script is reset after its text and connection are set and before Statements is
			// read.
			script.Reset();

			int count = script.Statements.Count;
			
			// All statements are converted first so ExecutionPrepared receives the full list
			// before any statement runs.
			var statementInfos = new List<DebugStatementInfo>(count);
			for (int i = 0; i < count; ++i)
			{
				ISqlStatement item = (ISqlStatement)script.Statements[i];
				var statementInfo = ConvertStatement(item);
				statementInfos.Add(statementInfo);
			}

			OnExecutionPrepared(new ExecutionPreparedEventArgs(statementInfos.ToArray()));

			for (int i = 0; i < count; i++)
			{
				currentStatement = statementInfos[i];

				ExecuteExpression(operation);

				// Checked only between statements; with three statements and Closing called during
				// the first, the first finishes and the other two never run.
				if (operation.CancelRequested || closing)
					break;
			}

			WriteTrace("Execution Done...");
		}

		private void ReadData(IAsyncOperation operation, DbDataReader dataReader)
		{
			// Nothing to read when there is no reader or it is already closed.
			if ((dataReader == null) || dataReader.IsClosed)
				return;

			try
			{
				// A FieldCount of 0 means no result set, so no batch event is raised.
				if (dataReader.FieldCount > 0)
				{
					using (var queryResultsReader = CreateQueryResultsReader(dataReader))
					{
						currentResultSet = queryResultsReader;
						// Each successful Fill raises one batch event and one more follows the
						// loop; if Fill returns true, true, then false, three events are raised.
						while (currentResultSet.Fill() && !operation.CancelRequested)
						{
							if (currentResultSet != null)
								OnBatchExecutionComplete(new BatchExecutedEventArgs(currentStatement, command, 0, currentResultSet));
							currentResultSet = queryResultsReader;
						}

						if (currentResultSet != null)
							OnBatchExecutionComplete(new BatchExecutedEventArgs(currentStatement, command, 0, currentResultSet));
					}
					currentResultSet = null;
				}
			}
			catch (InvalidOperationException)
			{
				// Logs reader and connection state to help trace the failure, then rethrows.
				WriteTrace("InvalidOperationException in ReadData. IsReaderClosed='{0}', ConnectionState='{1}', Connection is {2}", dataReader.IsClosed, connection.State, (command.Connection == null) ? "null" : "not null");
				throw;
			}
			finally
			{
				// Closes the reader on every path, including cancel and exceptions.
				if (!dataReader.IsClosed)
					dataReader.Close();
			}
		}

		#region ITargetSession members

		/// <summary>
		/// Initializing the debug process.
		/// </summary>
		public void Initialize()
		{
			Connect();
		}

		/// <summary>
		/// The preparation of the execution of the <see cref="Devart.Shell.Debugger.DebugContext.SqlText"/>
		/// is in progress.
		/// </summary>
		public bool PrepareExecution()
		{
			WriteTrace("PrepareExecution");

			if (IsStoredRoutine)
			{
				command.CommandType = CommandType.StoredProcedure;
				command.CommandText = debugContext.SqlText;
				try
				{
					DeriveParameters(command);
				}
				catch (ArgumentException ex)
				{
					// Argument errors from deriving parameters are rethrown as MessageException.
					throw new MessageException(ex.Message, ex, false);
				}

				var procedure = debugContext.DbObject as IDbProcedure;
				if (procedure != null)
				{
					// ProcedureExecutor is called on both sides of PreparingExecution, so a cancel
					// returns false before SaveParameters and Prepare run.
					ProcedureExecutor.LoadParameters(command.Parameters, procedure.Parameters);

					var preparingExecutionArgs = new DebugTargetSessionPreparingEventArgs(command);
					OnPreparingExecution(preparingExecutionArgs);
					if (preparingExecutionArgs.Cancel)
						return false;

					ProcedureExecutor.SaveParameters(command.Parameters, procedure.Parameters);
					command.Prepare();
				}
			}
			else
			{
				debugUtils.PrepareCommand(command, debugContext.SqlText);
				if (this.AsyncSqlOperation != null)
					this.AsyncSqlOperation.Sql = debugContext.SqlText;
				// Order matters: values are pulled into the command, handlers may change them,
				// then PrepareProcedureParams pushes them back out.
				UpdateProcedureParams();

				var preparingExecutionArgs = new DebugTargetSessionPreparingEventArgs(command);
				OnPreparingExecution(preparingExecutionArgs);
				if (preparingExecutionArgs.Cancel)
					return false;

				PrepareProcedureParams();
			}
			return true;
		}

		/// <summary>
		/// Execute the statement specified in <see cref="Devart.Shell.Debugger.DebugContext.SqlText"/> property.
		/// </summary>
		public void Execute()
		{
			// Returns at once; the results arrive through the Done and Failed handlers wired in
			// the constructor.
			executeOperation.Start(DoExecute);
		}

		/// <summary>
		/// Marks the session as closing.
		/// </summary>
		/// <param name="terminate">If set to True, session is forced to close.</param>
		public void Closing(bool terminate)
		{
			// terminate is not used here; the flag only stops DoExecute after the current
			// statement.
			closing = true;
		}

		public virtual void Close(bool terminate)
		{
			try
			{
				if (!executeOperation.IsDone)
				{
					// The command is cancelled first so a statement blocked in the database can
					// return, letting CancelAndWait finish.
					command.Cancel();
					executeOperation.CancelAndWait();
				}
			}
			finally
			{
				Disconnect();
			}
		}

		/// <summary>
		/// Gets a session identifier.
		/// </summary>
		public abstract object GetSessionId();

		#endregion

		#region Events

		/// <summary>
		/// Occurs when session is about to execute some expression.
		/// </summary>
		public event EventHandler<CancelEventArgs> PreparingExecution;

		/// <summary>
		/// Occurs when session is ready to execute expressions.
		/// </summary>
		public event EventHandler<ExecutionPreparedEventArgs> ExecutionPrepared;

		/// <summary>
		/// Occurs when session begins to execute some expression.
		/// </summary>
		public event EventHandler<ExpressionExecuteEventArgs> ExpressionExecuting;

		/// <summary>
		/// Occurs when a result set of the executed statement becomes available.
		/// </summary>
		public event EventHandler<Devart.Shell.Core.Interfaces.Services.Debugger.BatchExecutedEventArgs> BatchExecutionCompleted;

		/// <summary>
		/// Occurs when session has executed some expression.
		/// </summary>
		public event EventHandler<ExpressionExecuteEventArgs> ExpressionExecuted;

		/// <summary>
		/// Occurs when session has finished execution.
		/// </summary>
		public event EventHandler Finished;

		/// <summary>
		/// Occurs when session is closed due to error.
		/// </summary>
		public event EventHandler<DebugErrorEventArgs> Error;

		#endregion

		#region Event invocation

		/// <summary>
		/// Handlers may set Cancel on the args; PrepareExecution reads it after this returns.
		/// </summary>
		protected void OnPreparingExecution(CancelEventArgs args)
		{
			EventUtils.FireSync(PreparingExecution, this, args);
		}

		protected void OnExecutionPrepared(ExecutionPreparedEventArgs args)
		{
			EventUtils.FireSync(ExecutionPrepared, this, args);
		}

		protected void OnExpressionExecuting(ExpressionExecuteEventArgs args)
		{
			EventUtils.FireSync(ExpressionExecuting, this, args);
		}

		protected void OnExpressionExecuted(ExpressionExecuteEventArgs args)
		{
			EventUtils.FireSync(ExpressionExecuted, this, args);
		}

		protected void OnBatchExecutionComplete(Devart.Shell.Core.Interfaces.Services.Debugger.BatchExecutedEventArgs args)
		{
			EventUtils.FireSync(BatchExecutionCompleted, this, args);
		}

		protected void OnFinished(EventArgs args)
		{
			EventUtils.FireSync(Finished, this, args);
		}

		protected void OnError(DebugErrorEventArgs args)
		{
			// Raised from OnExecuteOperationFailed with the current errorType.
			EventUtils.FireSync(Error, this, args);
		}

		#endregion
	}
}
