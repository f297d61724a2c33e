using System;
using System.Data;

namespace DataImportWizards {
	internal static class DatabaseDetector {
		// The following code returns the type of the database server that we are connecting to.
		public static DatabaseKind GetDatabaseType(System.Data.Odbc.OdbcConnection dbConnection) {
			// Getting the table that describes the current database source
			DatabaseKind connectionDatabaseType;
			DataTable dbSchema = dbConnection.GetSchema("DataSourceInformation");

			// Getting the row that describes the data source and its type
			DataRow provider = dbSchema.Rows[0];
			// Exact names are compared after upper-casing. Firebird, InterBase and DB2 are matched
			// as substrings instead, because their product names can vary.
			string value = provider["DataSourceProductName"].ToString().ToUpper();
			if (value == "EXCEL")
				connectionDatabaseType = DatabaseKind.MS_EXCEL;
			else if (value == "TEXT")
				connectionDatabaseType = DatabaseKind.TEXT;
			else if (value == "PARADOX")
				connectionDatabaseType = DatabaseKind.PARADOX;
			else if (value == "DBASE")
				connectionDatabaseType = DatabaseKind.DBF;
			else if (value == "ACCESS")
				connectionDatabaseType = DatabaseKind.MS_ACCESS;
			else if (value == "MYSQL")
				connectionDatabaseType = DatabaseKind.MYSQL;
			else if (value == "MICROSOFT SQL SERVER")
				connectionDatabaseType = DatabaseKind.MSSQL;
			else if (value == "ORACLE")
				connectionDatabaseType = DatabaseKind.ORACLE;
			else if (value == "POSTGRESQL")
				connectionDatabaseType = DatabaseKind.PGSQL;
			else if (value.IndexOf("FIREBIRD", System.StringComparison.OrdinalIgnoreCase) > -1 || value.IndexOf("INTERBASE", System.StringComparison.OrdinalIgnoreCase) > -1)
				connectionDatabaseType = DatabaseKind.IBFB;
			else if (value.IndexOf("DB2", System.StringComparison.OrdinalIgnoreCase) > -1)
				connectionDatabaseType = DatabaseKind.DB2;
			else
				connectionDatabaseType = DatabaseKind.UNKNOWN;
			return connectionDatabaseType;
		}

		/// <summary>
		/// The opening and closing quote are the same character. MySQL uses a backtick and every
		/// other kind uses a double quote.
		/// </summary>
		public static char[] GetIdentifierQuotes(DatabaseKind dbType) {
			char quote = dbType == DatabaseKind.MYSQL ? '`' : '"';
			return new char[] { quote, quote };
		}
	}
}
