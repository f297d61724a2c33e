/*
 * Builds a Sheets API request that appends the given number of empty columns to the end of one
 * sheet.
 */
using Google.Apis.Sheets.v4.Data;

namespace Devart.SytaTor.DataExportImport
{
    internal class AddColumnsRequest :
        AddDimensionRequestBase
    {
        public AddColumnsRequest(
            int sheetId,
            int columnsCount)
            : base(
                sheetId,
                columnsCount,
                dimension: GoogleMajorDimension.Columns)
        {
        }
    }
}
