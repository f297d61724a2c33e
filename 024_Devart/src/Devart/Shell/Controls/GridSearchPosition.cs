using System.Collections.Generic;

namespace Devart.Shell.Controls
{
  /// <summary>
  /// A cell position of the grid search (CustomGridControl): the row path through the detail
  /// views (Path, the last entry is the row in the innermost view) and the column (Column).
  /// </summary>
  internal class GridSearchPosition
  {
    public GridSearchPosition(IEnumerable<int> path, int column)
    {
      Path = new List<int>(path);
      Column = column;
    }

    /// <summary>Copies the other position into this one (the path is copied, not shared).</summary>
    public void CopyFrom(GridSearchPosition other)
    {
      Path = new List<int>(other.Path);
      Column = other.Column;
    }

    public List<int> Path;
    public int Column;
  }
}
