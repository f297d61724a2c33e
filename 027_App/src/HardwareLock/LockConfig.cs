/*
 * Holds a set of hardware lock flags and converts it to and from a pipe-separated text form. Parse
 * uppercases the input, splits it on '|' and ORs together the flag for each token, accepting
 * either full or short names. Create wraps a flags value, and the Has methods test single flags.
 * ToString writes full names only, in a fixed order, so Parse(ToString()) yields the same six
 * flags back.
 */
using Devart.LicensingService;
using System;
using System.Text;

namespace HardwareLock
{
  internal class LockConfig
  {
    /// <summary>
    /// Set only through the constructors; the parameterless one leaves it at the enum's default
    /// value.
    /// </summary>
    private LockFlags lockFlags;

    /// <summary>
    /// Each full name has a short alias below, and ParseToken treats both alike. All of them are
    /// uppercase because Parse uppercases its input before matching.
    /// </summary>
    private const string MacName = "MAC";

    private const string MacShortName = "M";

    private const string CpuName = "CPU";

    private const string CpuShortName = "C";

    private const string BiosName = "BIOS";

    private const string BiosShortName = "B";

    private const string MainboardName = "MAINBOARD";

    private const string MainboardShortName = "MB";

    private const string OsName = "OS";

    private const string OsShortName = "O";

    private const string HddName = "HDD";

    private const string HddShortName = "H";

    /// <summary>
    /// Initializes a new instance of the <see cref="LockConfig" /> class.
    /// </summary>
    protected LockConfig()
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LockConfig" /> class.
    /// </summary>
    /// <param name="flags">The flags.</param>
    protected LockConfig(LockFlags flags)
    {
      this.SetLockFlags(flags);
    }

    /// <summary>
    /// Gets the flags.
    /// </summary>
    /// <returns>
    /// The flags.
    /// </returns>
    public LockFlags GetLockFlags()
    {
      return this.lockFlags;
    }

    private void SetLockFlags(LockFlags flags)
    {
      this.lockFlags = flags;
    }

    public bool HasCpu()
    {
      // HasFlag is true only when every bit of the given flag is present in the stored set.
      return this.GetLockFlags().HasFlag(LockFlags.CPU);
    }

    public bool HasBios()
    {
      return this.GetLockFlags().HasFlag(LockFlags.BIOS);
    }

    public bool HasHdd()
    {
      return this.GetLockFlags().HasFlag(LockFlags.HDD);
    }

    public bool HasMac()
    {
      return this.GetLockFlags().HasFlag(LockFlags.MAC);
    }

    public bool HasMainboard()
    {
      return this.GetLockFlags().HasFlag(LockFlags.Mainboard);
    }

    public bool HasOs()
    {
      return this.GetLockFlags().HasFlag(LockFlags.OS);
    }

    /// <summary>
    /// Parses the specified string
    /// and returns the <see cref="LockConfig" /> instance.
    /// </summary>
    /// <param name="str">The string.</param>
    /// <returns></returns>
    public static LockConfig Parse(string str)
    {
      LockFlags lockFlags = LockFlags.Empty;
      // ToUpperInvariant makes matching case-insensitive, and a null str throws here. Tokens are
      // not trimmed, so "MAC | CPU" yields "MAC " and " CPU", both unrecognized. An empty string
      // splits into one empty token.
      string[] array = str.ToUpperInvariant().Split(new char[]
      {
        '|'
      });
      int i = 0;
      while(i < array.Length)
      {
        string text = array[i];
        // Example: "mac|C|xyz" becomes MAC, C and XYZ, giving MAC | CPU | Empty; an unknown token
        // contributes only LockFlags.Empty, so it never raises an error.
        lockFlags |= LockConfig.ParseToken(text);
        i++;
      }
      return LockConfig.Create(lockFlags);
    }

    /// <summary>
    /// Creates the specified type.
    /// </summary>
    /// <param name="flags">The flags.</param>
    /// <returns></returns>
    public static LockConfig Create(LockFlags flags)
    {
      return new LockConfig(flags);
    }

    /// <summary>
    /// Returns a <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.
    /// </summary>
    /// <returns>A <see cref="T:System.String" /> that represents the current <see cref="T:System.Object" />.</returns>
    public override string ToString()
    {
      StringBuilder stringBuilder = new StringBuilder();
      // The output order HDD, MAC, MAINBOARD, BIOS, CPU, OS is fixed whatever the input order, so
      // Parse("C|H").ToString() gives "HDD|CPU".
      if(this.GetLockFlags().HasFlag(LockFlags.HDD))
      {
        stringBuilder.Append("HDD");
      }
      if(this.GetLockFlags().HasFlag(LockFlags.MAC))
      {
        // A separator is added only when text already precedes it, so no leading or trailing '|'
        // appears; with no flags set, the result is an empty string.
        if(stringBuilder.Length > 0)
        {
          stringBuilder.Append("|");
        }
        stringBuilder.Append("MAC");
      }
      if(this.GetLockFlags().HasFlag(LockFlags.Mainboard))
      {
        if(stringBuilder.Length > 0)
        {
          stringBuilder.Append("|");
        }
        stringBuilder.Append("MAINBOARD");
      }
      if(this.GetLockFlags().HasFlag(LockFlags.BIOS))
      {
        if(stringBuilder.Length > 0)
        {
          stringBuilder.Append("|");
        }
        stringBuilder.Append("BIOS");
      }
      if(this.GetLockFlags().HasFlag(LockFlags.CPU))
      {
        if(stringBuilder.Length > 0)
        {
          stringBuilder.Append("|");
        }
        stringBuilder.Append("CPU");
      }
      if(this.GetLockFlags().HasFlag(LockFlags.OS))
      {
        if(stringBuilder.Length > 0)
        {
          stringBuilder.Append("|");
        }
        stringBuilder.Append("OS");
      }
      return stringBuilder.ToString();
    }

    private static LockFlags ParseToken(string token)
    {
      // Matching is exact and ordinal on the already uppercased token.
      switch(token)
      {
        case MacName:
        case MacShortName:
          return LockFlags.MAC;
        case HddName:
        case HddShortName:
          return LockFlags.HDD;
        case MainboardName:
        case MainboardShortName:
          return LockFlags.Mainboard;
        case OsName:
        case OsShortName:
          return LockFlags.OS;
        case CpuName:
        case CpuShortName:
          return LockFlags.CPU;
        case BiosName:
        case BiosShortName:
          return LockFlags.BIOS;
        default:
          // Unknown and empty tokens land here instead of throwing.
          return LockFlags.Empty;
      }
    }
  }
}
