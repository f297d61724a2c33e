using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>
  /// The columns of a table as a list; a table's column list is one (IDbTable.Columns).
  /// </summary>
  public interface IDbColumnCollection : IList<IDbColumn>
  {
    void Move(int oldIndex, int newIndex);

    /// <summary>The column of that name; null when there is none.</summary>
    IDbColumn this[string name] { get; }

    /// <summary>The index of the column of that name; -1 when there is none.</summary>
    int IndexOf(string name);
  }

  /// <summary>
  /// An object that holds columns: a table, or the target table of a data import.
  /// </summary>
  public interface IDbColumnsContainer
  {
    IDbColumnCollection Columns { get; }
  }
}
