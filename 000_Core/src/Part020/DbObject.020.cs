namespace Devart.SytaTor.DbObjects
{
  /// <summary>The names of the model's folders and objects as the schema tools' object trees (020) show them.</summary>
  public partial interface IDbObjectCollection
  {
    IDbObject OwnerObject { get; }

    string Name { get; }
  }
}

namespace Devart.SytaTor
{
  public partial interface IDbObject
  {
    /// <summary>The object's place in a connection's object tree (its nodes' texts, parted by '\u0001').</summary>
    string GetPath();
  }
}

namespace Devart.SytaTor.DbObjects
{
  public partial class DbObject
  {
    /// <summary>The object's place in a connection's object tree: its database, its owning object when it has one, itself.</summary>
    public string GetPath()
    {
      string path = Owner;
      if (OwnerObject != null && OwnerObject.ObjectType != "Database")
        path += '\u0001' + OwnerObject.Name;
      return path + '\u0001' + Name;
    }

    /// <summary>The same for a tree of the schema type (the path does not depend on it).</summary>
    public string GetPath(SchemaType schemaType)
    {
      return GetPath();
    }
  }

  public abstract partial class DbTrigger
  {
    /// <summary>The trigger's place among its database's objects, rather than under its table.</summary>
    public string GetAlternativePath(SchemaType schemaType)
    {
      return Owner + '\u0001' + Name;
    }
  }
}
