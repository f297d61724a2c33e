/*
 * Collects column definitions for a worksheet, sizing each column from the width its header text
 * measures in a given font.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Drawing;

namespace Devart.SytaTor.DataExport.Excel2007
{
	class ExcelColumns
	{
		public ExcelColumns()
		{
			Columns = new Columns();
		}

		public Columns Columns { get; private set; }

		public void Add(string name, uint index, System.Drawing.Font font)
		{
			Column column = new Column();
			column.CustomWidth = true;
			// Widths under 16 are raised to 16.
			column.Width = Math.Max(16, MeasureString(name, font));
			// Min and Max are one-based, so index 0 describes column 1 only.
			column.Min = column.Max = index + 1;
			column.BestFit = true;
			Columns.AppendChild(column);
		}

		public void Clear() //clears all cols in collection
		{
			Columns.RemoveAllChildren();
		}

		static double MeasureString(string text, System.Drawing.Font font)
		{
			using (var image = new Bitmap(1, 1))
			using (var graphics = Graphics.FromImage(image))
			{
				var measuringSize = graphics.MeasureString(text, font, int.MaxValue, StringFormat.GenericTypographic);
				// Pixels become character units and are then doubled: 70 px gives 70/7*256-18 =
				// 2542, /256 = 9.93, +0.2 = 10.13, times 2 = 20.26.
				double value = (double)Math.Round((decimal)(((double)measuringSize.Width / 7 * 256 - 18) / 256) + 0.2m, 2);
				return value * 2;
			}
		}
	}
}
