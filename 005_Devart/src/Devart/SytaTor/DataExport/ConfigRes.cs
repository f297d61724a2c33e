/*
 * Holds shared constants for data export: the column names read from a schema table, and portrait
 * page sizes given in millimetres as width by height.
 */
using Devart.Shell.Common;
using System.Drawing;

namespace Devart.SytaTor.DataExport
{
	internal class ConfigRes
  {
    public static readonly string SchemaTableNumericScale = "NumericScale";
    public static readonly string SchemaTableNumericPrecision = "NumericPrecision";
    public static readonly string SchemaTableColumnName = "ColumnName";
    public static readonly string SchemaTableColumnSize = "ColumnSize";
    public static readonly string SchemaTableDataType = "DataType";
    public static readonly string SchemaTableProviderDataType = "ProviderSpecificDataType";

    public static SizeF A4 = new SizeF(210, 297);
    public static SizeF A3 = new SizeF(297, 420);
    /// <summary>
    /// Executive, Legal and Letter are inch-based sizes written in millimetres; for example, Letter
    /// is 8.5 × 11 in, which is 215.9 × 279.4 mm.
    /// </summary>
    public static SizeF Executive = new SizeF(184.15f, 266.7f);
    public static SizeF Legal = new SizeF(215.9f, 355.6f);
    public static SizeF Letter = new SizeF(215.9f, 279.4f);
  }
}
