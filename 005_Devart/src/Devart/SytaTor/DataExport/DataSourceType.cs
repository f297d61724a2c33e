/*
 * Lists the kinds of source an export can read rows from.
 */
namespace Devart.SytaTor.DataExport
{
	internal enum DataSourceType
	{
		DataTable,
		DbTable,
		TableName,
		Query
	}
}
