namespace Devart.SytaTor.DbObjects
{
  /// <summary>A list of database objects as the data import fills and searches a target table's columns.</summary>
  public partial interface IDbObjectCollection
  {
    void Clear();

    void Add(IDbObject item);

    int IndexOf(IDbObject item);

    // The names of the model's folders and objects as the schema tools' object trees show them.
    IDbObject OwnerObject { get; }

    string Name { get; }
  }
}
