using System.Collections.Generic;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// The columns of a table (DbTable.Columns): a list that the data import (005) also takes as the table's column
  /// collection, moving a column to another place and adding or finding one as a database object.
  /// </summary>
  public partial class DbColumnCollection : List<IDbColumn>, IDbColumnCollection, IDbObjectCollection
  {
    public DbColumnCollection()
    {
    }

    public DbColumnCollection(IEnumerable<IDbColumn> columns)
      : base(columns)
    {
    }

    public IDbColumn this[string name] => Find(column => column.Name == name);

    public void Move(int oldIndex, int newIndex)
    {
      IDbColumn column = this[oldIndex];
      RemoveAt(oldIndex);
      Insert(newIndex, column);
    }

    void IDbObjectCollection.Add(IDbObject item)
    {
      Add((IDbColumn)item);
    }

    int IDbObjectCollection.IndexOf(IDbObject item)
    {
      return item is IDbColumn column ? IndexOf(column) : -1;
    }
  }
}
