/*
 * Lists database and file source kinds, with Unknown as zero, the default.
 */
namespace Devart.SytaTor.ExportImport.Odbc
{
	internal enum OdbcProviderType
	{
		Unknown = 0,
		MySql = 1,
		MsSql = 2,
		Paradox = 3,
		Dbase = 4,
		Access = 5,
		Excel = 6,
		TextCsv = 7,
		Oracle = 8,
		Interbase = 9,
		PostgreSQL = 10,
		Db2 = 11,
    }
}
