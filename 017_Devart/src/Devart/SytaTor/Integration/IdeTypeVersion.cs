using System;
using System.Diagnostics;

namespace Devart.SytaTor.Integration
{
  /// <summary>The host's version (SSMS), where the add-in keeps what differs between them (its tool windows' layout).</summary>
  public enum IdeTypeVersion
  {
    Unknown, Ssms2012, Ssms2014, Ssms2016, Ssms17, Ssms18, Ssms19, Ssms20
  }

  internal static class IdeTypeVersions
  {
    /// <summary>
    /// The version of the host that runs the add-in, from its program's file version: 11, 12 and 13 are SSMS 2012, 2014
    /// and 2016; later ones number their builds from the release (17.9 is 14.0.17289, 18.12 is 15.0.18424).
    /// </summary>
    public static IdeTypeVersion OfHost()
    {
      FileVersionInfo version = FileVersionInfo.GetVersionInfo(Process.GetCurrentProcess().MainModule.FileName);
      switch (version.FileMajorPart)
      {
        case 11: return IdeTypeVersion.Ssms2012;
        case 12: return IdeTypeVersion.Ssms2014;
        case 13: return IdeTypeVersion.Ssms2016;
      }
      switch (version.FileBuildPart / 1000)
      {
        case 17: return IdeTypeVersion.Ssms17;
        case 18: return IdeTypeVersion.Ssms18;
        case 19: return IdeTypeVersion.Ssms19;
        case 20: return IdeTypeVersion.Ssms20;
        default: return IdeTypeVersion.Unknown;
      }
    }
  }
}
