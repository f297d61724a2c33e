using DataImportWizards;
using Devart.Shell;

namespace Devart.SytaTor.DataExport.Odbc
{
    /// <summary>
    /// Provides methods to configure the OdbcExport component.
    /// </summary>
    public class OdbcOptions : DbExportOptionGroup
    {
        #region Fields

        /// <summary>
        /// Empty rather than null so Check passes when no connection string has been set.
        /// </summary>
        private string _connectionString = string.Empty;
        private bool _createTable = true;

        #endregion Fields

        #region Public properties

        /// <summary>
        /// Specifies the new ODBC connection string if CreateTable property is set to true.
        /// </summary>
        [Persistent]
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether create a new table at the destination.
        /// </summary>
        /// <value>
        ///   <c>true</c> if table should be created at the destination; otherwise, <c>false</c>.
        /// </value>
        [Persistent]
        public bool CreateTable
        {
            get { return _createTable; }
            set { _createTable = value; }
        }

        #endregion Public properties

        #region Protected and internal methods

        /// <summary>
        /// Checks the options for invalid values.
        /// </summary>
        protected internal override void Check()
        {
            // Only null is rejected here; an empty connection string still passes this check.
            ExportHelpers.ValidateNotNull(_connectionString, "Options.ConnectionString");
        }

        #endregion Protected and internal methods
    }
}
