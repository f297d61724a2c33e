/*
 * Keeps a spreadsheet's title and its sheet properties, keyed by integer, and exposes both
 * read-only.
 */
using Google.Apis.Sheets.v4.Data;
using System.Collections.Generic;

namespace Devart.SytaTor.DataExportImport
{
    class SpreadsheetInfo
    {
        private readonly string title;
        private readonly IReadOnlyDictionary<int, SheetProperties> sheetProperties;

        public SpreadsheetInfo(
            string title,
            Dictionary<int, SheetProperties> sheetProperties)
        {
            this.title =
                title;

            // The dictionary is stored by reference, not copied, so later changes by the caller
            // show through SheetProperties.
            this.sheetProperties =
                sheetProperties;
        }

        public string Title { get { return title; } }

        public IReadOnlyDictionary<int, SheetProperties> SheetProperties { get { return sheetProperties;  } }
    }
}
