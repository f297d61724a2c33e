/*
 * Lazily creates and caches a Google Sheets service and the metadata of one spreadsheet, then
 * returns that spreadsheet's sheets as key/title pairs. GetSheetNames goes through
 * GetSpreadsheetInfoAsync, which first makes sure the service exists and then fetches info for
 * DocumentId. Assigning a different DocumentId drops only the cached info, so the next call
 * refetches it with the same service.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Devart.SytaTor.DataExportImport;
using Google.Apis.Sheets.v4;
using System.Linq;

namespace Devart.SytaTor.DataExport.GoogleSheets
{
	internal class GoogleSheetsAdapter
	{
		public string DocumentId
		{
			get => _documentId;
			set
			{
				if (string.Equals(_documentId, value))
					return;
				_documentId = value;
				_spreadsheetInfo = null;
			}
		}

		public async Task<SheetsService> GetSheetsServiceAsync(CancellationToken token)
		{
			if (_service == null)
				_service = await GoogleSheetsUtils.GetGoogleSheetsServiceAsync(false, token).ConfigureAwait(false);
			return _service;
		}

		public async Task<SpreadsheetInfo> GetSpreadsheetInfoAsync(CancellationToken token)
		{
			if (_spreadsheetInfo == null)
			{
				// The result is not used directly: this call fills _service, which the next line
				// reads.
				await GetSheetsServiceAsync(token).ConfigureAwait(false);
				_spreadsheetInfo = await GoogleSheetsUtils.GetSheetsInfoAsync(_service, DocumentId, token).ConfigureAwait(false);
			}
			return _spreadsheetInfo;
		}

		public async Task<IList<KeyValuePair<int, string>>> GetSheetNames(CancellationToken token)
		{
			var spreadsheetInfo = await GetSpreadsheetInfoAsync(token).ConfigureAwait(false);
			// Keys are taken from the SheetProperties keys, not from list positions.
			return spreadsheetInfo.SheetProperties.Select(sheetInfo => new KeyValuePair<int, string>(sheetInfo.Key, sheetInfo.Value.Title)).ToArray();
		}

		private SheetsService _service;
		private SpreadsheetInfo _spreadsheetInfo;
		private string _documentId;
	}
}
