/*
 * Loads a bounded preview of imported data into a DataTable, reading rows from an IDataReader
 * obtained from the import's data adapter. LoadPreviewData gets the reader and calls the
 * overridable LoadGridPreview. Argument, message and database exceptions become registered errors
 * with a null result, and the reader is disposed afterwards. LoadGridPreview records the reader's
 * schema table and builds one object-typed column per schema row. It then copies values until the
 * reader ends, the row limit is reached or the cancel callback sets Cancel.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using Devart.SytaTor.DataImport;
using Devart.Shell;


namespace Devart.SytaTor.DataImport
{
    class GridPreviewLoader : PreviewLoader
    {
        private IOptionGroup _options;
        private IDataImport _import;
        private int _rowsCount;
        private DataTable _schema;
        /// <summary>
        /// Shared by GetReader, LoadPreviewData and Dispose; LoadPreviewData disposes and nulls it
        /// in its finally block, so it only survives until the first load.
        /// </summary>
        protected IDataReader reader;

        /// <summary>
        /// For formats other than Dbf and Excel this opens the adapter's regular reader at once,
        /// and the first LoadPreviewData call uses it instead of a preview reader.
        /// </summary>
        public GridPreviewLoader(IDataImport import, int rowsCount)
        {
            if (import.Format != FileFormats.Dbf && import.Format != FileFormats.Excel)
            {
                reader = ((Import)import).DataAdapter.GetReader();
            }
            _options = import.Options;
            _rowsCount = rowsCount;
            _import = import;
        }

        /// <summary>
        /// Uses the given preview options instead of the import's own options and opens no reader,
        /// so each LoadPreviewData call gets a fresh preview reader.
        /// </summary>
        public GridPreviewLoader(IOptionGroup previewOptions, IDataImport import, int rowsCount)
        {
            if (import.Format == FileFormats.Json || import.Format == FileFormats.Excel || import.Format == FileFormats.Dbf)
                throw new InvalidOperationException();

            _options = previewOptions;
            _rowsCount = rowsCount;
            _import = import;
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (reader != null)
                {
                    reader.Dispose();
                    reader = null;
                }
            base.Dispose(disposing);
        }

        public DataTable Schema
        {
            get { return _schema; }
        }

        public override object LoadPreviewData()
        {
            try
            {
                // Cleared first so Schema is null whenever the load fails before GetSchemaTable
                // runs.
                _schema = null;

                reader = GetReader();
                return LoadGridPreview(reader, _rowsCount, LoadPreviewCancelCallback);
            }
            catch (ArgumentException argEx)
            {
                RegisterError(new MessageException(argEx.Message, argEx));
                return null;
            }
            catch (MessageException msgEx)
            {
                RegisterError(msgEx);
                return null;
            }
            catch (System.Data.Common.DbException dbEx)
            {
                Exception exception;
                // An empty driver message is replaced by a generic ODBC read error so the
                // registered error still carries text.
                if (!string.IsNullOrEmpty(dbEx.Message))
                    exception = dbEx;
                else
                    exception = new MessageException(DataExportImportSR.UnknownErrorOdbcRead, dbEx);
                RegisterError(exception);
                return null;
            }
            finally
            {
                // Nulling the field after disposal makes the next call open a new reader through
                // GetReader.
                if (reader != null)
                {
                    reader.Dispose();
                    reader = null;
                }
            }
        }

        private IDataReader GetReader()
        {
            if (reader != null)
                return reader;
            
            return ((Import)_import).DataAdapter.GetPreviewReader(_import.Format, _options);
        }

        protected virtual DataTable LoadGridPreview(IDataReader reader, int rowsCount, Action<CancelEventArgs> cancelCallback)
        {
            DataTable table = new DataTable();
            table.Locale = CultureInfo.CurrentCulture;

            _schema = reader.GetSchemaTable();

            for (int i = 0; i < _schema.Rows.Count; i++)
            {
                // Every column is typed object, so any value the reader returns fits without
                // conversion.
                table.Columns.Add((string)_schema.Rows[i]["ColumnName"], typeof(object));
            }

            CancelEventArgs cancel = new CancelEventArgs();

            while (reader.Read())
            {
                if (cancelCallback != null)
                {
                    // The callback runs before each row is copied, so cancelling keeps only the
                    // rows already added.
                    cancelCallback(cancel);
                }

                if (cancel.Cancel == true)
                {
                    break;
                }

                DataRow row = table.NewRow();

                for (int j = 0; j < reader.FieldCount; j++)
                {
                    if (reader.IsDBNull(j))
                    {
                        row[j] = DBNull.Value;
                    }
                    else
                    {
                        row[j] = reader.GetValue(j);
                    }
                }

                table.Rows.Add(row);

                // The limit is checked after adding, so rowsCount 50 gives at most 50 rows; a
                // limit of zero or less never matches and reads to the end.
                if (table.Rows.Count == rowsCount)
                {
                    break;
                }
            }

            return table;
        }
    }
}
