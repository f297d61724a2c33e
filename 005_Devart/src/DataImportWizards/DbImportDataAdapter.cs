/*
 * Adapts a database query as an import source. The options supply the connection string and the
 * query, and a provider adapter built by the subclass does the connecting. GetReader returns the
 * query's rows wrapped in a row-limiting reader. The provider adapter is created on first use and
 * then reused by Tables, Views, Connect, Reset and GetReader, so all of them work through one
 * adapter object. GetReader reconnects on every call before it executes the query.
 */
using System.Data;
using DF = Devart.SytaTor;
using System.Data.Common;
using Devart.SytaTor.DataImport;

namespace DataImportWizards
{
    abstract class DbImportDataAdapter : IImportDataAdapter
    {
        private DbImportOptions options;

        private DF.Interfaces.IDbProviderAdapter providerAdapter;

        private int maxAllowedReadsCount;

        /// <summary>
        /// Subclasses return the provider-specific adapter. It is called from GetProviderAdapter
        /// only while no adapter is cached.
        /// </summary>
        protected abstract DF.Interfaces.IDbProviderAdapter CreateProviderAdapter();

        public DbImportDataAdapter(DbImportOptions options)
        {
            this.options = options;
            // -1 is the default limit passed to each RowLimitedDataReader, which enforces only
            // non-negative limits.
            MaxAllowedReadsCount = -1;
        }

        public System.Collections.Generic.IDictionary<string, string> Tables
        {
            get { return this.GetProviderAdapter().Tables; }
        }

        public System.Collections.Generic.IDictionary<string, string> Views
        {
            get { return this.GetProviderAdapter().Views; }
        }

        protected DF.Interfaces.IDbProviderAdapter GetProviderAdapter()
        {
            if (this.providerAdapter == null)
                this.providerAdapter = this.CreateProviderAdapter();
            return this.providerAdapter;
        }

        protected DbImportOptions Options
        {
            get
            {
                return this.options;
            }
        }

        public virtual void Connect()
        {
            this.options.CheckOptionsValidity();
            // This goes through GetProviderAdapter so that the adapter exists before the next two
            // lines read the field directly.
            this.GetProviderAdapter().ConnectionString = this.options.ConnectionString;
            this.providerAdapter.Connect();
            // Copies the adapter's connection string back after connecting, so the options hold
            // whatever value the adapter ended with.
            this.options.ConnectionString = this.providerAdapter.ConnectionString;
        }

        #region IImportDataAdapter Members
        public void Reset()
        {
            GetProviderAdapter().Reset();
        }

        public IDataReader GetReader()
        {
            this.Connect();
            DbCommand cmd = this.GetProviderAdapter().CreateSpecificCommand();
            cmd.CommandText = this.options.Query;
            try
            {
                // With CloseConnection, closing the wrapped reader also closes the command's
                // connection.
                RowLimitedDataReader result = new RowLimitedDataReader(cmd.ExecuteReader(CommandBehavior.CloseConnection));
                result.SetMaxReadsCount(MaxAllowedReadsCount);
                return result;
            }
            catch (System.InvalidOperationException ex)
            {
                // Only invalid-operation errors caused by a database error become message
                // exceptions. All others are rethrown with their original stack.
                if (ex.InnerException is System.Data.Common.DbException)
                    throw new Devart.Shell.MessageException(ex.Message, ex.InnerException);

                throw;
            }
        }

        public bool HasRealColumnNames
        {
            get { return true; }
        }

        public int MaxAllowedReadsCount
        {
            get
            {
                return maxAllowedReadsCount;
            }
            set
            {
                this.maxAllowedReadsCount = value;
            }
        }
        #endregion
    }
}
