/*
 * Presents a database backup set as an ADO.NET connection. Callers pick a SqlBackupSet, for
 * example from GetBackupSets, assign it while the connection is closed and then open it. Open
 * checks the set, creates the page service and converter registry, opens the in-memory SQLite
 * metadata store and initializes the metadata provider. Close tears down the per-open parts but
 * keeps the metadata connection and provider, which are built once in the constructor and freed
 * only by Dispose. Commands are SqlBackupCommand instances over this connection, and transactions
 * come from the metadata store.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using ConverterRegistry;
using Devart.Common;
using Devart.Data.SQLite;
using Devart.SytaTor.Data;
using PageCaching;
using SqlBackupSetLoading;

namespace Devart.SqlBackupReader
{
    public sealed class SqlBackupConnection : DbConnection, IDbConnectionExtension
    {
        /// <summary>
        /// This field is static, so replacing NameConverter changes name splitting for every
        /// SqlBackupConnection in the process.
        /// </summary>
        private static INameConverter nameConverter = new BracketNameConverter();

        public static INameConverter NameConverter
        {
            get { return nameConverter; }
            set { nameConverter = value; }
        }

        #region Instance fields

        private string connectionString;

        private ConnectionState connectionState;

        /// <summary>
        /// Open requires this value, and like the connection string it can only be replaced while
        /// the state is Closed.
        /// </summary>
        private SqlBackupSet backupSet;

        private bool liteMetadata;

        private bool enableFileStreams;

        private BackupMetadataConnection backupMetadataConnection;

        /// <summary>
        /// Created once per connection and reused across Open/Close cycles; Open calls Initialize
        /// on it each time.
        /// </summary>
        private SqlBackupMetadata.MetadataProvider metadataProvider;

        /// <summary>
        /// Non-null only between a successful Open and the next Close or Dispose.
        /// </summary>
        private PageService pageService;

        private ConverterRegistry2 converterRegistry;

        private bool localFailover;

        #endregion

        #region Constructors

        public SqlBackupConnection()
            : this("")
        {
        }

        public SqlBackupConnection(string connectionString)
        {
            // connectionState still holds its default, Closed, so the setter's check passes here.
            ConnectionString = connectionString;
            // Both helpers are created here rather than in Open, so they outlive Close and are
            // released only by Dispose.
            backupMetadataConnection = new BackupMetadataConnection(this);
            metadataProvider = new SqlBackupMetadata.MetadataProvider(this);
        }

        #endregion

        #region Properties

        public override string ConnectionString
        {
            get { return connectionString; }
            set
            {
                // Any state other than Closed, including Connecting while Open runs, rejects the
                // change.
                if (connectionState != ConnectionState.Closed)
                    throw new InvalidOperationException("Can't perform operation on opened connection.");

                connectionString = value;
            }
        }

        public SqlBackupSet BackupSet
        {
            get { return backupSet; }
            set
            {
                if (connectionState != ConnectionState.Closed)
                    throw new InvalidOperationException("Can't perform operation on opened connection.");

                backupSet = value;
            }
        }

        public bool LiteMetadata
        {
            get { return liteMetadata; }
            set { liteMetadata = value; }
        }

        public bool EnableFileStreams
        {
            get { return enableFileStreams; }
            set
            {
                enableFileStreams = value;
                // While open, the change takes effect at once by loading or resetting file
                // streams; while closed, only the flag is stored.
                if (connectionState == ConnectionState.Open)
                {
                    if (enableFileStreams)
                        GetMetadataProvider().LoadFileStreams();
                    else
                        GetMetadataProvider().ResetFileStreams();
                }
            }
        }

        public override string Database
        {
            get
            {
                if (backupSet != null)
                    return backupSet.DatabaseName;

                return null;
            }
        }

        public override string DataSource
        {
            get { return null; }
        }

        public override string ServerVersion
        {
            get
            {
                // This tests the Open flag bit, so a connection still in the Connecting state
                // counts as closed here.
                if ((State & ConnectionState.Open) == 0)
                    throw new InvalidOperationException("The connection is closed");

                return backupSet.ServerVersionString;
            }
        }

        public override ConnectionState State
        {
            get { return connectionState; }
        }

        internal BackupMetadataConnection GetMetadataConnection()
        {
            return backupMetadataConnection;
        }

        internal SqlBackupMetadata.MetadataProvider GetMetadataProvider()
        {
            return metadataProvider;
        }

        internal PageCaching.PageService PageService
        {
            get { return pageService; }
        }

        internal ConverterRegistry2 GetConverterRegistry()
        {
            return converterRegistry;
        }

        #region DbProvider Properties

        protected override DbProviderFactory DbProviderFactory
        {
            get { return SqlBackupFactory.Instance; }
        }

        #endregion

        #endregion

        #region Methods

        #region Static Methods

        /// <summary>
        /// Both overloads forward to BackupSetBuilder; this one passes no per-set callback, so
        /// results arrive only in the returned array.
        /// </summary>
        public static SqlBackupSet[] GetBackupSets(ICollection<string> fileNames, System.IO.ErrorEventHandler errorHandler)
        {
            return BackupSetBuilder.ReadBackupSets(fileNames, null, errorHandler);
        }

        public static SqlBackupSet[] GetBackupSets(ICollection<string> fileNames, BackupSetAdded backupSetFound, System.IO.ErrorEventHandler errorHandler)
        {
            return BackupSetBuilder.ReadBackupSets(fileNames, backupSetFound, errorHandler);
        }

        #endregion

        #region Open/Close

        public override void Open()
        {
            if (connectionState != ConnectionState.Closed)
                throw new InvalidOperationException("Can't open already opened connection.");

            // Rejects a missing or incomplete backup set, and any backup type other than a full
            // database or a differential backup.
            if (backupSet == null || !backupSet.IsComplete || (BackupType.Database != backupSet.BackupType && backupSet.BackupType != BackupType.Differential))
                throw new InvalidOperationException("Invalid connection parameters.");

            // The Connecting state blocks ConnectionString and BackupSet changes while the steps
            // below run.
            connectionState = ConnectionState.Connecting;

            // The page service is created before the metadata store is opened and the metadata
            // provider initialized, so those two steps can reach it through this connection.
            pageService = new PageCaching.PageService(this);
            converterRegistry = new ConverterRegistry2();
            backupMetadataConnection.Open();
            metadataProvider.Initialize();
            connectionState = ConnectionState.Open;
        }

        public override void Close()
        {
            if (connectionState == ConnectionState.Closed)
                throw new InvalidOperationException("Can't close already closed connection.");

            // Only the provider's commands are disposed, and the metadata connection is closed
            // rather than disposed. A later Open can then reopen the same objects and initialize
            // them again.
            if (metadataProvider != null)
                metadataProvider.DisposeCommands();
            if (backupMetadataConnection != null)
                backupMetadataConnection.Close();
            if (pageService != null)
            {
                pageService.Dispose();
                pageService = null;
            }
            // A fresh registry is made on every Open, so the old one is simply dropped.
            if (converterRegistry != null)
                converterRegistry = null;

            connectionState = ConnectionState.Closed;
        }

        public override void ChangeDatabase(string databaseName)
        {
            // The connection is bound to the single database named by the backup set, which
            // Database reports.
            throw new NotSupportedException();
        }

        #endregion

        protected override DbCommand CreateDbCommand()
        {
            return new SqlBackupCommand(this);
        }

        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
        {
            // Transactions are those of the in-memory SQLite metadata connection.
            return backupMetadataConnection.BeginTransaction(isolationLevel);
        }

        protected override void Dispose(bool disposing)
        {
            // Dispose does not call Close and does not check the state; it releases the session
            // manager, the metadata store and the page service directly.
            if (metadataProvider != null)
            {
                metadataProvider.Dispose();
                metadataProvider = null;
            }
            if (backupMetadataConnection != null)
            {
                backupMetadataConnection.Dispose();
                backupMetadataConnection = null;
            }
            if (pageService != null)
            {
                pageService.Dispose();
                pageService = null;
            }

            base.Dispose(disposing);
        }

        event DbConnectionErrorEventHandler IDbConnectionExtension.Error
        {
            // Handlers are accepted and discarded, so these events are never raised.
            add {}
            remove {}
        }

        event ConnectionLostEventHandler IDbConnectionExtension.ConnectionLost
        {
            add { }
            remove { }
        }

        bool IDbConnectionExtension.LocalFailover
        {
            // Stored only to satisfy the interface; nothing here reads it.
            get { return localFailover; }
            set { localFailover = value; }
        }

        #endregion

        #region NameConverter

        private class BracketNameConverter : INameConverter
        {
            /// <summary>
            /// Splits on dots and drops empty parts, then strips one pair of enclosing brackets or
            /// single quotes from each part of at least two characters. For example,
            /// "[dbo]..'Orders'" gives {"dbo", "Orders"}, while "[x" keeps its bracket because both
            /// ends must match.
            /// </summary>
            public string[] SplitName(string name)
            {
                string[] parts = name.Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < parts.Length; i++)
                {
                    string part = parts[i];
                    if (part.Length < 2)
                        continue;
                    // && binds tighter than ||, so the test is for a bracket pair or a quote pair,
                    // never a mix such as [x'.
                    if (part[0] == '[' && part[part.Length - 1] == ']' || part[0] == '\'' && part[part.Length - 1] == '\'')
                        parts[i] = part.Substring(1, part.Length - 2);
                }
                return parts;
            }
        }

        #endregion
    }
}
