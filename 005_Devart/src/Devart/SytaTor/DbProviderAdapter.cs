namespace Devart.SytaTor
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Globalization;
    using System.Text;
    using Devart.SytaTor.Interfaces;
    using Devart.Shell;

    /// <summary>
    /// Provides base functionality, common for all database providers.
    /// </summary>
    public abstract class DbProviderAdapter : IDbProviderAdapter
    {
        /// <summary>
        /// Set once cleanup has run, so a later Dispose call or the finalizer does nothing.
        /// </summary>
        private bool disposed;
        private IDbConnection connection;
        private string connectionString;
        /// <summary>
        /// The tables.
        /// </summary>
        protected Dictionary<string, string> tables;
        /// <summary>
        /// The views.
        /// </summary>
        protected Dictionary<string, string> views;
        /// <summary>
        /// The schema tables.
        /// </summary>
        protected const string SchemaTables = "Tables";
        /// <summary>
        /// The table type.
        /// </summary>
        protected const string TableType = "TABLE_TYPE";

        /// <summary>
        /// Releases resources before the <see cref="DbProviderAdapter"/> is reclaimed by garbage collection.
        /// </summary>
        ~DbProviderAdapter()
        {
            Dispose(false);
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // The finalizer would only repeat work Dispose has already done.
            GC.SuppressFinalize(this); // prevent finalization code for this object from executing a second time
        }

        /// <summary>
        /// Disposes the specified disposing.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        private void Dispose(bool disposing)
        {
            // The dictionaries are cleared only on an explicit Dispose; from the finalizer, Reset
            // alone runs.
            if (disposed) return;
            if (disposing) // we're being called from Dispose
            {
                // Free managed objects
                if (tables != null)
                {
                    tables.Clear();
                    tables = null;
                }
                if (views != null)
                {
                    views.Clear();
                    views = null;
                }
            }
            Reset();
            disposed = true;
        }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        /// <value>The connection string.</value>
        public string ConnectionString
        {
            get { return connectionString; }
            set
            {
                // An unchanged string keeps the open connection and cached names; any change
                // closes the connection and clears both caches.
                if (string.CompareOrdinal(this.connectionString, value) != 0)
                {
                    this.connectionString = value;
                    Reset();
                }
            }
        }

        /// <summary>
        /// Gets the connection for the current adapter.
        /// </summary>
        /// <value>The connection.</value>
        protected DbConnection Connection
        {
            get { return (DbConnection)connection; }
        }

        /// <summary>
        /// Gets a value indicating whether to ignore catalog.
        /// </summary>
        /// <value><c>True</c> if to ignore catalog, otherwise <c>false</c>.</value>
        protected virtual bool IgnoreCatalog
        {
            get
            {
                // Reads the first row of the DataSourceInformation schema, so a connection must
                // already be open when this is called.
                object provider = GetSchema(DbMetaDataCollectionNames.DataSourceInformation).Rows[0][DbMetaDataColumnNames.DataSourceProductName];
                if (provider == DBNull.Value)
                    return false;

                string providerName = provider.ToString().ToUpperInvariant();
                // File-based sources such as Access, text, dBase, Paradox and Excel are named
                // without a catalog prefix.
                if (providerName == "ACCESS" ||
                    providerName == "TEXT" ||
                    providerName == "DBASE" ||
                    providerName == "PARADOX" ||
                    providerName == "EXCEL")
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Gets the collection of tables.
        /// </summary>
        /// <value>The collection of tables.</value>
        public IDictionary<string, string> Tables
        {
            get
            {
                // Filled lazily on first access; Reset and a new connection string set this back
                // to null, so the next access refills it.
                if (tables == null)
                    GetTables();
                return tables;
            }
        }

        /// <summary>
        /// Gets the collection of table and views.
        /// </summary>
        /// <value>The collection of table and views.</value>
        public virtual IDictionary<string, string> Views
        {
            get
            {
                if (views == null)
                    views = Fill(this.GetSchema("Views"));
                return this.views;
            }
        }

        /// <summary>
        /// Opens connection to powered data source.
        /// </summary>
        public void Connect()
        {
            try
            {
                // Reuses a connection that is still open; otherwise a new one is prepared,
                // replacing a closed one.
                if (connection == null || connection.State != ConnectionState.Open)
                    connection = this.PrepareConnection();
            }
            catch (OperationCanceledException)
            {
                // Cancellation, such as a declined password prompt, passes through unchanged so
                // callers can distinguish it from a failure.
                throw;
            }
            catch (Exception ex)
            {
                // Every other failure is wrapped into a MessageException carrying the original
                // message.
                throw new MessageException(ex.Message, ex);
            }
        }

        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            tables = null;
            views = null;
            // Errors while closing are ignored so that Reset always finishes with the connection
            // cleared.
            try
            {
                if (connection != null && connection.State == ConnectionState.Open)
                    connection.Close();
            }
            catch
            {
            }
            finally
            {
                connection = null;
            }
        }

        /// <summary>
        /// Prepares connection.
        /// </summary>
        /// <returns>Connection instance.</returns>
        protected virtual IDbConnection PrepareConnection()
        {
            connection = CreateSpecificConnection();
            connection.Open();
            return connection;
        }

        /// <summary>
        /// Creates a new instance of a <see cref="T:DbConnection"/> for connection to DBMS.
        /// </summary>
        /// <returns>Connection instance.</returns>
        protected abstract DbConnection CreateSpecificConnection();

        /// <summary>
        /// Creates a new instance of a <see cref="DbCommand"/>.
        /// </summary>
        /// <returns>Command instance.</returns>
        public abstract DbCommand CreateSpecificCommand();

        /// <summary>
        /// Gets the schema for specified collection.
        /// </summary>
        /// <param name="collectionName">Name of the collection.</param>
        /// <returns>Data table instance.</returns>
        protected virtual DataTable GetSchema(string collectionName)
        {
            return Connection.GetSchema(collectionName);
        }

        /// <summary>
        /// Gets the tables.
        /// </summary>
        protected virtual void GetTables()
        {
            tables = Fill(this.GetSchema("Tables"));
        }

        /// <summary>
        /// Determines whether the table row should be included in schema.
        /// </summary>
        /// <param name="row">The row.</param>
        /// <returns><c>True</c> if the row should be included, otherwise <c>false</c>.</returns>
        protected virtual bool IncludeTable(DataRow row)
        {
            return true;
        }

        /// <summary>
        /// Adds the name to the specified collection.
        /// </summary>
        /// <param name="names">The collection of names.</param>
        /// <param name="tableType">Type of the table.</param>
        /// <param name="name">The name.</param>
        /// <param name="quotedName">Name of the quoted.</param>
        protected virtual void AddName(IDictionary<string, string> names, string tableType, string name, string quotedName)
        {
            // Duplicate quoted names make Dictionary.Add throw ArgumentException.
            names.Add(quotedName, name);
        }

        /// <summary>
        /// Builds the quoted name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="left">The left quote char.</param>
        /// <param name="right">The right quote char.</param>
        /// <returns>Quoted identifier.</returns>
        private static string BuildQuotedName(string name, char left, char right)
        {
            // With matching quote characters, any embedded quote is doubled; for example ab"c
            // becomes "ab""c". Different left and right characters are written as given, without
            // escaping.
            if (left == right)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", left, name.Replace(left.ToString(), new string(new[] { left, left })), right);
            }
            return string.Format(CultureInfo.InvariantCulture, "{0}{1}{2}", left, name, right);
        }

        /// <summary>
        /// Gets the quotes for identifier.
        /// </summary>
        /// <param name="left">The left quote char.</param>
        /// <param name="right">The right quote char.</param>
        protected virtual void GetQuotes(out char left, out char right)
        {
            object pattern = GetSchema(DbMetaDataCollectionNames.DataSourceInformation).Rows[0][DbMetaDataColumnNames.QuotedIdentifierPattern];
            // Without a pattern, a double quote is used on both sides. The pattern is a regular
            // expression that opens with the left quote and ends with the right one, such as
            // \[(([^\]]|\]\])*)\] or "(([^"]|"")*)"; a left quote escaped with a backslash is
            // taken without it.
            var quotes = pattern == DBNull.Value ? "\"\"" : (string)pattern;
            left = quotes[0] == '\\' ? quotes[1] : quotes[0];
            right = quotes[quotes.Length - 1];
        }

        private Dictionary<string, string> Fill(DataTable schemaTables)
        {
            // When the ODBC-style column names are missing, the catalog and schema are assumed to
            // be columns 0 and 1.
            int indexOfTableCatalog = schemaTables.Columns.IndexOf("TABLE_CAT");
            if (indexOfTableCatalog == -1)
                indexOfTableCatalog = 0;
            int indexOfTableSchema = schemaTables.Columns.IndexOf("TABLE_SCHEM");
            if (indexOfTableSchema == -1)
                indexOfTableSchema = 1;
            int indexOfTableName = schemaTables.Columns.IndexOf("TABLE_NAME");
            // The table name is required; the error message lists the columns actually returned to
            // help diagnose the provider.
            if (indexOfTableName < 0)
            {
                var builder = new StringBuilder("\nColumns list:\n");
                foreach (DataColumn column in schemaTables.Columns)
                    builder.AppendLine(column.ColumnName);
                throw new ArgumentException("Can't find column 'TABLE_NAME'\n" + builder.ToString());
            }
            int indexOftableType = schemaTables.Columns.IndexOf(TableType);

            const char separator = '.';
            bool ignoreCatalog = this.IgnoreCatalog;
            char left;
            char right;
            this.GetQuotes(out left, out right);

            var dictionary = new Dictionary<string, string>();
            foreach (DataRow row in schemaTables.Rows)
            {
                // The IncludeTable filter applies only to the "Tables" collection; rows from the
                // "Views" collection are all kept.
                if (string.Compare(schemaTables.TableName, SchemaTables, StringComparison.OrdinalIgnoreCase) == 0 && !IncludeTable(row))
                    continue;

                var name = new StringBuilder();
                var quotedBuilder = new StringBuilder();
                string part = GetName(row, indexOfTableCatalog);
                // Empty parts are left out, so each name has one to three dot-separated parts, for
                // example dbo.Orders with its quoted form "dbo"."Orders".
                if (part.Length > 0 && !ignoreCatalog)
                {
                    name.Append(part);
                    name.Append(separator);
                    quotedBuilder.Append(BuildQuotedName(part, left, right));
                    quotedBuilder.Append(separator);
                }
                part = GetName(row, indexOfTableSchema);
                if (part.Length > 0)
                {
                    name.Append(part);
                    name.Append(separator);
                    quotedBuilder.Append(BuildQuotedName(part, left, right));
                    quotedBuilder.Append(separator);
                }
                // The dictionary key is the quoted name and the value is the unquoted display
                // name.
                name.Append(row[indexOfTableName]);
                quotedBuilder.Append(BuildQuotedName((string)row[indexOfTableName], left, right));
                this.AddName(dictionary, row[indexOftableType] as string, name.ToString(), quotedBuilder.ToString());
            }
            return dictionary;
        }

        private static string GetName(DataRow row, int index)
        {
            object part = row[index];
            string name = Convert.IsDBNull(part) ? null : part as string;
            if (name == null)
                return string.Empty;
            // A name made of a single NUL character is treated as no name at all.
            if (name.Length == 1 && name[0] == (char)0)
                return string.Empty;
            return name;
        }
    }
}
