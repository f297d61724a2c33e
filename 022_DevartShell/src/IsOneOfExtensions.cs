using System.Collections.Generic;

namespace Devart.Shell
{
  public static class IsOneOfExtensions
  {
    /// <summary>
    /// Whether value equals one of values (by the type's default equality).
    /// </summary>
    public static bool IsOneOf<T>(this T value, params T[] values)
    {
      EqualityComparer<T> comparer = EqualityComparer<T>.Default;
      foreach (T item in values)
      {
        if (comparer.Equals(value, item))
          return true;
      }
      return false;
    }
  }
}
