/*
 * Takes a fixed 32 off a bound width for a title. For example, 200 becomes 168; non-double values
 * leave the target as it is.
 */
using System;
using System.Windows.Data;

namespace Devart.Shell.DocumentHistory.View
{
	internal class TitleWidthConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value == null || !(value is double))
			{
				return Binding.DoNothing;
			}


			return (double)value - 32;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return Binding.DoNothing;
		}

		#endregion
	}

}
