using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace Licensing2
{
  /// <summary>
  /// The static state, native methods and helpers the other pieces of the provider use.
  /// </summary>
  internal partial class EmbeddedLicenseProvider
  {
    internal static readonly object SyncRoot = new object();
    internal static readonly object InitLock = new object();

    /// <summary>
    /// Public key read from the program's resource by LicenseLoader.ValidateLicense (null until then).
    /// </summary>
    internal static LicenseData LicenseCache;

    /// <summary>
    /// Key and IV of the heartbeat replies: placeholder key material.
    /// </summary>
    internal static byte[] KeyMaterial = new byte[32];
    internal static byte[] ChecksumBytes = new byte[16];

    // Machine keys stored earlier (29 characters when present) and the parts the keys are built from.
    internal static string LicenseKey;
    internal static string LicenseOwner;
    internal static string MachineId;
    internal static string CachedMachineId;
    internal static string KeyPrefix = "";
    internal static string ClientName = "";
    internal static string LastLicenseKey;
    internal static string ActivationUrl;
    internal static string CachedBiosSerial = "";
    internal static string CachedProductUuid = "";
    internal static string CachedDiskSerial = "";
    internal static string CachedMacAddress = "";
    internal static bool ServerSynced;
    internal static bool ProxyEnabled;
    internal static bool CustomerVerified;
    internal static bool EditionLocked;

    /// <summary>
    /// Hashes of the MAC addresses of this computer's network adapters.
    /// </summary>
    internal static Hashtable FeatureTable = new Hashtable();

    internal static bool IsInitialized;
    internal static bool DrivesLoaded;
    internal static bool Expired;

    /// <summary>
    /// Delay in milliseconds before a forced restart after an expiry notice.
    /// </summary>
    internal static int ActiveDriveIndex = 30000;

    internal static void SetExpired(bool expired)
    {
      Expired = expired;
    }

    /// <summary>
    /// Compares length bytes of a from offsetA with b from offsetB.
    /// </summary>
    internal static bool CompareBytes(byte[] a, byte[] b, int offsetA, int offsetB, int length)
    {
      for (int i = 0; i < length; i++)
      {
        if (a[offsetA + i] != b[offsetB + i])
          return false;
      }
      return true;
    }

    /// <summary>
    /// Reads a block stored as a 4-byte little-endian length and that many bytes, and moves position
    /// past it.
    /// </summary>
    internal static byte[] ReadBlock(ref int position, byte[] data)
    {
      int length = BitConverter.ToInt32(data, position);
      position += 4;
      byte[] block = new byte[length];
      Array.Copy(data, position, block, 0, length);
      position += length;
      return block;
    }

    /// <summary>
    /// Saves the usage state of the licence kept for type, in the user's local application data.
    /// </summary>
    internal static void WriteState(ref LicenseData2 state, Type type, bool overwrite, byte[] extra)
    {
      string path = GetStatePath(type);
      if (!overwrite && File.Exists(path))
        return;
      Directory.CreateDirectory(Path.GetDirectoryName(path));
      using (BinaryWriter writer = new BinaryWriter(File.Create(path)))
      {
        writer.Write(state.TrialDays);
        writer.Write(state.LastChecked.ToBinary());
        writer.Write(state.IssuedAt.ToBinary());
        writer.Write(state.MinorVersion);
        writer.Write(extra != null ? extra.Length : 0);
        if (extra != null)
          writer.Write(extra);
      }
    }

    private static string GetStatePath(Type type)
    {
      byte[] hash = StringResolverHash(type.FullName);
      StringBuilder name = new StringBuilder();
      foreach (byte b in hash)
        name.Append(b.ToString("x2"));
      return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Licenses", name + ".state");
    }

    private static byte[] StringResolverHash(string text)
    {
      return aw.StringResolver.Hash(Encoding.Unicode.GetBytes(text));
    }

    // Further machine identifiers the keys are built from; each is empty when it can't be read.
    private static string GetSystemIdentifier() => QueryWmiProperty("Win32_OperatingSystem", "SerialNumber");

    private static string GetBoardSerial() => QueryWmiProperty("Win32_BaseBoard", "SerialNumber");

    private static string GetDiskSerial2() => QueryWmiProperty("Win32_PhysicalMedia", "SerialNumber");

    private static string GetPhysicalDriveName() => QueryWmiProperty("Win32_DiskDrive", "Model");

    private static string GetAlternateMachineId() => QueryWmiProperty("Win32_Processor", "ProcessorId");

    private static string GetNetworkAdapterName() => QueryWmiProperty("Win32_NetworkAdapterConfiguration", "Description");

    private static string GetCachedAdapterAddress() => CachedMacAddress ?? "";

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
    internal static extern uint GetModuleFileName(IntPtr module, StringBuilder fileName, int size);

    [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
    internal static extern uint CreateFile(string fileName, uint access, uint share, IntPtr security, uint creation, uint flags, IntPtr template);

    [DllImport("kernel32.dll")]
    internal static extern uint GetFileSize(uint file, IntPtr fileSizeHigh);

    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern bool ReadFile(uint file, byte[] buffer, uint count, ref uint read, IntPtr overlapped);

    [DllImport("kernel32.dll", SetLastError = true)]
    internal static extern bool WriteFile(uint file, byte[] buffer, uint count, ref uint written, IntPtr overlapped);

    [DllImport("kernel32.dll")]
    internal static extern bool CloseHandle(uint handle);

    [DllImport("kernel32.dll")]
    internal static extern IntPtr GetCurrentProcess();

    [DllImport("kernel32.dll")]
    internal static extern bool TerminateProcess(IntPtr process, uint exitCode);

    [DllImport("user32.dll")]
    internal static extern bool EnableWindow(IntPtr window, bool enable);

    /// <summary>
    /// Placeholders the licence's message templates carry for the values filled in.
    /// </summary>
    internal static class MessageTokens
    {
      internal const string ConfigKey15 = "%DaysUsed%";
      internal const string ConfigKey16 = "%DaysLeft%";
      internal const string ConfigKey17 = "%RunsLeft%";
      internal const string ConfigKey18 = "%DaysLimit%";
      internal const string ConfigKey19 = "%ExpirationDate%";
      internal const string ConfigKey20 = "%CurrentDate%";
      internal const string ConfigKey25 = "%Runs%";
      internal const string ConfigKey26 = "%RunsLimit%";
    }

    /// <summary>
    /// Settings and texts a licence carries (see ParseLicense).
    /// </summary>
    internal partial class LicenseLoader
    {
      internal readonly List<string> Entries = new List<string>();
      internal readonly Dictionary<string, string> Attributes = new Dictionary<string, string>();

      internal bool ShowNotice, CanRun, CheckOnStart, Licensed, AllowOffline, NetworkEnabled, EnableTrial, Activated, Locked, Hidden;
      internal bool RequireNetwork, LogEvents, Perpetual, AllowTrialReset, IsEnabled, AllowRenewal, Shared, AutoUpdate, CacheResult;
      internal bool Reporting, Metered, Floating, Audited, AllowClockSkew, ForceRecheck, Renewable, CheckHardware, CheckDisk, CheckBoard;
      internal bool CheckBios, Cached, CheckMemory, Anonymous, CheckMac, CheckUser, CheckMachine, CheckRegistry, CheckProcess, CheckSmbios;
      internal bool CheckLocale, CheckDomain, CheckVolume, KeepBackups;
      internal int KeyLength, GraceDays, Minor, Build, GraceDays2, PollIntervalMinutes, Interval, MinimumRevision, Rank;
      internal string ReferenceText, DisplayName, box, Prefix, DefaultEdition, ActivationUrl, Company, Contact, DeactivationUrl, Address;
      internal string Phone, HelpText, SignatureSalt, FooterText, Footer, PublicKey, LastError, Signature;
      internal DateTime ExpiresOn;
    }
  }

  internal static class LicenseActions
  {
    internal enum LicenseAction
    {
      None,
      Expired,
      MaintenanceExpired,
      ConnectionLost,
      SessionTimeout
    }
  }

  /// <summary>
  /// State of the running licence: what happened to it, where it came from, and whether it was
  /// revoked (Shutdown). A revoked licence is not granted again in this process.
  /// </summary>
  internal static class HostEnvironment
  {
    internal static class ProtectionRuntime
    {
      private static readonly RuntimeState current = new RuntimeState();
      private static readonly List<string> releasedSessions = new List<string>();

      internal static bool IsShutDown { get; private set; }

      internal static RuntimeState GetCurrent() => current;

      internal static void Shutdown()
      {
        IsShutDown = true;
      }

      /// <summary>
      /// Drops the pending action so the next check starts afresh.
      /// </summary>
      internal static void Refresh()
      {
        current.PendingAction = LicenseActions.LicenseAction.None;
      }

      internal static void ReleaseSession(string sessionId)
      {
        releasedSessions.Add(sessionId);
      }
    }

    internal sealed class RuntimeState
    {
      private LicenseActions.LicenseAction action;

      internal LicenseActions.LicenseAction PendingAction { get; set; }

      /// <summary>
      /// Set when actions are only recorded as pending and not saved.
      /// </summary>
      internal bool IsDeferred { get; set; }

      internal Licensing.Storage.LicenseSourceKind SourceKind { get; set; }

      internal int DaysUsed { get; private set; }

      internal int UsageCount { get; private set; }

      internal LicenseActions.LicenseAction SavedAction { get; private set; }

      internal void SetAction(LicenseActions.LicenseAction value) => action = value;

      internal LicenseActions.LicenseAction GetAction() => action;

      internal Licensing.Storage.LicenseSourceKind GetSourceKind() => SourceKind;

      internal void SaveToDisk(LicenseActions.LicenseAction value) => SavedAction = value;

      internal void SaveToAssembly(LicenseActions.LicenseAction value) => SavedAction = value;

      internal void SetDaysUsed(int days) => DaysUsed = days;

      internal void SetUsageCount(int count) => UsageCount = count;
    }
  }
}
