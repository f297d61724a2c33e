/*
 * Acts as the ADO.NET provider factory for the metadata store. Commands are BackupMetadataCommand,
 * while builders, adapters, parameters and connection string builders are the plain SQLite types.
 * Connections can only be made when the factory carries a parent SqlBackupConnection, as the
 * factories returned by BackupMetadataConnection do.
 */
using System;
using System.Data.Common;
using Devart.Data.SQLite;

namespace Devart.SqlBackupReader
{
    public sealed class BackupMetadataFactory : DbProviderFactory
    {
        #region Public Members

            /// <summary>
            /// This shared instance has no parent connection, so calling CreateConnection on it
            /// throws NotSupportedException.
            /// </summary>
            public static readonly BackupMetadataFactory Instance = new BackupMetadataFactory(null);

        #endregion

        #region Private Fields

            private readonly SqlBackupConnection sqlBackupConnection;

        #endregion

        #region Constructor

            internal BackupMetadataFactory(SqlBackupConnection sqlBackupConnection)
            {
                this.sqlBackupConnection = sqlBackupConnection;
            }
        #endregion

        #region Public Methods

        public override DbCommand CreateCommand()
        {
            // The command is created without a connection, so the caller must assign one before
            // executing it.
            return new BackupMetadataCommand();
        }

        public override DbConnection CreateConnection()
        {
            if (sqlBackupConnection != null)
                return new BackupMetadataConnection(sqlBackupConnection);

            throw new NotSupportedException();
        }

        public override DbCommandBuilder CreateCommandBuilder()
        {
            return new SQLiteCommandBuilder();
        }

        public override DbConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new SQLiteConnectionStringBuilder();
        }

        public override DbDataAdapter CreateDataAdapter()
        {
            return new SQLiteDataAdapter();
        }

        public override DbParameter CreateParameter()
        {
            return new SQLiteParameter();
        }

        #endregion
    }
}
