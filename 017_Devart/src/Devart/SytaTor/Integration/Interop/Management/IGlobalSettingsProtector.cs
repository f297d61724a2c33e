using System;

namespace Devart.SytaTor.Integration.Interop.Management
{
  /// <summary>
  /// Keeps the host's global settings (SSMS's user settings) from being changed by the add-in's work inside its scope;
  /// the package starts the add-in inside it.
  /// </summary>
  [System.Runtime.InteropServices.Guid("2E0F4C8B-8D5B-4F0D-9E0C-6A4C9F1C7B21")]
  public interface IGlobalSettingsProtector
  {
    IDisposable ProtectGlobalSettings();
  }
}
