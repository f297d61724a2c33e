using System.Collections.Generic;
using System.Linq;

namespace Devart.SytaTor
{
  internal static class CommandTargets
  {
    /// <summary>The command targets of a chain that exist (the shell, for one, may be no command target).</summary>
    public static IEnumerable<T> Collect<T>(this IEnumerable<T> targets) where T : class
    {
      return targets.Where(target => target != null).ToList();
    }
  }
}
