using System;
using System.Collections.Generic;
using System.Linq;

namespace Devart.SytaTor
{
  internal static class Enumerables
  {
    /// <summary>The command targets of a chain that exist (the shell, for one, may be no command target).</summary>
    public static IEnumerable<T> Collect<T>(this IEnumerable<T> targets) where T : class
    {
      return targets.Where(target => target != null).ToList();
    }

    /// <summary>Runs the action on each item.</summary>
    public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
    {
      foreach (T item in items)
        action(item);
    }
  }
}
