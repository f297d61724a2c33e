/*
 * Builds Google Sheets API batch requests that append a given number of rows or columns to the
 * sheet with a given id. The two subclasses only fix the dimension name. SpreadsheetInfo carries a
 * spreadsheet's title together with its sheet properties keyed by an integer.
 */
using Google.Apis.Sheets.v4.Data;

namespace DataImportWizards
{
    internal class AppendDimensionRequestBase : Request
    {
        /// <summary>
        /// Fills the inherited AppendDimension member, so each instance is a Request carrying just
        /// this one append operation. The dimension string is passed through unchecked.
        /// </summary>
        public AppendDimensionRequestBase(int sheetId, int length, string DimensionType)
        {
            AppendDimension = new AppendDimensionRequest
            {
                Dimension = DimensionType,
                SheetId = sheetId,
                Length = length
            };
        }
    }
    
    internal class AppendRowsRequest : AppendDimensionRequestBase
    {
        public AppendRowsRequest(int sheetId, int length)
            : base(sheetId, length, "ROWS")
        {
        }
    }
    
    internal class AppendColumnsRequest : AppendDimensionRequestBase
    {
        public AppendColumnsRequest (int sheetId, int length)
            : base(sheetId, length, "COLUMNS")
        {
        }
    }

    internal class SpreadsheetInfo
    {
        public SpreadsheetInfo(string title, System.Collections.Generic.Dictionary<int, SheetProperties> properties)
        {
            Title = title;
            // The dictionary passed in is stored as is, so the read-only view still reflects any
            // later changes the caller makes to it.
            SheetProperties = properties;
        }

        public string Title { get; }

        public System.Collections.Generic.IReadOnlyDictionary<int, SheetProperties> SheetProperties
        {
            get;
        }
    }
}
