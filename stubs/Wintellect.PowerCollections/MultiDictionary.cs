// Stand-in for Wintellect.PowerCollections (not served): MultiDictionary<TKey, TValue>, a dictionary holding
// several values per key, as the debugger's variable cache (010) and the object type map (016) use it, written from those callers.
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
  /// <summary>
  /// Several values per key. Without allowDuplicateValues a key holds each value once. The indexer
  /// answers an empty collection for a key that holds nothing.
  /// </summary>
  public class MultiDictionary<TKey, TValue>
  {
    private readonly bool allowDuplicateValues;
    private readonly Dictionary<TKey, List<TValue>> items;

    public MultiDictionary(bool allowDuplicateValues)
      : this(allowDuplicateValues, EqualityComparer<TKey>.Default)
    {
    }

    public MultiDictionary(bool allowDuplicateValues, IEqualityComparer<TKey> keyComparer)
    {
      this.allowDuplicateValues = allowDuplicateValues;
      items = new Dictionary<TKey, List<TValue>>(keyComparer);
    }

    public ICollection<TValue> this[TKey key]
    {
      get { return items.TryGetValue(key, out List<TValue> values) ? values.ToList() : new List<TValue>(); }
    }

    public IEnumerable<TValue> Values
    {
      get { return items.Values.SelectMany(values => values); }
    }

    public bool ContainsKey(TKey key)
    {
      return items.ContainsKey(key);
    }

    public void Add(TKey key, TValue value)
    {
      if (!items.TryGetValue(key, out List<TValue> values))
        items[key] = values = new List<TValue>();
      if (allowDuplicateValues || !values.Contains(value))
        values.Add(value);
    }

    public bool Remove(TKey key, TValue value)
    {
      if (!items.TryGetValue(key, out List<TValue> values) || !values.Remove(value))
        return false;
      if (values.Count == 0)
        items.Remove(key);
      return true;
    }

    public void Clear()
    {
      items.Clear();
    }
  }
}
