// Stand-in for Devart.Common (not served): Guard, argument checks, written from the project's callers.
using System;

namespace Devart.Common
{
  public static class Guard
  {
    public static void ArgumentNotNull(object value, string name)
    {
      if (value == null)
        throw new ArgumentNullException(name);
    }

    // The argument checks that the CRUD engine and the snapshot writer call.
    public static void ArgumentNotNull<T>(T value, string name)
    {
      if (value == null)
        throw new ArgumentNullException(name);
    }

    public static void ArgumentNotNullOrEmpty(string value, string name)
    {
      if (value == null)
        throw new ArgumentNullException(name);
      if (value.Length == 0)
        throw new ArgumentException("The value can't be empty.", name);
    }
  }
}
