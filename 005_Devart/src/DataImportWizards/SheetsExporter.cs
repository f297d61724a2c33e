/*
 * Writes exported rows into one sheet of a Google spreadsheet, in batches. BeginExport reads the
 * target sheet's title and grid size, turns Options.StartCell into a point and can queue a header
 * row of column names. RowExport formats each value with its column's format string and the null,
 * true/false and binary settings, then queues the row. The BatchBuffer, created with a size of
 * 1000, raises BatchReady, and on the final Flush each batch is written at _position, after the
 * sheet grid is grown if the block would run past it. _position then moves down by the batch
 * height, and totalRowsCount adds up the rows the API reports as updated.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using Devart.SytaTor.DataExport;
using Devart.SytaTor.DataExport.Common;
using Devart.SytaTor.DataExport.GoogleSheets;
using Devart.SytaTor.DataExportImport;
using System.Globalization;
using Devart.SytaTor.Excel;
using Google;
using Google.Apis.Sheets.v4;

namespace DataImportWizards
{
	internal class SheetsExporter : ExportBase<SheetsExportOptions>
	{
		private readonly BatchBuffer<IList<object>> outputBlockFlusher = new BatchBuffer<IList<object>>(1000);

		private int totalRowsCount;
		private readonly CancellationToken asyncCancellationToken;
		private SheetsService sheetsService;
		private Point _position;
		private string _sheetTitle;
		/// <summary>
		/// Despite its name, this holds the last column index (X) and the last row index (Y) of the
		/// sheet grid, each a count minus one.
		/// </summary>
		private Point _maxColumn;

		private GoogleSheetsAdapter service = new GoogleSheetsAdapter();

		public SheetsExporter()
		{
			outputBlockFlusher.BatchReady += OutputBlockFlusher_ItemsFlushed;
		}

		public CancellationToken GetCancellationToken()
		{
			return asyncCancellationToken;
		}

		public GoogleSheetsAdapter GetClient()
		{
			return service;
		}

		public void SetClient(GoogleSheetsAdapter value)
		{
			service = value;
		}

		protected override void BeginExport()
		{
			totalRowsCount = 0;

			sheetsService = GetClient().GetSheetsServiceAsync(asyncCancellationToken).Result;

			var sheetInfo = GetClient().GetSpreadsheetInfoAsync(asyncCancellationToken).Result.SheetProperties[Options.SheetId];
			_sheetTitle = sheetInfo.Title;

			// A missing column or row count is treated as 1, which gives a last index of 0 below.
			var columnsCount = sheetInfo.GridProperties.ColumnCount ?? 1;
			var rowCount = sheetInfo.GridProperties.RowCount ?? 1;

			_maxColumn = new Point(columnsCount - 1, rowCount - 1);
			_position = ExcelHelper.ExcelCoordinateToPoint(Options.StartCell, true);

			// The header row goes through the same buffer as the data, so it is written at the
			// start cell above the first data row.
			if (Options.AppendHeaders)
				outputBlockFlusher.Add(MetaData.Select(columnInfo => columnInfo.ColumnName).ToList<object>());
		}

		protected override void RowExport(object[] values)
		{
			for (var i = 0; i < values.Length; i++)
			{
				var dataColumnMapping = MetaData[MetaData[i]];
				var columnProviderType = Columns.ResolveFormatString(dataColumnMapping);

				var value = ExportHelpers.Format(values[i], columnProviderType, CultureInfo,
					Columns.Options.NullText, Columns.Options.GetTrueText(), Columns.Options.GetFalseText(), Columns.Options.BinaryEncoding);
				// values is overwritten in place with the formatted results, and that same array
				// is the one that gets queued.
				values[i] = value;
			}
			outputBlockFlusher.Add(values);
		}

		protected override void EndExport()
		{
			base.EndExport();
			// The last partial batch is written only by this Flush, which runs after
			// base.EndExport.
			outputBlockFlusher.Flush();
		}

		protected override int GetExportedRowsCount()
		{
			return totalRowsCount;
		}

		private void EnsureGridSizeEnough(Point bottomRightCorner)
		{
			// Example: with _maxColumn at (9, 99) and a corner at (11, 50), the block needs 2 more
			// columns and 0 more rows. The sheet is extended by exactly that, and _maxColumn
			// becomes (11, 99).
			if (bottomRightCorner.X <= _maxColumn.X && bottomRightCorner.Y <= _maxColumn.Y)
				return;

			var additionalColumns = Math.Max(bottomRightCorner.X - _maxColumn.X, 0);
			var additionalRows = Math.Max(bottomRightCorner.Y - _maxColumn.Y, 0);

			GoogleSheetsUtils.ExtendSheet(sheetsService, Options.SpreadsheetId, Options.SheetId, additionalRows, additionalColumns);

			_maxColumn = new Point(_maxColumn.X + additionalColumns, _maxColumn.Y + additionalRows);
		}

		private void OutputBlockFlusher_ItemsFlushed(object sender, IList<object>[] e)
		{
			if (e.Length == 0)
				return;

			try
			{
				WriteBlockData(e);
			}
			catch (GoogleApiException ex) when (ex.Error.Code == 429)
			{
				System.Threading.Thread.Sleep(100000);
				WriteBlockData(e);
			}
		}

		private void WriteBlockData(IList<object>[] values)
		{
			var fromPoint = _position;
			// Example: for 3 rows whose longest row has 4 values, starting at (0, 5), the block
			// spans (0, 5) to (3, 7).
			var toPoint = new Point(fromPoint.X + (values.Max(value => value.Count) - 1), fromPoint.Y + values.Length - 1);
			EnsureGridSizeEnough(toPoint);
			var result = GoogleSheetsUtils.UpdateValues(sheetsService, Options.SpreadsheetId, _sheetTitle, fromPoint, toPoint, values.ToList());
			// If UpdatedRows is null, nothing is added.
			totalRowsCount += result.UpdatedRows.GetValueOrDefault();
			// The next batch starts right below this one, in the same start column.
			_position = new Point(fromPoint.X, fromPoint.Y + values.Length);
		}
	}
}
