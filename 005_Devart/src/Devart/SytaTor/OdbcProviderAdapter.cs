/*
 * Connects to ODBC data sources by giving the base adapter OdbcConnection and OdbcCommand
 * instances, and turns failures while opening or reading schema into ExpectedException with a
 * localized message. Identifier quotes come from the detected database type instead of the
 * driver's quoting pattern.
 */
namespace Devart.SytaTor
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.Odbc;
    using DataImportWizards;
    using Devart.Shell;

    /// <summary>
    /// Provides functionality for ODBC providers.
    /// </summary>
    public class OdbcProviderAdapter : DbProviderAdapter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OdbcProviderAdapter"/> class.
        /// </summary>
        /// <param name="connectionString">The connection string.</param>
        public OdbcProviderAdapter(string connectionString)
        {
            ConnectionString = connectionString;
        }


        protected override DbConnection CreateSpecificConnection()
        {
            return new OdbcConnection(this.ConnectionString);
        }


        protected override IDbConnection PrepareConnection()
        {
            try
            {
                return base.PrepareConnection();
            }
            catch (OdbcException ex)
            {
                // An ODBC error with an empty message is reported with generic connect-failure
                // text; otherwise its message is formatted into the ODBC error text.
                throw new ExpectedException(string.IsNullOrEmpty(ex.Message) ? DataExportImportSR.UnknownErrorOdbcConnect : string.Format(DataExportImportSR.ExpectedOdbcError, ex.Message), ex);
            }
        }

        protected override DataTable GetSchema(string collectionName)
        {
            try
            {
                return base.GetSchema(collectionName);
            }
            catch (Exception ex)
            {
                // Any failure while reading a schema collection is wrapped the same way, with the
                // original exception kept as the inner one.
                throw new ExpectedException(string.Format(DataExportImportSR.ExpectedOdbcError, ex.Message), ex);
            }
        }

        public override DbCommand CreateSpecificCommand()
        {
            // The command is bound to the current connection, which exists only after Connect has
            // run.
            return new OdbcCommand() { Connection = (OdbcConnection)Connection };
        }

        protected override void GetQuotes(out char left, out char right)
        {
            // The first two characters of the returned string are read as the left and right
            // quote.
            var quotes = DatabaseDetector.GetIdentifierQuotes(DatabaseDetector.GetDatabaseType((OdbcConnection)this.Connection));
            left = quotes[0];
            right = quotes[1];
        }

    }
}
