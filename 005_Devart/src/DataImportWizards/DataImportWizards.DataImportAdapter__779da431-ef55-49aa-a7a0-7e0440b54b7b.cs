/*
 * Wraps one format-specific import adapter behind IImportDataAdapter, building it from the
 * ImportOptionsProvider's current Format and option group. Recreate swaps in a fresh inner
 * adapter, while ReleaseAdapter and CloseAdapter drop it without a replacement. Most members
 * forward to whichever adapter is current, and those without a null check expect Recreate to have
 * run first. When the inner adapter is an OleDbDataImport, its authentication requests are relayed
 * to handlers registered through AddAuthHandler, with this wrapper as the sender.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Threading;
using Devart.SytaTor;
using Devart.SytaTor.DataImport;
using Devart.SytaTor.Interfaces;
using Devart.Shell;

namespace DataImportWizards
{
    internal class DataImportAdapter : IImportDataAdapter
    {
        private IImportDataAdapter adapter;
        private ImportOptionsProvider optionsProvider;

        private EventHandler<AuthEventArgs> authRequired;

        /// <summary>
        /// Lock-free add: combine the handler with the list last seen and publish it only if the
        /// field still holds that list. If another thread swapped the field in between,
        /// CompareExchange returns the newer list and the loop retries with it, so a concurrent add
        /// or remove is not lost.
        /// </summary>
        public void AddAuthHandler(EventHandler<AuthEventArgs> value)
        {
            EventHandler<AuthEventArgs> current = authRequired;
            while (true)
            {
                EventHandler<AuthEventArgs> expected = current;
                current = Interlocked.CompareExchange(ref authRequired, (EventHandler<AuthEventArgs>)Delegate.Combine(expected, value), expected);
                if (current != expected) continue;
                break;
            }
        }

        /// <summary>
        /// Uses the same retry loop as AddAuthHandler, but removes the handler instead of combining
        /// it.
        /// </summary>
        public void RemoveAuthHandler(EventHandler<AuthEventArgs> value)
        {
            EventHandler<AuthEventArgs> current = authRequired;
            while (true)
            {
                EventHandler<AuthEventArgs> expected = current;
                current = Interlocked.CompareExchange(ref authRequired, (EventHandler<AuthEventArgs>)Delegate.Remove(expected, value), expected);
                if (current != expected) continue;
                break;
            }
        }

        /// <summary>
        /// Chooses the concrete adapter for a format and casts the option group to the type that
        /// adapter needs, so options of another type throw InvalidCastException. Any format not
        /// listed raises NotSupportedException, and Excel and Excel2007 share one adapter type.
        /// </summary>
        public static IImportDataAdapter Create(FileFormats format, IOptionGroup options)
        {
            return format switch
            {
                FileFormats.Text or FileFormats.Csv => new TextImportAdapter((TextImportOptions)options),
                FileFormats.Excel => new ExcelImportDataAdapter((ExcelImportOptions)options),
                FileFormats.Excel2007 => new ExcelImportDataAdapter((ExcelImportOptions)options),
                FileFormats.GoogleSheets => new ProviderImportAdapter((GoogleSheetsImportOptions)options),
                FileFormats.Odbc => new OdbcDataImport((DbImportOptions)options),
                FileFormats.Xml => new XmlImportAdapter((XmlImportOptions)options),
                FileFormats.Json => new JsonImportAdapter((JsonImportOptions)options),
                FileFormats.Dbf => new DbfImportDataAdapter((DbfImportOptions)options),
                FileFormats.Access => new OleDbDataImport((DbImportOptions)options),
                _ => throw new NotSupportedException(),
            };
        }

        public DataImportAdapter(ImportOptionsProvider source)
        {
            optionsProvider = source;
        }

        /// <summary>
        /// Returns false rather than throwing while no inner adapter exists.
        /// </summary>
        public bool HasRealColumnNames => adapter != null && adapter.HasRealColumnNames;

        public int MaxAllowedReadsCount
        {
            get
            {
                return adapter.MaxAllowedReadsCount;
            }
            set
            {
                adapter.MaxAllowedReadsCount = value;
            }
        }

        public IDataReader GetReader()
        {
            return adapter.GetReader();
        }

        /// <summary>
        /// Excel, text/CSV and Dbf get a new standalone reader built from c, independent of the
        /// current adapter. GoogleSheets asks the current adapter, which must be a
        /// ProviderImportAdapter or the cast throws. Access and Odbc reuse GetReader, and any other
        /// format yields null.
        /// </summary>
        public IDataReader GetFileReader(FileFormats a, IOptionGroup c)
        {
            return a switch
            {
                FileFormats.Excel or FileFormats.Excel2007 => new ExcelFileReader((ExcelImportOptions)c),
                FileFormats.GoogleSheets => ((ProviderImportAdapter)adapter).CreateReader((GoogleSheetsImportOptions)c),
                FileFormats.Text or FileFormats.Csv => new TextFileReader((TextImportOptions)c),
                FileFormats.Dbf => new DbfFileReader((DbfImportOptions)c),
                FileFormats.Access or FileFormats.Odbc => GetReader(),
                _ => null,
            };
        }

        public void Reset()
        {
            if (adapter != null)
            {
                adapter.Reset();
            }
        }

        /// <summary>
        /// Detaches the relay handler before dropping the reference, so a discarded OleDb adapter
        /// no longer calls back into this wrapper.
        /// </summary>
        public void ReleaseAdapter()
        {
            if (adapter is OleDbDataImport oleDbImport)
            {
                oleDbImport.RemoveAuthRequiredHandler(OnAuthRequired);
            }
            adapter = null;
        }

        /// <summary>
        /// Releasing first detaches the old adapter's handler before a new adapter replaces it.
        /// </summary>
        public void Recreate()
        {
            ReleaseAdapter();
            Create();
        }

        private void Create()
        {
            adapter = Create(optionsProvider.Format, optionsProvider.GetOptionGroup());
            // With the limited-rows feature available, every format except CSV is capped at 50
            // reads.
            if (optionsProvider.Format != FileFormats.Csv && ServiceManager.Features.IsAvailable("DataImportLimitedRows"))
            {
                adapter.MaxAllowedReadsCount = 50;
            }

            if (adapter is OleDbDataImport oleDbImport)
            {
                oleDbImport.AddAuthRequiredHandler(OnAuthRequired);
            }
        }

        public void CloseAdapter()
        {
            ReleaseAdapter();
        }

        /// <summary>
        /// Only an Excel adapter can take a cached sheet; any other adapter, or none, raises
        /// InvalidOperationException.
        /// </summary>
        public void SetDataTable(DataTable schema)
        {
            if (!(adapter is ExcelImportDataAdapter excelAdapter))
            {
                throw new InvalidOperationException();
            }
            excelAdapter.SetCachedSheet(schema);
        }

        /// <summary>
        /// This method and the two table listings below need the current adapter to be a
        /// DbImportDataAdapter; otherwise, including when none exists, they throw
        /// InvalidOperationException.
        /// </summary>
        public void ConnectSource()
        {
            (adapter as DbImportDataAdapter ?? throw new InvalidOperationException()).Connect();
        }

        public IDictionary<string, string> GetTables()
        {
            return (adapter as DbImportDataAdapter ?? throw new InvalidOperationException()).Tables;
        }

        public IDictionary<string, string> GetViews()
        {
            return (adapter as DbImportDataAdapter ?? throw new InvalidOperationException()).Views;
        }

        /// <summary>
        /// Re-raises the event with this wrapper as sender, passing the same args object through,
        /// so changes a subscriber makes to it are visible to the adapter that raised it.
        /// </summary>
        private void OnAuthRequired(object sender, AuthEventArgs e)
        {
            authRequired?.Invoke(this, e);
        }
    }
}
