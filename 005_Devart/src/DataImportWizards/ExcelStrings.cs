/*
 * Holds shared constants for the Excel writer: the stream names used inside the compound file, a
 * chunk size, caption and part label formats, and the string keys and name formats for table
 * fonts, fills, borders and header or footer cell formats.
 */
namespace DataImportWizards
{
    internal static class ExcelStrings
    {
        public static int StreamChunkSize = 1024 * 8;
        public static string WorkbookStreamName = "Workbook";
        /// <summary>
        /// Both summary stream names begin with the character 0x05, the prefix that OLE property
        /// set streams carry in a compound file.
        /// </summary>
        public static string SummaryInformationStreamName = "\x5" + "SummaryInformation";
        public static string DocumentSummaryStreamName = "\x5" + "DocumentSummaryInformation";
        public static string CaptionLabel = "Caption";
        public static string PartLabelFormat = "Part {0}";
        public static string TableFontKey = "TableFont";
        public static string TableAltFontKey = "TableAltFont";
        public static string TableCaptionFontKey = "TableCaptionFont";		
        public static string TableOddRowsFillKey = "TableOddRowsFill";
        public static string TableEvenRowsFillKey = "TableEvenRowsFill";
        public static string TableHeaderFillKey = "TableHeaderFill";
        public static string HeaderFooterFillKey = "HeaderFooterFill";
        public static string TableHeaderBorderKey = "TableHeaderBorder";
        public static string TableLeftRowBorderKey = "TableLeftRowBorder";
        public static string TableRightRowBorderKey = "TableRightRowBorder";
        public static string TableRowBorderKey = "TableRowBorder";
        public static string XfHeaderKey = "XfHeader";
        public static string XfFooterKey = "XfFooter";
        public static string HeaderKey = "Header";
        /// <summary>
        /// These formats take one argument through string.Format, so "Column{0}" with 3 gives
        /// "Column3".
        /// </summary>
        public static string ColumnNameFormat = "Column{0}";
        public static string ColumnAltNameFormat = "ColumnAlt{0}";
    }
}
