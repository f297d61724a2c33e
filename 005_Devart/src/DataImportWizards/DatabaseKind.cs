namespace DataImportWizards
{
	/// <summary>
	/// The database behind an ODBC connection, as DatabaseDetector tells it from the driver; it chooses the identifier
	/// quotes and the SQL dialect of the ODBC export.
	/// </summary>
	public enum DatabaseKind
	{
		Unknown,
		SqlServer,
		Oracle,
		MySql,
		PostgreSql,
		Db2,
		InterBase,
		Access,
		Excel,
		Dbf,
		Paradox,
		Text
	}
}
