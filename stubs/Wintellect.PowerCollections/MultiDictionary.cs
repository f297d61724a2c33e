// Stand-in for Wintellect.PowerCollections (not served): MultiDictionary<TKey, TValue>, a dictionary that holds several
// values for a key, as its callers (005, 010) use it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Wintellect.PowerCollections
{
  /// <summary>A dictionary of keys to several values each.</summary>
  public class MultiDictionary<TKey, TValue>
  {
    private readonly bool allowDuplicateValues;
    private readonly Dictionary<TKey, List<TValue>> items;

    /// <param name="allowDuplicateValues">Whether one key may hold the same value more than once.</param>
    public MultiDictionary(bool allowDuplicateValues) : this(allowDuplicateValues, EqualityComparer<TKey>.Default)
    {
    }

    public MultiDictionary(bool allowDuplicateValues, IEqualityComparer<TKey> keyComparer)
    {
      this.allowDuplicateValues = allowDuplicateValues;
      items = new Dictionary<TKey, List<TValue>>(keyComparer);
    }

    /// <summary>The values of a key; empty for a key that holds none.</summary>
    public ICollection<TValue> this[TKey key]
    {
      get { return items.TryGetValue(key, out List<TValue> values) ? values.AsReadOnly() : (ICollection<TValue>)new TValue[0]; }
    }

    /// <summary>All values of all keys.</summary>
    public ICollection<TValue> Values
    {
      get { return items.Values.SelectMany(v => v).ToList(); }
    }

    public void Add(TKey key, TValue value)
    {
      if (!items.TryGetValue(key, out List<TValue> values))
        items.Add(key, values = new List<TValue>());
      if (allowDuplicateValues || !values.Contains(value))
        values.Add(value);
    }

    /// <summary>Removes one value of a key; the key goes when its last value does.</summary>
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
