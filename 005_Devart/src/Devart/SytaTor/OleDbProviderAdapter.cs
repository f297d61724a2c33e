/*
 * Connects through OLE DB and splits the schema listing into tables and views in a single pass.
 * When opening fails with one specific OLE DB error code, it raises AuthRequired, stores the
 * returned password in the connection string and tries once more; without a password it cancels.
 * The catalog is always left out of names, and only rows typed TABLE or VIEW, or with no type, are
 * listed.
 */
namespace Devart.SytaTor
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Data.OleDb;
    using Devart.SytaTor.Interfaces;

    /// <summary>
    /// Provides functionality for OLE DB providers.
    /// </summary>
    public class OleDbProviderAdapter : DbProviderAdapter, IAuthRequiredDbProviderAdapter, IPasswordHolderProviderAdapter
    {
        private string password;

        /// <summary>
        /// Occurs when need to specify password for the selected database.
        /// </summary>
        public event EventHandler<AuthEventArgs> AuthRequired;

        /// <summary>
        /// Initializes a new instance of the <see cref="OleDbProviderAdapter"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public OleDbProviderAdapter(string connectionString)
        {
            ConnectionString = connectionString;
        }


        /// <summary>
        /// Gets the password.
        /// </summary>
        /// <value>
        /// The password.
        /// </value>
        public string Password
        {
            get { return this.password; }
            private set
            {
                this.password = value;
            }
        }


        /// <summary>
        /// Views are filled as a side effect of GetTables, because AddName routes view rows into
        /// the views field.
        /// </summary>
        public override IDictionary<string, string> Views
        {
            get
            {
                if (views == null)
                    GetTables();
                return views;
            }
        }



        /// <summary>
        /// Fill therefore never puts the catalog in names, e.g. a table Orders in schema dbo
        /// becomes dbo.Orders.
        /// </summary>
        protected override bool IgnoreCatalog
        {
            get
            {
                return true;
            }
        }

        protected override IDbConnection PrepareConnection()
        {
            try
            {
                return base.PrepareConnection();
            }
            catch (OleDbException ex)
            {
                // Only this error code triggers the password request; other OLE DB errors are
                // rethrown unchanged.
                if (ex.ErrorCode == -2147217843)
                {
                    Password = this.OnAuthRequired();
                    if (Password != null)
                    {
                        // Setting ConnectionString to a changed value calls Reset, which drops the
                        // failed connection before the retry opens a new one.
                        var builder = new OleDbConnectionStringBuilder(ConnectionString);
                        builder["Jet OLEDB:Database Password"] = Password;
                        ConnectionString = builder.ToString();
                        return base.PrepareConnection();
                    }
                    // With no handler or no password the open is cancelled, and Connect rethrows
                    // this cancellation unwrapped.
                    throw new OperationCanceledException();
                }
                throw;
            }
        }

        protected override void GetTables()
        {
            // The views dictionary must exist before Fill runs, since AddName adds view rows
            // straight into it.
            if (views == null)
                views = new Dictionary<string, string>();
            base.GetTables();
        }

        protected override bool IncludeTable(DataRow row)
        {
            // Rows with any other type, such as system tables, are skipped; Fill applies this
            // filter only to the Tables schema collection.
            var type = row[TableType] as string;
            return type == null
                || string.Compare(type, "TABLE", StringComparison.OrdinalIgnoreCase) == 0
                || string.Compare(type, "VIEW", StringComparison.OrdinalIgnoreCase) == 0;
        }

        protected override DbConnection CreateSpecificConnection()
        {
            return new OleDbConnection(ConnectionString);
        }


        protected override void AddName(IDictionary<string, string> names, string tableType, string name, string quotedName)
        {
            // View rows go to views and everything else goes to the tables dictionary; a repeated
            // quoted name makes Add throw.
            if (string.Compare(tableType, "VIEW", StringComparison.OrdinalIgnoreCase)==0)
                views.Add(quotedName, name);
            else
                base.AddName(names, tableType, name, quotedName);
        }

        public override DbCommand CreateSpecificCommand()
        {
            return new OleDbCommand() { Connection = (OleDbConnection)Connection };
        }

        string OnAuthRequired()
        {
            // Returning null here leads PrepareConnection to cancel the connection attempt.
            if (AuthRequired == null)
                return null;

            var e = new AuthEventArgs();
            AuthRequired(this, e);
            return e.Password;
        }
    }
}
