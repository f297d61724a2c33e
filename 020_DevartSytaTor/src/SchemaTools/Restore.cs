/*
 * Restores a database by running a SQL script read from a caller-supplied TextReader, a plain
 * file, or the single .sql entry of a zip archive. DoWork opens the connection and parses the
 * script through an IDbScript. Its StatementExecute handler, BeforeStatementExecution, fills
 * batches capped at 1000 statements or 16 MiB of text. It passes the batches to a
 * SchemaBufferManager, which runs them through an ISqlExecutor and is started by the first
 * accepted statement. Errors from the executor arrive in AddError and go to Error subscribers; an
 * Abort choice cancels the manager. A manager failure is stored by OnScriptFailed and rethrown by
 * DoWork after WaitUntilDone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Text;
using System.Threading;
using Devart;
using Devart.Common;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.AsyncOperation;
using Ionic.Zip;

namespace Devart.SytaTor.SchemaTools
{
	public abstract class Restore : AsyncOperation, IErrorProvider, IDisposable
	{
		/// <summary>
		/// Statement cap per buffer: StartNewBuffer swaps once adding one more statement would
		/// exceed it.
		/// </summary>
		private const int _maxBufferStatementCount = 1000;

		/// <summary>
		/// Character cap per non-empty buffer, 16 × 1024 × 1024, measured in string lengths.
		/// </summary>
		private const int _maxBufferSize = 16777216;

		/// <summary>
		/// Last reader-side percentage passed to GetReadPosition; starts at -1 so the first call
		/// never matches.
		/// </summary>
		private long readed = -1;

		private long lastOffset;

		/// <summary>
		/// Counts how often the statement offset went backwards, taken as a wrap of the offset
		/// counter.
		/// </summary>
		private int writedExcededUINT;

		/// <summary>
		/// Characters added to the current buffer since the last swap; reset on each swap.
		/// </summary>
		private int bufferSwapped;

		/// <summary>
		/// Characters sent since the last forced garbage collection.
		/// </summary>
		private int sentLength;

		/// <summary>
		/// Estimated script length in characters; stays 0 when Reader was set by the caller, which
		/// turns off reader-side progress.
		/// </summary>
		private long bufferSize;

		/// <summary>
		/// Last manager-side progress value paired with readed in GetReadPosition.
		/// </summary>
		private long length;

		/// <summary>
		/// Set by the first accepted statement; DoWork waits for the manager only when it is set.
		/// </summary>
		private bool scriptOpended;

		/// <summary>
		/// Description of an error for which the subscriber chose Abort; a non-empty value makes
		/// DoWork force-close the reader.
		/// </summary>
		private string fatalError;

		private Exception fatalException;

		private string fileName;

		private Encoding fileEncoding;

		private string password;

		private TextReader reader;

		private bool createDbIfNotExists;

		private bool dropDbIfExists;

		private bool dbDefinedInScript;

		private string moniker;

		private IErrorProvider errorProvider;

		private IDataConnectionSupport connectionSupport;

		private string databaseName;

		private string originalDatabaseName;

		/// <summary>
		/// Kept open because the returned entry stream reads from it; disposed in DoWork's finally
		/// block.
		/// </summary>
		private ZipFile zipFile;

		private SchemaBufferManager schemaBufferManager;

		private EventHandler<ProgressEventArgs> progress;

		private EventHandler<SchemaExportErrorEventArgs> error;

		private ISchemaObjectNameConverter schemaObjectNameConverter;

		private IList<ISqlStatement> currentBuffer;

		/// <summary>
		/// When false, CreateScript does not hook StatementExecute, so no statements reach the
		/// buffers through this class.
		/// </summary>
		protected bool subscribeForExecutionEvent = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Devart.SytaTor.SchemaTools.Restore"/> class.
		/// </summary>
		public Restore()
			: base(null, true)
		{
		}

		/// <summary>
		/// Unsubscribes before disposing so the manager can no longer call back into this object.
		/// </summary>
		public void Dispose()
		{
			if (schemaBufferManager != null)
			{
				schemaBufferManager.Progress -= OnProgress;
				schemaBufferManager.Failed -= OnScriptFailed;
				schemaBufferManager.Dispose();
				schemaBufferManager = null;
			}
		}

		/// <summary>
		/// Gets or sets TextReader from which the script is executed.
		/// </summary>
		public TextReader Reader
		{
			get { return reader; }
			set { reader = value; }
		}

		/// <summary>
		/// Set file name, encoding and password.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="fileEncoding">Encoding of the file.</param>
		/// <param name="password">The password of the encrypted file.</param>
		public void SetFileInfo(string fileName, Encoding fileEncoding, string password)
		{
			this.fileName = fileName;
			this.fileEncoding = fileEncoding;
			this.password = password;
		}

		/// <summary>
		/// Gets or sets a value indicating whether [create db if not exists].
		/// </summary>
		/// <value><c>true</c> if [create db if not exists]; otherwise, <c>false</c>.</value>
		public bool CreateDbIfNotExists
		{
			get { return createDbIfNotExists; }
			set { createDbIfNotExists = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [drop db if exists].
		/// </summary>
		/// <value><c>true</c> if [drop db if exists]; otherwise, <c>false</c>.</value>
		public bool DropDbIfExists
		{
			get { return dropDbIfExists; }
			set { dropDbIfExists = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether [database defined in script].
		/// </summary>
		/// <value><c>true</c> if [database defined in script]; otherwise, <c>false</c>.</value>
		public bool DbDefinedInScript
		{
			get { return dbDefinedInScript; }
			set { dbDefinedInScript = value; }
		}

		/// <summary>
		/// Gets or sets the moniker.
		/// </summary>
		/// <value>The moniker.</value>
		public string Moniker
		{
			get { return moniker; }
			set { moniker = value; }
		}

		public IErrorProvider ErrorProvider
		{
			get { return errorProvider; }
			set { errorProvider = value; }
		}

		/// <summary>
		/// Gets or sets the data connection manager.
		/// </summary>
		/// <value>The data connection manager.</value>
		public virtual IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set
			{
				connectionSupport = value;
				// Requires a non-null value; remembers the connection's current database so
				// Cleanup can switch back to it afterwards.
				schemaObjectNameConverter = ServiceManager.GetContainer(connectionSupport.Provider).Resolve<ISchemaObjectNameConverter>();
				originalDatabaseName = ConnectionSupport.Database;
			}
		}

		/// <summary>
		/// Gets or sets the name of the database.
		/// </summary>
		/// <value>The name of the database.</value>
		public string Database
		{
			get { return databaseName; }
			set { databaseName = value; }
		}

		/// <summary>
		/// Action proposed to Error subscribers by AddError while the connection is still alive.
		/// </summary>
		public virtual ErrorAction DefaultErrorAction
		{
			get { return ErrorAction.AbortWithRollback; }
		}

		protected ISchemaObjectNameConverter NameConverter
		{
			get { return schemaObjectNameConverter; }
		}

		/// <summary>
		/// Occurs when Progress Changed.
		/// </summary>
		public event EventHandler<ProgressEventArgs> Progress
		{
			add { progress += value; }
			remove { progress -= value; }
		}

		/// <summary>
		/// Occurs when any error happens while executing script.
		/// </summary>
		public event EventHandler<SchemaExportErrorEventArgs> Error
		{
			add { error += value; }
			remove { error -= value; }
		}

		protected override void DoCancel()
		{
			base.DoCancel();
			if (schemaBufferManager != null)
			{
				schemaBufferManager?.Cancel();
			}
		}

		protected override void DoWork()
		{
			var isFatalError = false;
			if (Reader == null)
			{
				// With no caller-supplied reader, the size estimate is taken from the file just
				// opened.
				var streamReader = OpenFileAndGetReader(fileName, fileEncoding, password);
				bufferSize = GetStreamSize(streamReader, fileEncoding);
				Reader = streamReader;
			}

			if (ConnectionSupport.IsOpen)
				ConnectionSupport.Ping();
			else
				ConnectionSupport.Open();
			
			// The same locked connection serves the script and the executor; it is released in the
			// finally block.
			var connection = ConnectionSupport.LockIDbConnection(null);
			var script = CreateScript(connection);

			try
			{
				script.Open(Reader);

				schemaBufferManager = CreateAndStartBufferManager(connection);
				// A buffer must be locked before Execute, because BeforeStatementExecution adds to
				// currentBuffer.
				currentBuffer = schemaBufferManager.LockNextBuffer(currentBuffer);
				PrepareDatabase(connection, script);

				try
				{
					script.Execute();
				}
				finally
				{
					// Releases the partly filled last buffer even when Execute throws.
					schemaBufferManager.UnlockLastBuffer();
				}

				// If no statement was accepted, the manager was never started, so there is nothing
				// to wait for.
				if (scriptOpended)
				{
					var completed = schemaBufferManager.WaitUntilDone();
					HandleFatalError(completed);
				}
			}
			catch (OperationCanceledException)
			{
				schemaBufferManager?.Cancel();
				throw;
			}
			catch (Exception ex)
			{
				// Fatal connection errors skip Cleanup below, since switching databases on that
				// connection would fail.
				isFatalError = ConnectionSupport.IsFatalError(ex);
				throw;
			}
			finally
			{
				// On cancellation or an aborted error, the reader is closed with a cancellation
				// exception.
				if ((schemaBufferManager != null && schemaBufferManager.CancelRequested) || CancelRequested || !string.IsNullOrEmpty(fatalError))
				{
					(Reader as StreamReaderWithProgress)?.ForceClose(new OperationCanceledException());
				}

				zipFile?.Dispose();

				if (!isFatalError)
					Cleanup(connection, script);

				ConnectionSupport.UnlockIDbConnection(connection, true, false);
			}
		}

		/// <summary>
		/// Rethrows the stored failure. If WaitUntilDone reported incomplete work, it polls every
		/// 100 ms until OnScriptFailed stores the exception.
		/// </summary>
		private void HandleFatalError(bool completed)
		{
			if (fatalException != null)
				throw fatalException;

			if (!completed)
			{
				while (fatalException == null)
					Thread.Sleep(100);
				throw fatalException;
			}
		}

		protected virtual void AutoCreateDatabase()
		{
		}

		protected virtual void AutoDropDatabase()
		{
		}

		/// <summary>
		/// Raises Progress directly on the main thread; otherwise it raises it through FireAsync.
		/// </summary>
		protected void OnProgress(long percentage)
		{
			if (progress != null)
			{
				if (inMainThread)
					progress(this, new ProgressEventArgs(percentage));
				else
					FireAsync(progress, new object[] { this, new ProgressEventArgs(percentage) });
			}
		}

		/// <summary>
		/// With no subscribers the answer is Abort. Otherwise the handler writes its choice into
		/// e.DialogResult. Off the main thread, exceptions from the invoke are traced and dropped,
		/// and the proposed action comes back unchanged.
		/// </summary>
		protected ErrorAction OnError(SchemaExportErrorEventArgs e)
		{
			if (error == null)
				return ErrorAction.Abort;

			if (inMainThread)
				error(this, e);
			else
			{
				try
				{
					Target.Invoke(error, new object[] { this, e });
				}
				catch (Exception ex)
				{
					Tracer.WriteException(ex);
				}
			}

			return e.DialogResult;
		}

		protected virtual bool IsDatabaseSynonym(string lexem)
		{
			// Case-insensitive, so both "database" and "Schema" count.
			return string.Compare(lexem, "DATABASE", StringComparison.InvariantCultureIgnoreCase) == 0 ||
				string.Compare(lexem, "SCHEMA", StringComparison.InvariantCultureIgnoreCase) == 0;
		}

		protected virtual Lexer GetLexer(string text)
		{
			return new Lexer(text, SqlLexem.Symbols, SqlLexem.Keywords, LexerBehavior.ParseNestedBrackets | LexerBehavior.SkipWhiteSpaces);
		}

		protected virtual string GetIdentifier(Lexer lexer)
		{
			return lexer.GetNextToken().ToString();
		}

		/// <summary>
		/// Sets the executor to run on the locked connection without output or status UI.
		/// ErrorProvider = this routes its errors into AddError.
		/// </summary>
		protected virtual ISqlExecutor CreateSqlExecutor(IDbConnectionExtension connection)
		{
			ISqlExecutor sqlExecutor = ServiceManager.GetContainer(ConnectionSupport.Provider).Resolve<ISqlExecutor>();
			sqlExecutor.ConnectionSupport = ConnectionSupport;
			sqlExecutor.ExternalConnection = connection;
			sqlExecutor.NavigateToError = false;
			sqlExecutor.SetProperty("PutSqlToOutput", false);
			sqlExecutor.ShowErrorMessages = false;
			sqlExecutor.Moniker = moniker;
			sqlExecutor.ErrorProvider = this;
			((AsyncUIOperation)sqlExecutor).ShowStatus = false;
			sqlExecutor.IsFragmentaryExecute = true;
			sqlExecutor.OutputLevel = OutputLevel.Detailed;

			return sqlExecutor;
		}

		/// <summary>
		/// Acts only when Database is set: drop first, then create, then switch when the target
		/// differs and the script does not name a database itself.
		/// </summary>
		private void PrepareDatabase(IDbConnectionExtension connection, IDbScript script)
		{
			if (!string.IsNullOrEmpty(Database))
			{
				if (DropDbIfExists)
					AutoDropDatabase();

				if (CreateDbIfNotExists)
					AutoCreateDatabase();
				
				if (Database != originalDatabaseName && (!dbDefinedInScript))
					ConnectionSupport.ChangeDatabase(connection, Database);
			}
		}

		/// <summary>
		/// Switches the connection back to its starting database; if that fails, the connection is
		/// closed and the exception rethrown.
		/// </summary>
		private void Cleanup(IDbConnectionExtension connection, IDbScript script)
		{
			try
			{
				if (connection.State == ConnectionState.Open
					&& !string.IsNullOrEmpty(originalDatabaseName)
					&& Database != originalDatabaseName)
				{
					ConnectionSupport.ChangeDatabase(connection, originalDatabaseName);
				}
			}
			catch
			{
				connection.Close();
				throw;
			}
		}

		/// <summary>
		/// Returns -1 when both inputs equal the previous call's. Otherwise it stores them and
		/// returns their average: reader at 40 and manager at 20 give 30.
		/// </summary>
		private long GetReadPosition(long position, long totalSize)
		{
			if (position == readed && totalSize == length)
				return -1;

			readed = position;
			length = totalSize;
			return (position + totalSize) / 2;
		}

		protected virtual IDbScript CreateScript(IDbConnectionExtension connection)
		{
			var script = connectionSupport.CreateScript(string.Empty);
			script.Connection = connection;

			if (subscribeForExecutionEvent)
				script.StatementExecute += ScriptOnStatementExecute;

			script.Error += ScriptOnError;
			return script;
		}

		private void ScriptOnStatementExecute(object o, DbStatementExecuteEventArgs dbStatementExecuteEventArgs)
		{
			BeforeStatementExecution(o, dbStatementExecuteEventArgs);
		}

		/// <summary>
		/// Returns bytes, halved for multi-byte encodings other than UTF-8; Peek makes the reader
		/// detect a byte-order mark first. A 1000-byte UTF-16 file gives 500; lengths of 0 or 1
		/// return unchanged.
		/// </summary>
		private static long GetStreamSize(StreamReader sr, Encoding encoding)
		{
			var result = sr.BaseStream.Length;
			if (result > 1)
			{
				sr.Peek();
				if (!sr.CurrentEncoding.IsSingleByte && !(sr.CurrentEncoding is UTF8Encoding))
					result = result / 2;
			}
			return result;
		}

		private SchemaBufferManager CreateAndStartBufferManager(IDbConnectionExtension connection)
		{
			// The manager gets the same size estimate for its own progress percentage.
			var result = new SchemaBufferManager(CreateSqlExecutor(connection), bufferSize);
			result.Progress += OnProgress;
			result.Failed += OnScriptFailed;
			return result;
		}

		private StreamReader OpenFileAndGetReader(string fileName, Encoding fileEncoding, string password)
		{
			Stream fileStream;

			// Archives are opened only when the ZipSupport feature is available and the extension
			// is .zip in any case.
			if (ServiceManager.Features.IsAvailable("ZipSupport")
				&& string.Compare(Path.GetExtension(fileName), ".zip", true) == 0)
			{
				fileStream = this.OpenStreamFromzip(fileName, password);
			}
			else
			{
				fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
			}

			return new StreamReader(fileStream, fileEncoding);
		}

		/// <summary>
		/// The password is applied to every encrypted entry. Exactly one entry must end in ".sql"
		/// (case-sensitive); none or several throw.
		/// </summary>
		private Stream OpenStreamFromzip(string fileName, string password)
		{
			zipFile = ZipFile.Read(fileName);

			ZipEntry entry = null;
			foreach (var curEntry in zipFile.Entries)
			{
				if (curEntry.UsesEncryption)
					curEntry.Password = password;

				if (Path.GetExtension(curEntry.FileName) == ".sql")
				{
					if (entry != null)
						throw new MessageException(DbErrorsRes.ErrorSeveralSqlInArchive);
					entry = curEntry;
				}
			}

			if (entry == null)
			{
				throw new MessageException(DbErrorsRes.ErrorNoSqlInArchive);
			}

			return entry.OpenReader();
		}

		/// <summary>
		/// Swaps buffers when StartNewBuffer says so. After more than 50 × 1024 × 1024 sent
		/// characters it forces a collection and restarts the count.
		/// </summary>
		private void LockNextBufferAndSendStatements(string text)
		{
			var bufferSizeFored = text.Length;
			if (StartNewBuffer(bufferSizeFored))
			{
				Tracer.WriteInfoLine("Reader buffer swap");
				Tracer.WriteInfoLine("Count = " + currentBuffer.Count.ToString());
				Tracer.WriteInfoLine("Getting new buffer externally");

				bufferSwapped = 0;
				currentBuffer = schemaBufferManager.LockNextBuffer(currentBuffer);
			}

			sentLength += bufferSizeFored;
			if (sentLength > 50 * 1024 * 1024)
			{
				sentLength = 0;
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
		}

		/// <summary>
		/// With 999 statements the count rule gives 1000 &gt; 1000, false; with 1000 it is true. A
		/// buffer holding 16,000,000 characters swaps for an 800,000-character statement; an empty
		/// buffer accepts any size.
		/// </summary>
		private bool StartNewBuffer(int bufferSizeForce)
		{
			return (currentBuffer.Count + 1 > _maxBufferStatementCount) ||
			       (currentBuffer.Count > 0 && (bufferSwapped + bufferSizeForce > _maxBufferSize));
		}

		private void AddToBuffer(ISqlStatement statement)
		{
			// The swap check runs before adding, so the new statement lands in the fresh buffer.
			LockNextBufferAndSendStatements(statement.Text);
			currentBuffer.Add(statement);
			bufferSwapped += statement.Text.Length;
		}

		/// <summary>
		/// Determines whether the statement has to be skipped.
		/// </summary>
		/// <param name="args">The statement args.</param>
		/// <returns></returns>
		protected virtual bool HaveToIgnoreStatement(DbStatementExecuteEventArgs args)
		{
			// while databaseName is empty, all statements are send to server
			if (string.IsNullOrEmpty(Database))
				return false;

			// Only database-level and unrecognized statements can be skipped.
			if (args.StatementType != SqlStatementType.CreateDatabase
				&& args.StatementType != SqlStatementType.DropDatabase
				&& args.StatementType != SqlStatementType.AlterDatabase
				&& args.StatementType != SqlStatementType.UseDatabase
				&& args.StatementType != SqlStatementType.Unknown)
			{
				return false;
			}

			// Skips statements naming a different database per NameConverter; those naming none
			// are kept.
			var statementDatabaseNameOrEmptyString = GetSchemaDml(args);
			if (!string.IsNullOrEmpty(statementDatabaseNameOrEmptyString)
				&& NameConverter.Compare(Database, statementDatabaseNameOrEmptyString,
					ValidateOptions.IgnoreFullName) != 0)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Returns the identifier after CREATE, DROP or ALTER followed by DATABASE or SCHEMA, or
		/// after USE; "USE sales" gives "sales". Anything else gives null.
		/// </summary>
		protected string GetSchemaDml(DbStatementExecuteEventArgs args)
		{
			Lexer lexer = GetLexer(args.Text);

			string firstToken = lexer.GetNextToken().ToString().ToUpperInvariant();
			switch (firstToken)
			{
				case "CREATE":
				case "DROP":
				case "ALTER":
					if (IsDatabaseSynonym(lexer.GetNextToken().ToString()))
						return GetIdentifier(lexer);
					break;
				case "USE":
					return GetIdentifier(lexer);
				default:
					return null;
			}
			return null;
		}

		/// <summary>
		/// Queues the statement for the manager instead of letting the script run it, marking it
		/// Executed, or Ignored after cancellation. Then it updates reader-side progress and, on
		/// the first statement, starts the manager.
		/// </summary>
		protected void BeforeStatementExecution(object sender, DbStatementExecuteEventArgs e)
		{
			if (CancelRequested || schemaBufferManager.CancelRequested)
			{
				e.StatementStatus = SqlStatementStatus.Ignored;
				return;
			}

			e.StatementStatus = SqlStatementStatus.Executed;

			try
			{
				if (!HaveToIgnoreStatement(e))
					AddToBuffer(e.Statement);
			}
			catch (OperationCanceledException)
			{
				e.StatementStatus = SqlStatementStatus.Ignored;
				return;
			}

			long factReaded = -1;
			// When the offset drops below the previous one, the counter is raised for the
			// following statements.
			if (writedExcededUINT > 0)
			{
				factReaded = e.Offset + int.MaxValue;
			}
			else
				factReaded = e.Offset;

			if (factReaded < lastOffset)
				writedExcededUINT++;
			lastOffset = factReaded;

			if (bufferSize > 0)
			{
				// Without wraps, offset 250 with bufferSize 1000 gives 25 percent, then averaged
				// with the manager's last value.
				long position = Convert.ToInt32((factReaded + (long)int.MaxValue * writedExcededUINT) / (double)this.bufferSize * 100.00);
				var positionResult = GetReadPosition(position, length);

				if (positionResult != -1)
					OnProgress(positionResult);
			}

			// A closed connection stops further statements from counting as executed.
			if (((IDbScript)sender).Connection.State != ConnectionState.Open)
			{
				e.StatementStatus = SqlStatementStatus.Ignored;
				return;
			}

			if (scriptOpended == false)
			{
				scriptOpended = true;
				schemaBufferManager.Start(false);
			}
		}

		/// <summary>
		/// Pairs the manager's progress with the last reader-side percentage.
		/// </summary>
		private void OnProgress(object sender, ProgressEventArgs e)
		{
			var positionResult = GetReadPosition(this.readed, e.Progress);
			if (positionResult > -1)
				OnProgress(positionResult);
		}

		/// <summary>
		/// Script parse errors go to subscribers; any answer but Abort marks the error ignored and
		/// parsing continues.
		/// </summary>
		private void ScriptOnError(object sender, ScriptErrorEventArgs args)
		{
			var exception = args.Exception;
			var e = new SchemaExportErrorEventArgs("OperationRestore", null, exception, ErrorAction.AbortWithRollback, args.LineNumber, args.LinePosition);
			var errorAction = OnError(e);
			if (errorAction != ErrorAction.Abort)
				args.Ignore = true;
		}

		/// <summary>
		/// Closing the reader with the failure stops parsing; Cancel then ends the operation.
		/// </summary>
		private void OnScriptFailed(object sender, AsyncExceptionEventArgs e)
		{
			this.fatalException = e.Exception;
			(this.Reader as StreamReaderWithProgress)?.ForceClose(fatalException);
			Cancel();
		}

		/// <summary>
		/// Error categories other than Message and Warning need a TextSpan. The proposed action is
		/// Abort if the connection is dead, else DefaultErrorAction. An Abort answer records the
		/// description and cancels the manager. The error then goes to ErrorProvider or becomes a
		/// new Error.
		/// </summary>
		public virtual IError AddError(ErrorCategory category, string description, string moniker, object value)
		{
			var span = value as TextSpan;
			if (category != ErrorCategory.Message && category != ErrorCategory.Warning)
			{
				Guard.ArgumentNotNull(span, "span");
				ErrorAction errorAction = ErrorAction.AbortWithRollback;
				if (!schemaBufferManager.IsConnectionAlive)
				{
					errorAction = ErrorAction.Abort;
				}
				else
					errorAction = DefaultErrorAction;

				errorAction = OnError(new SchemaExportErrorEventArgs("OperationRestore", null, new MessageException(description), errorAction, span.Top, span.Left));
				if (errorAction == ErrorAction.Abort)
				{
					this.fatalError = description;
					schemaBufferManager.Cancel();
				}
			}

			if (ErrorProvider == null)
			{
				IError error = new Error(null, category, description, null, span);
				return error;
			}

			return ErrorProvider.AddError(category, description, moniker, value);
		}

		/// <summary>
		/// Errors from a restore point into the script, not an editor, so navigation is refused.
		/// </summary>
		public bool CanNavigate(IError error)
		{
			return false;
		}

		public void NavigateToError(IError error)
		{
			throw new InvalidOperationException();
		}

		public void OnRemoveError(IError error)
		{
			throw new InvalidOperationException();
		}
	}

	/// <summary>
	/// Runs buffered statements one at a time through the executor and reports a percentage based
	/// on characters executed.
	/// </summary>
	internal class SchemaBufferManager : BufferAsyncOperation<ISqlStatement>, IDisposable
	{
		private IAsyncSqlOperation asynSqlOperation;

		private IDbConnection connection;

		private long bufferSize;

		private long readedSize;

		private ISqlStatement LastStatement;

		private EventHandler<ProgressEventArgs> progress;
		private int previousPosition = -1;

		public event EventHandler<ProgressEventArgs> Progress
		{
			add { progress += value; }
			remove { progress -= value; }
		}

		public SchemaBufferManager(IAsyncSqlOperation asyncSqlOperation, long bufferSize)
		{
			this.asynSqlOperation = asyncSqlOperation;
			this.bufferSize = bufferSize;
		}

		public void Dispose()
		{
			if (asynSqlOperation != null)
			{
				asynSqlOperation.TryDispose();
				asynSqlOperation = null;
			}
		}

		/// <summary>
		/// Fetches the connection lazily from the executor; alive means neither Closed nor Broken.
		/// </summary>
		internal bool IsConnectionAlive
		{
			get
			{
				if (connection == null)
					connection = ((ISqlExecutor)asynSqlOperation).ExternalConnection;
				return connection.State != ConnectionState.Closed
					   && connection.State != ConnectionState.Broken;
			}
		}

		protected void OnProgress(ProgressEventArgs args)
		{
			if (progress != null)
				progress(this, args);
		}

		protected override void DoCancel()
		{
			base.DoCancel();
			asynSqlOperation.Cancel();
		}

		protected override void ProcessRecord(ISqlStatement statement)
		{
			if (CancelRequested)
				throw new OperationCanceledException();

			// Progress is reported before execution, so it reflects statements already done.
			if (ReportProgress())
			{
				OnProgress(new ProgressEventArgs(previousPosition));
			}

			LastStatement = statement;
			SQLExecutionWithRetry(statement);
			readedSize += statement.Text.Length;
		}

		private bool ReportProgress()
		{
			if (bufferSize <= 0)
				return false;

			// readedSize 500 with bufferSize 2000 gives 25; it is reported only when it differs
			// from the last value.
			var position = Convert.ToInt32(readedSize / (float)bufferSize * 100f);
			if (position != previousPosition)
			{
				previousPosition = position;
				return true;
			}

			return false;
		}

		private void SQLExecutionWithRetry(ISqlStatement statement)
		{
			asynSqlOperation.FragmentSqlStatement = statement;
			asynSqlOperation.FragmentText = statement.Text;

			try
			{
				asynSqlOperation.Invoke();
			}
			catch (DbException)
			{
				if (!IsConnectionAlive)
					throw new OperationCanceledException();
			}
		}
	}
}
