/*
 * Packed four-byte layout holding a major, then a minor, 16-bit version number.
 */
using System.Runtime.InteropServices;

namespace Interop.Layouts
{
  [StructLayout(LayoutKind.Sequential, Pack = 1)]
  internal struct SchemaVersion
  {
    public ushort Major;
    public ushort Minor;
  }
}
