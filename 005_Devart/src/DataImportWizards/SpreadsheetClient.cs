/*
 * Keeps, per instance, an authorized SheetsService and the loaded info of one spreadsheet, so
 * repeated lookups reuse them. Setting a different spreadsheet ID drops the cached info. The next
 * GetSpreadsheetAsync call then reloads it through the cached service, and GetSheetListAsync
 * builds on that call to return each sheet's key and title.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Sheets.v4;

namespace DataImportWizards
{
	internal class SpreadsheetClient
	{
		private string spreadsheetId;
		private SpreadsheetInfo spreadsheetInfo;
		private SheetsService service;

		public string GetSpreadsheetId()
		{
			return spreadsheetId;
		}

		public void SetSpreadsheetId(string value)
		{
			// Setting the same ID keeps the cached info. string.Equals also treats two nulls as
			// equal.
			if (string.Equals(spreadsheetId, value))
			{
				return;
			}
			spreadsheetId = value;
			spreadsheetInfo = null;
		}

		public async Task<SheetsService> GetSheetsServiceAsync(CancellationToken token)
		{
			// The service is created on the first call and then reused for the life of this
			// instance.
			if (service == null)
			{
				service = await SheetsHelper.GetAuthorizedSheetsServiceAsync(false, token).ConfigureAwait(false);
			}
			return service;
		}

		public async Task<SpreadsheetInfo> GetSpreadsheetAsync(CancellationToken token)
		{
			if (spreadsheetInfo == null)
			{
				var serviceTask = GetSheetsServiceAsync(token).ConfigureAwait(false);
				spreadsheetInfo = await SheetsHelper.LoadSpreadsheetAsync(await serviceTask, GetSpreadsheetId(), token).ConfigureAwait(false);
			}
			return spreadsheetInfo;
		}

		public async Task<IList<KeyValuePair<int, string>>> GetSheetListAsync(CancellationToken token)
		{
			var spreadsheetInfo = await GetSpreadsheetAsync(token).ConfigureAwait(false);
			return spreadsheetInfo.SheetProperties().Select(sheetInfo => new KeyValuePair<int, string>(sheetInfo.Key, sheetInfo.Value.Title)).ToArray();
		}
	}
}
