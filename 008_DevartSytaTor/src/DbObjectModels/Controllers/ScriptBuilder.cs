/*
 * Turns DML rows and DDL or custom statements into script text written to a TextWriter. A caller
 * begins a script, then for each object calls BeginDmlForObject, feeds rows through
 * ProcessDmlValues, closes with EndDmlForObject, and finally calls EndScript. Rows collect in each
 * column's Values list, and WriteValuesToStream hands them to the lazily resolved DmlGenerator.
 * With DirectWrite off, statements are built as strings; with it on, they stream through a
 * WriterWrapper. With the BulkInsert option, rows are joined into multi-row VALUES statements
 * until a size limit is reached. Properties set through SetProp are locked between BeginScript and
 * EndScript.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Devart.SytaTor.DbObjectModels;
using Devart.SytaTor.Languages;
using Devart.Shell;


namespace Devart.SytaTor.DbObjectModels.Controllers
{
    public abstract class ScriptBuilder : IScriptBuilder
    {
        /// <summary>
        /// Set by BeginScript and cleared by EndScript; it locks the SetProp properties and decides
        /// whether the Output setter flushes the old writer.
        /// </summary>
        private bool scriptStarted = false;
        protected DmlParameters dmlParams;
        protected IList<DmlColumnInfo> dmlColumns;
        /// <summary>
        /// Base TextWriter character writes do nothing, so this writer discards everything; it
        /// becomes Output when nothing else was assigned in buffered mode.
        /// </summary>
        private class NullWriter : TextWriter
        {
            public override Encoding Encoding => null;
        }
        /// <summary>
        /// Incremented once per ProcessDmlValues call, whether or not a statement was flushed.
        /// </summary>
        private long recordsProcessed = 0;
        protected bool inTransaction = false;
        protected IServerInformation serverInformation;
        public ScriptBuilder(IIocContainer container)
        {
            this.container = container;
        }
        private bool directWrite;
        /// <summary>
        /// Turning this on creates the hook that WriterWrapper runs before the first character of
        /// each streamed statement. The cached writer is not reset here, so the change only takes
        /// effect if made before Writer is first read or after Output is reassigned.
        /// </summary>
        public bool DirectWrite
        {
            get { return directWrite; }
            set
            {
                if (directWrite != value)
                {
                    directWrite = value;
                    if (directWrite && beforeDmlWriteAction == null)
                        beforeDmlWriteAction = new Action(BeforeDmlWrite);
                }
            }
        }
        private IIocContainer container;
        /// <summary>
        /// Resolved from the container on first use and cast to the concrete DmlGenerator; Options
        /// are copied to it only at that moment.
        /// </summary>
        protected DmlGenerator DmlGenerator
        {
            get
            {
                if (dmlGenerator == null)
                {
                    dmlGenerator = (DmlGenerator)container.Resolve<IDmlGenerator>();
                    dmlGenerator.Options = Options;
                }
                return dmlGenerator;
            }
        }
        private DmlGenerator dmlGenerator;

        protected virtual bool DdlEndsTransaction => true;
        protected virtual string SeparatorString => ";";

        /// <summary>
        /// INSERT text for the current object plus " VALUES", repeated at the start of every bulk
        /// statement.
        /// </summary>
        private string bulkInsertHeader;
        /// <summary>
        /// Used only in buffered mode; holds the bulk statement being built until it reaches the
        /// size limit or the object ends.
        /// </summary>
        private StringBuilder bulkBuffer;
        protected bool OptionExcludeComments => GetOptionValue("ExcludeComments", false);

        protected bool OptionIncludePrintComments => GetOptionValue("IncludePrintComments", false);
        protected bool OptionBulkInsert => GetOptionValue("BulkInsert", false);
        protected bool OptionExecuteAsSingleTransaction => GetOptionValue("ExecuteAsSingleTransaction", false);
        protected virtual string OutputCommandFormat => "PRINT(N'{0}')";

        /// <summary>
        /// True from BeginDmlForObject until the first row writes the header.
        /// </summary>
        private bool bulkHeaderPending = false;
        /// <summary>
        /// Characters streamed since the current bulk statement began, counted through
        /// StringWritten; zero means no bulk statement is open.
        /// </summary>
        protected int currentBulkSize;
        /// <summary>
        /// Flushes the previous writer only once a script has started, and drops the cached writer
        /// so the next Writer read wraps the new output.
        /// </summary>
        public TextWriter Output
        {
            get { return _output; }
            set
            {
                if (_output != null && scriptStarted)
                    _output.Flush();
                _output = value;
                writer = null;
            }
        }
        private TextWriter _output;
        private bool isDirectExecution;
        public bool IsDirectExecution
        {
            get { return isDirectExecution; }
            set { SetProp(ref isDirectExecution, value); }
        }
        private DmlType currentDmlType;
        public DmlType CurrentDmlType
        {
            set { SetDmlType(value); }
            get { return currentDmlType; }
        }
        private IOptionGroup options;
        public IOptionGroup Options
        {
            get { return options; }
            set { SetProp(ref options, value); }
        }
        private bool externalTransactionHandling;
        public bool ExternalTransactionHandling
        {
            get { return externalTransactionHandling; }
            set { SetProp(ref externalTransactionHandling, value); }
        }
        public bool SessionChangedIrreversibly => false;

        public long RecordsProcessed => recordsProcessed;
        private bool mergeDeletePending;
        private TextWriter writer;
        /// <summary>
        /// Built on first read. In DirectWrite mode it wraps Output and, if BulkInsert is on at
        /// that moment, subscribes the counter that feeds currentBulkSize. Otherwise it is Output
        /// itself, which falls back to NullWriter.
        /// </summary>
        protected TextWriter Writer
        {
            get
            {
                if (writer == null)
                {
                    if (DirectWrite)
                    {
                        var wrapper = new WriterWrapper(Output);
                        if (DirectWrite && OptionBulkInsert)
                            wrapper.StringWritten += wrapper_StringWritten;
                        writer = wrapper;
                    }
                    else
                    {
                        if (Output == null)
                            Output = new NullWriter();
                        writer = Output;
                    }
                }
                return writer;
            }
        }
        private Action beforeDmlWriteAction;
        /// <summary>
        /// Only these types can be merged into one multi-row VALUES statement.
        /// </summary>
        protected virtual bool IsBulkSupportDmlType => CurrentDmlType == DmlType.Insert ||
                                                       CurrentDmlType == DmlType.Replace ||
                                                       CurrentDmlType == DmlType.MergeInsert;

        public event EventHandler<StatementReadyEventArgs> StatementReady;
        public event EventHandler RecordProcessed;
        /// <summary>
        /// Number of rows gathered before a Delete is flushed as one statement, and the starting
        /// capacity of each column's list.
        /// </summary>
        private int deleteCriteriaLength;
        public int DeleteCriteriaLength { get => deleteCriteriaLength; set => deleteCriteriaLength = value; }

        public virtual void BeginScript(ScriptType scriptType, IServerInformation information, bool prepareSession = true)
        {
            serverInformation = information;
            scriptStarted = true;
            if (prepareSession)
                SetSessionOptions(information);
        }

        public void BeginScript(ScriptType scriptType, IServerInformation information,
            IEnumerable<IDbTable> preprocessObjects, bool prepareSession = true)
        {
            BeginScript(scriptType, information, prepareSession);
        }

        /// <summary>
        /// OnEndScript runs once per started script; a second call does nothing.
        /// </summary>
        public void EndScript()
        {
            if (scriptStarted)
            {
                OnEndScript();
                scriptStarted = false;
            }
        }

        public void EndDml()
        {
            OnEndDml();
        }

        /// <summary>
        /// Commits only when the builder itself owns the transaction.
        /// </summary>
        protected virtual void OnEndDml()
        {
            if (inTransaction && !ExternalTransactionHandling)
                Commit();
        }

        protected virtual void OnEndScript()
        {
            if (inTransaction && !ExternalTransactionHandling)
                Commit();
        }

        /// <summary>
        /// If rows from an earlier object are still pending (its EndDmlForObject was not called),
        /// they are flushed under the old type first. The parameters are cloned before
        /// EnforceColumnList is set on them.
        /// </summary>
        public virtual void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams,
            IList<DmlColumnInfo> dmlColumns)
        {
            if (CurrentDmlType != DmlType.Unknown)
                WriteValuesToStream();

            currentDmlType = dmlType;
            this.dmlParams = (DmlParameters)dmlParams.Clone();
            this.dmlParams.EnforceColumnList = GetOptionValue("EnforceColumnList", false);
            this.dmlColumns = dmlColumns;

            // Delete lists are sized for a whole batch, for example DeleteCriteriaLength 50 gives
            // 50 and 0 gives 1. Other types flush each row, so a capacity of 1 is enough.
            foreach (var column in dmlColumns)
                column.Values = new System.Collections.ArrayList(CurrentDmlType == DmlType.Delete
                        ? Math.Max(DeleteCriteriaLength, 1)
                        : 1);

            if (OptionBulkInsert)
            {
                if (IsBulkSupportDmlType)
                {
                    bulkInsertHeader = DmlGenerator.GenerateInsert(dmlParams, dmlColumns) + " VALUES";
                    bulkHeaderPending = true;
                }

                // Streaming mode restarts the character count. Buffered mode allocates a buffer a
                // little above the 300000-character limit that ShouldTerminateBulk checks.
                if (DirectWrite)
                    ResetBulkSize();
                else
                    bulkBuffer = new StringBuilder(300500);
            }

            // A MergeInsert issues one DELETE before its first rows; this flag is cleared once
            // that DELETE is written.
            if (dmlType == DmlType.MergeInsert)
                mergeDeletePending = true;
        }

        public virtual void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams,
            IList<DmlColumnInfo> dmlColumns, object table)
        {
            BeginDmlForObject(dmlType, dmlParams, dmlColumns);
        }

        public virtual void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams,
            IList<DmlColumnInfo> dmlColumns, DataTable schemaTable)
        {
            BeginDmlForObject(dmlType, dmlParams, dmlColumns);
        }

        /// <summary>
        /// Flushes any rows left, then closes an open bulk statement. In streaming mode a positive
        /// currentBulkSize means rows were written without a terminator, so Replace gets its
        /// trailing clause and the separator follows. In buffered mode the whole buffer goes out as
        /// one statement, and ProcessStatement adds the separator. Finally it clears the per-object
        /// state, routing the type reset through the virtual SetDmlType.
        /// </summary>
        public virtual void EndDmlForObject()
        {
            WriteValuesToStream();
            if (DirectWrite)
            {
                if (currentBulkSize > 0)
                {
                    if (CurrentDmlType == DmlType.Replace)
                        OutDmlStatement(() => DmlGenerator.GenerateReplace(Writer, null, dmlColumns));
                    if (IsBulkSupportDmlType)
                        AfterDmlWrite(true);
                    ResetBulkSize();
                }
            }
            else
            {
                if (bulkBuffer != null && bulkBuffer.Length > 0)
                {
                    if (CurrentDmlType == DmlType.Replace)
                        if (dmlParams.UseFormatter)
                            bulkBuffer.AppendLine(DmlGenerator.Formatter.FormatText(DmlGenerator.GenerateReplace(null, dmlColumns)));
                        else
                            bulkBuffer.AppendLine(DmlGenerator.GenerateReplace(null, dmlColumns));
                    OutDmlStatement(bulkBuffer.ToString());
                    bulkBuffer.Length = 0;
                    bulkBuffer = null;
                }
            }
            dmlParams = null;
            dmlColumns = null;
            CurrentDmlType = DmlType.Unknown;
        }

        /// <summary>
        /// Lets a MergeInsert emit its pending DELETE even when no rows arrive, then flushes
        /// whatever rows are held.
        /// </summary>
        public virtual void ProcessDmlStatement()
        {
            switch (CurrentDmlType)
            {
                case DmlType.MergeInsert:
                    if (mergeDeletePending)
                    {
                        if (DirectWrite)
                        {
                            OutDmlStatement(() => DmlGenerator.GenerateDelete(Writer, dmlParams, null));
                        }
                        else
                            OutDmlStatement(DmlGenerator.GenerateDelete(dmlParams, null));
                        mergeDeletePending = false;
                    }
                    break;
            }
            WriteValuesToStream();
        }

        /// <summary>
        /// A non-null list is read by column position and must hold at least dmlColumns.Count
        /// items. A null list means the columns already carry their values. Deletes are flushed
        /// only when the gathered count reaches DeleteCriteriaLength; with 100, each hundred rows
        /// produce one DELETE. Every other type is flushed on each call.
        /// </summary>
        public void ProcessDmlValues(IList<object> values)
        {
            if (values != null)
                for (var i = 0; i < dmlColumns.Count; i++)
                    dmlColumns[i].Values.Add(values[i]);

            switch (CurrentDmlType)
            {
                case DmlType.Delete:
                    if (dmlColumns[0].Values.Count >= DeleteCriteriaLength)
                        WriteValuesToStream();
                    break;
                case DmlType.MergeInsert:
                    if (mergeDeletePending)
                    {
                        if (DirectWrite)
                        {
                            OutDmlStatement(() => DmlGenerator.GenerateDelete(Writer, dmlParams, null));
                        }
                        else
                            OutDmlStatement(DmlGenerator.GenerateDelete(dmlParams, null));
                        mergeDeletePending = false;
                    }
                    WriteValuesToStream();
                    break;
                default:
                    WriteValuesToStream();
                    break;
            }

            recordsProcessed += 1;
            OnRecordProcessed();
        }

        /// <summary>
        /// Temporarily swaps in the caller's columns, whose Values are already filled, processes
        /// them as one record, then puts the object's columns back.
        /// </summary>
        public void ProcessDmlValues(IList<DmlColumnInfo> dmlValues)
        {
            var backup = dmlColumns;
            dmlColumns = dmlValues;
            ProcessDmlValues((IList<object>)null);
            dmlColumns = backup;
        }

        public virtual void ProcessDdlStatement(string statement)
        {
            ProcessCustomStatement(statement);
        }

        public virtual void ProcessCustomStatement(string statement, int providerSpecificOptions = 0)
        {
            ProcessStatement(statement);
        }

        public void BuildNewLine()
        {
            Writer.WriteLine();
        }

        /// <summary>
        /// In formatted mode, the comment "X" gives a blank line, then "--", then "-- X", then a
        /// trailing "--" with no line break after it.
        /// </summary>
        public virtual void ProcessComment(string comment, bool format = false)
        {
            if (OptionExcludeComments)
                return;
            if (format)
            {
                Writer.WriteLine();
                Writer.WriteLine("--");
                Writer.Write("--");
                Writer.Write(' ');
                Writer.WriteLine(comment);
                Writer.Write("--");
            }
            else
                Writer.Write(comment);
        }

        /// <summary>
        /// In formatted mode, the comment is placed into OutputCommandFormat, so "Done" becomes
        /// PRINT(N'Done'), and is emitted as a statement with a separator.
        /// </summary>
        public virtual void ProcessPrintComment(string comment, bool format = false)
        {
            if (!OptionIncludePrintComments)
                return;
            if (format)
            {
                var command = string.Format(CultureInfo.InvariantCulture, OutputCommandFormat, comment);
                ProcessCustomStatement(command);
            }
            else
                Writer.Write(comment);
        }

        /// <summary>
        /// Transaction hooks do nothing here; derived builders supply the actual commands.
        /// </summary>
        public virtual void StartTransaction() { }

        public virtual void Commit() { }

        public virtual void Rollback() { }

        protected virtual void OnRecordProcessed()
        {
            RecordProcessed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The first column's count stands for the row count, because every column gets one value
        /// per row. At least one column is required. After the flush, every list is emptied so rows
        /// are not written twice.
        /// </summary>
        private void WriteValuesToStream()
        {
            if (dmlColumns != null && dmlColumns[0].Values != null && dmlColumns[0].Values.Count > 0)
            {
                if (DirectWrite)
                {
                    OutDmlStatement(WriteValuesToWriter);
                }
                else
                    WriteValuesToStreamDirect();
                foreach (var column in dmlColumns)
                    column.Values.Clear();
            }
        }

        /// <summary>
        /// Buffered path. Delete and Update make one statement from all gathered rows. In bulk
        /// mode, the first row writes a line break, the header and its values. Later rows add a
        /// comma, a line break and their values. Once the buffer has reached the limit, a row first
        /// emits the buffered statement and then starts the next one. If bulk mode is off, each row
        /// becomes its own INSERT or REPLACE.
        /// </summary>
        private void WriteValuesToStreamDirect()
        {
            switch (CurrentDmlType)
            {
                case DmlType.Delete:
                    OutDmlStatement(DmlGenerator.GenerateDelete(dmlParams, dmlColumns));
                    break;
                case DmlType.Update:
                    OutDmlStatement(DmlGenerator.GenerateUpdate(dmlParams, dmlColumns));
                    break;
                default:
                    if (IsBulkSupportDmlType)
                    {
                        if (OptionBulkInsert)
                        {
                            if (bulkHeaderPending)
                            {
                                bulkHeaderPending = false;
                                bulkBuffer.AppendLine().AppendLine(bulkInsertHeader);
                                DmlGenerator.GenerateValuesList(bulkBuffer, dmlParams, dmlColumns);
                            }
                            else if (ShouldTerminateBulk(bulkBuffer.Length))
                            {
                                if (CurrentDmlType == DmlType.Replace)
                                    if (dmlParams.UseFormatter)
                                        bulkBuffer.Append(DmlGenerator.Formatter.FormatText(DmlGenerator.GenerateReplace(null, dmlColumns)));
                                    else
                                        bulkBuffer.Append(DmlGenerator.GenerateReplace(null, dmlColumns));
                                OutDmlStatement(bulkBuffer.ToString());
                                // Keeps only the first header.Length + NewLine.Length characters,
                                // which are the leading line break and the header, so the buffer
                                // is reused for the next statement.
                                bulkBuffer.Length = bulkInsertHeader.Length + Environment.NewLine.Length;
                                DmlGenerator.GenerateValuesList(bulkBuffer, dmlParams, dmlColumns);
                            }
                            else
                            {
                                bulkBuffer.Append(',').AppendLine();
                                DmlGenerator.GenerateValuesList(bulkBuffer, dmlParams, dmlColumns);
                            }
                        }
                        else
                        {
                            if (CurrentDmlType == DmlType.Replace)
                                OutDmlStatement(DmlGenerator.GenerateReplace(dmlParams, dmlColumns));
                            else
                                OutDmlStatement(DmlGenerator.GenerateInsert(dmlParams, dmlColumns));
                        }
                    }
                    else if (CurrentDmlType == DmlType.Replace)
                        OutDmlStatement(DmlGenerator.GenerateReplace(dmlParams, dmlColumns));
                    break;
            }
        }

        /// <summary>
        /// Streaming counterpart of WriteValuesToStreamDirect; it runs inside
        /// OutDmlStatement(Action), so the wrapper's hook fires before the first character. On
        /// reaching the limit, it terminates the open statement, calls BeforeDmlWrite again, resets
        /// the count and writes a fresh header. That header is counted again, so currentBulkSize is
        /// positive once more.
        /// </summary>
        private void WriteValuesToWriter()
        {
            switch (CurrentDmlType)
            {
                case DmlType.Delete:
                    DmlGenerator.GenerateDelete(Writer, dmlParams, dmlColumns);
                    break;
                case DmlType.Update:
                    DmlGenerator.GenerateUpdate(Writer, dmlParams, dmlColumns);
                    break;
                default:
                    if (IsBulkSupportDmlType)
                    {
                        if (OptionBulkInsert)
                        {
                            if (bulkHeaderPending)
                            {
                                bulkHeaderPending = false;
                                Writer.WriteLine();
                                Writer.WriteLine(bulkInsertHeader);
                                DmlGenerator.GenerateValuesList(Writer, dmlParams, dmlColumns);
                            }
                            else if (ShouldTerminateBulk(currentBulkSize))
                            {
                                if (CurrentDmlType == DmlType.Replace)
                                {
                                    DmlGenerator.GenerateReplace(Writer, null, dmlColumns);
                                }
                                AfterDmlWrite(true);
                                BeforeDmlWrite();
                                ResetBulkSize();
                                Writer.WriteLine();
                                Writer.WriteLine(bulkInsertHeader);
                                DmlGenerator.GenerateValuesList(Writer, dmlParams, dmlColumns);
                            }
                            else
                            {
                                Writer.Write(',');
                                Writer.WriteLine();
                                DmlGenerator.GenerateValuesList(Writer, dmlParams, dmlColumns);
                            }
                        }
                        else
                        {
                            Writer.WriteLine();
                            if (CurrentDmlType == DmlType.Replace)
                                DmlGenerator.GenerateReplace(Writer, dmlParams, dmlColumns);
                            else
                                DmlGenerator.GenerateInsert(Writer, dmlParams, dmlColumns);
                        }
                    }
                    else if (CurrentDmlType == DmlType.Replace)
                    {
                        Writer.WriteLine();
                        OutDmlStatement(DmlGenerator.GenerateReplace(dmlParams, dmlColumns));
                    }
                    break;
            }
        }

        protected virtual void SetDmlType(DmlType dmlType)
        {
            currentDmlType = dmlType;
        }

        protected virtual void SetSessionOptions(IServerInformation serverInformation) { }
        protected virtual void RetrieveObjectInfo(IDbTable table) { }
        protected virtual void RetrieveObjectInfo(DataTable schemaTable) { }

        /// <summary>
        /// Buffered mode passes the buffer length and streaming mode passes the counted characters;
        /// both compare against 300000.
        /// </summary>
        protected virtual bool ShouldTerminateBulk(int currentLength)
        {
            return currentLength >= 300000;
        }

        /// <summary>
        /// Returns the default when no Options are set or the option is not supported. Otherwise
        /// the stored object is cast to T, which throws if its type differs, for example a non-bool
        /// value read as bool.
        /// </summary>
        protected T GetOptionValue<T>(string option, T defValue)
        {
            if (Options != null && Options.IsOptionSupported(option))
                return (T)Options.GetValue(option);
            return defValue;
        }

        /// <summary>
        /// Only inTransaction prevents a second start, and nothing in this class sets it.
        /// </summary>
        protected virtual void BeforeDmlWrite()
        {
            if (OptionExecuteAsSingleTransaction && !ExternalTransactionHandling && !inTransaction)
                StartTransaction();
        }

        /// <summary>
        /// With false, the base version writes nothing; string statements already carry their
        /// separator.
        /// </summary>
        protected virtual void AfterDmlWrite(bool writeSeparator)
        {
            if (writeSeparator)
                Writer.Write(SeparatorString);
        }

        /// <summary>
        /// Requires Writer to be a WriterWrapper, which holds only in DirectWrite mode. Setup
        /// clears Written and installs the hook. The separator follows only if something was
        /// written and either no bulk statement is open or a non-bulk DML type is active. So an
        /// open bulk INSERT, with currentBulkSize above 0, stays unterminated for the rows that
        /// follow.
        /// </summary>
        protected virtual void OutDmlStatement(Action write)
        {
            var wrapperWriter = (WriterWrapper)Writer;
            wrapperWriter.Setup(beforeDmlWriteAction);
            if (!IsBulkSupportDmlType)
                writer.WriteLine();
            write();
            if (wrapperWriter.Written && (currentBulkSize == 0 || !IsBulkSupportDmlType && CurrentDmlType != DmlType.Unknown))
                AfterDmlWrite(true);
        }

        protected virtual void OutDmlStatement(string statement)
        {
            if (string.IsNullOrEmpty(statement))
                return;

            // May start a transaction before the statement reaches the writer.
            BeforeDmlWrite();
            ProcessStatement(statement);
            AfterDmlWrite(false);
        }

        /// <summary>
        /// StatementReady subscribers may rewrite the text or set Ignore, which makes it null so
        /// nothing is written. Output is a line break, the statement and the separator.
        /// </summary>
        private void ProcessStatement(string statement)
        {
            if (string.IsNullOrEmpty(statement))
                return;

            if (StatementReady != null)
                statement = RaiseStatementReady(statement);
            if (statement == null)
                return;

            Writer.WriteLine();
            Writer.Write(statement);
            Writer.Write(SeparatorString);
        }

        protected virtual string RaiseStatementReady(string statement)
        {
            var args = new StatementReadyEventArgs(statement);
            StatementReady(this, args);
            if (args.Ignore)
                return null;
            statement = args.StatementText;
            return statement;
        }

        /// <summary>
        /// Throws between BeginScript and EndScript, so the options, execution mode and transaction
        /// ownership stay fixed for a whole script.
        /// </summary>
        private void SetProp<T>(ref T field, T value)
        {
            if (scriptStarted)
                throw new InvalidOperationException();
            field = value;
        }

        /// <summary>
        /// Adds each write's character count to currentBulkSize; ShouldTerminateBulk compares that
        /// total with the limit.
        /// </summary>
        protected virtual void wrapper_StringWritten(int length)
        {
            if (OptionBulkInsert)
                currentBulkSize += length;
        }

        private void ResetBulkSize()
        {
            currentBulkSize = 0;
        }

        /// <summary>
        /// Forwards writes to the wrapped writer and records whether anything was written since the
        /// last Setup. It runs the before-write action once, just before the first write, and
        /// reports each write's character count. Other TextWriter overloads reach these overrides
        /// through the base class's character writes.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1034:NestedTypesShouldNotBeVisible")]
        public class WriterWrapper : TextWriter
        {
            public WriterWrapper(TextWriter internalWriter)
            {
                baseWriter = internalWriter;
            }

            /// <summary>
            /// Only drops the reference; the wrapped writer is not disposed and stays with whoever
            /// supplied it.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (disposing)
                    baseWriter = null;
                base.Dispose(disposing);
            }

            public override Encoding Encoding => null;
            private TextWriter baseWriter;
            private bool written = false;

            public bool Written => written;

            /// <summary>
            /// Has an effect only when the wrapped writer is a CharListWriter; otherwise it does
            /// nothing.
            /// </summary>
            public void PrePlace(int charCount)
            {
                var charWriter = baseWriter as CharListWriter;
                if (charWriter != null)
                    charWriter.PrePlace(charCount);
            }

            public void Setup()
            {
                Setup(null);
            }

            public void Setup(Action beforeWrite)
            {
                written = false;
                this.beforeWrite = beforeWrite;
            }

            public override void Write(string value)
            {
                if (!written)
                {
                    written = true;
                    beforeWrite?.Invoke();
                }
                var length = value.Length;
                baseWriter.Write(value);
                OnStringWritten(length);
            }

            public override void WriteLine(string value)
            {
                if (!written)
                {
                    written = true;
                    beforeWrite?.Invoke();
                }
                // The count includes the line ending, so "abc" with a "\r\n" newline reports 5.
                var length = value.Length + baseWriter.NewLine.Length;
                baseWriter.WriteLine(value);
                OnStringWritten(length);
            }

            public override void Write(char value)
            {
                if (!written)
                {
                    written = true;
                    beforeWrite?.Invoke();
                }
                baseWriter.Write(value);
                OnStringWritten(1);
            }

            public override void Flush()
            {
                baseWriter.Flush();
            }
            private void OnStringWritten(int length)
            {
                StringWritten?.Invoke(length);
            }

            private Action beforeWrite;
            public event StringWrittenDelegate StringWritten;
        }

        /// <summary>
        /// Receives the number of characters just written.
        /// </summary>
        public delegate void StringWrittenDelegate(int length);
    }
}
