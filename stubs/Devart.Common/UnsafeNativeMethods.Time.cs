// Stand-in for Devart.Common (not served): the system's millisecond clock, written from the export wizard's callers.
using System;

namespace Devart.Common
{
  public static partial class UnsafeNativeMethods
  {
    /// <summary>Milliseconds since the system started, wrapping like the Win32 multimedia timer.</summary>
    public static uint timeGetTime()
    {
      return unchecked((uint)Environment.TickCount);
    }
  }
}
