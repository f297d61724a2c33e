/*
 * Imports rows from a file-backed data source into a database table and reports progress, errors
 * and counts while it runs. Format, mode, target table, options and column mappings are set
 * through properties or read from XML templates, and can be saved back. IDataImport.Import
 * validates the setup, resets the counters and starts the operation. DoWork then opens the source
 * reader and runs RunImport. RunImport prepares the mappings, locks a connection and hands rows to
 * a synchronization strategy chosen by SynchronizeType. Errors pass through ProcessError and
 * OnError, which count them, log them and store the handler's choice in _onError, the flag that
 * steers every read loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Globalization;
using System.IO;
using System.Xml;
using System.Reflection;
using System.Text;
using DataImportWizards;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.AsyncOperation;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;
using Devart.SytaTor.Data;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DataImport.Strategies;
using DbColumn = Devart.SytaTor.DbObjects.DbColumn;

namespace Devart.SytaTor.DataImport
{
	public sealed class Import : AsyncUIOperation, IDataImport, IDisposable, IDataImportHelper
	{
		#region Fields

		private FileFormats _importFormat;
		private DmlType _targetTableMode;
		private ImportTargetTable _targMetadata;
		private ColumnMappingCollection _colMapping;
		private ImportOptionsProvider _workerParams;
		private ISynchronizeInvoke _synchronizeClosure;
		private IDbConnectionExtension _dataConnection;
		private ImportTemplateSerializer _templateSerializer;
		private IDataReader _reader;
		private long _importedRecordsCount;
		private int _lastReportedProgress;
		private long _recordsProcessedForLastReportedProgress;
		private long _timeForLastProgressReport;
		/// <summary>
		/// Caches the reader's field type for each source column index. GetConvertedValue fills it
		/// lazily, and Reset and FormatChanged clear it so that a new source reads its types again.
		/// </summary>
		private Dictionary<int, Type> _sourceFieldTypes;
		/// <summary>
		/// Parsed from the Boolean option in RunImport. Both strings are empty unless the option
		/// splits on ';' into exactly two parts.
		/// </summary>
		private string _trueString;
		private string _falseString;
		/// <summary>
		/// Last error action chosen by the error handler. It is shared by RunImport, ReadForDmlData
		/// and ReadValue, and Abort ends the row loop.
		/// </summary>
		private ErrorAction _onError;
		private int _errorsCount;
		private int _warningsCount;
		private Exception _exception;
		private LogFile _logFile;
		/// <summary>
		/// Records the target columns that have already produced a warning, so AddWarning reports
		/// each column at most once per run. PreApplyResults clears it.
		/// </summary>
		private Dictionary<IDbColumn, bool> _messageHandleResults;
		private bool _ignoreWarnings;
		private ImportSourceTable _sourceTable;
		private DefaultValueConverter _valueConverter;
		/// <summary>
		/// Set once the user chooses Ignore or IgnoreAll for a NULL in a not-null column. After
		/// that, later NULLs of this kind are no longer reported.
		/// </summary>
		private bool _nullErrorHandled;
		/// <summary>
		/// Counts the rows passed through ReadValues. It is used as the row in error reports, and
		/// LogFile_Error prints it one-based.
		/// </summary>
		private int _lineNumber;
		private bool _isEnabled = true;

		/// <summary>
		/// Maps each source format to the delegate that reads its column types. Text-like formats
		/// infer the types, while Excel and GoogleSheets map OLE DB types. GetFormatFactories
		/// exposes the map.
		/// </summary>
		private static readonly Dictionary<FileFormats, ReadRowsDelegate> _formatFactories = new Dictionary<FileFormats, ReadRowsDelegate>()
			{
				{ FileFormats.Text, ColumnTypeInferrer.InferColumns },
				{ FileFormats.Csv, ColumnTypeInferrer.InferColumns },
				{ FileFormats.Xml, ColumnTypeInferrer.InferColumns },
				{ FileFormats.Json, ColumnTypeInferrer.InferColumns },
				{ FileFormats.Excel, OleDbTypeMapper.ReadColumnTypes },
				{ FileFormats.GoogleSheets, OleDbTypeMapper.ReadColumnTypes }
			};
		#endregion

		#region Public members

		#region Ctor, Dtor

		/// <summary>
		/// The order of construction matters. The source table needs the options provider and the
		/// target table, and the mapping collection needs both tables. Progress markers start at -1
		/// so that the first ReportProgress call counts as a change.
		/// </summary>
		public Import()
			: base(10)
		{
			_workerParams = new ImportOptionsProvider(this);
			_targMetadata = new ImportTargetTable(this);
			_sourceTable = new ImportSourceTable(this, _workerParams, _targMetadata);
			_colMapping = new ColumnMappingCollection(_sourceTable, _targMetadata);
			_valueConverter = new DefaultValueConverter();
			_messageHandleResults = new Dictionary<IDbColumn, bool>();
			_targetTableMode = DmlType.Insert;
			_synchronizeClosure = ServiceManager.SyncInvoke;

			_lastReportedProgress = -1;
			_recordsProcessedForLastReportedProgress = -1;
			_timeForLastProgressReport = 0;
			_onError = ErrorAction.Ignore;
		}

		/// <summary>
		/// Cancels a run that is still active before it releases the log file, the mappings and the
		/// source adapter.
		/// </summary>
		public void Dispose()
		{
			if (!IsDone)
				Cancel();

			if (_logFile != null)
			{
				_logFile.Dispose();
				_logFile = null;
			}

			_targMetadata = null;
			_messageHandleResults.Clear();
			_colMapping.Reset();
			_sourceTable.ResetAdapter();
		}
		#endregion

		#region Thread-safe properties

		public IOptionGroup Options { get { return _workerParams.GetOptionGroup(); } }
		public FileFormats Format
		{
			get
			{
				return _importFormat;
			}
			set
			{
				// Also reinitializes when the value is unchanged but no option group exists yet,
				// so the first assignment of the default format still builds options.
				// FormatChanged resets the options, the adapter, the columns of a new target
				// table, mapping validation and the type cache.
				if (_importFormat != value || !_workerParams.HasOptionGroup())
				{
					_importFormat = value;
					FormatChanged();
				}
			}
		}
		public DmlType Mode
		{
			get
			{
				return _targetTableMode;
			}
			set
			{
				_targetTableMode = value;
				// Bulk insert is kept only for Insert and ClearAndInsert. Choosing any other mode
				// turns it off, and switching back does not turn it on again.
				if ((_targetTableMode != DmlType.Insert) && (_targetTableMode != DmlType.ClearAndInsert))
					((DataImportOptions)_workerParams).UseBulkInsert = false;
			}
		}
		public IDbTable TargetTable
		{
			get { return _targMetadata.GetTable(); }
			set { _targMetadata.SetTable(value); }
		}
		public Guid Provider { get { return _targMetadata.GetProvider(); } }
		internal DataImportAdapter GetDataSource() { return _sourceTable.GetAdapter(); }
		public event EventHandler<ErrorEventArgs> Error;
		public event EventHandler<ProgressChangedEventArgs> Progress;
		public event EventHandler<RunWorkerCompletedEventArgs> ImportCompleted;
		private event EventHandler<ErrorEventArgs> LogError;
		#endregion

		#region General methods

		public void CreateNewTable()
		{
			// Goes on only when the target reports that it does not exist. It loads the source
			// schema if needed, maps source columns onto a target that is still pristine, and
			// issues the create only for SynchronizeType.OnlyData.
			if (_targMetadata.GetTargetExists() != false)
				return;

			if (!_sourceTable.HasSchemaTable())
				_sourceTable.LoadSchema();

			if (_targMetadata.IsPristine())
				_targMetadata.MapSourceColumns(this);

			SynchronizeType synchronizeType = Options.GetValue<SynchronizeType>("SynchronizeType");
			if (synchronizeType == SynchronizeType.OnlyData)
			{
				_targMetadata.Create(_dataConnection);
			}
		}

		/// <summary>
		/// Either returns true or throws. Parse and argument failures are wrapped in a
		/// MessageException that carries the file name and the line the reader had reached, or 0
		/// when the reader was never created. I/O errors such as a missing file are not among the
		/// caught types and propagate unchanged.
		/// </summary>
		public bool Load(string fileName)
		{
			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(new StreamReader(fileName));
				reader.WhitespaceHandling = WhitespaceHandling.None;
				// With no resolver, external resources that the template references are not
				// fetched.
				reader.XmlResolver = null;
				GetTemplateSerializer().ReadTemplate(reader);
				return true;
			}
			catch (XmlException e)
			{
				throw new MessageException(String.Format(CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName, reader == null ? 0 : reader.LineNumber, e.Message));
			}
			catch (ArgumentNullException e)
			{
				throw new MessageException(String.Format(CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName, reader == null ? 0 : reader.LineNumber, e.Message));
			}
			catch (ArgumentException e)
			{
				throw new MessageException(String.Format(CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName, reader == null ? 0 : reader.LineNumber, e.Message));
			}
			catch (InvalidOperationException e)
			{
				throw new MessageException(String.Format(CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName, reader == null ? 0 : reader.LineNumber, e.Message));
			}
			catch (FormatException e)
			{
				throw new MessageException(String.Format(CultureInfo.CurrentCulture, DbErrorsRes.InvalidXmlFileFormat, fileName, reader == null ? 0 : reader.LineNumber, e.Message));
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}

		public bool Save(string fileName)
		{
			try
			{
				// Passing false skips the no-mappings check, so a template can be saved before any
				// column is mapped. Key and bulk-insert checks still apply.
				CheckBeforeWork(false);
			}
			catch (InvalidOperationException e)
			{
				throw new MessageException(e.Message, e);
			}

			XmlTextWriter writer = null;
			try
			{
				// Overwrites any existing file and writes indented UTF-8.
				writer = new XmlTextWriter(fileName, Encoding.UTF8);
				writer.Formatting = Formatting.Indented;
				GetTemplateSerializer().WriteTemplate(writer);
				return true;
			}
			finally
			{
				if (writer != null)
					writer.Close();
			}
		}
		#endregion

		#region Working members

		void IDataImport.Import()
		{
			// Validation throws before anything changes. Counters are reset next, so results from
			// a previous run do not carry into this one.
			CheckBeforeWork(true);

			PreApplyResults();

			Start(false);
			StatusText = DataExportImportSR.Importing;
		}
		#endregion

		#region Measure results fields

		public bool WasError { get { return _exception != null; } }
		public int ErrorsCount { get { return _errorsCount; } }
		public int WarningsCount { get { return _warningsCount; } }
		public long ImportedRecordsCount
		{
			get
			{
				// In single-transaction mode any error triggers a rollback in RunImport, so the
				// count is reported as 0. For example, 500 rows written with 1 error shows 0.
				if ((_errorsCount > 0) && _workerParams.ExecuteAsSingleTransaction)
					return 0;
				return _importedRecordsCount;
			}
		}
		#endregion

		#region Internal members

		internal ColumnMappingCollection GetColumnMappings() { return _colMapping; }
		internal bool GetIsEnabled() { return _isEnabled; }
		internal void SetIsEnabled(bool value) { _isEnabled = value; }
		internal bool GetIgnoreWarnings() { return _ignoreWarnings; }
		internal void SetIgnoreWarnings(bool value) { _ignoreWarnings = value; }

		private ImportTemplateSerializer GetTemplateSerializer()
		{
			if (_templateSerializer == null)
				_templateSerializer = new ImportTemplateSerializer(this);
			return _templateSerializer;
		}

		/// <summary>
		/// Reads a template embedded in this assembly. Unlike Load, parse exceptions are not
		/// wrapped.
		/// </summary>
		internal void LoadManifestResource(string resourceName)
		{
			XmlTextReader reader = null;
			try
			{
				reader = new XmlTextReader(Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName));
				reader.WhitespaceHandling = WhitespaceHandling.None;
				GetTemplateSerializer().ReadTemplate(reader);
			}
			finally
			{
				if (reader != null)
					reader.Close();
			}
		}
		internal void Reset(bool keepOptions = false)
		{
			// With keepOptions true, only the cached source field types are dropped, and options
			// and the source import stay as they are.
			if (!keepOptions)
			{
				_workerParams.InitializeOptions();
				_sourceTable.RecreateImport();
			}
			_sourceFieldTypes = null;
		}
		internal static bool IsKeyedMode(DmlType mode)
		{
			// These modes locate rows by key, so CheckBeforeWork requires a key mapping for them.
			return ((mode == DmlType.Update) || (mode == DmlType.Delete) || (mode == DmlType.Merge));
		}
		#endregion

		#endregion

		#region Protected/internal  members

		#region Start override & events handlers

		protected override void DoWork()
		{
			// The reader is closed even when RunImport throws. RunImport's return value is not
			// used here.
			_reader = GetDataSource().GetReader();
			try
			{
				RunImport();
			}
			finally
			{
				_reader.Close();
			}
		}

		/// <summary>
		/// Returns false only when creating the log fails and the error handler answers Abort. With
		/// logging off it returns true at once.
		/// </summary>
		private bool StartLog()
		{
			var options = (DataImportOptions)Options;
			if (options.WriteLog == false)
				return true;

			// Detached first so that repeated runs do not attach LogFile_Error twice. It is
			// attached again only after the log has started.
			LogError -= new EventHandler<ErrorEventArgs>(LogFile_Error);
			string logFileName = options.LogFileName;

			// Relative log names are placed under the application's documents directory.
			if (!System.IO.Path.IsPathRooted(logFileName))
			{
				logFileName = System.IO.Path.Combine(RegUtils.GetApplicationDocumentsDirectory(true), logFileName);
			}

			_logFile = new LogFile(logFileName, Encoding.UTF8);
			try
			{
				_logFile.Start();
			}
			catch (Exception ex)
			{
				// The failure goes through OnError and therefore counts as an error. The import
				// can still continue without a log.
				_logFile = null;
				if (OnError(ex, true, String.Empty) == ErrorAction.Abort)
					return false;

				return true;
			}
			LogError += new EventHandler<ErrorEventArgs>(LogFile_Error);

			if (ServiceManager.Shell != null)
				_logFile.WriteLine(String.Format(CultureInfo.CurrentCulture, StringsRes.Log_AppNameFormat, ServiceManager.Shell.ApplicationName));
			if (TargetTable.ConnectionSupport != null)
			{
				// Prefers the connection's display string. Otherwise the raw string is logged with
				// its password keys removed.
				string connectionText = TargetTable.ConnectionSupport.DataConnection != null ? TargetTable.ConnectionSupport.DataConnection.DisplayConnectionString : HidePassword(TargetTable.ConnectionSupport.ConnectionString);
				_logFile.WriteLine(String.Format(CultureInfo.CurrentCulture, DbStringsRes.Log_ConnectionString, connectionText));
			}
			if (TargetTable != null)
			{
				_logFile.WriteLine(String.Format(CultureInfo.CurrentCulture, DataExportImportSR.Log_TargetDatabaseFormat, TargetTable.Owner));
				_logFile.WriteLine(String.Format(CultureInfo.CurrentCulture, DataExportImportSR.Log_TargetTableFormat, TargetTable));
			}
			return true;
		}

		/// <summary>
		/// Parses the string, removes the Password and Pwd keys and rebuilds it. A string that
		/// cannot be parsed yields an empty string.
		/// </summary>
		private static string HidePassword(string connectionString)
		{
			try
			{
				var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
				builder.Remove("Password");
				builder.Remove("Pwd");
				return builder.ConnectionString;
			}
			catch (ArgumentException)
			{
				return String.Empty;
			}
		}

		/// <summary>
		/// Uses ImportedRecordsCount, so a rolled-back single-transaction run logs 0 successes.
		/// </summary>
		private void WriteLogSummary()
		{
			if (_logFile != null)
			{
				_logFile.WriteLine(String.Empty);
				_logFile.WriteLine(String.Format(CultureInfo.CurrentCulture, DataExportImportSR.Log_SuccessCountFormat, ImportedRecordsCount));
				_logFile.WriteLine(String.Format(CultureInfo.CurrentCulture, SR.Log_ErrorCountFormat, _errorsCount));
				_logFile.WriteLine(String.Format(CultureInfo.CurrentCulture, SR.Log_WarningCountFormat, _warningsCount));
			}
		}

		private void AddWarning(IDbColumn column, string warning)
		{
			if (_messageHandleResults.ContainsKey(column) == false)
			{
				_warningsCount++;
				// The warning text is a format string: {0} receives the localized word for
				// "Warning" and {1} the column name.
				string full_wrn = String.Format(CultureInfo.CurrentCulture, warning, GlossaryRes.Warning, column.Name);
				_messageHandleResults.Add(column, true);

				if (((DataImportOptions)_workerParams).WriteLog && _logFile != null)
				{
					_logFile.WriteLine(String.Empty);
					_logFile.WriteLine(full_wrn);
				}

				// Each new warning also goes to the General output pane, whether or not logging is
				// enabled.
				ServiceManager.Output.OutputString("General", full_wrn, false);
			}
		}
		#endregion

		#region Logging data

		/// <summary>
		/// Clears the outcome of the previous run: the stored exception, the three counters and the
		/// record of warned columns.
		/// </summary>
		private void PreApplyResults()
		{
			_exception = null;
			_importedRecordsCount = _errorsCount = _warningsCount = 0;
			_messageHandleResults.Clear();
		}
		#endregion
		#region Import cycle methods

		private bool RunImport()
		{
			// Reports progress before the timer is set, so that a subscriber sees a starting state
			// at once.
			ReportProgress(_reader as IProgressReport);
			_timeForLastProgressReport = Environment.TickCount;

			if (StartLog() == false)
			{
				return false;
			}

			var options = (DataImportOptions)Options;
			try
			{
				// An option of "Yes;No" gives "Yes" for true and "No" for false, while "Y" alone
				// leaves both strings empty.
				string[] vals = options.Boolean.Split(';');

				if (vals.Length == 2)
				{
					_trueString = vals[0];
					_falseString = vals[1];
				}
				else
				{
					_trueString = String.Empty;
					_falseString = String.Empty;
				}

				// Prepares the mappings: converts default values, then drops columns the mode
				// cannot write and reports each of them as a warning. A failure repeats the loop
				// only on Retry. Any other answer ends the import.
				do
				{
					_onError = ErrorAction.Ignore;
					string currentColumn = string.Empty;
					try
					{
						foreach (ColumnMapping map in _colMapping)
						{
							currentColumn = map.TargetColumn.Name;
							string warning;
							_valueConverter.ConvertDefaultValue(map, options, _targMetadata.GetTypesMap(), out warning);
							if (warning != null)
								AddWarning(map.TargetColumn, warning);
						}
						//warning, not error
						foreach (ColumnMapping map in _colMapping.RemoveIncompatibleColumns(Mode))
						{
							// Columns dropped in Delete mode produce no warning.
							if ((Mode == DmlType.Insert) || (Mode == DmlType.ClearAndInsert))
								AddWarning(map.TargetColumn, DataExportImportSR.CannotInsert);
							else if ((Mode == DmlType.Update) || (Mode == DmlType.Merge))
								AddWarning(map.TargetColumn, DataExportImportSR.CannotUpdate);
						}
					}
					catch (Exception ex)
					{
						ProcessError(ex, ref _onError, true, currentColumn);
						if (_onError != ErrorAction.Retry)
							throw new OperationCanceledException();
						// A retried error is not counted, so it does not roll the import back.
						_errorsCount--;
					}
				}
				while (_onError == ErrorAction.Retry);

				// The connection stays locked for the whole transfer and is unlocked or removed in
				// the finally block below.
				_dataConnection = TargetTable.ConnectionSupport.LockIDbConnection(null);
				IDataImportSynchronizationStrategy synchronizationStrategy = SynapseTargetTable(options.SynchronizeType);
				// The last argument is true when the connection's Encoding property differs from
				// Encoding.Default.
				synchronizationStrategy.Initialize(options, this, _dataConnection, TargetTable.ConnectionSupport.GetProperty("Encoding") != Encoding.Default);
				CreateNewTable();

				try
				{
					_onError = ErrorAction.Ignore;

					synchronizationStrategy.BeginScript(TargetTable);
					synchronizationStrategy.BeginDmlForObject(Mode, MakeDmlParameters(), MakeInfoOfColumns());
					_lineNumber = 0;
					// The strategy may consume the reader on its own. When it returns false, rows
					// are pulled one at a time by ReadForDmlData.
					bool useFastDataTransfer = synchronizationStrategy.ProcessWholeReader(_reader, this);

					if (!useFastDataTransfer)
					{
						ReadForDmlData(_reader, synchronizationStrategy);
					}

					if (_onError != ErrorAction.Abort)
					{
						synchronizationStrategy.EndDmlForObject();
					}
					else
					{
						// An abort after reading is turned into an exception. The catch below then
						// counts an error, which also forces a rollback in single-transaction
						// mode.
						throw new OperationCanceledException();
					}
				}
				catch (Exception ex)
				{
					// Every failure is counted before it is rethrown, so the finally block rolls
					// back instead of committing.
					_errorsCount++;
					if (_logFile != null)
					{
						_logFile.WriteError(ex.Message);
					}
					throw;
				}
				finally
				{
					try
					{
						// Commit and rollback are issued here only in single-transaction mode.
						if ((bool)Options.GetValue("ExecuteAsSingleTransaction"))
						{
							if (_errorsCount > 0)
								synchronizationStrategy.Rollback();
							else
								synchronizationStrategy.Commit();
						}

						synchronizationStrategy.EndScript();
						_importedRecordsCount = synchronizationStrategy.ImportedRecordsCount;

						TargetTable.ConnectionSupport.UnlockIDbConnection(_dataConnection, true, false);
					}
					catch (Exception)
					{
						// If cleanup fails, the connection is removed from the pool instead of
						// being unlocked.
						TargetTable.ConnectionSupport.RemoveIDbConnection(_dataConnection);
						throw;
					}
					finally
					{
						_dataConnection = null;
						WriteLogSummary();
					}
				}
				return _onError != ErrorAction.Abort;
			}
			finally
			{
				// The log is closed on every path, including early exits and exceptions.
				if (_logFile != null)
				{
					_logFile.Dispose();
					_logFile = null;
				}
			}
		}

		private void ReadForDmlData(IDataReader reader, IDataImportSynchronizationStrategy strategy)
		{
			// One buffer is reused for every row. It is sized for the mapped columns plus the
			// unmapped not-null columns.
			object[] values = new object[ColumnsCount];
			while (_onError != ErrorAction.Abort)
			{
				try
				{
					if (!reader.Read())
						break;

				}
				catch (Exception e)
				{
					// A read failure cannot be ignored and always ends the loop. Without an Error
					// handler, OnError answers Abort.
					ProcessError(e, ref _onError, false, String.Empty, _lineNumber);
					break;
				}

				if (CancelRequested)
				{
					// Cancellation is recorded as Abort, which makes RunImport throw
					// OperationCanceledException.
					_onError = ErrorAction.Abort;
					return;
				}

				try
				{
					strategy.ProcessDmlValues(ReadValues(reader, values, ref _onError));
				}
				catch (OperationCanceledException)
				{
				}
			}
		}
		#endregion

		#region some check before and after work members

		private void CheckBeforeWork(bool importCompletely)
		{
			if (importCompletely == true && _colMapping.Count == 0)
				throw new InvalidOperationException("Import has no mapped columns.");
			if (IsKeyedMode(_targetTableMode) && (_colMapping.HasKeyMapping() == false))
				throw new InvalidOperationException("It is required to specify custom key for selected mode.");
			((DataImportOptions)_workerParams).UseBulkInsert &= ((TargetTable == null) || TargetTable.ServerInformation.IsPropertySupported("SupportsBulkInsert"));
		}

		private void FormatChanged()
		{
			_workerParams.InitializeOptions();
			_sourceTable.GetAdapter().Recreate();
			_targMetadata.ClearColumnsIfNew();
			_colMapping.ResetValidated();
			_sourceFieldTypes = null;
		}
		#endregion
		#region Error handling methods

		/// <summary>
		/// A DbException with an empty message is replaced by a generic unknown-read error, so the
		/// output and the handler have text to show.
		/// </summary>
		public void ProcessError(Exception e, ref ErrorAction errorAction, bool canIgnore, string column, int row = -1)
		{
			if (e is System.Data.Common.DbException && string.IsNullOrEmpty(e.Message))
				e = new MessageException(DataExportImportSR.UnknownErrorOdbcRead, e);

			ServiceManager.Output.OutputString("General", DataExportImportSR.DataImportWizardCaption + ": " + e.Message, true);
			errorAction = OnError(e, canIgnore, column, row);
		}

		/// <summary>
		/// Every call counts one error. When logging is on, the log handler receives the column and
		/// row. Without an Error handler, an error that cannot be ignored, or any error in
		/// single-transaction mode, answers Abort, and any other error answers Ignore. Otherwise
		/// the handler decides on the synchronizing thread.
		/// </summary>
		public ErrorAction OnError(Exception exception, bool canIgnore, string column, int row = -1, string executingStatement = null)
		{
			_errorsCount++;

			ErrorEventArgs args = null;
			if ((((DataImportOptions)Options).WriteLog) && (LogError != null))
			{
				args = new ErrorEventArgs(exception, false, executingStatement, column, row);
				ServiceManager.SyncInvoke.Invoke(LogError, new object[] { this, args });
			}
			else if (this.Error != null)
			{
				args = new ErrorEventArgs(exception, false, executingStatement);
			}

			if (_workerParams.ExecuteAsSingleTransaction || canIgnore == false)
			{
				if (this.Error == null)
					return ErrorAction.Abort;
				args.CanIgnore = false;
			}
			else
			{
				if (Error == null)
					return ErrorAction.Ignore;
			}

			if (_synchronizeClosure.InvokeRequired)
				_synchronizeClosure.Invoke(Error, new object[] { this, args });
			else
				Error.Invoke(this, args);

			// A retried error is not kept as the run's failure.
			if (args.ErrorAction != ErrorAction.Retry)
				_exception = exception;

			return args.ErrorAction;
		}
		#endregion
		#region Helpful methods

		private void OnRecordsProcessed(object sender, EventArgs<long> e)
		{
			// Takes the running count from the strategy, so progress reflects the rows it has
			// written.
			_importedRecordsCount = e.Value;
			ReportProgress(_reader as IProgressReport);
		}

		private void LogFile_Error(object sender, ErrorEventArgs e)
		{
			if (((DataImportOptions)Options).WriteLog && _logFile != null)
			{
				_logFile.WriteLine(String.Empty);
				if (!string.IsNullOrEmpty(e.Sql))
					_logFile.WriteLine(string.Format(CultureInfo.CurrentCulture, "{0}: {1}", SR.Query, e.Sql));
				_logFile.WriteError(e.Exception.Message);
				if (!string.IsNullOrEmpty(e.ColumnName))
					_logFile.WriteLine(string.Format(CultureInfo.CurrentCulture, DataExportImportSR.ColumnLogTemplate, e.ColumnName));
				if (e.Row != -1)
					_logFile.WriteLine(string.Format(CultureInfo.CurrentCulture, DataExportImportSR.RowLogTemplate, e.Row + 1));
			}
		}

		private IDataImportSynchronizationStrategy SynapseTargetTable(SynchronizeType synchronizeType)
		{
			// Resolves the strategy registered under the enum's name in the container of the
			// target's provider. It also subscribes the progress handler.
			IDataImportSynchronizationStrategy strategy = ServiceManager.GetContainer(_targMetadata.GetProvider()).Resolve<IDataImportSynchronizationStrategy>(synchronizeType.ToString());
			strategy.RecordsProcessed += new EventHandler<EventArgs<long>>(OnRecordsProcessed);
			return strategy;
		}
		#endregion

		#region Progress notification

		private void ReportProgress(IProgressReport reader)
		{
			if (Progress == null)
				return;

			long tickCount = Environment.TickCount;
			// Reports only when the record count has changed since the last report and either at
			// least 1000 ms have passed or the reader's percentage has moved. At the start the
			// count is 0 against the -1 marker, so a change is seen.
			if ((_recordsProcessedForLastReportedProgress != _importedRecordsCount) && (tickCount - _timeForLastProgressReport >= 1000 || (reader != null && (_lastReportedProgress != reader.Progress))))
			{
				int progress = -1;
				if (reader != null)
				{
					if (_lastReportedProgress == -1)
					{
						// The first report that has a reader shows 0%. Without a reader, progress
						// is -1.
						progress = 0;
					}
					else
					{
						progress = reader.Progress;
					}
				}

				ProgressChangedEventArgs args = new ProgressChangedEventArgs(progress, null);
				if (_synchronizeClosure.InvokeRequired == true)
				{
					_synchronizeClosure.Invoke(Progress, new object[] { this, args });
				}
				else
				{
					Progress(this, args);
				}
				_recordsProcessedForLastReportedProgress = ImportedRecordsCount;
				_timeForLastProgressReport = tickCount;
				if (reader != null)
					_lastReportedProgress = reader.Progress;
			}
		}
		#endregion

		#region OverrideOnDone & OverrideOnFail

		protected override void OnFailed(AsyncExceptionEventArgs e)
		{
			// Keeps the exception recorded by OnError, if any, in place of the one from the
			// operation's failure.
			if (_exception == null)
				_exception = e.Exception;
			base.OnFailed(e);
		}
		protected override void OnDone(AsyncOperationEventArgs e)
		{
			base.OnDone(e);

			if (ImportCompleted == null)
				return;
			object success = null;
			// Success stays null when the run was cancelled. Otherwise it is true only if no
			// exception was recorded.
			if (CancelRequested == false)
				success = (_exception == null);

			_synchronizeClosure.Invoke(ImportCompleted, new object[] { this, new RunWorkerCompletedEventArgs(success, _exception, CancelRequested) });
		}
		#endregion
		#endregion
		#region Private/internal members and classes

		#region Private members

		/// <summary>
		/// Counts the mapped columns plus the unmapped not-null columns, which is the width of each
		/// row buffer.
		/// </summary>
		public int ColumnsCount { get { return GetColumnMappings().GetTotalMappingCount(); } }
		public IEnumerable<ColumnMappingInfo> Mapping
		{
			get
			{
				List<ColumnMappingInfo> res = new List<ColumnMappingInfo>();
				foreach (ColumnMapping map in _colMapping)
					res.Add(new ColumnMappingInfo(map.SourceColumnIndex, map.TargetColumnIndex, map.TargetColumn.DataType));
				if (_colMapping.GetUnmappedColumns().Count > 0)
				{
					// Unmapped columns get source indexes that start after the last target column.
					// For example, with 5 target columns and two unmapped not-null columns, they
					// get 5 and 6. Only DbColumn entries found in the target list are included.
					var cList = _targMetadata.Columns; int di = ((ICollection)cList).Count;
					foreach (UnmappedNotNullTargetColumn target in _colMapping.GetUnmappedColumns())
						if (target.Column is DbColumn)
						{
							int ti = ((IDbObjectCollection)cList).IndexOf(target.Column);
							if (ti >= 0)
							{
								string warning;
								res.Add(new ColumnMappingInfo(di++, ti, _valueConverter.GetUnmappedDefaultValue(target, Format, (DataImportOptions)Options, _targMetadata.GetTypesMap(), out warning)));
							}
						}
				}
				return res;
			}
		}
		/// <summary>
		/// True when the schema is not loaded, the target is pristine, or nothing is mapped yet.
		/// </summary>
		public bool AutoFill
		{
			get
			{
				if (!_sourceTable.HasSchemaTable())
					return true;
				if (_targMetadata.IsPristine())
					return true;
				if (_colMapping.Count == 0)
					return true;
				return false;
			}
		}
		public TargetImportOptions TargetInfo
		{
			get { return _targMetadata.TargetInfo; }
		}
		public bool InformativeProgress
		{
			get
			{
				return ((Format == FileFormats.Csv) || (Format == FileFormats.Text) || (Format == FileFormats.Excel2007) || (Format == FileFormats.Excel) || (Format == FileFormats.GoogleSheets));
			}
		}
		#endregion
		#region Internal members

		internal static IReadOnlyDictionary<FileFormats, ReadRowsDelegate> GetFormatFactories()
		{
			return _formatFactories;
		}

		internal ImportSourceTable GetSourceColumnsBuilder()
		{
			return _sourceTable;
		}

		internal SourceColumnCollection GetTargetColumns()
		{
			// Loads the source schema on first use before it returns the source table's columns.
			if (!_sourceTable.HasSchemaTable())
				_sourceTable.LoadSchema();
			return _sourceTable.Columns;
		}
		#endregion

		#region Private/Internal methods

		internal void InitImportColumns(DataTable schemaTable)
		{
			// A schema that is passed in replaces the source schema. Otherwise one is loaded only
			// if none exists yet. Mappings are rebuilt every time.
			if (schemaTable != null)
				_sourceTable.SetSchema(schemaTable);
			else if (!_sourceTable.HasSchemaTable())
				_sourceTable.LoadSchema();

			if (_targMetadata.IsPristine())
				_targMetadata.MapSourceColumns(this);
			GetColumnMappings().BuildMappings();
		}

		internal void DetectDelimiter(object sender, FormatItemType fileSourceKind)
		{
			// Assumes the source reader is a TextFileReader. char.MinValue means that no delimiter
			// was found.
			char delimiter = ((TextFileReader)GetDataSource().GetReader()).DetectDelimiter();
			Options.SetValue("AutoDefinedDelimiter", delimiter);

			// The detected delimiter is always stored, but it replaces the Delimiter option only
			// for sources that are not Special and only when one was found.
			if (fileSourceKind != FormatItemType.Special && delimiter != char.MinValue)
				((TextImportOptions)Options).Delimiter = (delimiter).ToString();
		}

		public object ReadValue(IDataReader reader, int sourceIndex)
		{
			if (reader == null)
				return null;

			// First throws when no mapping uses this source index.
			ColumnMapping mapping = _colMapping.Where(m => m.SourceColumnIndex == sourceIndex).First();
			return ReadValue(reader, mapping);
		}

		public IList<object> ReadValues(IDataReader reader, IList<object> container, ref ErrorAction errorAction)
		{
			int index = 0;
			foreach (ColumnMapping mapping in _colMapping)
			{
				// Delete mode reads only key columns. Other modes read every mapped column in
				// mapping order.
				if (mapping.IsKey || Mode != DmlType.Delete)
				{
					if (reader == null)
					{
						container[index++] = null;
					}
					else
					{
						container[index++] = ReadValue(reader, mapping);
					}
				}
			}
			//we have to read all nonmapped not null target values to key.
			if ((Mode != DmlType.Delete) && (Mode != DmlType.Update))
			{
				// Unmapped not-null columns receive their default values after the mapped ones.
				// Warnings from these defaults are discarded.
				foreach (UnmappedNotNullTargetColumn uc in _colMapping.GetUnmappedColumns())
				{
					string warning;
					container[index++] = _valueConverter.GetUnmappedDefaultValue(uc, Format, (DataImportOptions)Options, _targMetadata.GetTypesMap(), out warning);
				}
			}
			// Advances even when the reader is null, so the row numbers in error reports stay in
			// step.
			++_lineNumber;
			return container;
		}

		internal bool IsTextFormat()
		{
			return (Format == FileFormats.Csv) || (Format == FileFormats.Text);
		}

		private object ReadValue(IDataReader reader, ColumnMapping mapping)
		{
			object value = null;
			try
			{
				value = GetConvertedValue(mapping, reader);
				DbColumn column = (DbColumn)mapping.TargetColumn;
				// A NULL for a not-null column is reported once and returns null. After the user
				// ignores it, later NULLs of this kind pass silently.
				if (!column.Nullable && MiscUtils.IsNull(value))
				{
					if (!_nullErrorHandled)
					{
						ProcessError(new MessageException(DataExportImportSR.NullableHasNulls), ref _onError, true, column.Name, _lineNumber);
						_nullErrorHandled = _onError == ErrorAction.Ignore || _onError == ErrorAction.IgnoreAll;
					}
					return null;
				}
			}
			catch (Exception ex)
			{
				ProcessError(ex, ref _onError, true, _targMetadata.Columns[mapping.TargetColumnIndex].Name, _lineNumber);
				// Other failures stop the row only on Abort. Otherwise the value obtained so far
				// is returned, which is null if conversion itself failed.
				if (_onError == ErrorAction.Abort)
					throw new OperationCanceledException();
			}
			return value;
		}

		private object GetConvertedValue(ColumnMapping mapping, IDataReader reader)
		{
			int sourceIndex = mapping.SourceColumnIndex;
			// A NULL source cell takes the mapping's user data when it is set. Otherwise it stays
			// DBNull.
			if (reader.IsDBNull(sourceIndex))
			{
				if (mapping.GetUserData() != null)
					return mapping.GetUserData();
				return DBNull.Value;
			}

			IDbColumn column = mapping.TargetColumn;
			DataImportOptions options = (DataImportOptions)Options;
			if (_sourceFieldTypes == null)
				_sourceFieldTypes = new Dictionary<int, Type>(_colMapping.Count);
			if (!_sourceFieldTypes.ContainsKey(sourceIndex))
				_sourceFieldTypes.Add(sourceIndex, reader.GetFieldType(sourceIndex));

			string warning;
			// String fields are converted by the value converter. Other fields are converted only
			// when their value turns out to be a string. Any other value is returned as read.
			if (_sourceFieldTypes[sourceIndex] == typeof(string))
			{
				object converted = _valueConverter.GetSourceValue(mapping, reader.GetValue(sourceIndex).ToString(), Format, options, _targMetadata.GetTypesMap(), out warning);
				if (!string.IsNullOrEmpty(warning))
					AddWarning(column, warning);
				return converted;
			}

			object value = reader.GetValue(sourceIndex);
			string text = value as string;
			if (text != null)
			{
				string textWarning;
				object convertedText = _valueConverter.GetSourceValue(mapping, text, Format, options, _targMetadata.GetTypesMap(), out textWarning);
				if (!string.IsNullOrEmpty(textWarning))
					AddWarning(column, textWarning);
				return convertedText;
			}
			return value;
		}

		private DmlParameters MakeDmlParameters()
		{
			return new DmlParameters(TargetTable.FullName)
			{
				ObjectColumnsCount = ((ICollection)TargetTable.Columns).Count,
				ServerInformation = TargetTable.ConnectionSupport.ServerInformation,
				UseFormatter = false
			};
		}

		private IList<DmlColumnInfo> MakeInfoOfColumns()
		{
			IList<DmlColumnInfo> columns = new List<DmlColumnInfo>(_colMapping.GetTotalMappingCount());
			foreach (ColumnMapping map in _colMapping)
			{
				IDbColumn column = map.TargetColumn;
				// Column names are validated and quoted through the target's name converter, and
				// the key flag comes from the mapping.
				DmlColumnInfo info = new DmlColumnInfo(_targMetadata.GetNameConverter().Validate(column.Name, ValidateOptions.Column | ValidateOptions.Quote), column.DataType.Name, column.DataType.Name, null, map.IsKey);
				if (Format == FileFormats.Text || Format == FileFormats.Csv)
				{
					// Numeric and binary values from text or CSV sources are marked as already
					// formatted.
					if (column.DataType.IsNumeric || column.DataType.IsBinary)
						info.IsAlreadyFormatted = true;
				}
				info.ColumnIndex = map.TargetColumnIndex;
				columns.Add(info);
			}
			if ((Mode != DmlType.Delete) && (Mode != DmlType.Update))
			{
				// For modes other than Delete and Update, each unmapped not-null column is added
				// with its trimmed default as a fixed value.
				foreach (UnmappedNotNullTargetColumn target in _colMapping.GetUnmappedColumns())
				{
					columns.Add(new DmlColumnInfo(_targMetadata.GetNameConverter().Validate(target.ColumnName, ValidateOptions.Column | ValidateOptions.Quote), string.Empty, target.Column.DataType.Name, new object[] { target.DefaultValue.Trim() }, false));
				}
			}
			return columns;
		}
		#endregion

		#endregion
	}
}
