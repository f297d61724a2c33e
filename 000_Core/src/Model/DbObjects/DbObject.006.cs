using System;
using Devart.Shell;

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
  }
}
