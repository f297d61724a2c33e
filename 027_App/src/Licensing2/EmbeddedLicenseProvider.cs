/*
 * Derives a machine-bound key string from hardware identifiers, and reads values from assembly
 * metadata and from the entry module's location. Three composers build the key the same way, as
 * six segments in a fixed order. Each segment is either two bytes of a hash of one hardware value
 * or, when that value is excluded, two bytes of a hash of the key built so far. Before querying
 * hardware, a composer can reuse a cached key of at least 29 characters by passing it through
 * FormatKeySegments, which keeps the included segments and regenerates the excluded ones with the
 * same filler rules. BuildKey chooses the secondary or tertiary composer from the resolved variant
 * string, and every composer runs under InitLock.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Windows.Forms;
using aw;
using Devart.Shell;
using Newtonsoft.Json;

namespace Licensing2
{
  internal partial class EmbeddedLicenseProvider : LicenseProvider
  {
    /// <summary>
    /// Returns one metadata value chosen by the Type passed: six assembly attribute types,
    /// System.Version for the assembly version, or Assembly itself for the simple name. Any other
    /// type gives an empty string. An attribute the assembly lacks also gives an empty string,
    /// because the [0] index throws and the catch swallows the exception.
    /// </summary>
    private string ReadAssemblyAttribute(System.Reflection.Assembly assembly, Type attributeType)
    {
      try
      {
        if (attributeType == typeof(System.Reflection.AssemblyCompanyAttribute))
        {
          var attribute = (System.Reflection.AssemblyCompanyAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
          return attribute.Company.ToString();
        }
        if (attributeType == typeof(System.Reflection.AssemblyCopyrightAttribute))
        {
          var attribute = (System.Reflection.AssemblyCopyrightAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
          return attribute.Copyright.ToString();
        }
        if (attributeType == typeof(System.Reflection.AssemblyDescriptionAttribute))
        {
          var attribute = (System.Reflection.AssemblyDescriptionAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
          return attribute.Description.ToString();
        }
        if (attributeType == typeof(System.Reflection.AssemblyProductAttribute))
        {
          var attribute = (System.Reflection.AssemblyProductAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
          return attribute.Product.ToString();
        }
        if (attributeType == typeof(System.Reflection.AssemblyTitleAttribute))
        {
          var attribute = (System.Reflection.AssemblyTitleAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
          return attribute.Title.ToString();
        }
        if (attributeType == typeof(System.Reflection.AssemblyTrademarkAttribute))
        {
          var attribute = (System.Reflection.AssemblyTrademarkAttribute)assembly.GetCustomAttributes(attributeType, false)[0];
          return attribute.Trademark.ToString();
        }
        // System.Version only selects this branch. The version text then has every occurrence of
        // two resolved substrings removed.
        if (attributeType == typeof(System.Version))
        {
          var version = assembly.GetName().Version;
          return version.ToString().Replace(StringResolver.GetString(1552), "").Replace(StringResolver.GetString(1560), "");
        }

        if (attributeType == typeof(System.Reflection.Assembly))
        {
          return assembly.GetName().Name;
        }
      }
      catch
      {
        return "";
      }
      return "";
    }

    internal static void ShowMessage(string message)
    {
    }

    internal static void WriteNotice(string notice)
    {
    }

    /// <summary>
    /// Resolves the entry module's location once and caches it in ActivationUrl. Once that field is
    /// non-null, every later call returns it without another lookup. Any exception that escapes the
    /// lookup returns an empty string.
    /// </summary>
    private static string GetEntryModulePath()
    {
      try
      {
        if (ActivationUrl == null)
        {
          System.Reflection.Assembly entryAssembly = System.Reflection.Assembly.GetEntryAssembly();

          // With no managed entry assembly, the path comes from the native file name of the
          // process's main module.
          if (entryAssembly == null)
          {
            try
            {
              // Retrieve the path name of the executable file that started the currently executing process.
              var buffer = new StringBuilder(260);
              // IntPtr.Zero as the module handle asks Windows for the executable of the current
              // process. The 260-character buffer matches the classic MAX_PATH limit.
              GetModuleFileName(IntPtr.Zero, buffer, buffer.Capacity);
              ActivationUrl = Path.GetFullPath(buffer.ToString());
            }
            catch
            {
              string absPath = entryAssembly.EscapedCodeBase;
              var uri = new Uri(absPath);
              if (uri.Scheme == StringResolver.GetString(1566))
              {
                ActivationUrl = ToLocalFilePath(absPath);
              }
              else
                ActivationUrl = uri.ToString();
            }
          }
          else // entryAssembly != null
          {
            // EscapedCodeBase is a URI string. When its scheme equals the resolved string it is
            // converted to a local path; otherwise the full URI text is cached as is.
            string absPath = entryAssembly.EscapedCodeBase;
            var uri = new Uri(absPath);
            if (uri.Scheme == StringResolver.GetString(1566))
            {
              ActivationUrl = ToLocalFilePath(absPath);
            }
            else
              ActivationUrl = uri.ToString();
          }
        }
        return ActivationUrl;
      }
      catch { return ""; }
    }

    /// <summary>
    /// Uri moves any text after a '#' into Fragment rather than LocalPath, so appending Fragment
    /// keeps that text in the returned path.
    /// </summary>
    internal static string ToLocalFilePath(string codeBase)
    {
      Uri uri = new Uri(codeBase);
      return uri.LocalPath + uri.Fragment;
    }

    /// <summary>
    /// Builds the primary key from the system, BIOS, disk, product, physical drive and board
    /// values, in that segment order. Each included value is UTF-16 encoded and hashed, and bytes 3
    /// and 11 are formatted with the resolved format string. Every segment except the last is
    /// followed by resolved string 60.
    /// </summary>
    internal static string ComposeKeyPrimary(bool includeBios, bool includeDisk, bool includeProduct, bool includeDrive, bool includeSystem, bool includeBoard, bool useCached)
    {
      // InitLock is shared by all three composers, so only one of them builds a key at a time.
      lock (InitLock)
      {
        // A cached LicenseKey of 29 or more characters skips every hardware query, and
        // FormatKeySegments rebuilds the result from it using the same flags. A null or shorter
        // value falls through to a fresh build.
        if (useCached == true && LicenseKey != null && LicenseKey.Length >= 29)
        {
          return FormatKeySegments(LicenseKey, includeBios, includeDisk, includeProduct, includeDrive, includeSystem, includeBoard);
        }

        string key = "";

        if (includeSystem == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetSystemIdentifier());
          b = StringResolver.Hash(b);
          key = b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          // An excluded first segment is a fixed resolved string, not a hash, so it is the same on
          // every machine.
          key = StringResolver.GetString(1586);
        }

        #region key1

        if (includeBios == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetBiosSerial());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          // An excluded segment hashes the key built so far, so its filler depends on every
          // earlier segment. Reordering these blocks or changing a byte index alters every later
          // filler and stops new keys from matching keys built before.
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[6].ToString(StringResolver.GetString(1578));
          key = key + b[7].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key1

        #region key2

        if (includeDisk == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetDiskSerial());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          // The filler index pairs differ per segment (6/7, 15/7, 2/14, 1/9, 6/8).
          // FormatKeySegments uses the same pairs, so equal prefixes give equal filler on both
          // paths.
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[15].ToString(StringResolver.GetString(1578));
          key = key + b[7].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key2

        #region key3

        if (includeProduct == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetProductUuid());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[2].ToString(StringResolver.GetString(1578));
          key = key + b[14].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key3

        #region key4

        if (includeDrive == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetPhysicalDriveName());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[1].ToString(StringResolver.GetString(1578));
          key = key + b[9].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key4

        #region key5

        if (includeBoard == true)
        {
          // The last segment gets no trailing resolved string, so the key ends with the board
          // bytes or their filler.
          byte[] b = Encoding.Unicode.GetBytes(GetBoardSerial());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key += b[11].ToString(StringResolver.GetString(1578));
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[6].ToString(StringResolver.GetString(1578));
          key += b[8].ToString(StringResolver.GetString(1578));
        }
        return key;
        #endregion key5
      }
    }

    internal static string GetBaseToken()
    {
      return StringResolver.GetString(230);
    }

    /// <summary>
    /// BuildKey compares this resolved value to choose between the secondary and tertiary
    /// composers.
    /// </summary>
    internal static string GetVariant()
    {
      return StringResolver.GetString(1600);
    }

    /// <summary>
    /// BuildKey always requests the cached path. A variant equal to the resolved string goes to
    /// ComposeKeySecondary, which caches in LicenseOwner. Any other value, including an unexpected
    /// one, goes to ComposeKeyTertiary, which caches in MachineId.
    /// </summary>
    internal static string BuildKey(bool includeBios, bool includeDisk, bool includeProduct, bool includeDrive, bool includeSystem, bool includeBoard)
    {
      if (GetVariant() == StringResolver.GetString(1608))
      {

        return ComposeKeySecondary(includeBios, includeDisk, includeProduct, includeDrive, includeSystem, includeBoard, true);
      }
      else
      {

        return ComposeKeyTertiary(includeBios, includeDisk, includeProduct, includeDrive, includeSystem, includeBoard, true);
      }
    }

    /// <summary>
    /// Follows the ComposeKeyPrimary algorithm, but it reuses LicenseOwner as its cache and hashes
    /// GetDiskSerial2 for the fifth segment. Its key can therefore differ from the primary one on
    /// the same machine whenever includeDrive is set.
    /// </summary>
    internal static string ComposeKeySecondary(bool includeBios, bool includeDisk, bool includeProduct, bool includeDrive, bool includeSystem, bool includeBoard, bool useCached)
    {
      lock (InitLock)
      {
        // The cache check mirrors the primary composer: 29 characters is the length
        // FormatKeySegments needs to read all six segments.
        if (useCached == true && LicenseOwner != null && LicenseOwner.Length >= 29)
        {
          return FormatKeySegments(LicenseOwner, includeBios, includeDisk, includeProduct, includeDrive, includeSystem, includeBoard);
        }

        string key = "";

        if (includeSystem == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetSystemIdentifier());
          b = StringResolver.Hash(b);
          key = b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          key = StringResolver.GetString(1586);
        }

        #region key1

        if (includeBios == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetBiosSerial());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[6].ToString(StringResolver.GetString(1578));
          key = key + b[7].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key1

        #region key2

        if (includeDisk == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetDiskSerial());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[15].ToString(StringResolver.GetString(1578));
          key = key + b[7].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key2

        #region key3

        if (includeProduct == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetProductUuid());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[2].ToString(StringResolver.GetString(1578));
          key = key + b[14].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key3

        #region key4

        if (includeDrive == true)
        {
          // GetDiskSerial2 replaces the physical drive name used by the primary composer. The byte
          // picks and the filler stay the same, so only this segment's value can change.
          byte[] b = Encoding.Unicode.GetBytes(GetDiskSerial2());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[1].ToString(StringResolver.GetString(1578));
          key = key + b[9].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key4

        #region key5

        if (includeBoard == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetBoardSerial());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key += b[11].ToString(StringResolver.GetString(1578));
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[6].ToString(StringResolver.GetString(1578));
          key += b[8].ToString(StringResolver.GetString(1578));
        }
        return key;

        #endregion key5
      }
    }

    /// <summary>
    /// Rebuilds a key from an earlier one. Segment n is read from source at offset 5*(n-1) with
    /// length 4, so source needs at least 29 characters (offset 25 plus 4), which callers check.
    /// keepSegment1 receives the system flag, and keepSegment2 to keepSegment6 receive the BIOS,
    /// disk, product, drive and board flags, matching how the composers pass their arguments.
    /// Example: with only keepSegment1 false, segment 1 becomes the fixed resolved string and
    /// segments 2 to 6 are copied from offsets 5, 10, 15, 20 and 25.
    /// </summary>
    internal static string FormatKeySegments(string source, bool keepSegment2, bool keepSegment3, bool keepSegment4, bool keepSegment5, bool keepSegment1, bool keepSegment6)
    {
      string key = "";

      if (keepSegment1 == true)
      {
        // A kept segment is copied as text and followed by resolved string 60, giving the layout
        // the composers produce.
        key = source.Substring(0, 4) + StringResolver.GetString(60);
      }
      else
      {
        key = StringResolver.GetString(1586);
      }
      #region key1

      if (keepSegment2 == true)
      {
        key = key + source.Substring(5, 4) + StringResolver.GetString(60);
      }
      else
      {
        // An excluded segment hashes the rebuilt prefix, not the source. Segments copied from the
        // old key still feed the filler of every later excluded segment, exactly as in a fresh
        // build.
        byte[] b = Encoding.Unicode.GetBytes(key);
        b = StringResolver.Hash(b);
        key += b[6].ToString(StringResolver.GetString(1578));
        key = key + b[7].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
      }

      #endregion key1

      #region key2

      if (keepSegment3 == true)
      {
        key = key + source.Substring(10, 4) + StringResolver.GetString(60);
      }
      else
      {
        byte[] b = Encoding.Unicode.GetBytes(key);
        b = StringResolver.Hash(b);
        key += b[15].ToString(StringResolver.GetString(1578));
        key = key + b[7].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
      }

      #endregion key2

      #region key3

      if (keepSegment4 == true)
      {
        key = key + source.Substring(15, 4) + StringResolver.GetString(60);
      }
      else
      {
        byte[] b = Encoding.Unicode.GetBytes(key);
        b = StringResolver.Hash(b);
        key += b[2].ToString(StringResolver.GetString(1578));
        key = key + b[14].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
      }

      #endregion key3

      #region key4

      if (keepSegment5 == true)
      {
        // Offset 20 assumes the source has the composer layout; a source in another layout yields
        // a shifted but still 29-character-based result.
        key = key + source.Substring(20, 4) + StringResolver.GetString(60);
      }
      else
      {
        byte[] b = Encoding.Unicode.GetBytes(key);
        b = StringResolver.Hash(b);
        key += b[1].ToString(StringResolver.GetString(1578));
        key = key + b[9].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
      }

      #endregion key4

      #region key5

      if (keepSegment6 == true)
      {
        // A kept last segment takes no trailing string, so the result has the same shape as a
        // freshly composed key.
        key += source.Substring(25, 4);
      }
      else
      {
        byte[] b = Encoding.Unicode.GetBytes(key);
        b = StringResolver.Hash(b);
        key += b[6].ToString(StringResolver.GetString(1578));
        key += b[8].ToString(StringResolver.GetString(1578));
      }
      return key;

      #endregion key5
    }

    /// <summary>
    /// A third composer that reuses MachineId as its cache. It hashes the primary MAC address for
    /// the third segment, where the others use the disk serial, and the network adapter name for
    /// the fifth segment, where the others use the drive. The system, BIOS, product and board
    /// segments, and all filler rules, match the other composers.
    /// </summary>
    internal static string ComposeKeyTertiary(bool includeBios, bool includeMac, bool includeProduct, bool includeAdapter, bool includeSystem, bool includeBoard, bool useCached)
    {
      lock (InitLock)
      {
        // Arguments are passed in the same positions as in the other composers, so includeMac
        // drives keepSegment3 and includeAdapter drives keepSegment5.
        if (useCached == true && MachineId != null && MachineId.Length >= 29)
        {
          return FormatKeySegments(MachineId, includeBios, includeMac, includeProduct, includeAdapter, includeSystem, includeBoard);
        }

        string key = "";

        if (includeSystem == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetSystemIdentifier());
          b = StringResolver.Hash(b);
          key = b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          key = StringResolver.GetString(1586);
        }

        #region key1

        if (includeBios == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetBiosSerial());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[6].ToString(StringResolver.GetString(1578));
          key = key + b[7].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key1

        #region key2

        if (includeMac == true)
        {
          // The MAC address text is hashed like any other value; only bytes 3 and 11 of the hash
          // reach the key.
          byte[] b = Encoding.Unicode.GetBytes(GetPrimaryMacAddress());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[15].ToString(StringResolver.GetString(1578));
          key = key + b[7].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key2

        #region key3

        if (includeProduct == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetProductUuid());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[2].ToString(StringResolver.GetString(1578));
          key = key + b[14].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key3

        #region key4

        if (includeAdapter == true)
        {
          // The adapter name fills the fifth segment. When includeAdapter is false, the 1/9 filler
          // is used, as in the other composers.
          byte[] b = Encoding.Unicode.GetBytes(GetNetworkAdapterName());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key = key + b[11].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[1].ToString(StringResolver.GetString(1578));
          key = key + b[9].ToString(StringResolver.GetString(1578)) + StringResolver.GetString(60);
        }

        #endregion key4

        #region key5

        // The board segment is last here too and gets no trailing resolved string.
        if (includeBoard == true)
        {
          byte[] b = Encoding.Unicode.GetBytes(GetBoardSerial());
          b = StringResolver.Hash(b);
          key += b[3].ToString(StringResolver.GetString(1578));
          key += b[11].ToString(StringResolver.GetString(1578));
        }
        else
        {
          byte[] b = Encoding.Unicode.GetBytes(key);
          b = StringResolver.Hash(b);
          key += b[6].ToString(StringResolver.GetString(1578));
          key += b[8].ToString(StringResolver.GetString(1578));
        }
        return key;
        #endregion key5
      }
    }
  }
}
