/*
 * The fourteen standard PostScript Type 1 fonts that a PDF export can reference by name.
 */
namespace Devart.SytaTor.DataExport.Pdf
{
	internal enum PostScriptType1Font
	{
		Courier,
		CourierOblique,
		CourierBold,
		CourierBoldOblique,
		Helvetica,
		HelveticaOblique,
		HelveticaBold,
		HelveticaBoldOblique,
		TimesRoman,
		TimesItalic,
		TimesBold,
		TimesBoldItalic,
		Symbol,
		ZapfDingbats
	}
}
