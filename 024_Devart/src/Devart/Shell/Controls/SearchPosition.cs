namespace Devart.Shell.Controls
{
  using System;
  using System.Collections.Generic;

  /// <summary>
  /// A cell found by the grid search: the row path through nested views plus the column index.
  /// </summary>
  internal class SearchPosition
  {
    public List<int> viewLocation;
    public int column;

    public SearchPosition(int[] rowArray, int column)
    {
      this.viewLocation = new List<int>(rowArray);
      this.column = column;
    }

    /// <summary>
    /// Copies the row path into a new list so that later changes to either position do not affect
    /// the other.
    /// </summary>
    public void Clone(SearchPosition original)
    {
      this.viewLocation = new List<int>(original.viewLocation);
      this.column = original.column;
    }

    /// <summary>
    /// Equality compares values through Compare, but Equals and GetHashCode still use reference
    /// identity, so collections do not treat equal positions as the same key.
    /// </summary>
    public static bool operator ==(SearchPosition p1, SearchPosition p2)
    {
      return SearchPosition.Compare(p1, p2) == 0;
    }

    public static bool operator !=(SearchPosition p1, SearchPosition p2)
    {
      return SearchPosition.Compare(p1, p2) != 0;
    }

    public static bool operator >=(SearchPosition p1, SearchPosition p2)
    {
      return SearchPosition.Compare(p1, p2) >= 0;
    }

    public static bool operator <=(SearchPosition p1, SearchPosition p2)
    {
      return SearchPosition.Compare(p1, p2) <= 0;
    }

    /// <summary>
    /// Сравнивает две позиции ячейки в гриде.
    /// </summary>
    private static int Compare(SearchPosition lpos, SearchPosition rpos)
    {
      // Both arguments must be non-null; a null position throws here, including a comparison with
      // null through == or !=.
      int lhsCount = lpos.viewLocation.Count;
      int rhsCount = rpos.viewLocation.Count;

      // A shorter row path orders first, and the column is compared only when the depths match. So
      // (rows [5], col 3) comes before (rows [0, 0], col 0).
      int res = lhsCount - rhsCount;

      // Вычисляем разницу в кол-ве элементов после которых идет значение положения ячейки
      if (res == 0)
      {
        // Если кол-во элементов одинаково, сравниваем их позиции в структуре
        res = lpos.column - rpos.column;
      }

      if (res != 0)
        return res;

      // Если и количество, и позиция в структуре совпадают - смотрим на само положение ячейки
      for (int i = 0; i < lhsCount; ++i)
      {
        int leftValue = lpos.viewLocation[i];
        int rightValue = rpos.viewLocation[i];

        // Subtraction can overflow for values far apart in sign, which would invert the sign of
        // the result. Row indices that are not negative stay safe.
        res = leftValue - rightValue;
        if (res != 0)
          break;
      }

      return res;
    }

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
