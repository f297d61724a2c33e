/*
 * Builds the preview tables for the data import wizard on a background thread. The reader-based
 * tasks copy rows from an IDataReader into a DataTable of object columns, stopping at a row limit
 * or on cancellation. JsonImportTask first checks the file path and JSON syntax, then reads up to
 * 50 rows of strings. BackgroundTask wraps a BackgroundWorker: Start runs Execute on a worker
 * thread, and Execute records failures with SetError. On completion the base class raises
 * ErrorOccurred, then Completed with either the result or the error. Cancel only sets a request
 * flag, which ReadTable polls through CheckCancellation before each row.
 */
using System;
using System.Data;
using System.IO;
using System.Globalization;
using System.Data.Common;
using System.Drawing;

using Devart.Shell;
using Devart.Shell.Common.Utils;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Newtonsoft.Json;
using System.ComponentModel;
using ErrorEventArgs = System.IO.ErrorEventArgs;

namespace DataImportWizards
{
    /// <summary>
    /// Runs the base read, then copies the sheet's detected data bounds onto the returned table.
    /// Every non-null result carries the DetectedDataBounds key, which is Rectangle.Empty when the
    /// reader has no cached sheet.
    /// </summary>
    internal class ExcelImportTask : DataReaderImportTask
    {
        public ExcelImportTask(IOptionGroup options, IDataImport dataImport, int rowLimit)
            : base(options, dataImport, rowLimit)
        { }

        protected override DataTable ReadTable(IDataReader reader, int rowLimit, Action<CancelEventArgs> customFunc)
        {
            DataTable result = base.ReadTable(reader, rowLimit, customFunc);
            if (result != null)
            {
                // The reader comes from GetFileReader for the Excel format. Any other reader type
                // makes this cast throw, and that exception is not among those Execute catches.
                ExcelFileReader excelReader = (ExcelFileReader)reader;
                if (excelReader.CachedSheet != null)
                {
                    result.ExtendedProperties["DetectedDataBounds"] = excelReader.CachedSheet.ExtendedProperties["DetectedDataBounds"];
                }
                else
                {
                    result.ExtendedProperties["DetectedDataBounds"] = Rectangle.Empty;
                }
            }
            return result;
        }
    }

    internal class FileImportTask : DataReaderImportTask
    {
        public FileImportTask(IOptionGroup options, IDataImport dataImport, int rowLimit)
            : base(options, dataImport, rowLimit)
        { }
    }

    internal class DataReaderImportTask : BackgroundTask
	{
        private IOptionGroup options;
        private IDataImport dataImport;
        private int rowLimit;
        private DataTable _schemaTable;

        /// <summary>
        /// Set eagerly by the two-argument constructor or lazily by GetReader inside Execute. The
        /// finally block in Execute disposes it and sets it to null, so a later Execute opens a
        /// fresh file reader.
        /// </summary>
        protected IDataReader reader;

        public DataReaderImportTask(IDataImport dataImport, int rowLimit)
        {
            // Only the bulk-copy and batch formats, which this program's FileFormats doesn't have, had no data source
            // reader (GetReader built it later).
            this.reader = ((Import)dataImport).GetDataSource().GetReader();
            this.options = dataImport.Options;
            this.rowLimit = rowLimit;
            this.dataImport = dataImport;
        }

        public DataReaderImportTask(IOptionGroup options, IDataImport dataImport, int rowLimit)
        {
			// JSON is rejected here (as the bulk formats were, which this program's FileFormats doesn't have); JSON
			// previews are read by JsonImportTask instead.
			if (dataImport.Format == FileFormats.Json)
            {
                throw new InvalidOperationException();
            }
            this.options = options;
            this.rowLimit = rowLimit;
            this.dataImport = dataImport;
        }

        /// <summary>
        /// Disposes a reader still held, for example one built by the two-argument constructor when
        /// Execute never ran, before the base class cancels the worker.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && reader != null)
            {
                reader.Dispose();
                reader = null;
            }
            base.Dispose(disposing);
        }

        public DataTable GetSchemaTable()
        {
            return _schemaTable;
        }

        /// <summary>
        /// Runs on the worker thread. Known failures are stored with SetError and the method
        /// returns null; any other exception escapes to the BackgroundWorker and arrives as e.Error
        /// in the completion handler.
        /// </summary>
        public override object Execute()
        {
                try
                {
                    // Cleared first so that GetSchemaTable returns null when reading fails before
                    // ReadTable fetches the schema.
                    _schemaTable = null;
                    reader = this.GetReader();
                    return ReadTable(reader, rowLimit, CheckCancellation);
                }
                catch (ArgumentException e)
                {
                    this.SetError(new MessageException(e.Message, e));
                    return null;
                }
                catch (MessageException me)
                {
                    this.SetError(me);
                    return null;
                }
                catch (DbException e)
                {
                    Exception exception;
                    // A provider exception with an empty message is wrapped in a MessageException
                    // carrying the generic unknown-error text, so the user always sees some
                    // message.
                    if(!string.IsNullOrEmpty(e.Message)) {
                        exception = e;
                    }
                    else {
                        exception = new MessageException(Devart.SytaTor.DataExportImportSR.UnknownErrorOdbcRead, e);
                    }
                    this.SetError(exception);
                    return null;
                }
                finally
                {
                    if (reader != null)
                    {
                        reader.Dispose();
                        reader = null;
                    }
                }
        }

        /// <summary>
        /// Returns the reader set by the constructor, if any; otherwise it opens a file reader for
        /// the import's format and options.
        /// </summary>
        private IDataReader GetReader()
        {
            if (reader != null)
                return reader;
            else
            {
                return ((Import)dataImport).GetDataSource().GetFileReader(dataImport.Format, options);
            }
        }

        /// <summary>
        /// Creates one object-typed column per schema row, named from its ColumnName, and then
        /// copies reader values by ordinal up to FieldCount. The schema must therefore list at
        /// least as many columns as the reader returns. The limit is checked after each row is
        /// added: with rowLimit 100 the loop stops once the 100th row is in. A rowLimit of 0 or
        /// less never equals the row count, so every row is read.
        /// </summary>
        protected virtual DataTable ReadTable(IDataReader reader, int rowLimit, Action<CancelEventArgs> customFunc)
        {
            DataTable result = new DataTable();
            result.Locale = CultureInfo.CurrentCulture;

            _schemaTable = reader.GetSchemaTable();

            for (int i = 0; i < _schemaTable.Rows.Count; i++)
            {
                result.Columns.Add((string)_schemaTable.Rows[i]["ColumnName"], typeof(object));
            }

            // A single args object is reused. CheckCancellation overwrites Cancel on every call,
            // so its value reflects only the latest poll.
            var cancelEventArgs = new CancelEventArgs();
            while (reader.Read())
            {
                if (customFunc != null)
                    customFunc(cancelEventArgs);
                if (cancelEventArgs.Cancel)
                    break;
                var row = result.NewRow();

                for (int i = 0; i < reader.FieldCount; i++)
                {
                    if (reader.IsDBNull(i))
                        row[i] = DBNull.Value;
                    else
                        row[i] = reader.GetValue(i);
                }

                result.Rows.Add(row);

                if (result.Rows.Count == rowLimit)
                    break;
            }
            return result;
        }
	}


    /// <summary>
    /// Builds a string-typed preview from a JSON file for the options' FileName. Exceptions from
    /// ValidateFile or the parser are not caught here; they reach the worker's completion as
    /// e.Error.
    /// </summary>
    internal class JsonImportTask : BackgroundTask
    {
        private JsonImportOptions options;
        public JsonImportTask(IOptionGroup options)
        {
            this.options = (JsonImportOptions)options;
        }
        public override object Execute()
        {
                    ValidateFile(options.FileName);

                    using (JsonFileReader parser = new JsonFileReader(options))
                    {
                        DataTable result = new DataTable();
                        int count = parser.GetColumnNames().Length;
                        for (int i = 0; i < count; i++) result.Columns.Add(parser.GetColumnNames()[i], typeof(string));
                        // Allows at most 50 data rows. If the parser still has data after that,
                        // one row filled with "..." marks the cut. With 60 records the table gets
                        // 51 rows; with 50 records it gets 50 rows when IsReady is false after the
                        // last one.
                        int rows = 50;
                        string[] item = new string[count];
                        while (parser.IsReady())
                            {
                                if (rows == 0)
                                {
                                    for (int i = 0; i < item.Length; i++) item[i] = "...";
                                    result.Rows.Add(item);
                                    break;
                                }
                                parser.Read(item);
                                // Any value longer than 200 characters keeps its first 200 and
                                // gains "...", giving 203 characters.
                                TrimLongItemText(item);
                                result.Rows.Add(item);
                            rows--;
                             }
                        return result;
                    }
        }

        /// <summary>
        /// Returns true or throws a MessageException. The path check may rewrite fileName through
        /// ref, and the rewritten name is the one whose syntax is checked.
        /// </summary>
        internal static bool ValidateFile(string fileName)
        {
            ValidateFilePath(ref fileName);
            return ValidateJsonSyntax(fileName);
        }

        /// <summary>
        /// Turns each path problem into a MessageException with a localized message; any other
        /// validation result returns without error.
        /// </summary>
        internal static void ValidateFilePath(ref string fileName)
        {
            switch (FileUtils.ValidatePath(ref fileName, null, ValidatePathOptions.CheckFileExists | ValidatePathOptions.CheckFolderExists, null))
            {
                case ValidatePathResult.FileNotExists:
                    throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNotExists, fileName));
                case ValidatePathResult.FolderNotExists:
                    throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FolderNotExists, Path.GetDirectoryName(fileName)));
                case ValidatePathResult.InvalidFileName:
                    throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.FileNameHasInvalidCharacters, FileUtils.GetInvalidCharsString(false)));
                case ValidatePathResult.InvalidFolderName:
                    throw new MessageException(string.Format(CultureInfo.CurrentCulture, ErrorsRes.InvalidFolderName, FileUtils.GetInvalidCharsString(true)));
            }
        }

        /// <summary>
        /// Reads every token of the file only to prove it parses. Any exception, whether from IO or
        /// the JSON syntax, is rethrown as a MessageException that names the file and the inner
        /// message.
        /// </summary>
        internal static bool ValidateJsonSyntax(string fileName)
        {
            try
            {
                using (StreamReader streamReader = new StreamReader(fileName))
                {
                    JsonTextReader jsonReader = new JsonTextReader(streamReader);
                    while (jsonReader.Read())
                    {
                    }
                }
            }
            catch (Exception e)
            {
                throw new MessageException(string.Format(Devart.SytaTor.DataExportImportSR.JsonImportFileBroken, fileName, e.Message), e);
            }
            return true;
        }

        void TrimLongItemText(string[] strings)
        {
            for (int i = 0; i < strings.Length; i++)
            {
                if (strings[i].Length > 200)
                {
                    strings[i] = strings[i].Substring(0, 200) + "...";
                }
            }
        }
	}
	#region Internal classes

	/// <summary>
	/// Owns at most one current BackgroundWorker, guarded by syncObject. Events from a worker that
	/// has since been replaced or dropped are ignored apart from cleanup.
	/// </summary>
	abstract class BackgroundTask : IDisposable
	{
		protected BackgroundWorker worker;

		protected BackgroundTask()
		{
		}

		/// <summary>
		/// Written by SetError during Execute, cleared by Start, and read when the worker
		/// completes.
		/// </summary>
		Exception error;

		object syncObject = new object();
		/// <summary>
		/// Optional shared state. When it is non-null, Execute runs under a lock on it, so tasks
		/// given the same object run one at a time.
		/// </summary>
		object item;

		public object GetState()
		{
			return item;
		}

		public void SetState(object value)
		{
			item = value;
		}

		public abstract object Execute();

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Requests cancellation and drops the worker. Its later completion then takes the
		/// non-current branch, so no Completed event follows a Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
				lock (syncObject)
					if (worker != null)
					{
						Cancel();
						worker = null;
					}
		}

		public bool IsRunning()
		{
				lock (syncObject)
					if (worker != null)
						return worker.IsBusy;
				return false;
		}

		#region Events

		private event ProgressChangedEventHandler ProgressChanged;
		private event EventHandler<ErrorEventArgs> ErrorOccurred;
		private event RunWorkerCompletedEventHandler Completed;

		public void AddProgressChangedHandler(ProgressChangedEventHandler handler)
		{
			ProgressChanged += handler;
		}

		public void RemoveProgressChangedHandler(ProgressChangedEventHandler handler)
		{
			ProgressChanged -= handler;
		}

		public void AddErrorHandler(EventHandler<ErrorEventArgs> handler)
		{
			ErrorOccurred += handler;
		}

		public void RemoveErrorHandler(EventHandler<ErrorEventArgs> handler)
		{
			ErrorOccurred -= handler;
		}

		public void AddCompletedHandler(RunWorkerCompletedEventHandler handler)
		{
			Completed += handler;
		}

		public void RemoveCompletedHandler(RunWorkerCompletedEventHandler handler)
		{
			Completed -= handler;
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Asynchronously executes the command.
		/// </summary>
		public void Start()
		{
			// stop previosly executed command
			lock (syncObject)
				if (worker != null)
				{
					// The previous worker is only asked to stop. When it finishes, its sender no
					// longer matches worker, so its result is discarded.
					Cancel();
					worker = null;
				}

			// execute new command
			lock (syncObject)
			{
				error = null;
				worker = new BackgroundWorker();
				worker.DoWork += new DoWorkEventHandler(BackgroundThreadDoWork);
				worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BackgroundThreadRunWorkerCompleted);
				worker.ProgressChanged += new ProgressChangedEventHandler(BackgroundThreadProgressChanged);
				worker.WorkerReportsProgress = true;
				worker.WorkerSupportsCancellation = true;
				// DoWork runs on a thread-pool thread, while ProgressChanged and
				// RunWorkerCompleted are raised through the synchronization context captured here.
				worker.RunWorkerAsync();
			}
		}

		/// <summary>
		/// Only sets CancellationPending; Execute must poll it, which ReadTable does through
		/// CheckCancellation.
		/// </summary>
		public void Cancel()
		{
			lock (syncObject)
				if (worker != null && worker.IsBusy)
					worker.CancelAsync();
		}

		protected void CheckCancellation(CancelEventArgs e)
		{
			lock (syncObject)
				if (worker != null)
					e.Cancel = worker.CancellationPending;
				else
					e.Cancel = false;
		}

		protected void SetError(Exception ex)
		{
			this.error = ex;
		}

		#endregion

		/// <summary>
		/// Unhooks the handlers and disposes the worker, so a finished or abandoned worker keeps no
		/// reference to this task.
		/// </summary>
		void WorkerClear(BackgroundWorker worker)
		{
			worker.DoWork -= new DoWorkEventHandler(BackgroundThreadDoWork);
			worker.RunWorkerCompleted -= new RunWorkerCompletedEventHandler(BackgroundThreadRunWorkerCompleted);
			worker.ProgressChanged -= new ProgressChangedEventHandler(BackgroundThreadProgressChanged);
			worker.CancelAsync();
            worker.Dispose();
		}

		void BackgroundThreadDoWork(object sender, DoWorkEventArgs e)
		{
			if (this.GetState() == null)
                e.Result = Execute();
			else
				lock (this.GetState())
					e.Result = Execute();
		}

		void BackgroundThreadProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			lock (syncObject)
				if (worker == sender)
				{
					if (ProgressChanged == null) return;
					ProgressChanged(this, e);
				}
		}

		/// <summary>
		/// ErrorOccurred fires before Completed. An exception that escaped Execute takes precedence
		/// over the one stored by SetError. The result is passed on only when neither exists,
		/// because reading e.Result throws when e.Error is set.
		/// </summary>
		void BackgroundThreadRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			lock (syncObject)
				if (sender == worker)
				{
					WorkerClear(worker);

                    if (error != null && ErrorOccurred != null)
                    {
                        ErrorOccurred(this, new ErrorEventArgs(error));
                    }
                    Exception ex = e.Error ?? error;
                    RunWorkerCompletedEventArgs args = new RunWorkerCompletedEventArgs(ex == null ? e.Result : null, ex, e.Cancelled);
					if (Completed != null) Completed(this, args);
				}
				else
					WorkerClear((BackgroundWorker)sender);
		}
    }
	#endregion
}
