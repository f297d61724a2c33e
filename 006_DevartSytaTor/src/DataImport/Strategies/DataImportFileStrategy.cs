/*
 * Writes a data import script to a file instead of running it. Initialize chooses and opens the
 * target file, then gives its writer to the resolved script builder in direct-write mode, so
 * builder calls after that put their text into the file. BeginScript writes a connection header
 * and, for a newly inserted table, its DDL. BeginDmlForObject labels each DML block with a comment
 * and optionally starts a transaction, and ProcessDmlValues passes rows on while raising
 * RecordsProcessed with the builder's running total. EndScript closes the block, runs the
 * OnEndScript hook and closes the output, so Initialize must come before any other call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Devart.SytaTor.DbObjectControllers;
using Devart.Shell;

namespace Devart.SytaTor.DataImport.Strategies
{
    /// <summary>
    /// Writes the generated import script to a file.
    /// </summary>
    public class DataImportFileStrategy : IDataImportSynchronizationStrategy, IDisposable
    {
        /// <summary>
        /// Stream and writer are created in Initialize and set back to null by CloseOutput, so they
        /// exist only between those two calls.
        /// </summary>
        private Stream stream;
        private StreamWriter writer;
        private IDataImportHelper dataImportHelper;
        /// <summary>
        /// When a DML type matches none of the switch cases, this keeps the previous block's text,
        /// or null before the first block.
        /// </summary>
        private string currentDmlOperation;
        
        protected IDbTable TargetTable { get; set; }
        protected IScriptBuilder Builder { get; set; }
        
        /// <summary>
        /// Occurs when a record is processed.
        /// </summary>
        public event EventHandler<EventArgs<long>> RecordsProcessed;

        public DataImportFileStrategy(IIocContainer container)
        {
            this.Builder = container.Resolve<IScriptBuilder>("ScriptBuilder", null);
        }

        /// <summary>
        /// Always returns false and reads nothing from the reader.
        /// </summary>
        public virtual bool ProcessWholeReader(IDataReader reader, IAsyncOperation operation)
        {
            return false;
        }

        public void Initialize(IOptionGroup dataImportOptions, IDataImportHelper dataImportHelper, IDbConnection connection, bool useUnicode)
        {
            this.dataImportHelper = dataImportHelper;
            this.Builder.Options = dataImportOptions;
            var encoding = useUnicode ? Encoding.UTF8 : Encoding.Default;
            // Save-to-editor mode reads its path from a separate option; every other mode reads
            // SynchronizationFileName.
            var synchronizeType = (SynchronizeType)dataImportOptions.GetValue("SynchronizeType");
            string fileName = (string)(synchronizeType == SynchronizeType.SaveToEditor
                ? dataImportOptions.GetValue("SynchronizationEditorFileName")
                : dataImportOptions.GetValue("SynchronizationFileName"));
            if (synchronizeType == SynchronizeType.SaveToFile)
            {
                if ((bool)dataImportOptions.GetValue("AddTimestampToSynchronizationFileName"))
                {
                    var format = dataImportOptions.GetValue<string>("AddTimestampToSynchronizationFileNameFormat");
                    // The original extension is dropped and ".sql" always appended, so "data.txt"
                    // becomes "data", then the current time in the given format (invariant
                    // culture), then ".sql".
                    var name = String.Format("{0}{1}{2}", Path.GetFileNameWithoutExtension(fileName), DateTime.Now.ToString(format, CultureInfo.InvariantCulture), ".sql");
                    fileName = Path.Combine(Path.GetDirectoryName(fileName), name);
                }
                // The possibly timestamped name is written back, so later readers of the option
                // see the file actually created.
                dataImportOptions.SetValue("SynchronizationFileName", fileName);
            }
            else
            {
                // Missing folders are created only in this branch, for modes other than
                // SaveToFile.
                var directory = Path.GetDirectoryName(fileName);
                if (!Directory.Exists(directory))
                    Directory.CreateDirectory(directory);
            }

            // FileMode.Create replaces an existing file, FileShare.Read lets others read it
            // meanwhile, and the stream uses an 8192-byte buffer with asynchronous I/O enabled.
            this.stream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read, 8192, true);
            this.writer = new StreamWriter(stream, encoding);
            this.Builder.Output = this.writer;
            this.Builder.DirectWrite = true;
        }

        public void BeginScript(IDbTable table)
        {
            // The header is written before the builder starts, so it is the first text in the
            // file; a null or empty header adds nothing.
            var header = SytaTorUtils.GenerateScriptHeader(table.ConnectionSupport, false);
            if (!string.IsNullOrEmpty(header))
                this.writer.Write(header);

            this.TargetTable = table;
            this.Builder.BeginScript(ScriptType.Insert, table.ConnectionSupport.ServerInformation, true);
            this.Builder.BuildNewLine();
            // A table in the Inserted state gets its creation DDL first, ahead of any data
            // statements.
            if (table.ObjectState == DbObjectState.Inserted)
                this.ProcessCreateTableStatement();
        }

		public void BeginDmlForObject(DmlType dmlType, DmlParameters dmlParams, IList<DmlColumnInfo> dmlColumns)
        {
            // A merge gets a deleting-data comment first, and the switch below then labels the
            // block itself as inserting.
            if (dmlType == DmlType.Merge)
            {
                // Generates additional comment
                this.Builder.ProcessComment(String.Format(CompareSR.ScriptDeletingTableData, this.TargetTable.FullName), true);
                this.Builder.BuildNewLine();
            }

            // With this option on, every DML block opens its own transaction statement.
            if (this.Builder.Options.GetValue<bool>("ExecuteAsSingleTransaction"))
            {
                this.Builder.StartTransaction();
                this.Builder.BuildNewLine();
            }

            this.Builder.BeginDmlForObject(dmlType, dmlParams, dmlColumns, this.TargetTable);
            // Insert and Merge share the inserting text, and Update and UpdateInsteadOf share the
            // updating text.
            switch (dmlType)
            {
                case DmlType.Insert:
                case DmlType.Merge:
                    this.currentDmlOperation = String.Format(CompareSR.ScriptInsertingTableData, this.TargetTable.FullName);
                    break;
                case DmlType.Update:
                case DmlType.UpdateInsteadOf:
                    this.currentDmlOperation = String.Format(CompareSR.ScriptUpdatingTableData, this.TargetTable.FullName);
                    break;
                case DmlType.Delete:
                    this.currentDmlOperation = String.Format(CompareSR.ScriptDeletingTableData, this.TargetTable.FullName);
                    break;
            }

            this.Builder.ProcessComment(this.currentDmlOperation, true);
        }

        public void ProcessDmlValues(IList<object> values)
        {
            this.Builder.ProcessDmlValues(values);

            // Subscribers receive the builder's cumulative count after each row, not a per-row
            // increment.
            var handler = this.RecordsProcessed;
            if (handler != null)
                handler(this, new EventArgs<long>(this.Builder.RecordsProcessed));
        }

        public void EndDmlForObject()
        {
            this.Builder.EndDmlForObject();
        }

        public void Rollback()
        {
            this.Builder.Rollback();
        }

        public virtual void Commit()
        {
            // A blank line separates the data from the commit statement.
            this.Builder.BuildNewLine();
            this.Builder.Commit();
        }

        public void EndScript()
        {
            // The DML block is closed here, and OnEndScript runs while the writer is still open;
            // after CloseOutput, nothing more can be written.
            this.Builder.EndDmlForObject();
            this.OnEndScript();
            this.CloseOutput();
        }

        protected virtual void ProcessCreateTableStatement()
        {
            this.Builder.ProcessDdlStatement(this.TargetTable.GetDdlText(null));
        }

        protected virtual void OnEndScript() { }

        /// <summary>
        /// Gets a number of the records that has already been imported.
        /// </summary>
        /// <value>A <see cref="long"/> value representing a number of the 
        /// records that has already been imported.</value>
        public long ImportedRecordsCount
        {
            // The count comes from the builder, so a builder rollback that changes its own count
            // changes this value too.
            get { return this.Builder.RecordsProcessed; }
        }

        private void CloseOutput()
        {
            // The writer is closed first so its buffered text is flushed into the stream; because
            // both fields are nulled, EndScript followed by Dispose closes nothing twice.
            if (this.writer != null)
            {
                this.writer.Close();
                this.writer.Dispose();
                this.writer = null;
            }

            if (this.stream != null)
            {
                this.stream.Close();
                this.stream.Dispose();
                this.stream = null;
            }
        }

        public void Dispose()
        {
            this.CloseOutput();
        }

        public bool SessionChangedIrreversibly
        {
            get { return this.Builder.SessionChangedIrreversibly; }
        }
    }
}
