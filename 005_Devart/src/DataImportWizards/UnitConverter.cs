/*
 * Converts lengths between an ExcelSizeUnit and inches; any unit outside the three handled cases
 * yields 0.
 */
using Devart.SytaTor.DataExport.Excel;

namespace DataImportWizards
{
	internal class UnitConverter
	{
		public static double ToInches(ExcelSizeUnit unit, double value)
		{
			switch (unit)
			{
				case ExcelSizeUnit.Inch:	
					return value;
				case ExcelSizeUnit.Millimeter:
					return value / 25.4;
				case ExcelSizeUnit.Centimeter:
						return value * 10.0 / 25.4;
			}
			return 0;
		}

		public static double FromInches(ExcelSizeUnit unit, double value)
		{
			switch (unit)
			{
				case ExcelSizeUnit.Inch:
					return value;
				case ExcelSizeUnit.Millimeter:
					// Truncates toward zero, so 1.5 inches gives 38.1 and then 38 millimetres.
					return (int)(value * 25.4);
				case ExcelSizeUnit.Centimeter:
					return value * 25.4 / 10.0;
			}
			return 0;
		}
		
	}
}
