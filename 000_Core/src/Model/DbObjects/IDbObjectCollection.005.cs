namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// A list of database objects as 005's data import fills and searches a target table's columns.
  /// </summary>
  public partial interface IDbObjectCollection
  {
    void Clear();

    void Add(IDbObject item);

    int IndexOf(IDbObject item);
  }
}
