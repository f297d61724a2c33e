/*
 * Lists an open registry key's value names through a direct RegEnumValue call, one index at a time
 * from zero. It stops when the call returns 259 and throws Win32Exception on any other nonzero
 * code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.ComponentModel;

namespace Devart.Shell.Core.Win32
{
  public static class RegistryKeyExtensions
  {
    [DllImport("advapi32.dll", CharSet = CharSet.Unicode)]
    private static extern int RegEnumValue(Microsoft.Win32.SafeHandles.SafeRegistryHandle hKey,
      int index, System.Text.StringBuilder lpValueName,
      ref int lpcbValueName, IntPtr lpReserved_MustBeZero, IntPtr lpType, IntPtr lpData, IntPtr lpcbData);

    /// <summary>
    /// A key with no values ends on the first call and yields an empty array.
    /// </summary>
    public static string[] GetValueNamesSafe(this RegistryKey key)
    {
      List<string> names = new List<string>();

      StringBuilder sb = new StringBuilder(256);
      int cch = sb.Capacity;
      int index = 0, ret;

      //While using RegEnumValue, the buffer must be at least one character larger than the longest registry key name being queried.
      while (259 != (ret = RegEnumValue(key.Handle, index, sb, ref cch, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero)))
      {
        if (0 == ret)
        {
          names.Add(sb.ToString());
          // The call overwrites cch with the length it copied, so it is reset to the full capacity
          // before the next index.
          cch = sb.Capacity;
          index++;
        }
        else
          throw new Win32Exception(ret);
      }

      return names.ToArray();
    }
  }
}
