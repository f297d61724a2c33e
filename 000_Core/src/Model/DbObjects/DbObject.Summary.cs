using Devart.SytaTor.SummaryControllers;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// A database object as the summary window shows it: its script and its properties; the collection that
  /// holds it (a table's columns, constraints ...), the database it belongs to, and its dependencies where they were read.
  /// </summary>
  public abstract partial class DbObject : ISummaryObject
  {
    public virtual SummaryTypes SupportedTypes => SummaryTypes.Text | SummaryTypes.Properties;

    /// <summary>The collection the object was added to (null: none).</summary>
    public DbObjectCollection Collection { get; internal set; }

    /// <summary>The database among the object's owners (null: none).</summary>
    public IDbObject Database
    {
      get
      {
        IDbObject owner = OwnerObject;
        while (owner != null && owner.ObjectType != "Database")
          owner = owner.OwnerObject;
        return owner;
      }
    }

    /// <summary>The objects this one uses and that use it, where the dependency extractor read them (null: not read).</summary>
    public DbDependencyObject DependencyObject { get; set; }
  }

  /// <summary>A table's summary has its rows too.</summary>
  public abstract partial class DbTable
  {
    public override SummaryTypes SupportedTypes => SummaryTypes.Text | SummaryTypes.Data | SummaryTypes.Properties;
  }

  /// <summary>The dependencies of an object: the objects it uses, and those that use it.</summary>
  public class DbDependencyObject
  {
    public DbDependencyObject(DbObjectCollection dependencies, DbObjectCollection dependents)
    {
      Dependencies = dependencies;
      Dependents = dependents;
    }

    public DbObjectCollection Dependencies { get; }

    public DbObjectCollection Dependents { get; }
  }

  /// <summary>A dependency of an object, shown as the object it references.</summary>
  public abstract class DbDependency : DbObject, IDbDependency
  {
    protected DbDependency(DbObject referencedObject)
      : base("Dependency", referencedObject.Name, referencedObject.Owner, referencedObject.SchemaName)
    {
      ReferencedObject = referencedObject;
    }

    public DbObject ReferencedObject { get; }
  }
}
