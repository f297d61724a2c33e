using System.Collections.Generic;
using System.Linq;

namespace Devart.Shell.Common
{
  /// <summary>Collection helpers that 020's schema tools call on interfaces (lists, sequences).</summary>
  public static class CollectionExtensions
  {
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
      foreach (T item in items)
        collection.Add(item);
    }

    /// <summary>True for a null or an empty sequence.</summary>
    public static bool IsNullOrEmpty<T>(this IEnumerable<T> items)
    {
      return items == null || !items.Any();
    }
  }
}
