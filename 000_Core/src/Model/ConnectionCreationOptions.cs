using System;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>How a wizard makes a connection from a saved connection string.</summary>
  [Flags]
  public enum ConnectionCreationOptions
  {
    None = 0,
    /// <summary>A new connection even where one with the same string is kept.</summary>
    Force = 1,
    /// <summary>The string as given, without the provider's default settings.</summary>
    NoDefaults = 2,
    /// <summary>Open it, so that a wrong string fails at once.</summary>
    TestConnection = 4,
    /// <summary>Read the server's information when it opens.</summary>
    RetrieveExtendedInformation = 8
  }

  public static partial class SytaTorUtils
  {
    /// <summary>
    /// The connection of the provider for the connection string (of a template file): a kept one with the same string,
    /// unless Force, else a new one under the connection's name (the default name when it has none), opened with
    /// TestConnection and kept when <paramref name="save"/>. An empty string is an ArgumentException. The connection's type
    /// (Guid.Empty: the provider's own) and the file it was read from don't change how it is made here.
    /// </summary>
    public static IDataConnection CreateConnection(Guid provider, Guid connectionType, string sourceFile, string defaultName,
      string connectionString, string connectionName, ConnectionCreationOptions options, bool save)
    {
      if (string.IsNullOrEmpty(connectionString))
        throw new ArgumentException("The connection string is empty.", nameof(connectionString));
      IDataConnectionService service = ServiceManager.GetService<IDataConnectionService>();
      IDataConnection kept = (options & ConnectionCreationOptions.Force) == 0 ? service.FindConnection(provider, connectionString, null) : null;
      return kept ?? service.CreateConnection(provider, connectionString, connectionName ?? defaultName, (options & ConnectionCreationOptions.TestConnection) != 0, save);
    }
  }
}
