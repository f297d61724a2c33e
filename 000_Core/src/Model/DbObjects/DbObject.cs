using Devart.Shell;
using System;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// The base of the model's database objects: type, name, owner (the database) and schema, the owning object, the
  /// connection and server it came from, its state, and its scripts, which each kind of object writes for its server.
  /// It stands for itself in the dependency sorter; a copy (Clone) is a shallow one that a derived object deepens
  /// where it holds lists (a table's columns and constraints).
  /// </summary>
  public abstract partial class DbObject : IDbObject, IDependencySortProvider, ICloneable
  {
    /// <summary>The object is not on the server yet (a table the data import creates, until its DDL has run).</summary>
    public bool IsNotCreated { get; set; }

    /// <summary>The name with its schema, as the export's options (the target table's) write it.</summary>
    public string GetNameWithSchema(IOptionGroup options)
    {
      return NameWithSchema;
    }

    protected DbObject(string objectType, string name, string owner, string schemaName)
    {
      ObjectType = objectType;
      Name = name;
      Owner = owner;
      SchemaName = schemaName;
    }

    public string ObjectType { get; }

    public string Name { get; set; }

    public string Owner { get; set; }

    public string SchemaName { get; set; }

    public long ObjectId { get; set; }

    public bool IsSystem { get; set; }

    public IDbObject OwnerObject { get; set; }

    public IDataConnectionSupport ConnectionSupport { get; set; }

    public IServerInformation ServerInformation { get; set; }

    public DbObjectState ObjectState { get; set; }

    /// <summary>The name with its schema, quoted where needed ([dbo].[Orders]).</summary>
    public abstract string NameWithSchema { get; }

    /// <summary>The name with its owner and schema.</summary>
    public abstract string FullName { get; }

    public string GetNameWithSchema()
    {
      return NameWithSchema;
    }

    public IDbObject SortEntity => this;

    public abstract string GetDdlText(IOptionGroup options);

    public abstract string GetDropText(IOptionGroup options);

    public abstract string GetAlterText(IDbObject existing, IOptionGroup options);

    public string GetDdlText()
    {
      return GetDdlText(null);
    }

    public string GetDropText()
    {
      return GetDropText(null);
    }

    public string GetAlterText()
    {
      return GetAlterText(null, null);
    }

    /// <summary>An object built in the model holds its definition already; one read from a server is described by its provider.</summary>
    public virtual void Describe(bool forceRefresh, IAsyncOperation operation = null)
    {
    }

    public virtual void PartialDescribe(bool full, params string[] groups)
    {
    }

    public virtual object Clone()
    {
      return MemberwiseClone();
    }

    public IDbObject CloneTo(IDbObject owner)
    {
      DbObject copy = (DbObject)Clone();
      if (owner != null)
        copy.OwnerObject = owner;
      return copy;
    }

    public override string ToString()
    {
      return FullName;
    }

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

    /// <summary>An option's value, or the default where the group has no such option (the Generate Script options).</summary>
    public static object GetOptionValue(IOptionGroup options, string optionName, object defaultValue)
    {
      return SytaTorUtils.GetOptionValue(options, optionName, defaultValue);
    }
  }
}
