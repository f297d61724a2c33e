/*
 * Fixed byte-packed layout: type tag, a short length, a GUID, then 28 reserved bytes.
 */
using System;
using System.Runtime.InteropServices;

namespace Interop.Headers
{
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct BackupHeader
  {
    private GuidTypes.GuidValue guidType;
    private short length;
    private Guid id;
    [MarshalAs(UnmanagedType.ByValArray, SizeConst = 28)]
    private byte[] reserved;
  }
}
