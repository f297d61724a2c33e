/*
 * WPF converters that show an element while the bound booleans are false and hide it otherwise.
 * Both convert one way only; ConvertBack throws.
 */
using System;
using System.Windows.Data;
using System.Windows.Controls;
using System.Windows;

namespace Devart.Shell.DocumentHistory.View
{
	using Visibility = System.Windows.Visibility;

	internal class ReverseBooleanToVisibilityConverter : IValueConverter
	{
		#region IValueConverter Members

		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// True gives Hidden, not Collapsed, so the element keeps its layout space. A
			// non-boolean value makes the cast throw.
			return (bool)value ? Visibility.Hidden : Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}

	internal class ReverseBooleanToVisibilityMultiConverter : IMultiValueConverter
	{
		#region IValueConverter Members

		/// <summary>
		/// Values that are not booleans are ignored. Any true value hides the element, and an empty
		/// array or all false values give Visible.
		/// </summary>
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			bool visibility = false;
			foreach (var value in values)
			{
				if (value is bool)
				{
					visibility |= (bool)value;
				}
			}

			return visibility ? Visibility.Hidden : Visibility.Visible;
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}

		#endregion
	}
}
