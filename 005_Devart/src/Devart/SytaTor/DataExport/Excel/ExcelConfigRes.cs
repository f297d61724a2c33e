
/*
 * Holds shared names and sizes for writing Excel workbooks: a BIFF size limit, the compound-file
 * stream names, and string keys and format patterns for captions, fonts, fills, borders and
 * per-column cell formats.
 */
namespace Devart.SytaTor.DataExport.Excel
{
	internal static class ExcelConfigRes 
	{
		public static int BiffMaxSize = 0x2000;	//8 * 1024

		public static string WorkbookStream = "Workbook";
		/// <summary>
		/// Both property-set stream names start with the control character U+0005, which is part of
		/// the stream name itself and must be kept.
		/// </summary>
		public static string SummaryInformation = "\u0005SummaryInformation";		
		public static string DocumentSummaryInformation = "\u0005DocumentSummaryInformation";		

		public static string XfCaption = "Caption";

		/// <summary>
		/// This is a format pattern, so formatting it with 3 gives "Part 3"; ColXfFormat and
		/// ColAltXfFormat work the same way and give "Column3" and "ColumnAlt3".
		/// </summary>
		public static string SheetNameFormat = "Part {0}";		

		public static string TableFont = "TableFont";
		public static string TableAltFont = "TableAltFont";

		public static string TableCaptionFont = "TableCaptionFont";

		public static string TableOddRowsFill = "TableOddRowsFill";
		public static string TableEvenRowsFill = "TableEvenRowsFill";
		public static string TableHeaderFill = "TableHeaderFill";
		public static string HeaderFooterFill = "HeaderFooterFill";

		public static string TableHeaderBorder = "TableHeaderBorder";
		public static string TableLeftRowBorder = "TableLeftRowBorder";
		public static string TableRightRowBorder = "TableRightRowBorder";
		public static string TableRowBorder = "TableRowBorder";

		public static string XfHeader = "XfHeader";
		public static string XfFooter = "XfFooter";

		public static string HeaderFont = "Header";
		public static string ColXfFormat = "Column{0}";
		public static string ColAltXfFormat = "ColumnAlt{0}";		
	}
}
