/*
 * Wraps the Google Sheets API for the import and export code: it obtains an authorized
 * SheetsService, reads spreadsheet metadata and cell values, parses a spreadsheet URL or ID, grows
 * a sheet and writes values into a range. Every read method accepts a null service and then builds
 * a read-only one itself through the OAuth flow, while the write methods require a service from
 * the caller. Sheet IDs returned by URL parsing are the keys of the dictionary built from the
 * metadata, and the cell-based overloads turn points into A1-style text before delegating to the
 * string-range download.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Devart;
using Devart.SytaTor.Excel;
using Devart.Shell;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Sheets.v4;
using Google.Apis.Sheets.v4.Data;
using Google.Apis.Util.Store;
using SpreadsheetsResource = Google.Apis.Sheets.v4.SpreadsheetsResource;

namespace Devart.SytaTor.DataExportImport
{
  internal static class GoogleSheetsUtils
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<SheetsService> GetGoogleSheetsServiceAsync(bool readOnly, CancellationToken cancellationToken)
    {
      var scopes = new[] { SheetsService.Scope.SpreadsheetsReadonly };
      var scopesWrite = new[] { SheetsService.Scope.Spreadsheets };
      var googleClientId = "YOUR_GOOGLE_CLIENT_ID";
      var googleClientSecret = "YOUR_GOOGLE_CLIENT_SECRET";
      // Read and write tokens go to separate folders under the user directory, so a token granted
      // for read-only scope is never reused where write scope is needed.
      string credPath = Path.Combine(ServiceManager.Shell.GetDirectory(ShellDirectoryType.User), readOnly ? ".credentials/sheets.googleapis.read" : ".credentials/sheets.googleapis.write");

      //this credential is cached in the given path
      var credentials = await GoogleWebAuthorizationBroker.AuthorizeAsync(new ClientSecrets { ClientId = googleClientId, ClientSecret = googleClientSecret },
        readOnly ? scopes : scopesWrite, "user", cancellationToken, new FileDataStore(credPath, fullPath: true)).ConfigureAwait(false);

      // The service carries the user credential, so every request built from it is sent as that
      // user.
      return new SheetsService(new BaseClientService.Initializer
      {
        HttpClientInitializer = credentials,
        ApplicationName = ServiceManager.Shell.ApplicationName,
      });
    }

    ///<exception cref="System.ArgumentNullException">Argument is null.</exception>
    ///<exception cref="System.ArgumentException">Argument is empty string</exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<SpreadsheetInfo> GetSheetsInfoAsync(SheetsService sheetsService, string spreadsheetId, CancellationToken cancellationToken)
    {
      Guard.ArgumentNotNullOrEmpty(spreadsheetId, nameof(spreadsheetId));

      // A null service makes each call build a new read-only service, which may start the OAuth
      // authorization if no cached token exists.
      if (sheetsService == null)
        sheetsService = await GetGoogleSheetsServiceAsync(true, cancellationToken);

      var get = await sheetsService.Spreadsheets.Get(spreadsheetId).ExecuteAsync(cancellationToken).ConfigureAwait(false);
      var sheetDict = new Dictionary<int, SheetProperties>(get.Sheets.Count);
      // Keys are the numeric sheet IDs, the same numbers ParseSpreadsheetsUrl extracts from "gid".
      // Dictionary.Add throws on a duplicate ID, and SheetId.Value throws if a sheet has no ID.
      get.Sheets.ForEach(sheet => sheetDict.Add(sheet.Properties.SheetId.Value, sheet.Properties));
      return new SpreadsheetInfo(get.Properties.Title, sheetDict);
    }

    ///<exception cref="System.ArgumentNullException">Any argument is null.</exception>
    ///<exception cref="System.ArgumentException">Any argument is empty string.</exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<IList<IList<object>>> DownloadValuesAsync(SheetsService sheetsService,
      string spreadsheetId, string range, SpreadsheetsResource.ValuesResource.GetRequest.MajorDimensionEnum dataDirection,
      CancellationToken cancellationToken)
    {
      Guard.ArgumentNotNullOrEmpty(spreadsheetId, nameof(spreadsheetId));
      Guard.ArgumentNotNullOrEmpty(range, nameof(range));
      if (sheetsService == null)
        sheetsService = await GetGoogleSheetsServiceAsync(true, cancellationToken);
      var request = sheetsService.Spreadsheets.Values.Get(spreadsheetId, range);
      // ROWS returns one inner list per row and COLUMNS one per column.
      request.MajorDimension = dataDirection;

      var response = await request.ExecuteAsync(cancellationToken).ConfigureAwait(false);
      // The API omits trailing empty cells, so inner lists can be shorter than the range and
      // Values can be null for an empty range.
      return response.Values;
    }

    ///<exception cref="System.ArgumentNullException">Any argument is null.</exception>
    ///<exception cref="System.ArgumentException">Any argument is empty string. Argument is Rectangle.Empty.</exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<IList<IList<object>>> DownloadValuesAsync(SheetsService sheetsService,
      string spreadsheetId, string sheet, Rectangle range, CancellationToken cancellationToken)
    {
      // Only a missing sheet and an empty rectangle together are rejected. A sheet alone reads the
      // whole sheet, and a rectangle alone is sent without a sheet prefix.
      if (string.IsNullOrEmpty(sheet) && range.IsEmpty)
        throw new ArgumentException("At least a sheet name or range must be specified.");

      string query = sheet ?? string.Empty;
      if (!range.IsEmpty)
      {
        if (!String.IsNullOrEmpty(sheet))
          query += "!";
        var start = ExcelHelper.PointToExcelCoordinate(range.Location);
        // Rectangle.Right and Bottom are exclusive (X + Width, Y + Height), hence the minus one:
        // Rectangle(0, 0, 3, 2) ends at Point(2, 1).
        var end = ExcelHelper.PointToExcelCoordinate(new Point(range.Right - 1, range.Bottom - 1));
        query += start + ":" + end;
      }
      return await DownloadValuesAsync(sheetsService, spreadsheetId, query, SpreadsheetsResource.ValuesResource.GetRequest.MajorDimensionEnum.ROWS, cancellationToken).ConfigureAwait(false);
    }

    ///<exception cref="System.ArgumentNullException">Any argument is null.</exception>
    ///<exception cref="System.ArgumentException">Any argument is empty string.</exception>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static async Task<IList<IList<object>>> DownloadValuesAsync(SheetsService sheetsService,
      string spreadsheetId, string sheet, Point startCell, SpreadsheetsResource.ValuesResource.GetRequest.MajorDimensionEnum dataDirection,
      CancellationToken cancellationToken)
    {
      string query = sheet ?? string.Empty;
      if (!string.IsNullOrEmpty(sheet))
        query += "!";
      var start = ExcelHelper.PointToExcelCoordinate(startCell);
      // The end has only one part, so the range is open. For ROWS it is the row number Y + 1,
      // running along the start row; otherwise it is the column name at index X, running down that
      // column. A start of (1, 2) with COLUMNS ends at the second column name.
      var end = dataDirection != SpreadsheetsResource.ValuesResource.GetRequest.MajorDimensionEnum.ROWS ? ExcelHelper.GetExcelColumnNames(startCell.X + 1)[startCell.X] : (startCell.Y + 1).ToString();
      query += start + ":" + end;
      return await DownloadValuesAsync(sheetsService, spreadsheetId, query, dataDirection, cancellationToken).ConfigureAwait(false);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ParseSpreadsheetsUrl(string url, out string spreadsheetId, out int sheetId)
    {
      sheetId = -1;
      // Takes the ID segment after "/spreadsheets/d/" in a full URL.
      var regex = Regex.Match(url, @"/spreadsheets/d/([a-zA-Z0-9-_]+)");
      if (regex.Success)
        spreadsheetId = regex.Groups[1].Value;
      else if (url.Length == 44) //this is spreadsheetId in google sheets
        spreadsheetId = url;
      else
        throw new ArgumentException(DataExportImportSR.InvalidSpreadsheetIdOrUrl);

      // The gid may follow "#" or "&". Without it sheetId stays -1, and Convert.ToInt32 throws
      // OverflowException on digits beyond int range.
      regex = Regex.Match(url, @"[#&]gid=([0-9]+)");
      if (regex.Success)
        sheetId = Convert.ToInt32(regex.Groups[1].Value);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void ExtendSheet(SheetsService service, string documentId, int sheetId, int appendRowsCount, int appendColumnsCount)
    {
      Guard.ArgumentNotNull(service, nameof(service));
      Guard.ArgumentNotNull(service.Spreadsheets, nameof(service.Spreadsheets));
      Guard.ArgumentNotNullOrEmpty(documentId, nameof(documentId));
      Guard.ArgumentNotNegative(sheetId, nameof(sheetId));
      Guard.ArgumentNotNegative(appendRowsCount, nameof(appendRowsCount));
      Guard.ArgumentNotNegative(appendColumnsCount, nameof(appendColumnsCount));
      // With nothing to add the call returns before any request, so no empty batch is sent.
      if (appendColumnsCount == 0 && appendRowsCount == 0)
        return;

      var requestBody = new BatchUpdateSpreadsheetRequest
      {
        Requests = new List<Request>(),
      };

      // Columns and rows go into one batch, which is sent in a single call.
      if (appendColumnsCount > 0)
        requestBody.Requests.Add(new AddColumnsRequest(sheetId, appendColumnsCount));
      if (appendRowsCount > 0)
        requestBody.Requests.Add(new AddRowsRequest(sheetId, appendRowsCount));

      // Runs synchronously and blocks until the API replies.
      service.Spreadsheets.BatchUpdate(requestBody, documentId).Execute();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static UpdateValuesResponse UpdateValues(SheetsService service, string documentId, string sheetName, Point topLeftRangePoint, Point bottomRightRangePoint, IList<IList<object>> values)
    {
      Guard.ArgumentNotNull(service, nameof(service));
      Guard.ArgumentNotNullOrEmpty(documentId, nameof(documentId));
      Guard.ArgumentNotNullOrEmpty(sheetName, nameof(sheetName));

      var data = new ValueRange
      {
        MajorDimension = "ROWS",
      };
      // Builds "Sheet!TopLeft:BottomRight". Values must fit this rectangle row by row, matching
      // the ROWS major dimension.
      data.Range = $"{sheetName}!{ExcelHelper.PointToExcelCoordinate(topLeftRangePoint, true)}:{ExcelHelper.PointToExcelCoordinate(bottomRightRangePoint, true)}";
      data.Values = values;

      var updateRequest = service.Spreadsheets.Values.Update(data, documentId, data.Range);

      // USERENTERED makes the API parse each value as if typed in the UI, so text such as
      // "=SUM(A1:A3)" becomes a formula and numeric text becomes a number.
      updateRequest.ValueInputOption = SpreadsheetsResource.ValuesResource.UpdateRequest.ValueInputOptionEnum.USERENTERED;

      // Runs synchronously; the response reports the range and counts of updated cells.
      return updateRequest.Execute();
    }
  }
}
