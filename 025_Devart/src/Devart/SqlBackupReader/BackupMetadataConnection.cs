/*
 * Supplies the in-memory SQLite database that holds a backup connection's metadata. Every way of
 * creating a command, whether typed, through DbConnection or through IDbConnection, returns a
 * BackupMetadataCommand, so its text is preprocessed. The owning SqlBackupConnection is kept so
 * the provider factory can create sibling connections bound to it.
 */
using System;
using System.Data;
using System.Data.Common;
using Devart.Data.SQLite;

namespace Devart.SqlBackupReader
{
    public class BackupMetadataConnection : SQLiteConnection, IDbConnection
    {
        #region Instance fields

        private readonly SqlBackupConnection sqlBackupConnection;

        #endregion

        #region Constructors

        internal BackupMetadataConnection(SqlBackupConnection sqlBackupConnection)
            : base("Data Source=:memory:;Pooling=false")
        {
            if (sqlBackupConnection == null)
                throw new ArgumentNullException("sqlBackupConnection");

            this.sqlBackupConnection = sqlBackupConnection;
        }

        #endregion

        internal SqlBackupConnection GetParentConnection()
        {
            return sqlBackupConnection;
        }

        #region Methods

        public new BackupMetadataCommand CreateCommand()
        {
            return new BackupMetadataCommand(this);
        }

        protected override DbCommand CreateDbCommand()
        {
            return CreateCommand();
        }

        IDbCommand IDbConnection.CreateCommand()
        {
            return CreateCommand();
        }

        #endregion

        #region DbProvider Properties

        protected override DbProviderFactory DbProviderFactory
        {
            get { return new BackupMetadataFactory(sqlBackupConnection); }
        }

        #endregion
    }
}
