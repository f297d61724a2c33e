using System.Collections.Generic;

namespace jQO2
{
  /// <summary>
  /// A cell position of the grid search (CustomGridControl): the row path through the detail
  /// views (DkSi, the last entry is the row in the innermost view) and the column (GkSY).
  /// The obfuscated names are the ones its caller uses; the class exists nowhere else.
  /// </summary>
  internal class ukSI
  {
    public ukSI(IEnumerable<int> path, int column)
    {
      DkSi = new List<int>(path);
      GkSY = column;
    }

    /// <summary>Copies the other position into this one (the path is copied, not shared).</summary>
    public void QkSh(ukSI other)
    {
      DkSi = new List<int>(other.DkSi);
      GkSY = other.GkSY;
    }

    public List<int> DkSi;
    public int GkSY;
  }
}
