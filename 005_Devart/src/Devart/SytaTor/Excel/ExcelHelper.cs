using System;
using System.Drawing;
using System.Globalization;
using System.Text;

namespace Devart.SytaTor.Excel
{
	/// <summary>
	/// Cell coordinates of a worksheet: a zero-based point (X the column, Y the row) and its A1 name ("A1" is 0,0;
	/// "B3" is 1,2). The sheet's size limits the names: 256 columns and 65536 rows in an XLS sheet, 16384 columns and
	/// 1048576 rows in an XLSX sheet.
	/// </summary>
	internal static class ExcelHelper
	{
		private const int XlsColumns = 256, XlsRows = 65536, XlsxColumns = 16384, XlsxRows = 1048576;

		/// <summary>The A1 name of a cell.</summary>
		/// <exception cref="ArgumentException">The point lies outside the sheet.</exception>
		public static string PointToExcelCoordinate(Point point, bool isXlsx = true)
		{
			CheckBounds(point, isXlsx);
			return GetColumnName(point.X) + (point.Y + 1).ToString(CultureInfo.InvariantCulture);
		}

		/// <summary>The point of an A1 cell name (letters and digits, any case, spaces around it ignored).</summary>
		/// <exception cref="ArgumentException">The text is no cell name, or the cell lies outside the sheet.</exception>
		public static Point ExcelCoordinateToPoint(string coordinate, bool isXlsx)
		{
			string text = (coordinate ?? string.Empty).Trim().ToUpperInvariant();
			int i = 0, column = 0, row = 0;
			while (i < text.Length && text[i] >= 'A' && text[i] <= 'Z')
			{
				column = column * 26 + (text[i] - 'A' + 1);
				if (column > XlsxColumns)
					throw new ArgumentException("Invalid cell name: " + coordinate, nameof(coordinate));
				i++;
			}
			int digits = i;
			while (i < text.Length && char.IsDigit(text[i]))
			{
				row = row * 10 + (text[i] - '0');
				if (row > XlsxRows)
					throw new ArgumentException("Invalid cell name: " + coordinate, nameof(coordinate));
				i++;
			}
			if (digits == 0 || i == digits || i != text.Length || row == 0)
				throw new ArgumentException("Invalid cell name: " + coordinate, nameof(coordinate));
			var point = new Point(column - 1, row - 1);
			CheckBounds(point, isXlsx);
			return point;
		}

		/// <summary>The cells of an A1 range ("A1:C5", or one cell "B2"): X, Y the first column and row, Width and Height
		/// the counts of columns and rows ("A1:C5" is 0, 0, 3, 5).</summary>
		/// <exception cref="ArgumentException">A corner is no cell name, or lies outside the sheet.</exception>
		public static Rectangle ParseExcelRange(string range, bool isXlsx)
		{
			string[] corners = (range ?? string.Empty).Split(':');
			Point first = ExcelCoordinateToPoint(corners[0], isXlsx);
			Point last = corners.Length > 1 ? ExcelCoordinateToPoint(corners[1], isXlsx) : first;
			return Rectangle.FromLTRB(Math.Min(first.X, last.X), Math.Min(first.Y, last.Y), Math.Max(first.X, last.X) + 1, Math.Max(first.Y, last.Y) + 1);
		}

		/// <summary>The names of the first columns: A, B, ..., Z, AA ...</summary>
		public static string[] GetExcelColumnNames(int count)
		{
			var names = new string[count];
			for (int i = 0; i < count; i++)
				names[i] = GetColumnName(i);
			return names;
		}

		private static string GetColumnName(int index)
		{
			var name = new StringBuilder();
			for (int n = index + 1; n > 0; n = (n - 1) / 26)
				name.Insert(0, (char)('A' + (n - 1) % 26));
			return name.ToString();
		}

		private static void CheckBounds(Point point, bool isXlsx)
		{
			if (point.X < 0 || point.Y < 0 || point.X >= (isXlsx ? XlsxColumns : XlsColumns) || point.Y >= (isXlsx ? XlsxRows : XlsRows))
				throw new ArgumentException("The cell lies outside the sheet.", nameof(point));
		}
	}
}
