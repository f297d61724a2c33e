// Plain stand-in of the host's user settings (SSMS's Microsoft.SqlServer.Management.UserSettings) and of its connection
// information (Microsoft.SqlServer.Management.Smo.RegSvrEnum), which no registry serves: the members that 017's
// settings protection calls. In the host, SSMS loads the settings from its settings file and fills the connection
// options' saved connections as the user connects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Microsoft.SqlServer.Management.UserSettings
{
  /// <summary>The current settings of one kind, exported to and imported from a stream as a whole.</summary>
  public static class Settings<T> where T : class, new()
  {
    private static T current;

    public static T Current => current ?? (current = new T());

    public static void Export(Stream stream)
    {
      new BinaryFormatter().Serialize(stream, Current);
    }

    public static void Import(Stream stream)
    {
      current = (T)new BinaryFormatter().Deserialize(stream);
    }
  }

  /// <summary>The host's own settings.</summary>
  [Serializable]
  public class SqlStudio
  {
    public SsmsSettings SSMS { get; } = new SsmsSettings();
  }

  [Serializable]
  public class SsmsSettings
  {
    public ConnectionOptions ConnectionOptions { get; } = new ConnectionOptions();
  }

  /// <summary>The saved connections, by server type (the connection's ServerType GUID), then server.</summary>
  [Serializable]
  public class ConnectionOptions
  {
    public Dictionary<Guid, ServerTypeItem> ServerTypes { get; } = new Dictionary<Guid, ServerTypeItem>();
  }

  [Serializable]
  public class ServerTypeItem
  {
    public List<ServerConnectionItem> Servers { get; } = new List<ServerConnectionItem>();
  }

  /// <summary>A server (its instance name) and the connections saved for it.</summary>
  [Serializable]
  public class ServerConnectionItem
  {
    public string Instance { get; set; }

    public List<ServerConnectionSettings> Connections { get; } = new List<ServerConnectionSettings>();
  }

  /// <summary>A connection saved for a server: its authentication and user, and the password the user chose to keep.</summary>
  [Serializable]
  public class ServerConnectionSettings
  {
    public int AuthenticationMethod { get; set; }

    public string UserName { get; set; }

    public string Password { get; set; }

    public bool SavePassword { get; set; }
  }
}

namespace Microsoft.SqlServer.Management.Smo.RegSvrEnum
{
  /// <summary>The host's connection information: the server, its type, the authentication and the user.</summary>
  public class UIConnectionInfo
  {
    public string ServerName { get; set; }

    public Guid ServerType { get; set; }

    public int AuthenticationType { get; set; }

    public string UserName { get; set; }
  }
}
