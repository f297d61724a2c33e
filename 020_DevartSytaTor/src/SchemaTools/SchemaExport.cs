/*
 * Exports a database's schema, its table data, or both, to a script file through a
 * producer/consumer pipeline. OnStart must run first: it picks the output file, opens the log and
 * connection, allocates the first char buffer, then starts RunSchemaExport on a background task
 * and the file writer's own task. The producer describes objects, has the comparison service turn
 * them into DDL, and reads table rows, appending SchemaExportReaderItem records to the shared
 * statements list. ProcessRecord consumes those records and renders them through the script
 * builder into outputBuffer, whose full chunks are handed to the file writer. OnFinish waits for
 * both tasks, logs error and warning counts, rethrows any recorded abort and prunes old
 * timestamped output files.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.Common;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Devart.SytaTor.Compare;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.Data;
using Devart.SytaTor.Utils;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.Common.Utils;
using Wintellect.PowerCollections;
using DbColumn = Devart.SytaTor.DbObjects.DbColumn;

namespace Devart.SytaTor.SchemaTools
{
	#region ================================== SchemaExport ==============================

	/// <summary>
	/// Subclasses supply the provider id used to resolve every service from the container, whether
	/// triggers are described, and a per-row size estimate that drives rolling of the statements
	/// buffer.
	/// </summary>
	public abstract class SchemaExport : BufferedOperation<SchemaExportReaderItem>
	{
		/// <summary>
		/// Character count, not bytes: once outputBuffer grows past 8,388,608 chars,
		/// CheckOutputBuffer passes it to the file writer and locks a fresh one.
		/// </summary>
		public const int MaxOutputBufferSize = 8388608; // 8*1024*1024

		/// <summary>
		/// With extensionOnly, the extension of originalText is replaced by ".zip" or ".sql". With
		/// appendTime, the result is a space, the current local time as eight digits, a space and
		/// four digits, then the extension. Otherwise only the extension is returned.
		/// </summary>
		public static string GenerateExtension(bool extensionOnly, bool compressed, bool appendTime, string originalText = null)
		{
			string extension = compressed ? ".zip" : ".sql";

			if (extensionOnly)
				return Path.ChangeExtension(originalText, extension);

			if (appendTime)
				return " " + DateTime.Now.ToString("yyyyMMdd' 'HHmm", CultureInfo.InvariantCulture) + extension;

			return extension;
		}

		/// <summary>
		/// Maps the two flags to a mode: (true, true) gives All, (true, false) gives Metadata,
		/// (false, true) gives Data, and (false, false) throws ArgumentException.
		/// </summary>
		public static SchemaExportMode CalculateMode(bool exportStructure, bool exportData)
		{
			if (exportStructure)
				return exportData ? SchemaExportMode.All : SchemaExportMode.Metadata;

			if (exportData)
				return SchemaExportMode.Data;

			throw new ArgumentException("Both parameters cannot be false");
		}

		/// <summary>
		/// Table-data groups get the current-operation text plus row counters; with an en-US
		/// provider, IndexFrom 1500 and IndexTo 20000 append " (1,500 / 20,000)", and IndexTo 0
		/// appends just " (1,500)". Other groups get a done message at 100 percent, a schema
		/// message when only an owner is set, or a group message. An empty GroupName outside those
		/// cases leaves progressMessage unchanged.
		/// </summary>
		public static void GenerateProgress(SchemaExportProgressEventArgs e, ref string progressMessage, string exportingSchemaText, IFormatProvider progressFormat, IdeType? ideType = null)
		{
			if (e.GroupName != "TableData" && e.GroupName != "OnProgressOutputData")
			{
				string exportingText = SR.Exporting;

				// The ideType argument overrides the shell's own IDE type; only console mode
				// switches to the console wording.
				if ((ideType ?? Shell.ServiceManager.Shell.IdeType) == IdeType.Console)
					exportingText = SR.ExportingConsole;

				if (e.GlobalProgress == 100)
				{
					progressMessage = string.Format(progressFormat, exportingText, SR.DoneText, string.Empty, e.GlobalProgress);
					return;
				}

				if (!string.IsNullOrEmpty(e.OwnerName) && string.IsNullOrEmpty(e.ObjectName) && string.IsNullOrEmpty(e.SubGroupName))
				{
					progressMessage = string.Format(progressFormat, exportingSchemaText, e.OwnerName);
					return;
				}

				if (!string.IsNullOrEmpty(e.GroupName))
				{
					progressMessage = string.Format(progressFormat, exportingText, SR.ExportingGetMetadata,
						SytaTorUtils.GetStringResourceByType(e.GroupName, true), e.GlobalProgress);
				}
			}
			else
			{
				progressMessage = string.Format(progressFormat, SR.BackupProgressPage_lbCurrentOperation, e.ObjectName);

				if (e.IndexFrom > 0)
				{
					progressMessage += e.IndexTo > 0
						? string.Format(progressFormat, " ({0} / {1})", e.IndexFrom.ToString("N0", progressFormat), e.IndexTo.ToString("N0", progressFormat))
						: string.Format(progressFormat, " ({0})", e.IndexFrom.ToString("N0", progressFormat));
				}
			}
		}

		/// <summary>
		/// Builds OutputDirectoryExpanded plus the base name without its extension, an optional "
		/// yyyyMMdd HHmm" stamp, then the base name's own extension if it has one, else ".sql" or
		/// ".zip". For example, base name "backup.sql" with AppendTimestamp gives "backup &lt;8
		/// digits&gt; &lt;4 digits&gt;.sql" in the output folder, which is the shape
		/// GetAutomatedFilesToDelete later searches for.
		/// </summary>
		private static string GeneratePath(SchemaExportTemplate template)
		{
			bool compressed = false;

			// Compression is honoured only when the feature is available; otherwise the default
			// extension stays ".sql" whatever the template says.
			if (ServiceManager.Features.IsAvailable("SchemaExportCompression"))
				compressed = template.CompressionInfo.Compress;

			string path = Path.Combine(template.OutputDirectoryExpanded, Path.GetFileNameWithoutExtension(template.BaseFileName));

			if (template.AppendTimestamp)
				path = path + " " + DateTime.Now.ToString("yyyyMMdd' 'HHmm", CultureInfo.InvariantCulture);

			path += Path.HasExtension(template.BaseFileName)
				? Path.GetExtension(template.BaseFileName)
				: GenerateExtension(false, compressed, false, string.Empty);

			return path;
		}

		protected abstract Guid ProviderId { get; }

		protected abstract bool NeedDescribeTriggers { get; }

		/// <summary>
		/// The returned byte estimate is added to currentBufferSize once per row read in
		/// ExportDataOfTable, so it controls how often LockOutputBuffer rolls the statements list
		/// during data export.
		/// </summary>
		protected abstract long AnalyzeRowSize(IList<IDbColumn> supportedColumns);

		/// <summary>
		/// Captured once at construction; only Debug builds time the export and print the elapsed
		/// seconds in OnFinish.
		/// </summary>
		private readonly BuildType buildType = Shell.ServiceManager.Shell.ProductInfo.BuildType;
		/// <summary>
		/// Threshold in estimated bytes; once currentBufferSize exceeds 5,242,880, LockOutputBuffer
		/// hands the current statements list on and starts a new one.
		/// </summary>
		private int writeSchemaExportBufferSize = 5 * 1024 * 1024;

		private IDbCommandExtension command;
		private string fileName;
		private SchemaExportTemplate template;

		private ISchemaObjectNameConverter nameConverter;
		private IScriptBuilder scriptBuilderOutput;
		private IDmlGenerator dmlGeneratorReader;
		private ICodeFormatter formatter;
		private DmlParameters dmlParameters;
		private IList<DmlColumnInfo> dmlColumnInfos;
		/// <summary>
		/// Describe-phase percentage, 0 to 100, set by the progress handler in
		/// DescribeSelectedObjects and scaled by Position.
		/// </summary>
		private int coloredLevel;
		private long elapsedTime;
		private IDataConnectionSupport connectionSupport;
		private int errorsCount;
		private int warningsCount;
		private ISynchronizeInvoke errorTarget;
		private EventHandler<SchemaExportErrorEventArgs> error;
		private Exception exception;
		/// <summary>
		/// Rough byte size of the records queued in the current statements list: strings count 2
		/// bytes per char, chars 2, and rows the AnalyzeRowSize estimate plus variable-length
		/// values. It is reset to 0 when a new list is locked.
		/// </summary>
		protected long currentBufferSize;
		/// <summary>
		/// Indexed by reader field number; RetrieveAsString and RetrieveAsBinGetVal read it, so it
		/// must hold an entry for every field they are called with.
		/// </summary>
		protected List<bool> isVarLengthColumn = new List<bool>();
		/// <summary>
		/// Cleared at the start of each table's rows in ExportDataOfTable.
		/// </summary>
		protected List<RetrieveDataMethod> retrieveDataMethods = new List<RetrieveDataMethod>();

		private readonly object fileAccess = new object();
		private readonly BufferedFileStream fileWriter;
		/// <summary>
		/// Char buffer the consumer writes into; it stays null until the first CheckOutputBuffer
		/// call, which locks one from the file writer.
		/// </summary>
		private CharList outputBuffer = null;
		/// <summary>
		/// Filtered columns of the table from the latest NewTableDataInfo record; each following
		/// Data record is rendered against this list.
		/// </summary>
		private List<IDbColumn> dataColumns;
		private Action<string> fileOperationCallback;
		private readonly IdeType ideType;
		private LogFile logFile;
		/// <summary>
		/// Runs RunSchemaExport, the producer side; WaitForCleanUp waits on it together with the
		/// writer task.
		/// </summary>
		private Task cleanupTask;
		private SubTaskTypes activeSubTaskType;
		private int tableIndexExportData;
		/// <summary>
		/// Rows read so far in the current table, and its expected row count from GetRowsCount;
		/// both feed the progress percentage.
		/// </summary>
		private long tableDataIndexFrom;
		private long tableDataIndexTo;
		/// <summary>
		/// Tables and views gathered in the Schema phase; later trigger matching in
		/// DescribeSelectedObjects searches them by name.
		/// </summary>
		private IList<IDbTable> templateTables;
		private IList<IDbTable> tablesToExportData;
		/// <summary>
		/// Producer-side list of records; LockNextBuffer swaps it for a new list when it is handed
		/// to the consumer.
		/// </summary>
		private IList<SchemaExportReaderItem> statements;
		private bool isCommitSet;
		/// <summary>
		/// Environment.TickCount of the last row progress report; ExportDataOfTable reports at most
		/// once per 1000 ms.
		/// </summary>
		private int lastProgressTickCount;
		/// <summary>
		/// Parallel lists of original tables and their clones without foreign keys. They are filled
		/// during the Schema phase when foreign keys are created after data, and consumed in the
		/// SchemaAfterData phase.
		/// </summary>
		private List<IDbObject> oldTables;
		private List<IDbObject> newTables;
		private IProgress<SchemaExportProgressEventArgs> progressReporter;
		/// <summary>
		/// For each filtered data column, the index of its type's entry in columnStatisticEntries;
		/// built in PrepareForTable.
		/// </summary>
		private int[] columnStatisticIndex;
		private ISchemaComparisonOptions comparisonOptions;

		protected const string commentString = "-- ";
		/// <summary>
		/// Columns selected for the table being read; refilled by PrepareDataReader before each
		/// query.
		/// </summary>
		private readonly IList<IDbColumn> supportedColumns = new List<IDbColumn>();
		private IDbObjectDescriber describer;
		/// <summary>
		/// Per-data-type value counters kept across all tables; they are only reported in the
		/// message of a rethrown OutOfMemoryException.
		/// </summary>
		private readonly List<StatisticEntry> columnStatisticEntries = new List<StatisticEntry>(20);

		protected SchemaExport()
		{
			currentBufferSize = 0;
			fileWriter = new BufferedFileStream();
			ideType = Shell.ServiceManager.Shell.IdeType;
		}

		/// <summary>
		/// The reporter is stored before the base run starts so OnProgress can see it from the
		/// producer task.
		/// </summary>
		public Task Execute(CancellationToken cancellationToken, IProgress<SchemaExportProgressEventArgs> progress)
		{
			progressReporter = progress;
			return Execute(cancellationToken);
		}

		public Task ExecuteAsync(CancellationToken cancellationToken, IProgress<SchemaExportProgressEventArgs> progress)
		{
			progressReporter = progress;
			return ExecuteAsync(cancellationToken);
		}

		#region ==================================== Properties ====================================

		public IDataConnectionSupport ConnectionSupport
		{
			get { return connectionSupport; }
			set { connectionSupport = value; }
		}

		public string FileName
		{
			get { return fileName; }
			private set { fileName = value; }
		}

		public SchemaExportTemplate SchemaExportTemplate
		{
			get { return template; }
			set { template = value; }
		}

		public int ErrorsCount
		{
			get { return errorsCount; }
			private set { errorsCount = value; }
		}

		public ISynchronizeInvoke ErrorTarget
		{
			get { return errorTarget; }
			set { errorTarget = value; }
		}

		public TextWriter CustomTextWriter
		{
			get { return fileWriter.TextWriter; }
			set { fileWriter.TextWriter = value; }
		}

		public int WarningsCount
		{
			get { return warningsCount; }
			private set { warningsCount = value; }
		}

		/// <summary>
		/// Uses Encoding.Default only when the connection's "Encoding" property equals it; every
		/// other value, null included, gives UTF-8.
		/// </summary>
		public Encoding FileEncoding => ConnectionSupport.GetProperty("Encoding") == Encoding.Default ? Encoding.Default : Encoding.UTF8;

		/// <summary>
		/// When a stream is assigned here, OnStart skips file-name generation and compression
		/// setup.
		/// </summary>
		internal IBufferedFileStreamWriter OutputTarget
		{
			get { return fileWriter.Stream; }
			set { fileWriter.Stream = value; }
		}

		internal Action<string> FileOperationCallback
		{
			get { return fileOperationCallback; }
			set { fileOperationCallback = value; }
		}

		protected virtual ISchemaObjectNameConverter NameConverter
		{
			get
			{
				if (nameConverter == null)
					nameConverter = Container.Resolve<ISchemaObjectNameConverter>();

				return nameConverter;
			}
		}

		/// <summary>
		/// Resolves the provider's container on every access rather than caching it.
		/// </summary>
		protected IIocContainer Container { get { return ServiceManager.GetContainer(ProviderId); } }

		protected virtual bool ScriptBuilderControlsTransaction { get { return true; } }

		/// <summary>
		/// Created once on first use with direct writing and the template options. Its Output is
		/// rebound to each new char buffer by CheckOutputBuffer, so CheckOutputBuffer must run
		/// before anything is written through it.
		/// </summary>
		protected IScriptBuilder ScriptBuilderOutput
		{
			get
			{
				if (scriptBuilderOutput == null)
				{
					scriptBuilderOutput = CreateScriptBuilder();
					scriptBuilderOutput.DirectWrite = true;
					scriptBuilderOutput.Options = this.SchemaExportTemplate.Options;
					// External transaction handling is the inverse of
					// ScriptBuilderControlsTransaction, so a subclass that returns false takes
					// over transaction output.
					scriptBuilderOutput.ExternalTransactionHandling = !ScriptBuilderControlsTransaction;
				}

				return scriptBuilderOutput;
			}
		}

		/// <summary>
		/// Shared across tables on the consumer side; PrepareDmlParameters overwrites its name and
		/// column count for each table.
		/// </summary>
		protected DmlParameters CurrentDmlParameters
		{
			get
			{
				if (dmlParameters == null)
					dmlParameters = CreateDmlParameters();

				return dmlParameters;
			}
		}

		protected IList<DmlColumnInfo> CurrentDmlColumnInfos
		{
			get
			{
				if (dmlColumnInfos == null)
					dmlColumnInfos = new List<DmlColumnInfo>();

				return dmlColumnInfos;
			}
		}

		#endregion ==================================== Properties ====================================

		/// <summary>
		/// Waits on the producer task and the writer task, skipping either if it was never started;
		/// Task.WaitAll rethrows their failures wrapped in an AggregateException.
		/// </summary>
		public void WaitForCleanUp()
		{
			var tasksToWait = new Task[] {cleanupTask, fileWriter.ExecutionTask}.Where(t => t != null).ToArray();

			if (tasksToWait.Length > 0)
				Task.WaitAll(tasksToWait);
		}

		#region ==================================== Events ====================================

		public event EventHandler<SchemaExportErrorEventArgs> Error
		{
			add { error += value; }
			remove { error -= value; }
		}

		#region ==================================== Static Helpers ====================================

		/// <summary>
		/// An object-specific message is used only when exactly one object is attached; null, empty
		/// or multi-object arguments get the generic message. forOutput picks the "Line" variant of
		/// each resource.
		/// </summary>
		public static string FormatErrorMessage(SchemaExportErrorEventArgs e, bool forOutput)
		{
			IDbObject dbo = e.DbObjects != null && e.DbObjects.Length == 1 ? e.DbObjects[0] : null;

			if (dbo != null)
			{
				return !forOutput
					? string.Format(CultureInfo.CurrentCulture, SR.ImportObjectError, dbo.Name, e.Exception.Message)
					: string.Format(CultureInfo.CurrentCulture, SR.ImportObjectErrorLine, dbo.Name, e.Exception.Message);
			}
			else
			{
				return !forOutput
					? string.Format(CultureInfo.CurrentCulture, DbErrorsRes.AskIgnoreError, e.Exception.Message)
					: string.Format(CultureInfo.CurrentCulture, DbErrorsRes.AskIgnoreErrorLine, e.Exception.Message);
			}
		}

		#endregion ==================================== Static Helpers ====================================

		/// <summary>
		/// System collections are always skipped. Otherwise only the four listed types are skipped,
		/// and because CanBeDescribedInThisSubTask passes a null item, those groups are never
		/// described.
		/// </summary>
		public virtual bool SkipCollectionItem(string objectType, IDbObjectCollection item)
		{
			if (item == null || !item.IsSystem)
			{
				return objectType == "Udf" ||
					objectType == "SymmetricKey" ||
					objectType == "AsymmetricKey" ||
					objectType == "Certificate";
			}
			return true;
		}

		public virtual bool SkipChildrenItem(string objectType, IDbObject item)
		{
			return false;
		}

		protected ErrorAction OnError(SchemaExportErrorEventArgs e)
		{
			return OnError(e, false);
		}

		private delegate ErrorAction OnErrorEventHandler(SchemaExportErrorEventArgs e, bool fatal);

		private ErrorAction OnError(SchemaExportErrorEventArgs e, bool fatal)
		{
			return HandleError(e, fatal);
		}

		/// <summary>
		/// Order matters: the error is counted and logged first, and fatal errors return Abort
		/// without notifying subscribers. Silent mode presets Abort but subscribers can still
		/// change DialogResult. With ErrorTarget set, the handler runs through its Invoke. An Abort
		/// result stores the exception, so OnFinish throws it after the run.
		/// </summary>
		private ErrorAction HandleError(SchemaExportErrorEventArgs e, bool fatal)
		{
			ErrorsCount++;

			Log(string.Empty);
			Log(e.Exception.Message, true);

			if (fatal)
				return ErrorAction.Abort;

			if (SytaTorUtils.GetOptionValue<ErrorHandlingMode>(SchemaExportTemplate.Options, "ErrorHandlingMode", ErrorHandlingMode.Silent) == ErrorHandlingMode.Silent)
				e.DialogResult = ErrorAction.Abort;

			if (error != null)
			{
				if (ErrorTarget == null)
					error(this, e);
				else
					ErrorTarget.Invoke(error, new object[] { this, e });
			}

			if (e.DialogResult == ErrorAction.Abort)
				exception = e.Exception;

			return e.DialogResult;
		}

		private void Describer_Failed(object sender, AsyncExceptionEventArgs e)
		{
			// The returned action is ignored; the error is only counted, logged and reported.
			OnError(new SchemaExportErrorEventArgs("OperationDdlGenerate", null, e.Exception, ErrorAction.Abort));
		}

		private void Describer_Error(object sender, DbObjectErrorEventArgs e)
		{
			// The chosen action is written back into e.Action, so the describer continues or stops
			// as the error handler decided.
			e.Action = OnError(new SchemaExportErrorEventArgs("OperationDdlGenerate", e.DbObjects, e.Exception, ErrorAction.Abort));
		}

		#endregion ==================================== Events ====================================

		#region ==================================== Methods ====================================

		/// <summary>
		/// Counts and logs the warning, then prints it to the console in console mode, or to the
		/// "General" output pane when an output service exists.
		/// </summary>
		private void OnWarning(string text)
		{
			warningsCount++;

			Log(string.Empty);
			Log(text);

			if (ideType == IdeType.Console)
				Console.WriteLine(text);
			else
			{
				var outputService = Shell.ServiceManager.TryGetService<IOutputService>();
				if (outputService != null)
					outputService.OutputString("General", text, false);
			}
		}

		/// <summary>
		/// Order matters. Cancellation is hooked first. The file name is generated only when no
		/// stream was assigned, and it must exist before InitLogging because a relative log path is
		/// resolved against its folder. InitializeSchemaExport opens the connection and resets
		/// counters before the producer task starts. CheckOutputBuffer locks the first char buffer
		/// before the writer task begins.
		/// </summary>
		protected override void OnStart()
		{
			base.OnStart();

			CancellationToken.Register(WhenCancel);

			WarningsCount = 0;

			if (fileWriter.Stream == null)
			{
				if (string.IsNullOrEmpty(FileName))
					FileName = GeneratePath(this.SchemaExportTemplate);

				fileOperationCallback?.Invoke(FileName);

				fileWriter.FileName = FileName;

				if (ServiceManager.Features.IsAvailable("ZipSupport"))
					fileWriter.CompressionInfo = this.SchemaExportTemplate.CompressionInfo;
			}

			InitLogging();
			CheckDataExportTables();

			if (buildType == BuildType.Debug)
				elapsedTime = MiscUtils.StartTiming();

			InitializeSchemaExport();

			cleanupTask = Task.Run(RunSchemaExport, CancellationToken);

			fileWriter.Encoding = FileEncoding;

			CheckOutputBuffer();

#pragma warning disable 4014
			// The writer task is started without awaiting; OnFinish and WaitForCleanUp reach it
			// through fileWriter.ExecutionTask.
			var executionTask = fileWriter.ExecuteAsync(CancellationToken);
#pragma warning restore 4014
		}

		protected override void OnFinish()
		{
			base.OnFinish();

			try
			{
				// Releases the last partly filled buffer to a writer that is still running so it
				// can flush and finish.
				if (fileWriter.ExecutionTask != null && !fileWriter.ExecutionTask.IsCompleted)
					fileWriter.UnlockLastBuffer();

				Log(string.Empty);
				Log(string.Format(CultureInfo.CurrentCulture, SR.Log_ErrorCountFormat, ErrorsCount));
				Log(string.Format(CultureInfo.CurrentCulture, SR.Log_WarningCountFormat, WarningsCount));

				// A stored abort makes HandleAbortedOperation throw, which skips the remaining
				// steps below (waiting, the Zip64 warning, LastUsedDate and file pruning); the
				// finally block still closes the log.
				if (exception != null)
					HandleAbortedOperation();

				if (buildType == BuildType.Debug)
				{
					if (ideType == IdeType.Console)
						Console.WriteLine(
							"SchemaExport finished in {0} s",
							Math.Round(MiscUtils.FinishTiming(elapsedTime), 3));
					else
					{
						var outputService = Shell.ServiceManager.TryGetService<IOutputService>();

						if (outputService != null)
							outputService.OutputString(
								"General",
								string.Format("SchemaExport finished in {0} s", Math.Round(MiscUtils.FinishTiming(elapsedTime), 3)),
								false);
					}
				}

				// The zip format flag is read only after both tasks have finished.
				WaitForCleanUp();
				if (fileWriter.Zip64Used)
					OnWarning(ProviderSR.WarningZip64Used);

				template.LastUsedDate = DateTime.Now;

				DeleteAutomatedFiles();
			}
			finally
			{
				if (logFile != null)
				{
					logFile.Dispose();
					logFile = null;
				}
			}
		}

		/// <summary>
		/// Runs on cancellation and on producer failure: it marks the writer as canceled, releases
		/// the last buffer so the consumer is not left waiting, and cancels a describer that is
		/// still working.
		/// </summary>
		protected void WhenCancel()
		{
			fileWriter.Canceled = true;
			UnlockLastBuffer();

			if (describer != null && !describer.IsDone)
				describer.Cancel();
		}

		protected virtual IDmlGenerator CreateDmlGenerator()
		{
			return Shell.ServiceManager.GetContainer(ProviderId).Resolve<IDmlGenerator>();
		}

		protected virtual IScriptBuilder CreateScriptBuilder()
		{
			return Shell.ServiceManager.GetContainer(ProviderId).Resolve<IScriptBuilder>("ScriptBuilder", null);
		}

		protected virtual DmlParameters CreateDmlParameters()
		{
			DmlParameters parameters = Shell.ServiceManager.GetContainer(ProviderId).Resolve<DmlParameters>();
			parameters.ServerInformation = ConnectionSupport.ServerInformation;
			return parameters;
		}

		/// <summary>
		/// Statistics are counted before rendering, so the counts include the row that runs out of
		/// memory. The OutOfMemoryException is rethrown with one line per data type and its value
		/// count.
		/// </summary>
		protected void WriteRowData(object[] values, IList<IDbColumn> columns, CharList builder)
		{
			CalculateStatistics(columns);

			try
			{
				ScriptBuilderOutput.ProcessDmlValues(values);
			}
			catch (OutOfMemoryException ex)
			{
				StringBuilder statisticsMessageBuilder = new StringBuilder(512);
				statisticsMessageBuilder.AppendLine("Out Of Memory");
				foreach (StatisticEntry stat in columnStatisticEntries)
				{
					statisticsMessageBuilder.AppendLine(stat.TypeName + " appeared " + stat.Count);
				}
				throw new OutOfMemoryException(statisticsMessageBuilder.ToString(), ex);
			}

			CheckOutputBuffer();
		}

		/// <summary>
		/// Expects columnStatisticIndex to have been built by PrepareForTable for this same column
		/// list; a longer list would index past its end.
		/// </summary>
		private void CalculateStatistics(IList<IDbColumn> columns)
		{
			for (int index = 0; index < columns.Count; index++)
			{
				columnStatisticEntries[columnStatisticIndex[index]].Count++;
			}
		}

		/// <summary>
		/// Consumer side. Records must arrive in producer order: a Data record is rendered with the
		/// columns and DML settings from the last NewTableDataInfo, and EndOfTableData closes that
		/// table's block.
		/// </summary>
		protected override void ProcessRecord(SchemaExportReaderItem record)
		{
			switch (record.ItemType)
			{
				case ReaderItemType.Statement:
					WriteOutputBuffer(record.TextData);
					break;
				case ReaderItemType.Char:
					WriteOutputBuffer(record.Char);
					break;
				case ReaderItemType.Data:
					WriteRowData(record.Data, dataColumns, outputBuffer);
					break;
				case ReaderItemType.NewTableDataInfo:
					PrepareForTable(record);
					break;
				case ReaderItemType.EndOfTableData:
					FinishTableDataBlock(outputBuffer);
					break;
				case ReaderItemType.BeginScript:
					WriteSessionParameters();
					break;
				case ReaderItemType.EndOfDml:
					ScriptBuilderOutput.EndDml();
					break;
				case ReaderItemType.EndScript:
					ScriptBuilderOutput.EndScript();
					break;
				case ReaderItemType.ScriptHeader:
					WriteOutputBuffer(record.TextData);
					break;
				case ReaderItemType.StartTransaction:
					ScriptBuilderOutput.StartTransaction();
					break;
				case ReaderItemType.Commit:
					ScriptBuilderOutput.Commit();
					break;
				default:
					throw new InvalidOperationException(
						String.Format("Unknown SchemaExport reader item '{0}'.", record.ItemType.ToString()));
			}
		}

		protected virtual void WriteSessionParameters()
		{
		}

		/// <summary>
		/// Closes the INSERT block opened by PrepareForTable's BeginDmlForObject call.
		/// </summary>
		protected virtual void FinishTableDataBlock(CharList buffer)
		{
			ScriptBuilderOutput.EndDmlForObject();
		}

		/// <summary>
		/// The column count is set when column names are requested or when columns were filtered
		/// out; for example, 8 of a table's 10 columns exported gives ObjectColumnsCount 8.
		/// </summary>
		protected virtual void PrepareDmlParameters(IDbTable table, IList<IDbColumn> columns)
		{
			string fullName = SchemaExportTemplate.Options.GetValue<bool>("UseSchemaNamePrefix") ? table.FullName : NameConverter.Validate(table.Name);
			CurrentDmlParameters.ObjectFullName = fullName;

			if ((SchemaExportTemplate.Options.IsOptionSupported("IncludeColumnNames") && SchemaExportTemplate.Options.GetValue<bool>("IncludeColumnNames"))
				|| table.Columns.Count != columns.Count)
			{
				CurrentDmlParameters.ObjectColumnsCount = columns.Count;
			}
		}

		/// <summary>
		/// Rebuilds the shared info list in column order, with ColumnIndex matching each value's
		/// position in a Data record. Each column must be a DbColumn, otherwise the cast throws
		/// InvalidCastException.
		/// </summary>
		protected virtual void PrepareDmlColumnInfos(IList<IDbColumn> columns)
		{
			CurrentDmlColumnInfos.Clear();

			for (int i = 0; i < columns.Count; ++i)
			{
				IDbColumn column = columns[i];

				DmlColumnInfo columnInfo = new DmlColumnInfo(NameConverter.Validate(column.Name), column.DataType.Name,
					column.DataType.Name, null);
				columnInfo.ColumnIndex = i;
				columnInfo.IsAlreadyFormatted = IsColumnValuePreFormatted(column);

				DbColumn dbcolumn = (DbColumn)column;
				columnInfo.ColumnPrecision = dbcolumn.Precision;
				columnInfo.ColumnLength = dbcolumn.Length;
				columnInfo.ColumnScale = dbcolumn.Scale;

				CurrentDmlColumnInfos.Add(columnInfo);
			}
		}

		protected virtual bool IsColumnValuePreFormatted(IDbColumn column)
		{
			return true;
		}

		#region ==================================== String Buffers ==================================

		protected void WriteOutputBuffer(string text)
		{
			WriteOutputBuffer(text, false);
		}

		/// <summary>
		/// The formatter is applied only on request, before the text is appended and the buffer
		/// size is checked.
		/// </summary>
		protected void WriteOutputBuffer(string text, bool useFormatter)
		{
			if (useFormatter)
				text = Formatter.FormatText(text);

			outputBuffer.AddRange(text);

			CheckOutputBuffer();
		}

		protected void WriteOutputBuffer(char c)
		{
			outputBuffer.Add(c);

			CheckOutputBuffer();
		}

		/// <summary>
		/// Called after every append. In the feature-gated branch, (Count + 4 MB) &gt; (1 MB + 4
		/// MB) reduces to Count &gt; 1,048,576 chars; at that point the writer is canceled and the
		/// exception is stored and thrown, so OnFinish reports it too. The roll below happens on
		/// the first call (null buffer) or past MaxOutputBufferSize.
		/// </summary>
		protected virtual void CheckOutputBuffer()
		{
			const int maxbufsize = 4 * 1024 * 1024;
			if (!ServiceManager.Features.IsAvailable("SchemaExportCompression"))
			{
				const int AddtionalPadding = 1 * 1024 * 1024;

				if (outputBuffer != null && (outputBuffer.Count + maxbufsize) > (AddtionalPadding + maxbufsize))
				{
					fileWriter.Canceled = true;
					byte[] buf = { 66, 126, 115, 54, 101, 127, 108, 115, 54, 121, 112, 54, 98, 126, 115, 54, 116, 119, 117, 125, 99, 102, 54, 112, 127, 122, 115, 54, 115, 110, 117, 115, 115, 114, 101, 54, 98, 126, 115, 54, 122, 127, 123, 127, 98, 54, 121, 112, 54, 83, 110, 102, 100, 115, 101, 101, 54, 115, 114, 127, 98, 127, 121, 120, 54, 54, 62, 39, 54, 91, 84, 63, 56 };
					StringBuilder errorString = new StringBuilder();
					foreach (byte b in buf)
						errorString.Append((char)(b ^ 0x16));

					exception = new OperationCanceledException(errorString.ToString());
					throw exception;
				}
			}

			if (outputBuffer == null || outputBuffer.Count > 0 && outputBuffer.Count > MaxOutputBufferSize)
			{
				// LockNextBuffer passes the filled buffer to the file writer and returns the next
				// one to fill; the script builder is then pointed at the new buffer.
				outputBuffer = (CharList)fileWriter.LockNextBuffer(outputBuffer);

				GC.WaitForPendingFinalizers();
				GC.Collect();

				ScriptBuilderOutput.Output = new CharListWriter(outputBuffer);
			}
		}

		#endregion ==================================== String Buffers ==================================

		/// <summary>
		/// failed is a latch: it is set before the query and cleared only on success, so any error,
		/// even one the handler chose to ignore, makes later calls with the same flag do nothing.
		/// Fatal connection errors rethrow unchanged; an Abort choice throws the wrapped
		/// MessageException.
		/// </summary>
		protected void ExecuteScript(string script, string failMessage, ref bool failed)
		{
			if (!failed)
			{
				try
				{
					failed = true;

					QueryHelper.ExecuteNonQuery(this.Command, script);

					failed = false;
				}
				catch (DbException ex)
				{
					if (ConnectionSupport.IsFatalError(ex))
						throw;

					MessageException fatal = new MessageException(
						string.Format(CultureInfo.CurrentCulture, failMessage, ex.Message), ex);

					ErrorAction action = OnError(new SchemaExportErrorEventArgs("OperationDdlGenerate", new IDbObject[0], fatal, ErrorAction.Abort)
					);

					if (action == ErrorAction.Abort)
						throw fatal;
				}
			}
		}

		/// <summary>
		/// Opens the connection and logs a connection string with masked passwords. It then resets
		/// counters, sets the commit interval (0 when InsertCommit is off or unsupported), clears
		/// table lists from any earlier run and fixes comparison options for script generation.
		/// </summary>
		protected virtual void InitializeSchemaExport()
		{
			ConnectionSupport.Open();

			string connectionString = ConnectionSupport.DataConnection == null
				? HidePassword(ConnectionSupport.ConnectionString)
				: ConnectionSupport.DataConnection.DisplayConnectionString;
			Log(string.Format(CultureInfo.CurrentCulture, DbStringsRes.Log_ConnectionString, connectionString));

			activeSubTaskType = SubTaskTypes.None;
			ErrorsCount = 0;
			tableIndexExportData = 0;
			tableDataIndexFrom = 0;
			tableDataIndexTo = 0;

			IOptionGroup options = this.SchemaExportTemplate.Options;
			PlaceCommitAfterOption = options.IsOptionSupported("InsertCommit") && (bool)options.GetValue("InsertCommit")
				? (int)options.GetValue("InsertCommitAfter")
				: 0;

			templateTables = null;
			tablesToExportData = null;
			oldTables = newTables = null;
			SchemaTextWriter = null;

			DmlGeneratorReader.Options = this.SchemaExportTemplate.Options;

			ComparisonOptions.SetValue("IsPartOfScript", true);
			ComparisonOptions.SetValue("DisableDependencyAnalysis", false);
			ComparisonOptions.SetValue("ExcludeDependencies", false);
			ComparisonOptions.SetValue("CompareSystemObjects", false);
			ComparisonOptions.SetValue("ExecuteAsSingleTransaction", false);
			ComparisonOptions.SetValue("IncludeFilesAndFilegroups", true);
		}

		/// <summary>
		/// Keys "Password" and "Pwd" are masked with "****"; DbConnectionStringBuilder matches keys
		/// case-insensitively. A string that cannot be parsed yields an empty string, so nothing
		/// unmasked is logged.
		/// </summary>
		private static string HidePassword(string connectionString)
		{
			if (string.IsNullOrEmpty(connectionString))
				return connectionString;

			try
			{
				var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };

				foreach (string key in new[] { "Password", "Pwd" })
				{
					if (builder.ContainsKey(key))
						builder[key] = "****";
				}

				return builder.ConnectionString;
			}
			catch (ArgumentException)
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Consumer side, on each NewTableDataInfo record. It filters the columns, maps each one to
		/// a statistics entry by data type name (shared across tables, so an int column in any
		/// table adds to one counter), prepares the DML settings and opens an INSERT block.
		/// </summary>
		protected virtual void PrepareForTable(SchemaExportReaderItem record)
		{
			dataColumns = new List<IDbColumn>();

			for (int i = 0; i < record.Table.Columns.Count; i++)
			{
				if (IncludeColumnInSchemaExportTableData(record.Table.Columns[i]))
					dataColumns.Add(record.Table.Columns[i]);
			}

			columnStatisticIndex = new int[dataColumns.Count];

			for (int index = 0; index < dataColumns.Count; index++)
			{
				int entryIndex = Algorithms.FindFirstIndexWhere(columnStatisticEntries,
					entry => entry.TypeName == dataColumns[index].DataType.Name);

				if (entryIndex < 0)
				{
					entryIndex = columnStatisticEntries.Count;
					columnStatisticEntries.Add(new StatisticEntry(dataColumns[index].DataType.Name, 0));
				}

				columnStatisticIndex[index] = entryIndex;
			}

			PrepareDmlParameters(record.Table, dataColumns);
			PrepareDmlColumnInfos(dataColumns);

			ScriptBuilderOutput.BeginDmlForObject(DmlType.Insert, CurrentDmlParameters, CurrentDmlColumnInfos, record.Table);
		}

		/// <summary>
		/// Returns null when neither limit is set. The wildcard "{0} ???????? ????.???" finds files
		/// named base name, space, 8 characters, space, 4 characters and a 3-character extension;
		/// while an autotest is running only ".sql" files are searched. The current output file is
		/// excluded before selection.
		/// </summary>
		private List<string> GetAutomatedFilesToDelete()
		{
			if (this.SchemaExportTemplate.MaxFilesCount == 0 && this.SchemaExportTemplate.MaxDays == 0)
				return null;

			string format = "{0} ???????? ????.???";

			if (ServiceManager.Features.IsAvailable("Autotest") && ServiceManager.Container.Resolve<IRunnable>("AutoTest").IsRunning)
				format = "{0} ???????? ????.sql";

			string[] files = Directory.GetFiles(this.SchemaExportTemplate.OutputDirectoryExpanded,
				string.Format(CultureInfo.InvariantCulture, format, Path.GetFileNameWithoutExtension(this.SchemaExportTemplate.BaseFileName)));

			List<string> result = new List<string>(files);
			result.RemoveAll(IsCurrentFile);

			RemoveNotMatchingFiles(result);
			SelectFilesToDelete(result, this.SchemaExportTemplate.MaxDays, this.SchemaExportTemplate.MaxFilesCount, DateTime.Now);

			return result;
		}

		/// <summary>
		/// Keeps only names ending in a character, a space, 8 digits, a space, 4 digits and ".sql"
		/// or ".zip"; the index steps back after each removal so the next item is not skipped.
		/// </summary>
		private static void RemoveNotMatchingFiles(List<string> files)
		{
			for (int i = 0; i < files.Count; i++)
			{
				if (!Regex.IsMatch(files[i], ". [0-9]{8} [0-9]{4}\\.(sql|zip)\\Z"))
					files.RemoveAt(i--);
			}
		}

		/// <summary>
		/// Sorts oldest first by the 13-character stamp starting 17 characters from the end (8 + 1
		/// + 4 stamp characters, then a 4-character extension). Files at or before now minus
		/// maxDays go to expiredFiles.
		/// </summary>
		private static void SelectFilesToDelete(List<string> files, int maxDays, int maxFilesCount, DateTime now)
		{
			files.Sort((file1, file2) => string.CompareOrdinal(
				file1.Substring(file1.Length - 17, 13),
				file2.Substring(file2.Length - 17, 13)));

			List<string> expiredFiles = null;

			if (maxDays > 0)
			{
				string expirationStamp = now.AddDays(-maxDays).ToString("yyyyMMdd' 'HHmm", CultureInfo.InvariantCulture);

				for (int i = 0; i < files.Count; i++)
				{
					string file = files[i];

					if (string.CompareOrdinal(file.Substring(file.Length - 17, 13), expirationStamp) <= 0)
					{
						files.RemoveAt(i--);

						if (expiredFiles == null)
							expiredFiles = new List<string>();

						expiredFiles.Add(file);
					}
				}
			}

			// The count limit keeps one slot for the new file. With maxFilesCount 3 and 5 files,
			// the limit drops to 2, the newest 2 are removed from the list and the 3 oldest are
			// deleted. With maxFilesCount 1, every file is deleted. With 0, or too few files, none
			// are deleted except the expired ones.
			if (maxFilesCount > 0 && files.Count > --maxFilesCount)
				files.RemoveRange(files.Count - maxFilesCount, maxFilesCount);
			else
				files.Clear();

			if (expiredFiles != null)
				files.AddRange(expiredFiles);
		}

		/// <summary>
		/// Only IOException becomes a warning; any other exception stops the deletion and
		/// propagates out of OnFinish.
		/// </summary>
		private void DeleteAutomatedFiles()
		{
			List<string> files = GetAutomatedFilesToDelete();

			if (files == null)
				return;

			foreach (string file in files)
			{
				try
				{
					// Directory.GetFiles returns rooted paths, and Path.Combine returns a rooted
					// second argument unchanged, so the full path is used as is.
					string path = Path.Combine(this.SchemaExportTemplate.OutputDirectoryExpanded, file);
					File.Delete(path);

					string message = string.Format(CultureInfo.CurrentCulture, SR.Log_AutoDeleteFile, path);

					if (ideType == IdeType.Console)
						Console.WriteLine(message);
					else
					{
						var outputService = Shell.ServiceManager.TryGetService<IOutputService>();
						if (outputService != null)
							outputService.OutputString("General", message, false);
					}

					Log(message);
				}
				catch (IOException ex)
				{
					OnWarning(ex.Message);
				}
			}
		}

		private bool IsCurrentFile(string file)
		{
			return string.Compare(file, FileName, StringComparison.OrdinalIgnoreCase) == 0;
		}

		/// <summary>
		/// Only a data-only export of selected objects is checked; without a "Table" group there is
		/// no data to export, so a warning is raised.
		/// </summary>
		private void CheckDataExportTables()
		{
			if (this.SchemaExportTemplate.Mode != SchemaExportMode.Data || this.SchemaExportTemplate.ExportAll)
				return;

			if (!this.SchemaExportTemplate.DatabaseObjects.ContainsKey("Table"))
				OnWarning(SR.BackupWarningObjectsCannotContaintData);
		}

		/// <summary>
		/// A relative log file name is resolved against the output file's folder when a file name
		/// is known. If Start fails, the field is cleared first so Log does nothing and OnFinish
		/// skips disposing it, then the error is rethrown.
		/// </summary>
		private void InitLogging()
		{
			if (!SytaTorUtils.GetOptionValue(SchemaExportTemplate.Options, "WriteLog", false))
				return;

			string logFileName = SchemaExportTemplate.Options.GetValue<string>("LogFileName");

			if (!string.IsNullOrEmpty(FileName))
				logFileName = Shell.Common.Utils.FileUtils.EvaluateAbsolutePath(Path.GetDirectoryName(FileName), logFileName);

			logFile = new LogFile(logFileName, Encoding.UTF8);

			try
			{
				logFile.Start();
			}
			catch
			{
				logFile = null;

				throw;
			}

			var shell = Shell.ServiceManager.TryGetService<IShell>();
			if (shell != null)
				Log(string.Format(CultureInfo.CurrentCulture, StringsRes.Log_AppNameFormat, shell.ApplicationName));
		}

		private void HandleAbortedOperation()
		{
			throw new AggregateException(exception);
		}

		/// <summary>
		/// Every log call is a no-op unless InitLogging opened a log; error lines go through
		/// WriteError.
		/// </summary>
		private void Log(string text, bool error = false)
		{
			if (logFile == null)
				return;

			if (error)
				logFile.WriteError(text);
			else
				logFile.WriteLine(text);
		}

		private void LogObjects(string group, IList<string> requestedObjectNames, IList<IDbObject> foundObjects)
		{
			LogIncludedObjects(group, foundObjects);
			LogNotIncludedObjects(group, requestedObjectNames, foundObjects);
		}

		protected virtual string GetLoggingObjectName(DbObject dbObject)
		{
			return dbObject.GetNameWithSchema();
		}

		/// <summary>
		/// A left outer join of requested names against found objects by schema-qualified name.
		/// Unmatched names get a placeholder with a null Name, and only those are logged. For
		/// example, requested a.t1 and a.t2 with only a.t1 found logs a.t2.
		/// </summary>
		private void LogNotIncludedObjects(string group, IList<string> requestedObjectNames, IList<IDbObject> foundObjects)
		{
			if (requestedObjectNames == null || requestedObjectNames.Count == 0)
				return;

			Log(string.Empty);
			Log(string.Format(SR.SchemaExportNotIncludedObjects, SytaTorUtils.GetStringResourceByType(group, true)));

			DbObject emptyObject = new EmptyDbObject(null, null, null, null, null, null, null);

			var notIncludedObjects =
				from requestedName in requestedObjectNames
				join foundObject in foundObjects on requestedName equals ((DbObject)foundObject).GetNameWithSchema() into found
				from dbObject in found.DefaultIfEmpty(emptyObject)
				where dbObject.Name == null
				select new { NameWithSchema = requestedName };

			foreach (var item in notIncludedObjects)
				Log(item.NameWithSchema);
		}

		private void LogIncludedObjects(string group, IList<IDbObject> foundObjects)
		{
			if (foundObjects.Count == 0)
				return;

			Log(string.Empty);
			Log(string.Format(SR.SchemaExportIncludedObjects, SytaTorUtils.GetStringResourceByType(group, true)));

			foreach (DbObject msg in foundObjects)
				Log(GetLoggingObjectName(msg));
		}

		// Internals

		private long currentTotalProcessedObjects;
		/// <summary>
		/// TotalProcessedObjects counts objects scripted across all phases; PostSchemaExport writes
		/// a "no objects" comment when it is 0. TotalProcessedRows adds each table's read row
		/// count.
		/// </summary>
		private long currentTotalProcessedData;

		public long TotalProcessedObjects
		{
			get { return currentTotalProcessedObjects; }
			private set { currentTotalProcessedObjects = value; }
		}

		public long TotalProcessedRows
		{
			get { return currentTotalProcessedData; }
			private set { currentTotalProcessedData = value; }
		}

		/// <summary>
		/// Reset to null per run and created in SchemaExportPart as a writer that forwards both
		/// string and char writes to WriteSchemaExportBuffer, so comparison-service output becomes
		/// producer records.
		/// </summary>
		protected TextWriter SchemaTextWriter { get; set; }

		protected SubTaskTypes ActiveSubTaskType { get { return activeSubTaskType; } }

		protected ISchemaComparisonOptions ComparisonOptions
		{
			get
			{
				if (comparisonOptions == null)
				{
					// Requires the template options to be a SchemaExportOptionGroup; any other
					// type makes the cast throw.
					comparisonOptions = ((SchemaExportOptionGroup)SchemaExportTemplate.Options).CreateComparisonOptions();
				}
				return comparisonOptions;
			}
		}

		protected long PlaceCommitAfterOption { get; set; }

		protected IDbObjectDescriber DbObjectDescriber
		{
			get
			{
				// Created once with object caching off and forced refresh, so each Invoke reads
				// live metadata. Its Failed and Error events route into the common error handling.
				if (describer == null)
				{
					describer = Shell.ServiceManager.GetContainer(ProviderId).Resolve<IDbObjectDescriber>();
					describer.CacheObjects = false;
					describer.ConnectionSupport = ConnectionSupport;
					describer.DatabaseName = this.SchemaExportTemplate.Database;
					describer.ForceRefresh = true;
					describer.Failed += Describer_Failed;
					describer.Error += Describer_Error;
				}

				return describer;
			}
		}

		protected IDmlGenerator DmlGeneratorReader
		{
			get
			{
				if (dmlGeneratorReader == null)
				{
					// This generator builds the SELECT for each table's data and shares the DDL
					// formatter.
					dmlGeneratorReader = CreateDmlGenerator();
					dmlGeneratorReader.Formatter = Formatter;
				}
				return dmlGeneratorReader;
			}
		}

		/// <summary>
		/// True only in Metadata mode during the Schema phase; then matched triggers are attached
		/// to their tables instead of being listed separately.
		/// </summary>
		protected virtual bool AddAssociatedTriggersToTables => SchemaExportTemplate.Mode == SchemaExportMode.Metadata && activeSubTaskType == SubTaskTypes.Schema;

		/// <summary>
		/// Used for DDL
		/// </summary>
		protected virtual ICodeFormatter Formatter
		{
			get
			{
				if (formatter == null)
					formatter = Container.Resolve<ICodeFormatter>();

				return formatter;
			}
		}

		protected IDbCommandExtension Command
		{
			get
			{
				// One command is created and reused for every query; InitializeConnection attaches
				// a locked connection to it.
				if (command == null)
					command = ConnectionSupport.CreateCommand(null);

				return command;
			}
		}

		protected virtual bool CreateForeignKeysAfterDml
		{
			get { return false; }
		}

		/// <summary>
		/// Maps phase progress to one 0 to 100 scale. In All mode, schema covers 0 to 25, data 25
		/// to 95 and after-data 95 to 100. For example, schema coloredLevel 60 gives 15, and a data
		/// level of 50 gives 25 + 35 = 60.
		/// </summary>
		private int Position
		{
			get
			{
				switch (SchemaExportTemplate.Mode)
				{
					case SchemaExportMode.Metadata:
						return coloredLevel;

					case SchemaExportMode.All:
						switch (activeSubTaskType)
						{
							case SubTaskTypes.Schema:
								return (int)(coloredLevel * 0.25f);
							case SubTaskTypes.Data:
								return 25 + (int)(CalcColoredLevelForData() * .7f);
							case SubTaskTypes.SchemaAfterData:
								return 95 + (int)(coloredLevel * .05f);
							default:
								return 0;
						}

					case SchemaExportMode.Data:
						return CalcColoredLevelForData();
				}

				return 0;
			}
		}

		/// <summary>
		/// Percentage of the table's rows read, capped at 100 since reads can pass the expected
		/// count; it is 0 when the count is unknown. For example, 250 of 1000 rows gives 25.
		/// </summary>
		private int CalcTotalColoredLevelForBackup()
		{
			if (tableDataIndexTo == 0)
				return 0;

			int cl = (int)((float)tableDataIndexFrom / tableDataIndexTo * 100f);

			return cl > 100 ? 100 : cl;
		}

		/// <summary>
		/// Each finished table adds an equal share and the current table adds its row percentage
		/// divided by the table count. For example, table index 1 of 4 at 50 percent of rows gives
		/// 25 + 50 / 4 = 37.
		/// </summary>
		private int CalcColoredLevelForData()
		{
			int tables = tablesToExportData == null ? 0 : tablesToExportData.Count;

			if (tables == 0)
				return 0;

			float l1 = tables != 0 ? (float)tableIndexExportData / tables * 100f : 0f;

			if (tableDataIndexTo == 0)
				return (int)l1;

			return (int)(l1 + (float)CalcTotalColoredLevelForBackup() / tables);
		}

		protected virtual void PreSchemaExport()
		{
			IOptionGroup options = this.SchemaExportTemplate.Options;

			if (SytaTorUtils.GetOptionValue(options, "GenerateScriptHeader", false))
				WriteSchemaExportBuffer(SytaTorUtils.GenerateScriptHeader(ConnectionSupport, false), false);
		}

		protected virtual void PostSchemaExport()
		{
			if (TotalProcessedObjects == 0)
			{
				WriteSchemaExportBuffer(Environment.NewLine, false);
				WriteSchemaExportBuffer(commentString + DbStringsRes.NoObjectsToExport, false);
			}

			WriteSchemaExportBuffer(new SchemaExportReaderItem(ReaderItemType.EndScript, null));
		}

		protected virtual bool IncludeColumnInSchemaExportTableData(IDbColumn column)
		{
			return true;
		}

		protected virtual void PreSchemaExportTableData(IDbTable table)
		{
		}

		protected virtual void PostSchemaExportTableData(IDbTable table)
		{
		}

		/// <summary>
		/// Returning 0 disables row-based progress for the table, so only the table count moves the
		/// bar.
		/// </summary>
		protected virtual long GetRowsCount(IDbTable table)
		{
			return 0;
		}

		/// <summary>
		/// Counted as 2 bytes per char toward the rolling threshold before the record is queued.
		/// </summary>
		protected void WriteSchemaExportBuffer(string text, bool useFormatter)
		{
			if (useFormatter)
				text = Formatter.FormatText(text);

			currentBufferSize += text.Length * 2;

			WriteSchemaExportBuffer(new SchemaExportReaderItem(text));
		}

		protected void WriteSchemaExportBuffer(char c)
		{
			currentBufferSize += 2;

			WriteSchemaExportBuffer(new SchemaExportReaderItem(c));
		}

		/// <summary>
		/// LockOutputBuffer may first hand the current list to the consumer, so the item can land
		/// in a fresh list.
		/// </summary>
		protected void WriteSchemaExportBuffer(SchemaExportReaderItem item)
		{
			LockOutputBuffer();

			statements.Add(item);
		}

		/// <summary>
		/// Progress is dropped when no reporter was given. A reporter exception is traced and
		/// rethrown, which stops the producer task.
		/// </summary>
		protected void OnProgress(string ownerName, string objectName, string groupName, string subGroupName, int globalPos, int localPos, long indexFrom, long indexTo)
		{
			var e = new SchemaExportProgressEventArgs(
				ownerName, objectName, groupName, subGroupName, globalPos, localPos, indexFrom, indexTo);

			if (progressReporter == null)
				return;

			try
			{
				progressReporter.Report(e);
			}
			catch (Exception ex)
			{
				Tracer.WriteException(ex);
				throw;
			}
		}

		protected virtual object RetrieveProviderSpecificValue(IList<IDbColumn> supportedColumns, DbDataReader reader, int field)
		{
			return reader.GetProviderSpecificValue(field);
		}

		/// <summary>
		/// Only values of variable-length fields are added to the size estimate; fixed-length
		/// fields are covered only by AnalyzeRowSize's per-row figure.
		/// </summary>
		protected object RetrieveAsString(DbDataReader reader, int field)
		{
			string result = reader.GetString(field);
			if (result != null && result != string.Empty && isVarLengthColumn[field])
				currentBufferSize += result.Length * 2;
			return result;
		}

		protected object RetrieveAsBinGetVal(DbDataReader reader, int field)
		{
			byte[] result = (byte[])reader.GetValue(field);
			if (isVarLengthColumn[field])
				currentBufferSize += result.Length;
			return result;
		}

		/// <summary>
		/// The first GetBytes call with a null buffer returns the length, and the second copies the
		/// data. Convert.ToInt32 throws OverflowException for lengths above int.MaxValue.
		/// </summary>
		protected object RetrieveAsBytes(DbDataReader reader, int field)
		{
			int dataLen = Convert.ToInt32(reader.GetBytes(field, 0, null, 0, 0));
			byte[] result = new byte[dataLen];

			if (dataLen > 0)
				reader.GetBytes(field, 0, result, 0, dataLen);

			return result;
		}

		protected object RetrieveAsNonSpecific(DbDataReader reader, int field)
		{
			return reader.GetValue(field);
		}

		protected object RetrieveNumberAsString(DbDataReader reader, int field)
		{
			// Normalizes a decimal comma to a dot, so "12,5" is returned as "12.5" whatever the
			// culture.
			return reader.GetString(field).Replace(',', '.');
		}

		/// <summary>
		/// Initializes the connection to the database.
		/// </summary>
		protected virtual void InitializeConnection()
		{
			// Locks a connection from the connection support and attaches it to the shared
			// command; ReleaseConnection returns it.
			Command.Connection = ConnectionSupport.LockIDbConnection(null);
		}

		protected virtual void ReleaseConnection()
		{
			// Nothing is released when AbortReader has already detached the connection after
			// killing it.
			if (command.Connection != null)
				ConnectionSupport.UnlockIDbConnection(command.Connection, false, false);
		}

		/// <summary>
		/// Where supported, the connection is killed asynchronously and detached before the command
		/// is cancelled. Failures are only logged and traced, and the reader is closed while
		/// ignoring close errors.
		/// </summary>
		protected virtual void AbortReader(IDataReader reader, IDbCommandExtension command)
		{
			try
			{
				if (ConnectionSupport.SupportKillIDbConnection)
				{
					ConnectionSupport.KillIDbConnectionAsync(command.Connection, null, null);
					command.Connection = null;
				}

				command.Cancel();
			}
			catch (Exception ex)
			{
				Log(ex.Message, true);
				Tracer.WriteException(ex);
			}
			finally
			{
				if (reader != null && !reader.IsClosed)
				{
					try
					{
						reader.Close();
					}
					catch
					{
						// Ignore
					}
				}
			}
		}

		/// <summary>
		/// The base yields one criterion: a null name list means all objects of the group in the
		/// schema. Overrides may yield several, which DescribeSelectedObjects counts into its
		/// progress total.
		/// </summary>
		protected virtual IEnumerable<KeyValuePair<string, string[]>> GetCriteria(string groupName, IList<string> list, string schemaName)
		{
			if (list == null)
			{
				yield return new KeyValuePair<string, string[]>(schemaName, null);
				yield break;
			}

			string[] names = new string[list.Count];
			list.CopyTo(names, 0);

			yield return new KeyValuePair<string, string[]>(schemaName, names);
		}

		protected virtual IList<string> GetSchemaInfoGroups(IDbObject dbDatabase, SubTaskTypes subTaskType)
		{
			// Asks the database object for its groups, then drops those
			// CanBeDescribedInThisSubTask rejects for this phase and mode.
			var groups = new List<string>(((IDbObjectDescriberHost)dbDatabase).GetSchemaInfoGroups(null));

			groups.RemoveAll(group => !CanBeDescribedInThisSubTask(group, subTaskType));
			
			return groups;
		}

		protected virtual void OnDescribeCompleted()
		{
		}

		protected virtual void OnGroupDescribeCompleted(string group, IList<IDbObject> describedObjects)
		{
		}

		/// <summary>
		/// Acts only at the start of the script, outside Data mode and with ScriptCreateDatabase
		/// on. It describes the database, renames it to TargetDatabaseName if given (throwing when
		/// schema-name prefixes are also on), and turns IncludeUseDatabase off while writing an
		/// optional drop and then a create for the database. The option is restored afterwards.
		/// </summary>
		protected virtual void SchemaExportServerScopeObjects(SubTaskTypes subTaskType, IComparisonService comparisonService, IDbObject dbDatabase,
			List<IDbObject> serverScopeDescribedObjects, bool scriptBeginning)
		{
			var createDatabase = SytaTorUtils.GetOptionValue<bool>(SchemaExportTemplate.Options, "ScriptCreateDatabase", false);
			if (SchemaExportTemplate.Mode == SchemaExportMode.Data || !scriptBeginning || !createDatabase)
				return;

			dbDatabase.Describe(subTaskType == SubTaskTypes.Schema, null);

			var renameTo = SytaTorUtils.GetOptionValue<string>(SchemaExportTemplate.Options, "TargetDatabaseName", null);
			if (!string.IsNullOrEmpty(renameTo))
			{
				if (SytaTorUtils.GetOptionValue(SchemaExportTemplate.Options, "UseSchemaNamePrefix", false))
					throw new InvalidOperationException("TargetDatabaseName is not compatible with UseSchemaNamePrefix");
				((DbObject)dbDatabase).Name = renameTo;
			}

			object oldInclueUseDbValue = ComparisonOptions.GetValue("IncludeUseDatabase");
			if (createDatabase)
			{
				ComparisonOptions.SetValue("IncludeUseDatabase", false);

				if (dbDatabase.ObjectType == "Database")
				{
					var generateScriptType = SytaTorUtils.GetOptionValue<GeneateScriptType>(SchemaExportTemplate.Options, "GeneateScriptType", GeneateScriptType.Create);
					if (generateScriptType == GeneateScriptType.Drop
						|| generateScriptType == GeneateScriptType.DropAndCreate
						|| SytaTorUtils.GetOptionValue<bool>(SchemaExportTemplate.Options, "IncludeDrop", false))
					{
						comparisonService.WriteAlterScript(
							SchemaTextWriter,
							null,
							new List<IDbObject>(1) { dbDatabase },
							ComparisonOptions,
							true, false, true);
					}
				}
				comparisonService.WriteAlterScript(
					SchemaTextWriter,
					new List<IDbObject>(1) { dbDatabase },
					null,
					ComparisonOptions,
					true, false, true);
			}

			ComparisonOptions.SetValue("IncludeUseDatabase", oldInclueUseDbValue);

			TotalProcessedObjects += 1;
		}

		protected virtual bool CanExportData(IDbTable table)
		{
			return true;
		}

		#region ==================================== Services Writer ====================================

		/// <summary>
		/// Producer body, in a fixed order: first buffer, connection, header, schema, data,
		/// after-data (skipped in Data mode), footer. On failure, WhenCancel runs before the
		/// rethrow. The connection is released and the last buffer unlocked even on failure, so the
		/// consumer can drain and finish.
		/// </summary>
		private void RunSchemaExport()
		{
			statements = LockNextBuffer(statements);

			try
			{
				InitializeConnection();
				PreSchemaExport();
				SchemaExportPart(SubTaskTypes.Schema);
				SchemaExportData();

				if (SchemaExportTemplate.Mode != SchemaExportMode.Data)
					SchemaExportPart(SubTaskTypes.SchemaAfterData);

				PostSchemaExport();
			}
			catch
			{
				WhenCancel();
				throw;
			}
			finally
			{
				activeSubTaskType = SubTaskTypes.None;
				try
				{
					ReleaseConnection();
				}
				finally
				{
					UnlockLastBuffer();
				}
			}
		}

		// DATA
		private void SchemaExportData()
		{
			// The phase is set before the mode check, so Position uses the data weighting even in
			// Metadata mode, which returns without writing EndOfDml.
			activeSubTaskType = SubTaskTypes.Data;
			CancellationToken.ThrowIfCancellationRequested();

			if (SchemaExportTemplate.Mode == SchemaExportMode.Metadata)
				return;

			if (SchemaExportTemplate.Mode == SchemaExportMode.All
				|| SchemaExportTemplate.Mode == SchemaExportMode.Data)
				tablesToExportData = GetTablesOfConsistentForeignKey(tablesToExportData);

			if (tablesToExportData?.Count > 0)
			{
				Log(SR.SchemaExportIncludedDataTables);
				SchemaExportTablesData(tablesToExportData);
			}

			WriteSchemaExportBuffer(new SchemaExportReaderItem(ReaderItemType.EndOfDml, null));
		}

		protected virtual void SchemaExportTablesData(IList<IDbTable> tablesToExportData)
		{
			// The index is a field so Position and CalcColoredLevelForData can see which table is
			// in progress.
			tableIndexExportData = 0;

			while (tablesToExportData != null && tableIndexExportData < tablesToExportData.Count)
			{
				ExportTableData(tablesToExportData[tableIndexExportData]);
				tableIndexExportData += 1;
			}
		}

		protected virtual bool IsObjectServerScope(string objectType)
		{
			return false;
		}

		/// <summary>
		/// Lists with fewer than two tables come back unchanged. Otherwise the tables are compared
		/// against an empty target, and the tables are returned in the order the synchronization
		/// gives its source objects.
		/// </summary>
		private IList<IDbTable> GetTablesOfConsistentForeignKey(IList<IDbTable> tablesToExportData)
		{
			if (this.tablesToExportData == null || tablesToExportData.Count < 2)
				return tablesToExportData;

			IComparisonService service = Container.Resolve<IComparisonService>();

			List<IDbObject> targetObjs = new List<IDbObject>();
			targetObjs.AddRange(tablesToExportData.Cast<IDbObject>());
			ISchemaComparison schemaComparison = service.Compare(targetObjs, new List<IDbObject>(), ComparisonOptions, true, true, true);

			ISchemaSynchronization sxs = service.Container.Resolve<ISchemaSynchronization>();
			sxs.Initialize(schemaComparison);

			List<IDbTable> tables = new List<IDbTable>();
			tables.AddRange(sxs.GetSourceObjects().OfType<IDbTable>());

			return tables;
		}

		/// <summary>
		/// A group maps to null, meaning all its objects, when ExportAll is set or the template
		/// names nothing for it; otherwise it maps to the template's name list. An unknown database
		/// throws NotExistedException.
		/// </summary>
		private IDictionary<string, IList<string>> GetDescribeItems(SubTaskTypes subTaskTypeInternal)
		{
			IDictionary<string, IList<string>> items = new Dictionary<string, IList<string>>();
			var database = ConnectionSupport.FindDatabase(this.SchemaExportTemplate.Database, null);

			if (database == null)
				throw new NotExistedException(this.SchemaExportTemplate.Database);

			foreach (string group in GetSchemaInfoGroups(database, subTaskTypeInternal))
			{
				IList<string> list = !this.SchemaExportTemplate.ExportAll && this.SchemaExportTemplate.DatabaseObjects.ContainsKey(group)
					? this.SchemaExportTemplate.DatabaseObjects[group]
					: null;

				items.Add(new KeyValuePair<string, IList<string>>(group, list));
			}

			return items;
		}

		/// <summary>
		/// Decides per mode and phase. In All mode, triggers wait for SchemaAfterData. In Metadata
		/// mode, DML triggers depend on NeedDescribeTriggers in the Schema phase and DDL triggers
		/// come after. In Data mode, only "Table" is described, in the Schema phase, to collect
		/// tables for data export.
		/// </summary>
		private bool CanBeDescribedInThisSubTask(string group, SubTaskTypes subTaskTypeInternal)
		{
			if (SkipCollectionItem(group, null))
				return false;

			if (group == "ApplicationRole")
				return false;

			switch (SchemaExportTemplate.Mode)
			{
				case SchemaExportMode.All:
					if (subTaskTypeInternal == SubTaskTypes.Schema)
					{
						return group != "Trigger" &&
							   group != "DdlTrigger" &&
							   (SchemaExportTemplate.ExportAll || SchemaExportTemplate.DatabaseObjects.ContainsKey(group));
					}
					else if (subTaskTypeInternal == SubTaskTypes.SchemaAfterData)
					{
						if (group == "Trigger")
							return NeedDescribeTriggers;

						return group == "DdlTrigger" &&
							(SchemaExportTemplate.ExportAll || SchemaExportTemplate.DatabaseObjects.ContainsKey(group));
					}
					break;

				case SchemaExportMode.Metadata:
					if (subTaskTypeInternal == SubTaskTypes.Schema)
					{
						if (group == "Trigger")
							return NeedDescribeTriggers;
						if (group == "DdlTrigger")
							return false;
						return SchemaExportTemplate.ExportAll || SchemaExportTemplate.DatabaseObjects.ContainsKey(group);
					}
					else if (subTaskTypeInternal == SubTaskTypes.SchemaAfterData)
					{
						return group == "DdlTrigger" &&
							(SchemaExportTemplate.ExportAll || SchemaExportTemplate.DatabaseObjects.ContainsKey(group));
					}
					break;

				case SchemaExportMode.Data:
					if (subTaskTypeInternal == SubTaskTypes.Schema)
					{
						return group == "Table";
					}
					break;
			}

			return false;
		}

		/// <summary>
		/// This does bulk of the work, describes database objects and generates a DDL script for them.
		/// </summary>
		/// <param name="subTaskTypeInternal"></param>
		private void SchemaExportPart(SubTaskTypes subTaskTypeInternal)
		{
			// The phase must be set first: GetDescribeItems, Position and the trigger rules all
			// read activeSubTaskType.
			activeSubTaskType = subTaskTypeInternal;
			
			IComparisonService comparisonService = Container.Resolve<IComparisonService>();

			IDbObject dbDatabase = null;
			if (SchemaExportTemplate.Mode != SchemaExportMode.Data)
			{
				dbDatabase = ConnectionSupport.FindDatabase(this.SchemaExportTemplate.Database, null);
				if (dbDatabase == null)
					throw new NotExistedException(this.SchemaExportTemplate.Database);
			}

			// Created once per run; later phases reuse it.
			if (SchemaTextWriter == null)
			{
				SchemaTextWriter = new DelegateTextWriter(fileWriter.Encoding, WriteSchemaExportBuffer, WriteSchemaExportBuffer);
			}

			var describedObjects = new List<IDbObject>();
			var serverScopeDescribedObjects = new List<IDbObject>();
			// Describes every selected group for this phase and adds the number of objects
			// scripted to the running total.
			TotalProcessedObjects += DescribeSelectedObjects(subTaskTypeInternal, describedObjects, serverScopeDescribedObjects);

			var options = this.SchemaExportTemplate.Options;
			if (dbDatabase != null && options.IsOptionSupported("DecryptEncryptedObjects") && options.GetValue<bool>("DecryptEncryptedObjects"))
			{
				var decryptor = Container.Resolve<ISourceObjectDecryptor>();
				decryptor.DecryptObjects(dbDatabase.Name, describedObjects, this.ConnectionSupport);
			}

			if (subTaskTypeInternal == SubTaskTypes.Schema)
			{
				// BeginScript is queued in every mode, so the consumer writes session parameters
				// before any DDL or data.
				WriteSchemaExportBuffer(new SchemaExportReaderItem(ReaderItemType.BeginScript, null));
				SchemaExportServerScopeObjects(subTaskTypeInternal, comparisonService, dbDatabase, serverScopeDescribedObjects, true);
			}
			else
			{
				// Needed only for "foreign keys creation after data".
				if (oldTables != null)
				{
					// The tables and their clones without foreign keys differ only in those keys,
					// so this alter script adds the foreign keys after the data. The database is
					// added to both lists, and the lists are cleared so the script is written
					// once.
					if (oldTables.Count > 0 || newTables.Count > 0)
					{
						oldTables.Add(dbDatabase);
						newTables.Add(dbDatabase);

						comparisonService.WriteAlterScript(SchemaTextWriter, oldTables, newTables, ComparisonOptions, true, false, true);

						oldTables = newTables = null;
					}
				}
			}

			List<IDbObject> createList = new List<IDbObject>();
			PrepareObjectsForComparer(describedObjects, createList);

			// When nothing was described, the phase stops after the header or foreign-key script
			// and writes no DDL.
			if (describedObjects.Count == 0)
				return;

			// The database is put in front of the described objects and added to the target list.
			// The drop script is skipped when ScriptCreateDatabase is on, because
			// SchemaExportServerScopeObjects already wrote the database drop; the drop call swaps
			// the two lists used by the create call.
			if (SchemaExportTemplate.Mode == SchemaExportMode.Metadata || SchemaExportTemplate.Mode == SchemaExportMode.All)
			{
				describedObjects.Insert(0, dbDatabase);
				createList.Add(dbDatabase);

				CancellationToken.ThrowIfCancellationRequested();

				GeneateScriptType genType = SytaTorUtils.GetOptionValue(SchemaExportTemplate.Options, "GeneateScriptType", GeneateScriptType.Create);

				if (genType == GeneateScriptType.Drop
					|| genType == GeneateScriptType.DropAndCreate
					|| SytaTorUtils.GetOptionValue(SchemaExportTemplate.Options, "IncludeDrop", false))
				{
					var createDatabase = SytaTorUtils.GetOptionValue<bool>(SchemaExportTemplate.Options, "ScriptCreateDatabase", false);
					if (!createDatabase)
					{
						comparisonService.WriteAlterScript(
							SchemaTextWriter,
							createList, describedObjects,
							ComparisonOptions, true, false, true);
					}
				}

				CancellationToken.ThrowIfCancellationRequested();

				if (genType == GeneateScriptType.Create || genType == GeneateScriptType.DropAndCreate)
				{
					comparisonService.WriteAlterScript(
						SchemaTextWriter,
						describedObjects, createList,
						ComparisonOptions, true, false, true);
				}

				SchemaExportServerScopeObjects(subTaskTypeInternal, comparisonService, dbDatabase, serverScopeDescribedObjects, false);
			}
		}

		protected virtual void PrepareObjectsForComparer(List<IDbObject> source, List<IDbObject> target)
		{
		}

		/// <summary>
		/// Runs the describer once per group and criterion, collects results into the
		/// describedObjects or serverScopeDescribedObjects list, and counts them. Missing requested
		/// objects are logged and added to the warning count. In the Schema phase it also fills
		/// tablesToExportData and templateTables, and with CreateForeignKeysAfterDml it swaps
		/// tables for clones without foreign keys.
		/// </summary>
		private int DescribeSelectedObjects(SubTaskTypes subTaskTypeInternal, List<IDbObject> describedObjects, List<IDbObject> serverScopeDescribedObjects)
		{
			int totalProcessedItems = 0;
			var describeItems = GetDescribeItems(activeSubTaskType);

			int total = describeItems.Count;
			int describedIndex = 0;

			EventHandler<DescribeProgressEventArgs> handler = (sender, e) =>
			{
				// Completed groups give describedIndex / total of the range, and the current group
				// adds its own position divided by total. For example, 4 groups with 1 done and
				// the group at 50 gives 25 + 12.5, stored as 37.
				coloredLevel = (int)((float)describedIndex / total * 100f + (float)e.Position / total);
				OnProgress(e.OwnerName, e.ObjectName, e.GroupName, e.SubGroupName, Position, 0,
					e.IndexFrom, e.IndexTo);
			};

			DbObjectDescriber.Progress += handler;

			//accumulate objects for foreign keys creation after data
			if (oldTables == null)
			{
				// Created once, on the first phase, so foreign-key pairs gathered in the Schema
				// phase survive until SchemaAfterData consumes them.
				this.oldTables = new List<IDbObject>();
				this.newTables = new List<IDbObject>();
			}

			foreach (var itemGroupInfo in describeItems)
			{
				var list = itemGroupInfo.Value == null || itemGroupInfo.Value.Count == 0 ? null : itemGroupInfo.Value;
				int critIndex = 0;
				foreach (var critItem in GetCriteria(itemGroupInfo.Key, list, null))
				{
					//two search criterias for one group: need to change total because similar search will be performed
					if (critIndex++ > 0)
						total++;

					DbObjectDescriber.CacheObjects = false;
					DbObjectDescriber.GroupName = itemGroupInfo.Key;
					describer.SchemaCriteria = critItem.Key;
					describer.Criteria = critItem.Value;

					describer.Invoke();

					// Searching for missing objects.
					LogObjects(itemGroupInfo.Key, itemGroupInfo.Value, describer.DescribedObjects);
					if (itemGroupInfo.Value != null && itemGroupInfo.Value.Count > 0)
					{
						// Every requested name the describer did not return counts as one warning;
						// Interlocked.Add updates the field behind WarningsCount.
						int diff = itemGroupInfo.Value.Count - describer.DescribedObjects.Count;
						if (diff > 0)
							Interlocked.Add(ref warningsCount, diff);
					}

					describedIndex++;

					// Checked after logging, so groups described before cancellation are still
					// logged.
					if (describer.CancelRequested)
						throw new OperationCanceledException();

					OnGroupDescribeCompleted(itemGroupInfo.Key, describer.DescribedObjects);

					if (describer.SchemaCriteria == null)
					{
						// Children are filtered only for unqualified searches, walking backwards
						// so removals do not shift items not yet visited.
						for (int i = describer.DescribedObjects.Count - 1; describer.SchemaCriteria == null && i >= 0; i--)
						{
							if (SkipChildrenItem(itemGroupInfo.Key, describer.DescribedObjects[i]))
								describer.DescribedObjects.RemoveAt(i);
						}
					}

					if (this.SchemaExportTemplate.Mode == SchemaExportMode.All
						&& subTaskTypeInternal == SubTaskTypes.Schema
						&& CreateForeignKeysAfterDml
						&& itemGroupInfo.Key == "Table")
					{
						// In All mode with foreign keys deferred, tables go through
						// GetConstraints, which replaces them with clones without foreign keys and
						// records the pairs for the after-data script.
						GetConstraints(describer.DescribedObjects, oldTables, newTables);

						describedObjects.AddRange(describer.DescribedObjects);
						totalProcessedItems += describer.DescribedObjects.Count;
					}
					else
					{
						if (this.SchemaExportTemplate.Mode == SchemaExportMode.All
							&& activeSubTaskType == SubTaskTypes.SchemaAfterData
							||
							this.SchemaExportTemplate.Mode == SchemaExportMode.Metadata
							&& activeSubTaskType == SubTaskTypes.Schema)
						{
							// Trigger groups end here with continue: matched triggers are attached
							// to their tables or listed, and then only template-selected triggers
							// not already present are added and counted.
							if (itemGroupInfo.Key == "Trigger")
							{
								if (templateTables != null && SytaTorUtils.GetOptionValue(SchemaExportTemplate.Options, "IncludeTriggers", false))
								{
									List<IDbObject> notCheckedTriggers = new List<IDbObject>();

									totalProcessedItems += AddTemplateTableTriggers(describer.DescribedObjects, templateTables, notCheckedTriggers,
										AddAssociatedTriggersToTables);
									describedObjects.AddRange(notCheckedTriggers);
								}

								var describedTriggers = GetTemlateTriggers(describer.DescribedObjects);
								foreach (var describedTrigger in describedTriggers)
								{
									if (describedObjects.Contains(describedTrigger))
										continue;

									describedObjects.Add(describedTrigger);
									++totalProcessedItems;
								}
								continue;
							}
						}

						if (IsObjectServerScope(itemGroupInfo.Key))
						{
							serverScopeDescribedObjects.AddRange(describer.DescribedObjects);
						}
						else
						{
							describedObjects.AddRange(describer.DescribedObjects);
						}

						totalProcessedItems += describer.DescribedObjects.Count;
					}

					if (activeSubTaskType == SubTaskTypes.Schema)
					{
						switch (itemGroupInfo.Key)
						{
							case "Table":
								// Every described table is a template for trigger matching, but
								// only tables that pass CanExportData are queued for data export.
								tablesToExportData = tablesToExportData ?? new List<IDbTable>();
								templateTables = templateTables ?? new List<IDbTable>();

								foreach (IDbTable table in describer.DescribedObjects.Cast<IDbTable>())
								{
									if (CanExportData(table))
										tablesToExportData.Add(table);
									templateTables.Add(table);
								}
								break;

							case "View":
								templateTables = templateTables ?? new List<IDbTable>();
								templateTables.AddRange(describer.DescribedObjects.Cast<IDbTable>().ToArray());
								break;
						}
					}
				}
			}

			OnDescribeCompleted();

			DbObjectDescriber.Progress -= handler;

			return totalProcessedItems;
		}

		/// <summary>
		/// Matches triggers on table, view or unspecified owners to tables by name and schema,
		/// ignoring case. With addTriggerToTable, a trigger is attached once and its owner set;
		/// otherwise it goes to notCheckedTriggers. Every match is counted, including triggers
		/// already attached.
		/// </summary>
		private int AddTemplateTableTriggers(IList<IDbObject> describedTriggers, IList<IDbTable> describedTables, IList<IDbObject> notCheckedTriggers,
			bool addTriggerToTable)
		{
			int totalAddedTriggers = 0;
			for (int iTable = 0; iTable < describedTables.Count; iTable++)
			{
				IDbTable dbTable = describedTables[iTable];

				for (int iTrigger = 0; iTrigger < describedTriggers.Count; iTrigger++)
				{
					var dbTrigger = (DbTrigger)describedTriggers[iTrigger];

					// Only table and view level DML trigger objects must be supported.
					bool isMatched = dbTrigger != null && (dbTrigger.TableObjectType == "Table" ||
						dbTrigger.TableObjectType == "View" || dbTrigger.TableObjectType == null) &&
						string.Compare(dbTable.Name, dbTrigger.TableName, StringComparison.OrdinalIgnoreCase) == 0 &&
						string.Compare(dbTable.SchemaName, dbTrigger.SchemaName, StringComparison.OrdinalIgnoreCase) == 0;

					if (isMatched)
					{
						totalAddedTriggers++;

						if (addTriggerToTable)
						{
							if (dbTable.Triggers.IndexOf(dbTrigger) == -1)
							{
								dbTrigger.OwnerObject = dbTable as DbObject;
								dbTable.Triggers.Add(dbTrigger);
							}
						}
						else
						{
							notCheckedTriggers.Add(dbTrigger);
						}
					}
				}
			}

			return totalAddedTriggers;
		}

		/// <summary>
		/// ExportAll or an empty trigger list returns every described trigger. No "Trigger" entry
		/// returns none. Otherwise names are matched case-insensitively against the template list.
		/// </summary>
		protected virtual IEnumerable<IDbObject> GetTemlateTriggers(IEnumerable<IDbObject> describedTriggers)
		{
			if (SchemaExportTemplate.ExportAll)
				return describedTriggers;

			if (!SchemaExportTemplate.DatabaseObjects.ContainsKey("Trigger"))
				return new IDbObject[0];

			var templateTriggers = SchemaExportTemplate.DatabaseObjects["Trigger"];

			if (templateTriggers.Count == 0)
				return describedTriggers;

			return describedTriggers.Where(describedTrigger => templateTriggers.Any(templateTrigger =>
					string.Equals(templateTrigger, describedTrigger.Name, StringComparison.OrdinalIgnoreCase)));
		}

		/// <summary>
		/// Each table with foreign keys is cloned and the clone has all foreign keys removed. index
		/// tracks the clone's position after removals: for [PK, FK1, FK2, UQ], FK1 and FK2 are each
		/// removed at clone index 1, leaving [PK, UQ]. The clone replaces the table in dbObjects,
		/// so the create script lacks those keys.
		/// </summary>
		private void GetConstraints(IList<IDbObject> dbObjects, IList<IDbObject> oldTables, IList<IDbObject> newTables)
		{
			for (int i = 0; i < dbObjects.Count; i++)
			{
				IDbObject obj = dbObjects[i];
				if (obj.ObjectType != "Table")
					continue;

				DbTable table = (DbTable)obj;
				DbTable newTable = null;

				for (int k = 0, index = 0; k < table.Constraints.Count; k++)
				{
					IDbObject constraint = table.Constraints[k];
					if (constraint.ObjectType == "ForeignKey")
					{
						if (newTable == null)
							newTable = (DbTable)table.Clone();

						newTable.Constraints.RemoveAt(index--);
					}

					index++;
				}

				if (newTable != null)
				{
					newTables.Add(newTable);
					oldTables.Add(table);

					dbObjects[i] = newTable;
				}
			}
		}

		protected virtual void CommentTableData(string tableName)
		{
			WriteSchemaExportBuffer(string.Format(CultureInfo.CurrentCulture, SR.CommentTableData, SytaTorUtils.TrimObjectName(tableName)), false);
		}

		/// <summary>
		/// Queues spacing, an optional comment and the NewTableDataInfo record that opens the
		/// table's block, then reads the data. A DbException goes to the error handler: Abort
		/// rethrows, Retry starts the read again, and any other action ends this table.
		/// </summary>
		private void ExportTableData(IDbTable table)
		{
			string tmpTableName = NameConverter.Validate(table.Name);

			WriteSchemaExportBuffer(Environment.NewLine, false);
			WriteSchemaExportBuffer(Environment.NewLine, false);

			if (this.SchemaExportTemplate.Options.GetValue<bool>("GenerateComments"))
			{
				string objectname = this.SchemaExportTemplate.Options.GetValue<bool>("UseSchemaNamePrefix") ? table.FullName : tmpTableName;
				CommentTableData(objectname);
			}

			WriteSchemaExportBuffer(new SchemaExportReaderItem(table, tmpTableName));

			while (true)
			{
				CancellationToken.ThrowIfCancellationRequested();

				IDataReader reader = PrepareDataReader(table);
				try
				{
					if (reader != null)
					{
						try
						{
							ExportDataOfTable(table, tmpTableName, (DbDataReader)reader);
						}
						catch (OperationCanceledException)
						{
							// On cancellation, the server-side query is aborted and the reader
							// cleared, so the finally block does not try to close it again.
							AbortReader(reader, command);
							reader = null;
							throw;
						}
						finally
						{
							if (reader != null && !reader.IsClosed)
								reader.Close();
						}
					}
					break;
				}
				catch (DbException ex)
				{
					ErrorAction action = OnError(new SchemaExportErrorEventArgs("OperationDataBackup", new IDbObject[] { table }, ex, ErrorAction.Retry));

					if (action == ErrorAction.Abort)
					{
						throw;
					}
					else if (action == ErrorAction.Retry)
					{
						continue;
					}

					break;
				}
			}
		}

		/// <summary>
		/// The first Read separates empty tables, whose queued NewTableDataInfo is removed, from
		/// tables with rows. The finally block always queues EndOfTableData and closes an open
		/// commit block, even after a failure.
		/// </summary>
		private void ExportDataOfTable(IDbTable table, string tableName, DbDataReader reader)
		{			
			if (reader.Read())
			{
				try
				{
					CancellationToken.ThrowIfCancellationRequested();

					PreSchemaExportTableData(table);
					tableDataIndexTo = GetRowsCount(table);
					tableDataIndexFrom = 0;
					int oldPosition = 0;
					long size = AnalyzeRowSize(supportedColumns);
					retrieveDataMethods.Clear();
					do
					{
						CancellationToken.ThrowIfCancellationRequested();

						// With a commit interval of 1000, a new block opens before rows 0, 1000,
						// 2000 and so on, and EndCommit runs after the 1000th, 2000th and later
						// rows.
						if (PlaceCommitAfterOption != 0 && tableDataIndexFrom % PlaceCommitAfterOption == 0)
						{
							WriteSchemaExportBuffer(new SchemaExportReaderItem(table, tableName));
							BeginCommit();
						}

						// One value per reader field, in reader order; the consumer renders the
						// row against the columns from PrepareForTable.
						object[] values = new object[reader.FieldCount];

						for (int field = 0; field < reader.FieldCount; field++)
							values[field] = RetrieveProviderSpecificValue(supportedColumns, reader, field);

						currentBufferSize += size;

						WriteSchemaExportBuffer(new SchemaExportReaderItem(values));

						tableDataIndexFrom++;

						// Calculate progress.
						int position = Position;
						int newms = Environment.TickCount;
						// Reports when the overall position changed or every 100 rows, but never
						// more than once per second.
						bool raiseProgress =
							(oldPosition != position || tableDataIndexFrom % 100 == 0)
							&& Math.Abs(newms - lastProgressTickCount) >= 1000;

						if (raiseProgress)
						{
							OnProgress(this.SchemaExportTemplate.Database, table.Name, "TableData", String.Empty,
								position, CalcTotalColoredLevelForBackup(),
								tableDataIndexFrom, tableDataIndexTo);
							lastProgressTickCount = newms;
							oldPosition = position;
						}

						if (PlaceCommitAfterOption != 0 && tableDataIndexFrom % PlaceCommitAfterOption == 0)
							EndCommit();

						CancellationToken.ThrowIfCancellationRequested();
					}
					while (reader.Read());

					OnProgress(this.SchemaExportTemplate.Database, table.Name, "OnProgressOutputData",
						String.Empty, Position, 100, this.tableDataIndexFrom, this.tableDataIndexTo);

					Log(String.Format(SR.SchemaExportIncludedDataTablesRows, tableName, tableDataIndexFrom));

					this.TotalProcessedRows += this.tableDataIndexFrom;
				}
				finally
				{
					WriteSchemaExportBuffer(new SchemaExportReaderItem(ReaderItemType.EndOfTableData, null));

					if (isCommitSet)
						EndCommit();

					// TotalProcessedRows is the total over every table so far, so this hook also
					// runs for a table once any earlier table had rows.
					if (TotalProcessedRows > 0)
						PostSchemaExportTableData(table);
				}
			}
			else
			{
				// There was no rows in the table - delete processed data item
				if (this.statements != null)
				{
					// Only the list being filled is searched; a NewTableDataInfo already handed to
					// the consumer is not removed.
					for (int i = this.statements.Count - 1; i >= 0; i--)
					{
						if (this.statements[i].ItemType == ReaderItemType.NewTableDataInfo)
						{
							this.statements.RemoveAt(i);
							break;
						}
					}
				}

				WriteSchemaExportBuffer(string.Format(CultureInfo.CurrentCulture, SR.NoData, table.FullName), false);

				// Even there is no data log the table name
				OnProgress(this.SchemaExportTemplate.Database, table.Name, "OnProgressOutputData",
					String.Empty, Position, 100, 0, 0);
			}
		}

		/// <summary>
		/// The base only tracks whether a commit block is open; overrides that call the base keep
		/// isCommitSet correct, so ExportDataOfTable's finally block closes a block left open.
		/// </summary>
		protected virtual void BeginCommit()
		{
			isCommitSet = true;
		}

		protected virtual void EndCommit()
		{
			isCommitSet = false;
		}

		/// <summary>
		/// Retries the query until it succeeds or the handler stops it. Abort throws
		/// OperationCanceledException. Retry tries again. Otherwise an error comment is queued, and
		/// Ignore or None returns null so the table is skipped; any other action queues the comment
		/// and tries again.
		/// </summary>
		private IDataReader PrepareDataReader(IDbTable table)
		{
			supportedColumns.Clear();
			PrepareColumns(table, supportedColumns);

			while (true)
			{
				CancellationToken.ThrowIfCancellationRequested();

				IDataReader reader;

				try
				{
					// Uses the Command field filled during InitializeConnection; the SELECT lists
					// only the columns kept by IncludeColumnInSchemaExportTableData.
					reader = QueryHelper.ExecuteReader(command, SelectDataByTableSql(table.FullName, supportedColumns, table), table.ServerInformation);
				}
				catch (Exception ex)
				{
					SchemaExportErrorEventArgs arg = new SchemaExportErrorEventArgs("OperationDataBackup", new IDbObject[] { table }, ex, ErrorAction.Retry);
					ErrorAction action = OnError(arg);

					if (action == ErrorAction.Abort)
						throw new OperationCanceledException();

					if (action == ErrorAction.Retry)
						continue;

					WriteSchemaExportBuffer(Environment.NewLine, false);
					WriteSchemaExportBuffer(MiscUtils.CommentString(string.Format(CultureInfo.CurrentCulture, DbErrorsRes.GenerateDataBackupError, table.Name, ex.Message), commentString), false);

					if (action == ErrorAction.Ignore || action == ErrorAction.None)
						break;

					continue;
				}
				return reader;
			}

			return null;
		}

		/// <summary>
		/// Uses its own DmlParameters, separate from the consumer's CurrentDmlParameters. When
		/// columns were filtered, ObjectColumnsCount is set to the table's full column count, not
		/// the selected count.
		/// </summary>
		private string SelectDataByTableSql(string tableName, IList<IDbColumn> columns, IDbTable table)
		{
			DmlParameters dmlParams = CreateDmlParameters();
			if (columns.Count != table.Columns.Count)
				dmlParams.ObjectColumnsCount = table.Columns.Count;

			dmlParams.ObjectFullName = tableName;
			List<DmlColumnInfo> dmlColumnInfos = new List<DmlColumnInfo>(columns.Count);

			foreach (IDbColumn column in columns)
				dmlColumnInfos.Add(new DmlColumnInfo(NameConverter.Validate(column.Name), column.DataType.Name,
					column.DataType.Name, null));

			return DmlGeneratorReader.GenerateSelect(dmlParams, dmlColumnInfos);
		}

		/// <summary>
		/// Returns how many columns pass the filter; a null list only counts them.
		/// </summary>
		private int PrepareColumns(IDbTable dbTable, IList<IDbColumn> columns)
		{
			int result = 0;

			for (int k = 0; k < dbTable.Columns.Count; k++)
			{
				if (IncludeColumnInSchemaExportTableData(dbTable.Columns[k]))
				{
					result++;

					if (columns != null)
						columns.Add(dbTable.Columns[k]);
				}
			}

			return result;
		}

		#endregion ==================================== Services Writer ====================================

		/// <summary>
		/// The first call only locks a list. After that the list is rolled once the estimate passes
		/// 5 MB, and the counter is reset, which also drops the size of the item that caused the
		/// roll.
		/// </summary>
		private void LockOutputBuffer()
		{
			if (statements == null)
			{
				this.statements = LockNextBuffer(this.statements);
				return;
			}

			if (currentBufferSize > writeSchemaExportBufferSize)
			{
				Tracer.WriteInfoLine("\r\nWriteSchemaExportBuffer");
				this.statements = LockNextBuffer(this.statements);
				currentBufferSize = 0;
			}
		}

		#endregion ==================================== Methods ====================================

		#region ==================================== Inner Classes ====================================

		/// <summary>
		/// A running count of values rendered for one data type name, updated in place by
		/// CalculateStatistics.
		/// </summary>
		protected class StatisticEntry
		{
			public string TypeName;
			public ulong Count;

			public StatisticEntry(string typeName, ulong count)
			{
				TypeName = typeName;
				Count = count;
			}
		}

		#endregion ==================================== Inner Classes ====================================
	}

	#endregion ==================================== SchemaExport ==============================

}
