/*
 * Dimension strings the Sheets API accepts: rows or columns.
 */
namespace Devart.SytaTor.DataExportImport
{
    internal class GoogleMajorDimension
    { 
        public const string Rows = "ROWS";
        public const string Columns = "COLUMNS";

    }
}
