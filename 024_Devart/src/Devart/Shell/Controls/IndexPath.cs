/*
 * A path of integer indexes plus a level, compared by value through its operators.
 */
using System;
using System.Collections.Generic;

namespace Devart.Shell.Controls
{
  internal class IndexPath
  {
    public List<int> Indexes;

    public int Level;

    public IndexPath(int[] indexes, int level)
    {
      // The array is copied, so later changes to it do not affect the path.
      Indexes = new List<int>(indexes);
      Level = level;
    }

    public void CopyFrom(IndexPath other)
    {
      Indexes = new List<int>(other.Indexes);
      Level = other.Level;
    }

    public static bool operator ==(IndexPath x, IndexPath y)
    {
      return Compare(x, y) == 0;
    }

    public static bool operator !=(IndexPath x, IndexPath y)
    {
      return Compare(x, y) != 0;
    }

    public static bool operator >=(IndexPath x, IndexPath y)
    {
      return Compare(x, y) >= 0;
    }

    public static bool operator <=(IndexPath x, IndexPath y)
    {
      return Compare(x, y) <= 0;
    }

    /// <summary>
    /// Paths are ordered first by their number of indexes, then by Level, then element by element.
    /// For example, [5] &lt; [1,2] because it is shorter, and [1,2] &lt; [1,3] at equal level. Both
    /// arguments must be non-null, since their Indexes are read directly.
    /// </summary>
    static int Compare(IndexPath x, IndexPath y)
    {
      int count = x.Indexes.Count;
      int result = count - y.Indexes.Count;
      if (result == 0)
        result = x.Level - y.Level;
      if (result != 0)
        return result;

      for (int i = 0; i < count; i++)
      {
        result = x.Indexes[i] - y.Indexes[i];
        if (result != 0)
          break;
      }
      return result;
    }

    /// <summary>
    /// Equals and GetHashCode keep reference identity, so two paths can be == and still not be
    /// Equals.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }
  }
}
