/*
 * Converts sizes between user units and PDF points, using 72 points per inch and 25.4 millimetres
 * per inch; Dot values are already points and pass through unchanged. Any other unit throws
 * NotSupportedException. For example, 10 mm gives about 28.35 points, and centimetres are first
 * multiplied by 10 to get millimetres.
 */
using System;
using Devart.SytaTor.DataExport.Pdf;

namespace DataImportWizards
{
	internal class PdfUnitConverter
	{
		public static float ToPoints(PdfSizeUnit unit, float value)
		{
			switch (unit)
			{
			case PdfSizeUnit.Inch:
				return value * 72f;
			case PdfSizeUnit.Millimeter:
				return (float)((double)value / 25.4 * 72.0);
			case PdfSizeUnit.Centimeter:
				return (float)((double)(value * 10f) / 25.4 * 72.0);
			case PdfSizeUnit.Dot:
				return value;
			default:
				throw new NotSupportedException();
			}
		}

		public static float FromPoints(PdfSizeUnit unit, float value)
		{
			switch (unit)
			{
			case PdfSizeUnit.Inch:
				return value / 72f;
			case PdfSizeUnit.Millimeter:
				return (float)((double)(value / 72f) * 25.4);
			case PdfSizeUnit.Centimeter:
				return (float)((double)(value / 72f) * 25.4) / 10f;
			case PdfSizeUnit.Dot:
				return value;
			default:
				throw new NotSupportedException();
			}
		}
	}
}
