using System;
using System.Data;
using Devart.SytaTor.DataImport;

namespace DataImportWizards
{
    /// <summary>
    /// Represents an import data adapter that reads rows from a spreadsheet source.
    /// </summary>
    internal class ProviderImportAdapter : IImportDataAdapter, IDisposable
    {
        /// <summary>
        /// Readers use the shared SheetsSource; Reset swaps in a new one and releases the reader
        /// cached by GetReader.
        /// </summary>
        private GoogleSheetsImportOptions options;
        private SheetDataReader reader;
        private SheetsSource source;
        private int maxReadsCount;
        private bool disposed;

        /// <summary>
        /// Initializes a new instance of ProviderImportAdapter class using specified options.
        /// </summary>
        /// <param name="options">A Options.</param>
        public ProviderImportAdapter(GoogleSheetsImportOptions options)
        {
            this.options = options;
            this.source = new SheetsSource();
            // -1 is the starting row limit, passed on unchanged to every reader this adapter
            // creates.
            this.MaxAllowedReadsCount = -1;
        }

        /// <summary>
        /// Creates a new data reader for the specified options.
        /// </summary>
        /// <param name="readerOptions">Reader options.</param>
        /// <returns>Data reader.</returns>
        public IDataReader CreateReader(GoogleSheetsImportOptions readerOptions)
        {
            // Validates the options passed in, not this adapter's own, and always returns a fresh
            // reader that the caller must dispose.
            readerOptions.CheckOptionsValidity();
            SheetDataReader newReader = new SheetDataReader(readerOptions, this.source);
            newReader.SetRowLimit(this.MaxAllowedReadsCount);
            return newReader;
        }

        /// <summary>
        /// Checks if this import provider adapter has real column names and not constructed from indexes.
        /// </summary>
        /// <value><c>true</c> if has realColumnNames; otherwise, <c>false</c>.</value>
        public bool HasRealColumnNames
        {
            // A header placement of 0 means column names are built from indexes.
            get { return options.HeaderPlacement != 0; }
        }

        /// <summary>
        /// Gets or sets maximum allowed records count.
        /// </summary>
        public int MaxAllowedReadsCount
        {
            get
            {
                return this.maxReadsCount;
            }
            set
            {
                this.maxReadsCount = value;
            }
        }

        /// <summary>
        /// Reads data based on import options.
        /// </summary>
        /// <returns>Data reader.</returns>
        public IDataReader GetReader()
        {
            this.options.CheckOptionsValidity();
            // One reader is cached and reused, but its row limit is reapplied on every call so
            // later changes to MaxAllowedReadsCount take effect.
            if (this.reader == null)
            {
                this.reader = new SheetDataReader(this.options, this.source);
            }
            this.reader.SetRowLimit(this.MaxAllowedReadsCount);
            return this.reader;
        }

        /// <summary>
        /// Resets the data provider.
        /// </summary>
        public void Reset()
        {
            // Releases the cached reader so the next GetReader call uses the new source.
            if (this.reader != null)
            {
                this.reader.Dispose();
                this.reader = null;
            }
            this.source = new SheetsSource();
            this.MaxAllowedReadsCount = -1;
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // The reader is only released when called through Dispose, not from a finalizer.
                if (disposing && this.reader != null)
                {
                    this.reader.Dispose();
                    this.reader = null;
                }
                this.disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
