using System;

namespace Devart.SytaTor.Data
{
  /// <summary>A data table could not count the rows of its command (IDbDataTable.QueryRecordCount); the cause is the inner exception.</summary>
  public class QueryRecordCountException : Exception
  {
    public QueryRecordCountException(string message, Exception innerException)
      : base(message, innerException)
    {
    }
  }
}
