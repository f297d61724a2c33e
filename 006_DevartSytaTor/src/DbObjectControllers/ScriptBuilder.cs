/*
 * Turns DML rows and DDL text into script text written to a TextWriter, either buffered into
 * statements or streamed live. A caller sets options and writers, calls BeginScript, then for each
 * object BeginDmlForObject, ProcessDmlValues per row and EndDmlForObject, and finally EndScript.
 * Row values pile up in each column's Values list and flushBuffers turns them into INSERT,
 * REPLACE, UPDATE or DELETE text through DmlGenerator. With bulk insert on, rows are joined into
 * one multi-row VALUES statement that is split once its size reaches the ShouldTerminateBulk
 * threshold. In DirectWrite mode a WriterWrapper counts the characters written and runs
 * BeforeDmlWrite before the first write of each statement.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text;

using Devart.Shell;

namespace Devart.SytaTor.DbObjectControllers
{
    // Only delete, insert, update and replace commands are processed with data provider. 
	// Other DDL statements are kept in text form and executed one by one after preliminary 
	// processing with separation of statement batches if necessary.
	public abstract class ScriptBuilder : IScriptBuilder
	{
		#region Fields

		/// <summary>
		/// Set by BeginScript and cleared by EndScript; while true, the setters guarded by Check
		/// throw.
		/// </summary>
		bool sessionSetupFinalized;
		TextWriter output;
		bool isDirectExecution;
		/// <summary>
		/// Stays DmlType.None between EndDmlForObject and the next BeginDmlForObject;
		/// BeginDmlForObject reads it to decide whether earlier rows still need flushing.
		/// </summary>
		DmlType currentDmlType;
		protected DmlParameters dmlParams;
		protected IList<DmlColumnInfo> dmlColumns;
		protected bool inTransaction;
		IOptionGroup options;
		protected IServerInformation serverInformation;
		bool externalTransactionHandling;
		protected DmlGenerator dmlGenerator;
		/// <summary>
		/// The INSERT column header followed by " VALUES", built once per object and reused
		/// whenever a new bulk statement starts.
		/// </summary>
		string dmlBulkPrefices;
		StringBuilder bulkCommandBuilder;
		/// <summary>
		/// Characters written through the WriterWrapper since the current bulk statement began;
		/// only wrapper_StringWritten adds to it, and only when bulk insert is on.
		/// </summary>
		protected int currentBulkSize;
		/// <summary>
		/// Cached result of Writer; the Output setter sets it back to null so the next Writer
		/// access builds it again for the new target.
		/// </summary>
		TextWriter dmlOutput;
		Action beforeWriteAction;
		bool directWrite;
		IIocContainer container;
		ISchemaObjectNameConverter nameConverter;
		/// <summary>
		/// True until the first row of a bulk statement has written the VALUES header.
		/// </summary>
		protected bool firstBulkHeader;
		long recordsProcessed;
		bool useBulk = false;
		int deleteCriteriaLength;

		#endregion // #Fields

		#region Events
		public event EventHandler<StatementReadyEventArgs> StatementReady;
		public event EventHandler RecordProcessed;

		#endregion // #Events

		#region Constructors

		/// <summary>
		/// The name converter is resolved once here; the DML generator is resolved lazily later.
		/// </summary>
		public ScriptBuilder(IIocContainer container)
		{
			this.container = container;
			this.nameConverter = container.Resolve<ISchemaObjectNameConverter>();
		}

        #endregion // #Constructors

        #region Properties

        public bool DirectWrite
        {
            get { return directWrite; }
            set
            {
                if (directWrite != value)
                {
                    directWrite = value;
                    // The delegate is created once and handed to the WriterWrapper by
                    // OutDmlStatement, so BeforeDmlWrite runs before the first text of each
                    // statement.
                    if (directWrite && beforeWriteAction == null)
                        beforeWriteAction = new Action(BeforeDmlWrite);
                }
            }
        }

        protected DmlGenerator DmlGenerator
        {
            get
            {
                if (dmlGenerator == null)
                {
                    // Options are copied into the generator only when it is first created.
                    dmlGenerator = (DmlGenerator)container.Resolve<IDmlGenerator>();
                    dmlGenerator.Options = Options;
                }
                return dmlGenerator;
            }
        }

        protected virtual bool DdlEndsTransaction
        {
            get { return true; }
        }

        protected virtual string SeparatorString
        {
            get
            {
                return ";";
            }
        }

        protected bool OptionExcludeComments
        {
            get
            {
                return GetOptionValue("ExcludeComments", false);
            }
        }

        protected bool OptionIncludePrintComments
        {
            get
            {
                return GetOptionValue("IncludePrintComments", false);
            }
        }

        protected bool OptionBulkInsert
        {
            get
            {
                return useBulk;
            }
            set
            {
                useBulk = value;
            }
        }

        protected bool OptionExecuteAsSingleTransaction
        {
            get
            {
                return GetOptionValue("ExecuteAsSingleTransaction", false);
            }
        }

        protected virtual string OutputCommandFormat
        {
            get { return "PRINT(N'{0}')"; }
        }

        public TextWriter Output
        {
            get { return output; }
            set
            {
                // The old writer is flushed only while a script is running, that is, between
                // BeginScript and EndScript.
                if (output != null && sessionSetupFinalized)
                    output.Flush();

                output = value;
                dmlOutput = null;
            }
        }

        public bool IsDirectExecution
        {
            get
            {
                return isDirectExecution;
            }
            set
            {
                Check(ref isDirectExecution, value);
            }
        }

        public DmlType CurrentDmlType
        {
            get
            {
                return currentDmlType;
            }
            set
            {
                SetDmlType(value);
            }
        }

        public IOptionGroup Options
        {
            get
            {
                return options;
            }
            set
            {
                Check(ref options, value);
                // Check runs first, so a call made after BeginScript throws before the bulk flag
                // changes; either the BulkInsert or the LimitBulk option turns bulk output on.
                OptionBulkInsert = GetOptionValue<bool>("BulkInsert", false) || GetOptionValue<bool>("LimitBulk", false);
            }
        }

        public bool ExternalTransactionHandling
        {
            get
            {
                return externalTransactionHandling;
            }
            set
            {
                Check(ref externalTransactionHandling, value);
            }
        }

        public bool SessionChangedIrreversibly
        {
            get { return false; }
        }

        public long RecordsProcessed
        {
            get { return recordsProcessed; }
        }

        public int DeleteCriteriaLength
        {
            get { return deleteCriteriaLength; }
            set { this.deleteCriteriaLength = value; }
        }

        protected TextWriter Writer
        {
            get
            {
                // In DirectWrite mode Output is wrapped so every write is counted through
                // wrapper_StringWritten; otherwise a missing Output is replaced by a NullWriter,
                // which discards text because TextWriter's base Write(char) does nothing.
                if (dmlOutput == null)
                {
                    if (DirectWrite)
                    {
                        var wrapper = new WriterWrapper(Output);
                        wrapper.StringWritten += new StringWrittenDelegate(wrapper_StringWritten);
                        dmlOutput = wrapper;
                    }
                    else
                    {
                        if (Output == null)
                            Output = new NullWriter();
                        dmlOutput = Output;
                    }
                }
                return dmlOutput;
            }
        }

        protected virtual bool IsBulkSupportDmlType
        {
            get
            {
                return CurrentDmlType == DmlType.Insert || CurrentDmlType == DmlType.Replace || CurrentDmlType == DmlType.DeleteInsert;
            }
        }

        protected ISchemaObjectNameConverter NameConverter
        {
            get { return nameConverter; }
        }

        #endregion // #Properties

        #region public non-abstract methods

        public virtual void BeginScript(ScriptType scriptType, IServerInformation information, bool prepareSession = true)
		{
			this.serverInformation = information;
			// From here on, IsDirectExecution, Options and ExternalTransactionHandling can no
			// longer be set.
			sessionSetupFinalized = true;
			if (prepareSession)
				SetSessionOptions(information);
		}

		public void BeginScript(ScriptType scriptType, IServerInformation information, IEnumerable<IDbTable> preprocessObjects, bool prepareSession = true)
		{
			this.BeginScript(scriptType, information, prepareSession);
		}

		public void EndScript()
		{
			// Makes EndScript act only once per BeginScript and commit any transaction left open.
			if (sessionSetupFinalized)
			{
				OnEndScript();
				sessionSetupFinalized = false;
			}
		}

        public void EndDml()
        {
            OnEndDml();
        }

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
		/// Does insert, update, merge(or, at least, replace), and delete
		/// </summary>
		/// <param name="dmlType"></param>
		/// <param name="dmlParams"></param>
		/// <param name="dmlColumns"></param>
		public virtual void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns)
		{
			// Rows still pending from the previous object are written before its state is
			// replaced.
			if (CurrentDmlType != DmlType.None)
				flushBuffers();
			this.currentDmlType = dmlType;
			this.dmlParams = (DmlParameters)dmlParams.Clone();
			this.dmlParams.EnforceColumnList = GetOptionValue("EnforceColumnList", false);
			this.dmlColumns = dmlColumns;
			// Deletes collect up to DeleteCriteriaLength rows before they are written, so their
			// lists start with that capacity; with a length of 0, Math.Max still gives 1. Other
			// types hold a single row.
			foreach (var column in dmlColumns)
                column.Values = new ArrayList(currentDmlType == DmlType.Delete ? Math.Max(DeleteCriteriaLength, 1) : 1);

            if (dmlType == DmlType.DeleteInsert)
            {
                IList<DmlColumnInfo> empty = null;
                // Inside the lambda dmlParams is the method parameter, not the field that holds
                // the clone.
                if (DirectWrite)
                    OutDmlStatement(() => DmlGenerator.GenerateDelete(Writer, dmlParams, empty));
                else
                    OutDmlStatement(DmlGenerator.GenerateDelete(dmlParams, empty));
            }

            if (OptionBulkInsert)
			{
				if (IsBulkSupportDmlType)
				{
					dmlBulkPrefices = DmlGenerator.GenerateInsert(dmlParams, dmlColumns) + " VALUES";
					this.firstBulkHeader = true;
				}
				// The counter is reset after the DeleteInsert delete so the characters of that
				// delete do not count toward the first bulk statement. The 300500-character buffer
				// is larger than the 300000 default of ShouldTerminateBulk.
				if (DirectWrite)
					clearCurrentBulk();
				else
					bulkCommandBuilder = new StringBuilder(300500);
			}
			DmlGenerator.PrepareForDmlGeneration(dmlParams, dmlColumns);
		}

		public virtual void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns, object table)
        {
            BeginDmlForObject(dmlType, dmlParams, dmlColumns);
        }

        public virtual void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns, DataTable schemaTable)
        {
            BeginDmlForObject(dmlType, dmlParams, dmlColumns);
        }

        public virtual void EndDmlForObject()
		{
			flushBuffers();
			// A bulk statement is still open when characters were counted; a Replace gets its
			// trailing clause and bulk types get the separator that OutDmlStatement held back.
			if (DirectWrite)
			{
				if (currentBulkSize > 0)
				{
					if (CurrentDmlType == DmlType.Replace)
						OutDmlStatement(new Action(replaceDirectWrite));

					if (IsBulkSupportDmlType)
						AfterDmlWrite(true);
					clearCurrentBulk();
				}
			}
			else
			{
				// In buffered mode the whole bulk text, plus the Replace trailer, is written as
				// one statement, and the buffer is dropped until the next object.
				if (bulkCommandBuilder != null && bulkCommandBuilder.Length > 0)
				{
					if (CurrentDmlType == DmlType.Replace)
					{
						if (dmlParams.UseFormatter)
							bulkCommandBuilder.AppendLine(this.DmlGenerator.Formatter.FormatText(
								this.DmlGenerator.GenerateReplace(null, dmlColumns)));

						else
							bulkCommandBuilder.AppendLine(this.DmlGenerator.GenerateReplace(null, dmlColumns));
					}

					OutDmlStatement(bulkCommandBuilder.ToString());
					bulkCommandBuilder.Length = 0;
					bulkCommandBuilder = null;
				}
			}
			dmlParams = null;
			dmlColumns = null;
			// Goes through the property so SetDmlType overrides see the reset.
			this.CurrentDmlType = DmlType.None;
		}

		public virtual void ProcessDmlStatement()
		{
			flushBuffers();
		}

		public void ProcessDmlValues(IList<object> values)
		{
			if (values != null)
			{
				// values must hold at least dmlColumns.Count entries, in column order.
				for (int i = 0; i < dmlColumns.Count; i++)
					dmlColumns[i].Values.Add(values[i]);
			}

			// For example, with DeleteCriteriaLength 3, rows one and two are held and the third
			// writes one DELETE with three criteria; every other type writes on each row.
			if (CurrentDmlType == DmlType.Delete)
			{
				if (dmlColumns[0].Values.Count >= DeleteCriteriaLength)
					flushBuffers();
			}
			else
				flushBuffers();
			// Counted and reported on every call, even when values is null.
			recordsProcessed++;
			OnRecordProcessed();
		}

		public void ProcessDmlValues(IList<DmlColumnInfo> dmlValues)
		{
			// The caller's columns, with Values already filled, stand in for the current ones
			// during the flush, which empties their Values; the previous list is put back
			// afterwards.
			IList<DmlColumnInfo> oldValues = dmlColumns;
			this.dmlColumns = dmlValues;
			this.ProcessDmlValues((IList<object>)null);
			this.dmlColumns = oldValues;
		}

		public virtual void ProcessDdlStatement(string statement)
		{
			ProcessCustomStatement(statement);
		}

		public virtual void ProcessCustomStatement(string statement, int providerSpecificOptions = 0)
		{
			writeTextOutput(statement);
		}

		public void BuildNewLine()
		{
			Writer.WriteLine();
		}

		/// <summary>
		/// For "Orders" the result is a newline, "--", "-- Orders" and a last "--" with no newline
		/// after it.
		/// </summary>
		private string buildHeader(string comment)
        {
            var builder = new StringBuilder(comment.Length + 15);
            builder.AppendLine();
            builder.AppendLine("--");
            builder.Append("--");
            builder.Append(" ");
            builder.AppendLine(comment);
            builder.Append("--");
            return builder.ToString();
        }

		public virtual void ProcessComment(string comment, bool format = false)
		{
			if (OptionExcludeComments)
				return;
            if (format)
                Writer.Write(buildHeader(comment));
            else
                Writer.Write(comment);
		}

		public virtual void ProcessPrintComment(string comment, bool format = false)
		{
			if (!OptionIncludePrintComments)
				return;
            // The comment goes into OutputCommandFormat unchanged and passes through
            // StatementReady as a custom statement followed by the separator.
            if (format)
                ProcessCustomStatement(string.Format(CultureInfo.InvariantCulture, this.OutputCommandFormat, comment));
            else
                Writer.Write(comment);
		}

		public virtual void StartTransaction()
		{
		}

		public virtual void Commit()
		{
		}

		public virtual void Rollback()
		{
		}

		protected virtual void OnRecordProcessed()
		{
			if (this.RecordProcessed != null)
				this.RecordProcessed(this, EventArgs.Empty);
		}

		#endregion // #public non-abstract methods

		#region internal non-abstract methods

		private void flushBuffers()
		{
			// Pending rows are detected through the first column only, so dmlColumns must not be
			// empty when it is non-null.
			if ((this.dmlColumns != null) && (dmlColumns[0].Values != null) && (dmlColumns[0].Values.Count > 0))
			{
                if (DirectWrite)
                    OutDmlStatement(() => writeRealtimeOutput());
				else
					writeBufferOutput();
				// Clearing every column keeps all Values lists at the same row count for the next
				// batch.
				foreach (var column in dmlColumns)
					column.Values.Clear();
			}
		}

		private void writeBufferOutput()
		{
			switch (CurrentDmlType)
			{
				// This branch covers Insert, Replace and DeleteInsert, plus any type without its
				// own case.
				default:
					if (IsBulkSupportDmlType)
					{
						if (OptionBulkInsert)
						{
							if (firstBulkHeader)
							{
                                firstBulkHeader = false;
								// The buffer starts with a newline, then the header and its own
								// newline.
								bulkCommandBuilder.AppendLine().AppendLine(dmlBulkPrefices);
								DmlGenerator.GenerateValuesList(bulkCommandBuilder, dmlParams, dmlColumns);
							}
							else
							{
								// Once the buffer reaches the threshold, the statement so far is
								// written and a new one is started with the current row.
								if (ShouldTerminateBulk(bulkCommandBuilder.Length))
								{
									if (CurrentDmlType == DmlType.Replace)
									{
										if (dmlParams.UseFormatter)
											bulkCommandBuilder.Append(this.DmlGenerator.Formatter.FormatText(
												this.DmlGenerator.GenerateReplace(null, dmlColumns)));

										else
											bulkCommandBuilder.Append(this.DmlGenerator.GenerateReplace(null, dmlColumns));
									}

									OutDmlStatement(bulkCommandBuilder.ToString());
                                    // Cutting the buffer back to the newline plus header length
                                    // keeps the leading newline and the "... VALUES" header, so
                                    // the next statement reuses them.
                                    bulkCommandBuilder.Length = dmlBulkPrefices.Length + Environment.NewLine.Length;
									DmlGenerator.GenerateValuesList(bulkCommandBuilder, dmlParams, dmlColumns);
								}
								else
								{
									bulkCommandBuilder.Append(',').AppendLine();
									DmlGenerator.GenerateValuesList(bulkCommandBuilder, dmlParams, dmlColumns);
								}
							}
						}
						else
						{
							// Without bulk, each row becomes a complete INSERT or REPLACE
							// statement.
							if (CurrentDmlType == DmlType.Replace)
								OutDmlStatement(DmlGenerator.GenerateReplace(this.dmlParams, dmlColumns));
							else
								OutDmlStatement(DmlGenerator.GenerateInsert(this.dmlParams, dmlColumns));
						}
					}
					else
						if (CurrentDmlType == DmlType.Replace)
							OutDmlStatement(DmlGenerator.GenerateReplace(this.dmlParams, dmlColumns));
					break;
				case DmlType.Update:
					OutDmlStatement(DmlGenerator.GenerateUpdate(this.dmlParams, dmlColumns));
					break;
				case DmlType.Delete:
					OutDmlStatement(DmlGenerator.GenerateDelete(this.dmlParams, dmlColumns));
					break;
			}

		}

        /// <summary>
        /// Streams the same statements as writeBufferOutput straight to Writer; it runs inside
        /// OutDmlStatement(Action), so the wrapper has already been set up.
        /// </summary>
        private void writeRealtimeOutput()
		{
			switch (CurrentDmlType)
			{
				default:
					if (IsBulkSupportDmlType)
					{
						if (OptionBulkInsert)
						{
							if (firstBulkHeader)
							{
								firstBulkHeader = false;
								Writer.WriteLine();
								Writer.WriteLine(dmlBulkPrefices);
								DmlGenerator.GenerateValuesList(Writer, dmlParams, dmlColumns);
							}
							else
							{
								// The limit is checked against the characters written, not a
								// buffer length, because nothing is buffered here.
								if (ShouldTerminateBulk(currentBulkSize))
								{
									if (CurrentDmlType == DmlType.Replace)
									{
										if (dmlParams.UseFormatter)
											Writer.Write(this.DmlGenerator.Formatter.FormatText(
												this.DmlGenerator.GenerateReplace(null, dmlColumns)));
										else
											DmlGenerator.GenerateReplace(Writer, null, dmlColumns);
									}

									// Closes the current statement, runs the pre-write hook again
									// and resets the counter; the new header is then counted, so
									// OutDmlStatement adds no extra separator.
									AfterDmlWrite(true);
                                    BeforeDmlWrite();
									clearCurrentBulk();
									Writer.WriteLine();
									Writer.WriteLine(dmlBulkPrefices);
									DmlGenerator.GenerateValuesList(Writer, dmlParams, dmlColumns);
								}
								else
								{
									Writer.Write(",");
									Writer.WriteLine();
									DmlGenerator.GenerateValuesList(Writer, dmlParams, dmlColumns);
								}
							}
						}
						else
						{
							Writer.WriteLine();
							if (CurrentDmlType == DmlType.Replace)
								DmlGenerator.GenerateReplace(Writer, this.dmlParams, dmlColumns);
							else
								DmlGenerator.GenerateInsert(Writer, this.dmlParams, dmlColumns);
						}
					}
					else
						if (CurrentDmlType == DmlType.Replace)
					{
						Writer.WriteLine();
						// The statement goes through the text path, so it also gets StatementReady
						// handling and its own separator.
						OutDmlStatement(DmlGenerator.GenerateReplace(this.dmlParams, dmlColumns));
					}
					break;
				case DmlType.Update:
					DmlGenerator.GenerateUpdate(Writer, this.dmlParams, dmlColumns);
					break;
				case DmlType.Delete:
					DmlGenerator.GenerateDelete(Writer, this.dmlParams, dmlColumns);
					break;
			}
		}
		#endregion // #internal non-abstract methods

		#region virtual methods
		protected virtual void SetDmlType(DmlType dmlType)
		{
			this.currentDmlType = dmlType;
		}

		protected virtual void SetSessionOptions(IServerInformation serverInformation)
		{
		}

		protected virtual void RetrieveObjectInfo(IDbTable table)
		{
		}

        protected virtual void RetrieveObjectInfo(DataTable schemaTable)
        {
        }

        /// <summary>
        /// Receives the buffer length in buffered mode and the written character count in
        /// DirectWrite mode; by default it ends a bulk statement at 300000 characters.
        /// </summary>
        protected virtual bool ShouldTerminateBulk(int currentLength)
		{
			return currentLength >= 300000;
		}

		#endregion // #virtual methods

		#region protected methods
		protected T GetOptionValue<T>(string option, T defValue)
		{
            // The default is returned when no options are set or the option isn't supported;
            // otherwise the stored value must be castable to T.
            if ((Options != null) && Options.IsOptionSupported(option))
            {
                return (T)Options.GetValue(option);
            }
            return defValue;
		}

		protected virtual void BeforeDmlWrite()
		{
			// Starts a transaction only for single-transaction scripts with internal transaction
			// handling and none open; this method only reads inTransaction.
			if (OptionExecuteAsSingleTransaction)
				if (!ExternalTransactionHandling)
					if (!inTransaction)
						StartTransaction();
		}

		protected virtual void AfterDmlWrite(bool writeSeparator)
		{
			// write terminator or GO
			if (writeSeparator)
				Writer.Write(SeparatorString);
		}

		protected virtual void OutDmlStatement(Action write)
		{
			// Callers use this only in DirectWrite mode, where Writer is a WriterWrapper; the cast
			// needs that.
			var wrapper = (WriterWrapper)Writer;
			wrapper.Setup(beforeWriteAction);

			// The newline for non-bulk types is the first write, so it fires the pre-write hook
			// before the statement text.
			if (!IsBulkSupportDmlType)
				dmlOutput.WriteLine();
			write();

			if (wrapper.Written)
			{
				// While a bulk statement is growing, currentBulkSize is above zero, so the
				// separator is left for the end of the bulk; single statements and non-bulk types
				// get it right away.
				if (currentBulkSize == 0 || (!IsBulkSupportDmlType && CurrentDmlType != DmlType.None))
					AfterDmlWrite(true);
			}
		}

		/// <summary>
		/// Output non-Dml statement
		/// </summary>
		/// <param name="statement"></param>
		protected virtual void OutDmlStatement(string statement)
		{
			if (string.IsNullOrEmpty(statement))
				return;
			// Buffered text has no wrapper, so the pre-write hook is called directly;
			// writeTextOutput already adds the separator, so false is passed here.
			BeforeDmlWrite();
			writeTextOutput(statement);
			AfterDmlWrite(false);
		}

		private void writeTextOutput(string statement)
		{
			if ((statement == null) || (statement.Length == 0))
				return;

			// Handlers can rewrite the text or drop it; a dropped statement comes back as null and
			// writes nothing.
			if (StatementReady != null)
				statement = RaiseStatementReady(statement);
			if (statement == null)
				return;

			Writer.WriteLine();
			Writer.Write(statement);
			Writer.Write(SeparatorString);
		}

		/// <summary>
		/// notify about a new text of a statement. 
		/// </summary>
		/// <param name="statement">text</param>
		/// <returns></returns>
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
		/// check session setup and set a value for member of the class
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="member"></param>
		/// <param name="value"></param>
		/// <returns></returns>
		private T Check<T>(ref T member, T value)
		{
			// Guards settings that must be fixed before BeginScript; the new value is stored and
			// returned.
			if (sessionSetupFinalized)
				throw new InvalidOperationException();
			T oldValue;
			member = oldValue = value;
			return oldValue;
		}

		/// <summary>
		/// Only counts toward the bulk limit when bulk output is on; otherwise currentBulkSize
		/// stays 0, so every statement gets its separator at once.
		/// </summary>
		protected virtual void wrapper_StringWritten(int length)
		{
			if (OptionBulkInsert)
				currentBulkSize += length;
		}
		#endregion // #protected methods

		#region private methods

        private void clearCurrentBulk()
		{
			currentBulkSize = 0;
		}

		private void replaceDirectWrite()
		{
			DmlGenerator.GenerateReplace(Writer, null, dmlColumns);
		}

		#endregion

		#region Nested types
		/// <summary>
		/// Text written here is dropped, so output without a target is simply discarded.
		/// </summary>
		private class NullWriter : TextWriter
		{
			public override Encoding Encoding
			{
				get { return null; }
			}
		}

		/// <summary>
		/// Wrapper writer class for tracking script circulation and provide a possibility 
		/// to send prepared comments.
		/// </summary>
		public class WriterWrapper: TextWriter
		{
			TextWriter internalWriter;
			bool written;
			Action beforeWriteRoutine;
			StringWrittenDelegate stringWritten;

			#region Dispose
			/// <summary>
			/// Only the reference is dropped; the wrapped writer is not disposed and stays open for
			/// its owner.
			/// </summary>
			protected override void Dispose(bool disposing)
			{
				if (disposing)
				{
					internalWriter = null;
				}
				base.Dispose(disposing);
			}
			#endregion


			public WriterWrapper(TextWriter internalWriter)
			{
				this.internalWriter = internalWriter;
			}

			public override Encoding Encoding
			{
				get { return null; }
			}

			/// <summary>
			/// Flag stating that we wrote into the base writer
			/// </summary>
			public bool Written
			{
				get { return written; }
			}

			/// <summary>
			/// does internal writer is able to prealocated memory?
			/// </summary>
			/// <param name="charCount"></param>
			public void PrePlace(int charCount)
			{
				// Forwards the hint only to a CharListWriter; for any other writer it does
				// nothing.
				var cw = internalWriter as CharListWriter;
				if (cw != null)
					cw.PrePlace(charCount);
			}

			/// <summary>
			/// setup actions for wrapper
			/// </summary>
			public void Setup()
			{
				Setup(null);
			}

			/// <summary>
			/// setup actions for wrapper
			/// </summary>
			/// <param name="beforeWriteRoutine">actions before write in stream</param>
			public void Setup(Action beforeWriteRoutine)
			{
				// Resets the written flag so the next write counts as the first one of a statement
				// and runs the new routine.
				this.written = false;
				this.beforeWriteRoutine = beforeWriteRoutine;
			}

			#region Write
			public override void Write(string value)
			{
				// The routine runs once, before the first character of the statement reaches the
				// internal writer.
				if (!this.written)
				{
					this.written = true;
					if (this.beforeWriteRoutine != null)
						this.beforeWriteRoutine();
				}
				var length = value == null ? 0 : value.Length;
				internalWriter.Write(value);
				writeStringWritten(length);
			}

			public override void WriteLine(string value)
			{
				if (!this.written)
				{
					this.written = true;
					if (this.beforeWriteRoutine != null)
						this.beforeWriteRoutine();
				}
				var length = (value == null ? 0 : value.Length) + internalWriter.NewLine.Length; //in worst case
				internalWriter.WriteLine(value);

				writeStringWritten(length);
			}

			/// <summary>
			/// TextWriter's base overloads that aren't overridden, such as the parameterless
			/// WriteLine, end up here, so their characters are counted one at a time.
			/// </summary>
			public override void Write(char value)
			{
				if (!this.written)
				{
					this.written = true;
					if (this.beforeWriteRoutine != null)
						this.beforeWriteRoutine();
				}

				internalWriter.Write(value);
				writeStringWritten(1);
			}

			public override void Flush()
			{
				internalWriter.Flush();
			}

            private void writeStringWritten(int length)
			{
				if (stringWritten != null)
					stringWritten(length);
			}

			public event StringWrittenDelegate StringWritten
			{
				add { stringWritten += value; }
				remove { stringWritten -= value; }
			}
			#endregion
		}

		/// <summary>
		/// Receives the number of characters just passed to the internal writer.
		/// </summary>
		public delegate void StringWrittenDelegate(int length);
		#endregion
	}
}
