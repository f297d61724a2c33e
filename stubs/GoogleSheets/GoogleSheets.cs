// Stand-in for the Google Sheets API client and its sign-in (a sign-in service, not rebuilt here): the types and members
// that the data export and import call. Signing in needs the Google account service, which this machine can't reach:
// GoogleWebAuthorizationBroker.AuthorizeAsync always refuses with a GoogleApiException, so no sheet is ever read or written.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Sheets.v4.Data;
using Google.Apis.Util.Store;

namespace Google
{
  /// <summary>An error answered by the service; Error.Code is its HTTP status code.</summary>
  public class GoogleApiException : Exception
  {
    public GoogleApiException(string serviceName, string message) : base(message)
    {
      ServiceName = serviceName;
      Error = new Apis.Requests.RequestError { Code = 401, Message = message };
    }

    public string ServiceName { get; }
    public Apis.Requests.RequestError Error { get; }
  }
}

namespace Google.Apis.Requests
{
  public class RequestError
  {
    public int Code { get; set; }
    public string Message { get; set; }
  }
}

namespace Google.Apis.Util.Store
{
  /// <summary>Folder where the sign-in tokens would be kept.</summary>
  public class FileDataStore
  {
    public FileDataStore(string folder, bool fullPath = false)
    {
      FolderPath = folder;
    }

    public string FolderPath { get; }
  }
}

namespace Google.Apis.Auth.OAuth2
{
  public class ClientSecrets
  {
    public string ClientId { get; set; }
    public string ClientSecret { get; set; }
  }

  public class UserCredential
  {
  }

  public static class GoogleWebAuthorizationBroker
  {
    /// <summary>Signing in is not possible here: the task always fails with a refusal.</summary>
    public static Task<UserCredential> AuthorizeAsync(ClientSecrets clientSecrets, IEnumerable<string> scopes, string user,
      CancellationToken taskCancellationToken, FileDataStore dataStore)
    {
      return Task.FromException<UserCredential>(new GoogleApiException("sheets", "Google sign-in is not available."));
    }
  }
}

namespace Google.Apis.Services
{
  public class BaseClientService
  {
    public class Initializer
    {
      public UserCredential HttpClientInitializer { get; set; }
      public string ApplicationName { get; set; }
    }
  }
}

namespace Google.Apis.Sheets.v4
{
  /// <summary>The Sheets service; it is only made from a credential, which sign-in never gives here.</summary>
  public class SheetsService : BaseClientService
  {
    public SheetsService(Initializer initializer)
    {
      Spreadsheets = new SpreadsheetsResource();
    }

    public static class Scope
    {
      public const string Spreadsheets = "https://www.googleapis.com/auth/spreadsheets";
      public const string SpreadsheetsReadonly = "https://www.googleapis.com/auth/spreadsheets.readonly";
    }

    public SpreadsheetsResource Spreadsheets { get; }
  }

  /// <summary>A request to the service; without a signed-in service each one is refused.</summary>
  public class ClientRequest<T>
  {
    public T Execute()
    {
      throw new Google.GoogleApiException("sheets", "Not signed in to Google.");
    }

    public Task<T> ExecuteAsync(CancellationToken cancellationToken)
    {
      return Task.FromException<T>(new Google.GoogleApiException("sheets", "Not signed in to Google."));
    }
  }

  public class SpreadsheetsResource
  {
    public ValuesResource Values { get; } = new ValuesResource();

    public ClientRequest<Spreadsheet> Get(string spreadsheetId)
    {
      return new ClientRequest<Spreadsheet>();
    }

    public ClientRequest<BatchUpdateSpreadsheetResponse> BatchUpdate(BatchUpdateSpreadsheetRequest body, string spreadsheetId)
    {
      return new ClientRequest<BatchUpdateSpreadsheetResponse>();
    }

    public class ValuesResource
    {
      public GetRequest Get(string spreadsheetId, string range)
      {
        return new GetRequest();
      }

      public UpdateRequest Update(ValueRange body, string spreadsheetId, string range)
      {
        return new UpdateRequest();
      }

      public class GetRequest : ClientRequest<ValueRange>
      {
        public enum MajorDimensionEnum { DIMENSIONUNSPECIFIED, ROWS, COLUMNS }

        public MajorDimensionEnum? MajorDimension { get; set; }
      }

      public class UpdateRequest : ClientRequest<UpdateValuesResponse>
      {
        public enum ValueInputOptionEnum { INPUTVALUEOPTIONUNSPECIFIED, RAW, USERENTERED }

        public ValueInputOptionEnum? ValueInputOption { get; set; }
      }
    }
  }
}

namespace Google.Apis.Sheets.v4.Data
{
  public class Spreadsheet
  {
    public SpreadsheetProperties Properties { get; set; }
    public List<Sheet> Sheets { get; set; }
  }

  public class SpreadsheetProperties
  {
    public string Title { get; set; }
  }

  public class Sheet
  {
    public SheetProperties Properties { get; set; }
  }

  public class SheetProperties
  {
    public int? SheetId { get; set; }
    public string Title { get; set; }
    public GridProperties GridProperties { get; set; }
  }

  public class GridProperties
  {
    public int? RowCount { get; set; }
    public int? ColumnCount { get; set; }
  }

  public class ValueRange
  {
    public string MajorDimension { get; set; }
    public string Range { get; set; }
    public IList<IList<object>> Values { get; set; }
  }

  public class UpdateValuesResponse
  {
    public string SpreadsheetId { get; set; }
    public int? UpdatedRows { get; set; }
  }

  public class Request
  {
    public AppendDimensionRequest AppendDimension { get; set; }
  }

  public class AppendDimensionRequest
  {
    public string Dimension { get; set; }
    public int? SheetId { get; set; }
    public int? Length { get; set; }
  }

  public class BatchUpdateSpreadsheetRequest
  {
    public IList<Request> Requests { get; set; }
  }

  public class BatchUpdateSpreadsheetResponse
  {
  }
}
