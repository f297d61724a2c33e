// Stand-in for Devart.Data.SqlServer (the maker's SQL Server provider, not served): the connection-string
// builder, written from the callers in 017-021, which read its options and strip the keys that only this
// provider knows before handing a string on. Keys are found in any case.
using System;
using System.Data.Common;
using Client = System.Data.SqlClient;

namespace Devart.Data.SqlServer
{
  public class SqlConnectionStringBuilder : DbConnectionStringBuilder
  {
    /// <summary>Keys of this provider that SqlClient does not take.</summary>
    private static readonly string[] ProviderKeys =
    {
      "Initialization Command", "Validate Connection", "Transaction Scope Local", "Default Command Timeout",
    };

    public SqlConnectionStringBuilder()
    {
    }

    public SqlConnectionStringBuilder(string connectionString)
    {
      ConnectionString = connectionString;
    }

    public string InitialCatalog
    {
      get { return Text("Initial Catalog") ?? Text("Database") ?? string.Empty; }
      set { this["Initial Catalog"] = value; }
    }

    public bool Pooling
    {
      get { return Flag("Pooling", true); }
      set { this["Pooling"] = value; }
    }

    public bool TransactionScopeLocal
    {
      get { return Flag("Transaction Scope Local", false); }
      set { this["Transaction Scope Local"] = value; }
    }

    public bool ValidateConnection
    {
      get { return Flag("Validate Connection", false); }
      set { this["Validate Connection"] = value; }
    }

    /// <summary>A statement run on every new connection.</summary>
    public string InitializationCommand
    {
      get { return Text("Initialization Command") ?? string.Empty; }
      set { this["Initialization Command"] = value; }
    }

    /// <summary>The string for System.Data.SqlClient: the same keys less this provider's own.</summary>
    internal string ToClientConnectionString()
    {
      Client.SqlConnectionStringBuilder result = new Client.SqlConnectionStringBuilder();
      foreach (string key in Keys)
        if (Array.FindIndex(ProviderKeys, k => string.Equals(k, key, StringComparison.OrdinalIgnoreCase)) < 0)
          result[key] = this[key];
      return result.ConnectionString;
    }

    private string Text(string key)
    {
      return TryGetValue(key, out object value) ? Convert.ToString(value) : null;
    }

    private bool Flag(string key, bool defaultValue)
    {
      string text = Text(key);
      if (text == null)
        return defaultValue;
      return string.Equals(text, "true", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase);
    }
  }
}
