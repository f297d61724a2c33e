/*
 * Returns the checked value unchanged, so a caller can validate and assign in one expression; a
 * failed check throws ArgumentNullException, ArgumentException or ArgumentOutOfRangeException with
 * the argument's name.
 */
using System;

namespace Devart
{
  /// <summary>
  /// Argument checks (010, 012, 013 and 014 call them by this name): each throws for a missing argument and
  /// hands the checked value back.
  /// </summary>
  public static class Guard
  {
    public static T ArgumentNotNull<T>(T value, string name)
    {
      // For a non-nullable value type T this comparison is always false, so only null references
      // and empty nullables throw.
      if (value == null)
        throw new ArgumentNullException(name);
      return value;
    }

    public static string ArgumentNotNullOrEmpty(string value, string name)
    {
      if (string.IsNullOrEmpty(value))
        throw new ArgumentException("The value can't be empty.", name);
      return value;
    }

    public static System.Collections.Generic.ICollection<T> ArgumentNotNullOrEmpty<T>(System.Collections.Generic.ICollection<T> value, string name)
    {
      // Null and zero-count collections both throw ArgumentException, not ArgumentNullException.
      if (value == null || value.Count == 0)
        throw new ArgumentException("The value can't be empty.", name);
      return value;
    }

    public static Guid ArgumentNotNullOrEmpty(Guid value, string name)
    {
      if (value == Guid.Empty)
        throw new ArgumentException("The value can't be empty.", name);
      return value;
    }

    public static int ArgumentNotNegative(int value, string name)
    {
      // Zero passes; only values below zero throw.
      if (value < 0)
        throw new ArgumentOutOfRangeException(name);
      return value;
    }
  }
}
