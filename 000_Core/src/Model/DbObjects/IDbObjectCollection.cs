namespace Devart.SytaTor.DbObjects
{
  public partial interface IDbObjectCollection
  {
    // A list of database objects as 005's data import fills and searches a target table's columns.
    void Clear();

    void Add(IDbObject item);

    int IndexOf(IDbObject item);

    // The names of the model's folders and objects as the schema tools' object trees (020) show them.
    IDbObject OwnerObject { get; }

    string Name { get; }
  }
}
