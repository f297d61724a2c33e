using System;
using System.Data;
using System.Data.Common;

namespace Devart.SqlBackupReader
{
    /// <summary>
    /// A command on a backup connection: its text names the table to read (for example "dbo.T" or
    /// "[dbo].[T]"), and its reader returns that table's rows as stored in the backup. Parameters are
    /// kept but not used: a table is read whole.
    /// </summary>
    public sealed class SqlBackupCommand : DbCommand
    {
        private SqlBackupConnection connection;

        private string commandText;

        /// <summary>
        /// Parameters are collected here only so that DbParameterCollection has something to
        /// return; the reader reads the whole table whatever they hold.
        /// </summary>
        private readonly Devart.Data.SQLite.SQLiteParameterCollection parameters = new Devart.Data.SQLite.SQLiteParameterCollection();

        public SqlBackupCommand()
        {
        }

        public SqlBackupCommand(SqlBackupConnection connection)
        {
            this.connection = connection;
        }

        public SqlBackupCommand(string commandText, SqlBackupConnection connection)
        {
            this.commandText = commandText;
            this.connection = connection;
        }

        public new SqlBackupConnection Connection
        {
            get { return connection; }
            set { connection = value; }
        }

        public override string CommandText
        {
            get { return commandText; }
            set { commandText = value; }
        }

        public override int CommandTimeout { get; set; }

        /// <summary>
        /// TableDirect is the default because the command text is a table name, not a query.
        /// </summary>
        public override CommandType CommandType { get; set; } = CommandType.TableDirect;

        public override bool DesignTimeVisible { get; set; }

        public override UpdateRowSource UpdatedRowSource { get; set; }

        protected override DbConnection DbConnection
        {
            get { return connection; }
            // A connection of any other DbConnection type fails this cast with
            // InvalidCastException; null passes and leaves the command without a connection.
            set { connection = (SqlBackupConnection)value; }
        }

        protected override DbParameterCollection DbParameterCollection
        {
            get { return parameters; }
        }

        protected override DbTransaction DbTransaction { get; set; }

        public new SqlBackupDataReader ExecuteReader()
        {
            // The cast holds because ExecuteDbDataReader only ever returns a SqlBackupDataReader.
            return (SqlBackupDataReader)ExecuteDbDataReader(CommandBehavior.Default);
        }

        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // A reader is made only on an open connection, so a closed or missing one fails here,
            // before any row is read.
            if (connection == null || connection.State != ConnectionState.Open)
                throw new InvalidOperationException("The connection is closed");
            return new SqlBackupDataReader(this);
        }

        public override object ExecuteScalar()
        {
            // Gives the first column of the first row, or null (not DBNull) when the table has no
            // rows; the reader is disposed either way.
            using (SqlBackupDataReader reader = ExecuteReader())
                return reader.Read() ? reader.GetValue(0) : null;
        }

        public override int ExecuteNonQuery()
        {
            throw new NotSupportedException();
        }

        public override void Prepare()
        {
        }

        public override void Cancel()
        {
        }

        protected override DbParameter CreateDbParameter()
        {
            return SqlBackupFactory.Instance.CreateParameter();
        }
    }
}
