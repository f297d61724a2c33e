using System;
using System.IO;
using System.Linq;
using Microsoft.SqlServer.Management.Smo.RegSvrEnum;
using Microsoft.SqlServer.Management.UserSettings;

// The add-in's interop layer over SSMS's user settings and connection information: the protection scopes that
// Ssms/SettingsProtector gives, and the adapters it reads them through.
namespace Devart.SytaTor.Integration.Interop.Management
{
  /// <summary>
  /// Keeps the host's saved settings of one connection from being changed by the add-in's work inside its scope.
  /// </summary>
  [System.Runtime.InteropServices.Guid("8B3D5E61-2C7A-4E9F-A1D4-3F6B9C2E7D15")]
  public interface IConnectionSettingsProtector
  {
    IDisposable ProtectConnectionSettings(Smo.RegSrvEnum.UIConnectionInfoAdapter connInfoAdapter);
  }
}

namespace Devart.SytaTor.Integration.Interop.Management.UserSettings
{
  /// <summary>The host's connection options: the connections it saved, found by server type, server and user.</summary>
  public class ConnectionOptionsAdapter
  {
    private readonly ConnectionOptions options;

    public ConnectionOptionsAdapter(ConnectionOptions options)
    {
      this.options = options;
    }

    /// <summary>The saved connection of that server (name matched ignoring case), authentication and user; null if none.</summary>
    public ServerConnectionSettings GetServerConnectionSettings(Guid serverType, string serverName, int authenticationType, string userName)
    {
      ServerTypeItem serverTypeItem;
      if (!options.ServerTypes.TryGetValue(serverType, out serverTypeItem))
        return null;
      ServerConnectionItem server = serverTypeItem.Servers.FirstOrDefault(item => string.Equals(item.Instance, serverName, StringComparison.OrdinalIgnoreCase));
      return server?.Connections.FirstOrDefault(item => item.AuthenticationMethod == authenticationType
        && string.Equals(item.UserName, userName, StringComparison.OrdinalIgnoreCase));
    }
  }

  /// <summary>
  /// Keeps a saved connection's password and its choice to save it as they were when the scope began, and puts them
  /// back when it ends; with no saved connection there is nothing to keep.
  /// </summary>
  public class ConnectionSettingsProtection : IDisposable
  {
    private readonly ServerConnectionSettings settings;
    private readonly string password;
    private readonly bool savePassword;

    public ConnectionSettingsProtection(ServerConnectionSettings settings)
    {
      this.settings = settings;
      if (settings == null)
        return;
      password = settings.Password;
      savePassword = settings.SavePassword;
    }

    public void Dispose()
    {
      if (settings == null)
        return;
      settings.Password = password;
      settings.SavePassword = savePassword;
    }
  }

  /// <summary>
  /// Takes a copy of the host's settings (SqlStudio) as the scope begins and restores it as the scope ends. THost is
  /// the host's class whose settings are kept (its service cache).
  /// </summary>
  public class GlobalSettingsProtection<THost> : IDisposable where THost : class
  {
    private readonly byte[] savedSettings;

    public GlobalSettingsProtection()
    {
      using (MemoryStream stream = new MemoryStream())
      {
        Settings<SqlStudio>.Export(stream);
        savedSettings = stream.ToArray();
      }
    }

    public void Dispose()
    {
      using (MemoryStream stream = new MemoryStream(savedSettings))
        Settings<SqlStudio>.Import(stream);
    }
  }
}

namespace Devart.SytaTor.Integration.Interop.Smo.RegSrvEnum
{
  /// <summary>The host's connection information, as the settings protection reads it.</summary>
  public class UIConnectionInfoAdapter
  {
    private readonly UIConnectionInfo connectionInfo;

    public UIConnectionInfoAdapter(UIConnectionInfo connectionInfo)
    {
      this.connectionInfo = connectionInfo;
    }

    public string ServerName => connectionInfo.ServerName;

    public Guid ServerType => connectionInfo.ServerType;

    public int AuthenticationType => connectionInfo.AuthenticationType;

    public string UserName => connectionInfo.UserName;
  }
}
