/*
 * Maps the product name that an ODBC connection reports for its data source to a DatabaseKind, and
 * picks identifier quote characters for each kind. GetDatabaseType reads the DataSourceInformation
 * schema table, takes its first row, and matches the upper-cased product name, first exactly and
 * then by substring.
 */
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
			// Invariant upper-casing makes the match case-insensitive and independent of culture,
			// so "PostgreSQL" becomes "POSTGRESQL" and matches below. If the schema table were
			// empty, Rows[0] would throw before this line.
			string value = provider["DataSourceProductName"].ToString().ToUpperInvariant();
			// Only Firebird/InterBase and DB2 are matched by substring, so longer names that
			// contain them still match. Any other name yields Unknown.
			if (value == "EXCEL")
				connectionDatabaseType = DatabaseKind.Excel;
			else if (value == "TEXT")
				connectionDatabaseType = DatabaseKind.Text;
			else if (value == "PARADOX")
				connectionDatabaseType = DatabaseKind.Paradox;
			else if (value == "DBASE")
				connectionDatabaseType = DatabaseKind.Dbf;
			else if (value == "ACCESS")
				connectionDatabaseType = DatabaseKind.Access;
			else if (value == "MYSQL")
				connectionDatabaseType = DatabaseKind.MySql;
			else if (value == "MICROSOFT SQL SERVER")
				connectionDatabaseType = DatabaseKind.SqlServer;
			else if (value == "ORACLE")
				connectionDatabaseType = DatabaseKind.Oracle;
			else if (value == "POSTGRESQL")
				connectionDatabaseType = DatabaseKind.PostgreSql;
			else if (value.IndexOf("FIREBIRD", System.StringComparison.OrdinalIgnoreCase) > -1 || value.IndexOf("INTERBASE", System.StringComparison.OrdinalIgnoreCase) > -1)
				connectionDatabaseType = DatabaseKind.InterBase;
			else if (value.IndexOf("DB2", System.StringComparison.OrdinalIgnoreCase) > -1)
				connectionDatabaseType = DatabaseKind.Db2;
			else
				connectionDatabaseType = DatabaseKind.Unknown;
			return connectionDatabaseType;
		}

		public static char[] GetIdentifierQuotes(DatabaseKind dbType) {
			// Only MySQL gets backticks. Every other kind, Unknown included, gets double quotes,
			// returned as the same opening and closing character.
			char quote = dbType == DatabaseKind.MySql ? '`' : '"';
			return new char[] { quote, quote };
		}
	}
}
