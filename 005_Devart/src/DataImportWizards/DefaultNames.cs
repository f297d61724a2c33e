/*
 * Public, mutable static defaults: a buffer size of 8192, plus fixed names for workbook, caption,
 * table, header and footer items.
 */
namespace DataImportWizards {
	internal class DefaultNames {
		public static int bufferSize = 8192;

		public static string WorkbookName = "Workbook";
		public static string CaptionName = "Caption";
		/// <summary>
		/// Each format string takes one argument: string.Format(ColumnNameFormat, 3) gives
		/// "Column3", and PartNameFormat with 2 gives "Part 2".
		/// </summary>
		public static string PartNameFormat = "Part {0}";
		public static string TableName = "Table";
		public static string AlternateTableName = "TableAlt";
		public static string TableCaptionName = "TableCaption";
		public static string XfHeaderName = "XfHeader";
		public static string XfFooterName = "XfFooter";
		public static string HeaderName = "Header";
		public static string ColumnNameFormat = "Column{0}";
		public static string AlternateColumnNameFormat = "ColumnAlt{0}";
	}
}
