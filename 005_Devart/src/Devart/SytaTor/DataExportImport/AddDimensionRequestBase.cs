/*
 * Wraps an AppendDimensionRequest in a Sheets batch Request, so each subclass only fixes the
 * dimension string while passing sheet id and count.
 */
using Google.Apis.Sheets.v4.Data;

namespace Devart.SytaTor.DataExportImport
{
    internal class AddDimensionRequestBase :
        Request
    {
        public AddDimensionRequestBase(
            int sheetId,
            int length,
            string dimension)
        {
            // Only AppendDimension is set, so the request performs just an append of length rows
            // or columns.
            AppendDimension =
                new AppendDimensionRequest
                {
                    Dimension = dimension,
                    SheetId = sheetId,
                    Length = length
                };
        }
    }
}
