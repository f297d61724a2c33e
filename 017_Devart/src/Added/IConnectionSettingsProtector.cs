using System;
using Microsoft.SqlServer.Management.UI.VSIntegration;

namespace Devart.SytaTor.Integration.Interop.Management
{
  /// <summary>Keeps the host's settings of a server connection from being changed inside its scope.</summary>
  [System.Runtime.InteropServices.Guid("9B7E1D2A-3C4F-4A5B-8C6D-7E8F9A0B1C2D")]
  public interface IConnectionSettingsProtector
  {
    IDisposable ProtectConnectionSettings(UIConnectionInfoAdapter connInfoAdapter);
  }
