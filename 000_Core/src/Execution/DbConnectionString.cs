using System;
using System.Collections.Generic;
using System.Data.Common;

namespace Devart.SytaTor.Utils
{
  public static class DbConnectionString
  {
    /// <summary>
    /// The connection string without the keys that carry secrets, so that it can be stored or shown.
    /// </summary>
    public static string CutSecurityParameters(string connectionString, Dictionary<string, string> securityInfo)
    {
      var builder = new DbConnectionStringBuilder { ConnectionString = connectionString ?? string.Empty };
      foreach (string key in securityInfo?.Keys ?? (IEnumerable<string>)Array.Empty<string>())
        builder.Remove(key);
      return builder.ConnectionString;
    }
  }
}
