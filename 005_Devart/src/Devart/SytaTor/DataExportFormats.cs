/*
 * Writes the default per-type export formats into an option group, setting each under a key that
 * matches a DataExportOptionGroup property name. The currency format is built from the original
 * culture's currency symbol and its positive-currency pattern. DataExportOptionGroup calls this
 * from its constructor and from SetDefaults.
 */
using System.Globalization;
using Devart.Shell;

namespace Devart.SytaTor
{
	public class DataExportFormats
	{
		public static void FillFormats(IOptionGroup options)
		{
			options.SetValue("FormatInt", DataExportFormats.StringInt);
			options.SetValue("FormatFloat", DataExportFormats.StringFloat);
			string currencyFormat = DataExportFormats.StringCurrency;
			NumberFormatInfo numberFormat = ServiceManager.OriginalCulture.NumberFormat;
			DateTimeFormatInfo dateTimeFormat = ServiceManager.OriginalCulture.DateTimeFormat;
			string quotedSymbol = "'" + numberFormat.CurrencySymbol + "'";
			// Patterns 0 to 3 put the quoted symbol before, after, before with a space, or after
			// with a space. Symbol $ with pattern 0 gives '$'# ##0.00. Any other pattern leaves
			// the bare number format.
			switch (numberFormat.CurrencyPositivePattern)
			{
			case 0:
				currencyFormat = quotedSymbol + currencyFormat;
				break;
			case 1:
				currencyFormat += quotedSymbol;
				break;
			case 2:
				currencyFormat = quotedSymbol + " " + currencyFormat;
				break;
			case 3:
				currencyFormat = currencyFormat + " " + quotedSymbol;
				break;
			}
			options.SetValue("FormatCurrency", currencyFormat);
			options.SetValue("FormatBool", "true;false");
			options.SetValue("FormatDate", dateTimeFormat.ShortDatePattern);
			options.SetValue("FormatTime", "h:mm");
			// Unlike FormatDate, this uses the current culture rather than the original one.
			options.SetValue("FormatDateTime", DateTimeFormatInfo.CurrentInfo.ShortDatePattern + " " + DateTimeFormatInfo.CurrentInfo.LongTimePattern);
			options.SetValue("FormatString", null);
			options.SetValue("FormatHexString", null);
			options.SetValue("NullText", DataEditorSR.ExportColumnsPage_NullString);
		}

		public const string StringCurrency = "# ##0.00";

		public const string StringFloat = "#0.0##";

		public const string StringInt = "#0";
	}
}
