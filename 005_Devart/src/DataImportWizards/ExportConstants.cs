/*
 * Holds shared constants for data export: keys matching the column names of an ADO.NET schema
 * table, and paper sizes given as width, then height.
 */
using System.Drawing;

namespace DataImportWizards
{
	internal class ExportConstants
	{
		public static readonly string NumericScale = "NumericScale";
		public static readonly string NumericPrecision = "NumericPrecision";
		public static readonly string ColumnName = "ColumnName";
		public static readonly string ColumnSize = "ColumnSize";
		public static readonly string DataType = "DataType";
		public static readonly string ProviderSpecificDataType = "ProviderSpecificDataType";

		/// <summary>
		/// A4 and A3 match the ISO sizes in millimetres, so the other sizes presumably use the same
		/// unit.
		/// </summary>
		public static SizeF A4Size = new SizeF(210, 297);
		public static SizeF A3Size = new SizeF(297, 420);
		public static SizeF B5Size = new SizeF(184.15f, 266.69998f);
		public static SizeF LegalSize = new SizeF(215.9f, 355.6f);
		public static SizeF LetterSize = new SizeF(215.9f, 279.4f);
	}
}
