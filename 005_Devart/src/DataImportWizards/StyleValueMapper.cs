/*
 * Converts the export layer's alignment and line-style values and System.Drawing colors into Open
 * XML spreadsheet values. The registries call ToOpenXmlHexColor for font and fill colors. Any
 * value with no mapping throws ArgumentException rather than choosing a default.
 */
using System.Drawing;
using DocumentFormat.OpenXml;
using Devart.SytaTor.DataExport;
using SS = DocumentFormat.OpenXml.Spreadsheet;
using LineStyles = Devart.SytaTor.DataExport.Excel.LineStyles;

namespace DataImportWizards
{
	internal static class StyleValueMapper
	{
		public static SS.VerticalAlignmentValues ToOpenXmlVerticalAlignment(VerticalAlignment alignment)
		{
			// Only Center, Top and Bottom are mapped; any other value falls through to the
			// exception.
			switch (alignment) {
				case VerticalAlignment.Center:
				    return SS.VerticalAlignmentValues.Center;

				case VerticalAlignment.Top:
				    return SS.VerticalAlignmentValues.Top;

				case VerticalAlignment.Bottom:
					return SS.VerticalAlignmentValues.Bottom;
			}

			throw new System.ArgumentException("Invalid alignment value.");
		}

		public static SS.HorizontalAlignmentValues ToOpenXmlHorizontalAlignment(HorizontalAlignment alignment)
		{
			// Only Center, Left and Right are mapped; other values reach the throw.
			switch (alignment) {
				case HorizontalAlignment.Center:
				    return SS.HorizontalAlignmentValues.Center;

				case HorizontalAlignment.Left:
				    return SS.HorizontalAlignmentValues.Left;

				case HorizontalAlignment.Right:
					return SS.HorizontalAlignmentValues.Right;
			}

			throw new System.ArgumentException("Invalid alignment value.");
		}

		public static SS.BorderStyleValues ToOpenXmlBorderStyle(LineStyles lineStyle)
		{
			// The seven listed line styles map one-to-one by name; any other style throws.
			if (lineStyle == LineStyles.Thin) {
				return SS.BorderStyleValues.Thin;
			} else if (lineStyle == LineStyles.Thick) {
				return SS.BorderStyleValues.Thick;
			} else if (lineStyle == LineStyles.Hair) {
				return SS.BorderStyleValues.Hair;
			} else if (lineStyle == LineStyles.Dashed) {
				return SS.BorderStyleValues.Dashed;
			} else if (lineStyle == LineStyles.Dotted) {
				return SS.BorderStyleValues.Dotted;
			} else if (lineStyle == LineStyles.Double) {
				return SS.BorderStyleValues.Double;
			} else if (lineStyle == LineStyles.Medium) {
				return SS.BorderStyleValues.Medium;
			} else {
				throw new System.ArgumentException("Unknown line style.");
			}
		}

		public static HexBinaryValue ToOpenXmlHexColor(Color color)
		{
			// The color becomes eight hex digits in ARGB order: Color.Red (A 255, R 255, G 0, B 0)
			// gives "ffff0000", which ToUpper turns into "FFFF0000".
			return HexBinaryValue.FromString(string.Format("{0:x2}{1:x2}{2:x2}{3:x2}", color.A, color.R, color.G, color.B).ToUpper());
		}
	}
}
