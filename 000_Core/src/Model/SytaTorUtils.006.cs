using System;
using System.Globalization;
using System.Text;

namespace Devart.SytaTor
{
  public static partial class SytaTorUtils
  {
    /// <summary>
    /// The comment lines a generated script starts with (parts 005, 006): the database and server version of the
    /// connection, and with <paramref name="includeDate"/> the time it was written. Empty without a connection.
    /// </summary>
    public static string GenerateScriptHeader(IDataConnectionSupport connectionSupport, bool includeDate)
    {
      if (connectionSupport == null)
        return string.Empty;
      StringBuilder header = new StringBuilder();
      if (includeDate)
        header.AppendFormat(CultureInfo.InvariantCulture, "-- Script date {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now).AppendLine();
      if (connectionSupport.ServerInformation != null)
        header.AppendFormat(CultureInfo.InvariantCulture, "-- Server version: {0}", connectionSupport.ServerInformation.ServerVersionNumber).AppendLine();
      if (!string.IsNullOrEmpty(connectionSupport.Database))
        header.AppendFormat(CultureInfo.InvariantCulture, "-- Database: {0}", connectionSupport.Database).AppendLine();
      return header.ToString();
    }
  }
}
