using System;
using Devart.Shell;

namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// What a SQL Server connection knows of its server: the provider, the version ("15.00.2000" gives 15002000), the
  /// script separator between batches, whether it is Azure SQL Database (IsSqlAzure: a server known by its version
  /// alone is taken for none), that its tables have triggers (Trigger), and that its text is Unicode (Encoding: the data export
  /// writes text files in UTF-8 then).
  /// </summary>
  public class SqlServerInformation : IServerInformation, IPropertyProvider
  {
    public const string ScriptSeparator = "ScriptSeparator";
    public const string IsSqlAzure = "IsSqlAzure";
    public const string Trigger = "Trigger";
    public const string Encoding = "Encoding";

    public SqlServerInformation(string serverVersion)
    {
      Version version;
      if (Version.TryParse(serverVersion ?? string.Empty, out version))
        ServerVersionNumber = version.Major * 1000000L + version.Minor * 10000L + Math.Max(version.Build, 0);
    }

    public Guid Provider
    {
      get { return Constants.SqlProviderId; }
    }

    public long ServerVersionNumber { get; private set; }

    public bool IsPropertySupported(string name)
    {
      return name == ScriptSeparator || name == IsSqlAzure || name == Trigger || name == Encoding;
    }

    public object GetProperty(string name)
    {
      if (name == ScriptSeparator)
        return Environment.NewLine + "GO";
      if (name == IsSqlAzure)
        return false;
      if (name == Trigger)
        return true;
      if (name == Encoding)
        return System.Text.Encoding.Unicode;
      throw new NotSupportedException(name);
    }

    public void SetProperty(string name, object value)
    {
      throw new NotSupportedException(name);
    }
  }
}
