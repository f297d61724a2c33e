using System.Collections;
using System.Collections.Generic;
using System.Data;
using Devart.Shell;
using Devart.SytaTor.Data;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>A database: a database object whose folders hold its objects.</summary>
  public interface IDatabase : IDbObject
  {
  }

  /// <summary>A database of the model: its folder of the objects of a type ("Table", "View" ...).</summary>
  public abstract class DbDatabase : DbObject, IDatabase
  {
    protected DbDatabase(string name)
      : base("Database", name, name, null)
    {
    }

    /// <summary>The folder of the database's objects of the type (null: the database holds none).</summary>
    public abstract DbObjectCollection GetObjectCollection(string itemType);
  }

  /// <summary>A primary or unique key of a table.</summary>
  public abstract partial class DbUniqueKey : DbObject
  {
    protected DbUniqueKey(string objectType, string name, string owner, string schemaName)
      : base(objectType, name, owner, schemaName)
    {
    }

    public abstract bool IsPrimary { get; }

    /// <summary>The key's columns are unique (a key's always are).</summary>
    public bool Unique => true;
  }

  /// <summary>A check constraint of a table.</summary>
  public abstract partial class DbCheckConstraint : DbObject
  {
    protected DbCheckConstraint(string name, string owner, string schemaName)
      : base("CheckConstraint", name, owner, schemaName)
    {
    }
  }

  /// <summary>An index of a table or view.</summary>
  public abstract partial class DbIndex : DbObject
  {
    protected DbIndex(string name, string owner, string schemaName)
      : base("Index", name, owner, schemaName)
    {
    }

    public bool Unique { get; set; }
  }

  /// <summary>A parameter of a routine: its direction and its type as the server writes it.</summary>
  public abstract class DbParameter : DbObject
  {
    protected DbParameter(string name, string owner, string schemaName)
      : base("Parameter", name, owner, schemaName)
    {
    }

    public ParameterDirection Direction { get; set; }

    public string DataType { get; set; }
  }

  /// <summary>A dependency of an object: the object it references.</summary>
  public interface IDbDependency
  {
    DbObject ReferencedObject { get; }
  }

  /// <summary>A foreign key's columns may be unique in their table as well.</summary>
  public abstract partial class DbForeignKey
  {
    public bool Unique { get; set; }
  }

  public abstract partial class DbObject
  {
    /// <summary>Forgets what was read of the object, so that the next Describe reads it again; an object built in the model holds its definition.</summary>
    public virtual void ResetDescribe()
    {
    }

    /// <summary>The CREATE script for a server (the object's own writes for its server).</summary>
    public string GetDdlText(IOptionGroup options, IServerInformation serverInformation)
    {
      return GetDdlText(options);
    }
  }

  /// <summary>The folders of a connection or a database: objects, and further folders (SubCollections) beside them.</summary>
  public class DbObjectExtendedCollection : DbObjectCollection
  {
    public DbObjectExtendedCollection(IDataConnectionSupport connectionSupport, string name, string itemType)
      : base(connectionSupport, itemType, name)
    {
    }

    public IList<IDbObjectCollection> SubCollections { get; } = new List<IDbObjectCollection>();
  }

  /// <summary>A table's indexes, found by name.</summary>
  public class DbIndexCollection : DbObjectCollection
  {
    public DbIndexCollection(IDbObject ownerObject, string name)
      : base(ownerObject, "Index", name)
    {
    }

    protected override DbObjectCollection CreateEmpty(IDbObject ownerObject)
    {
      return new DbIndexCollection(ownerObject, Name);
    }

    public new DbIndex this[string name] => (DbIndex)base[name];
  }
}

namespace Devart.SytaTor.Data
{
  /// <summary>An object that holds others (a connection its databases, a folder its objects).</summary>
  public partial interface IContainerObject
  {
    /// <summary>Adds the object's children to <paramref name="children"/> (null: only reads them), reading them from the server where it must.</summary>
    void CreateChildren(IList children, IDbCommandExtension command, bool forceRefresh, SchemaType schemaType, IAsyncOperation operation);
  }
}
