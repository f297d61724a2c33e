/*
 * Creates disposable guards for SSMS settings. For a connection, it returns null when the adapter
 * has no server name. Otherwise it looks up the stored settings for server type, server,
 * authentication and user in the current connection options and wraps them in
 * ConnectionSettingsProtection. Global settings get a GlobalSettingsProtection bound to
 * ServiceCache.
 */
using System;
using Devart.SytaTor.Integration.Interop.Management;

using Microsoft.SqlServer.Management.UI.VSIntegration;
using Microsoft.SqlServer.Management.UserSettings;

using Devart.SytaTor.Integration.Interop.Management.UserSettings;
using Devart.SytaTor.Integration.Interop.Smo.RegSrvEnum;

namespace Devart.SytaTor.Integration.Ssms
{
    internal class SettingsProtector : IConnectionSettingsProtector, IGlobalSettingsProtector
    {
        public IDisposable ProtectConnectionSettings(UIConnectionInfoAdapter connInfoAdapter)
        {
            var connStr = connInfoAdapter.ServerName;
            // Callers receive null, not a guard, when no server name is set.
            if (string.IsNullOrEmpty(connStr))
                return null;

            var connOptionsAdapter = new ConnectionOptionsAdapter(Settings<SqlStudio>.Current.SSMS.ConnectionOptions);
            var settings = connOptionsAdapter.GetServerConnectionSettings(connInfoAdapter.ServerType, connStr,
                connInfoAdapter.AuthenticationType, connInfoAdapter.UserName);

            return new ConnectionSettingsProtection(settings);
        }

        public IDisposable ProtectGlobalSettings()
        {
            return new GlobalSettingsProtection<ServiceCache>();
        }
    }
}
