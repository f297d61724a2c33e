/*
 * Builds a Sheets API request that appends the given number of empty rows to the end of one sheet.
 */
using Google.Apis.Sheets.v4.Data;

namespace Devart.SytaTor.DataExportImport
{
    internal class AddRowsRequest :
        AddDimensionRequestBase
    {
        public AddRowsRequest(
            int sheetId,
            int rowsCount)
            : base(
                sheetId,
                rowsCount,
                dimension: GoogleMajorDimension.Rows)
        {
        }
    }
}
