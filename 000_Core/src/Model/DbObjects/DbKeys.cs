using System.Collections;
using System.Linq;

namespace Devart.SytaTor
{
  /// <summary>A constraint of a table as the data export reads it: its kind and the columns it holds.</summary>
  public interface IDbConstraint
  {
    /// <summary>The kind of the constraint ("PrimaryKey", "UniqueKey", "ForeignKey", "CheckConstraint").</summary>
    string Type { get; }

    IList Columns { get; }
  }

  /// <summary>An index of a table as the data export reads it: whether it is unique and its columns.</summary>
  public interface IDbIndex
  {
    string ObjectType { get; }

    bool Unique { get; }

    IList Columns { get; }
  }
}

namespace Devart.SytaTor.DbObjects
{
  public abstract partial class DbTable
  {
    /// <summary>The table's primary key; null when it has none.</summary>
    public DbUniqueKey PrimaryKey
    {
      get { return Constraints.OfType<DbUniqueKey>().FirstOrDefault(key => key.IsPrimary); }
    }
  }

  public abstract partial class DbUniqueKey : IDbConstraint
  {
    string IDbConstraint.Type => ObjectType;

    /// <summary>The columns of the owning table that the key marks (IsPrimary for a primary key, IsUnique for a unique one).</summary>
    IList IDbConstraint.Columns
    {
      get
      {
        var table = OwnerObject as DbTable;
        if (table == null)
          return new ArrayList();
        return table.Columns.OfType<DbColumn>().Where(column => IsPrimary ? column.IsPrimary : column.IsUnique).ToList();
      }
    }
  }

  public abstract partial class DbCheckConstraint : IDbConstraint
  {
    string IDbConstraint.Type => ObjectType;

    /// <summary>A check constraint keys no columns.</summary>
    IList IDbConstraint.Columns => new ArrayList();
  }

  public abstract partial class DbForeignKey : IDbConstraint
  {
    string IDbConstraint.Type => ObjectType;

    IList IDbConstraint.Columns => (IList)Columns;
  }

  public abstract partial class DbIndex : IDbIndex
  {
    /// <summary>The indexed columns.</summary>
    public System.Collections.Generic.IList<IDbColumn> Columns { get; } = new System.Collections.Generic.List<IDbColumn>();

    IList IDbIndex.Columns => (IList)Columns;

    // An index of a kind of its own (SQL Server's hash, XML, spatial and columnstore indexes).
    protected DbIndex(string objectType, string name, string owner, string schemaName) : base(objectType, name, owner, schemaName)
    {
    }
  }
}
