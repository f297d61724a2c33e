// Stand-in for Wintellect.PowerCollections (not served): BigList<T>, a list the text markers (024)
// keep; here a plain List<T> with the members its callers use.
using System.Collections.Generic;

namespace Wintellect.PowerCollections
{
  public class BigList<T> : List<T>
  {
    public BigList()
    {
    }

    public BigList(IEnumerable<T> items) : base(items)
    {
    }

    /// <summary>A shallow copy of the list.</summary>
    public BigList<T> Clone()
    {
      return new BigList<T>(this);
    }
  }
}
