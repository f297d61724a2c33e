// Stand-in for Devart.Common (not served): Guard, argument checks, written from the project's callers.
using System;

namespace Devart.Common
{
  public static partial class Guard
  {
    public static void ArgumentNotNull(object value, string name)
    {
      if (value == null)
        throw new ArgumentNullException(name);
    }
  }
}
