/*
 * Builds a date-time mask manager whose format info, once the base constructor has run, is
 * replaced by the custom fractional-seconds format info.
 */
using DevExpress.Data.Mask;

using System.Globalization;

namespace Devart.Shell.Controls
{
	public class CustomMaskManager : DateTimeMaskManagerCore
	{
		public CustomMaskManager(string mask, bool isOperatorMask, CultureInfo culture, bool allowNull) : base(mask, isOperatorMask, culture, allowNull)
		{
			fFormatInfo = new CustomDateTimeMaskFormatInfo(mask, fInitialDateTimeFormatInfo);
		}
	}
}
