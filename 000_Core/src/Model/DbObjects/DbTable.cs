using System.Collections;
using System.Collections.Generic;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// A table (parts 005, 006, 007, 020): its columns in order, its constraints (primary, unique and foreign keys, checks),
  /// indexes and triggers. A copy holds its own lists, so a key removed from the copy stays in the original (the
  /// dependency sorter scripts a table of a cycle without its foreign keys that way). The server's table writes the scripts.
  /// </summary>
  public abstract partial class DbTable : DbObject, IDbTable
  {
    protected DbTable(string name, string owner, string schemaName)
      : base("Table", name, owner, schemaName)
    {
    }

    public IList<IDbColumn> Columns { get; private set; } = new DbColumnCollection();

    public IList Constraints { get; private set; } = new ArrayList();

    public IList Indexes { get; private set; } = new ArrayList();

    public IList Triggers { get; private set; } = new ArrayList();

    public abstract IDbColumn CreateColumn();

    public void Describe(string[] groups, bool full, Devart.Shell.IAsyncOperation operation)
    {
      PartialDescribe(full, groups);
    }

    public override object Clone()
    {
      DbTable copy = (DbTable)base.Clone();
      copy.Columns = new DbColumnCollection(Columns);
      copy.Constraints = new ArrayList(Constraints);
      copy.Indexes = new ArrayList(Indexes);
      copy.Triggers = new ArrayList(Triggers);
      return copy;
    }
  }

  /// <summary>A foreign key of a table: its columns and the table (name, schema, database) and columns they reference.</summary>
  public abstract class DbForeignKey : DbObject, IDbForeignKey
  {
    protected DbForeignKey(string name, DbTable table)
      : base("ForeignKey", name, table.Owner, table.SchemaName)
    {
      OwnerObject = table;
    }

    public IList<IDbColumn> Columns { get; } = new List<IDbColumn>();

    public string ReferencedTableName { get; set; }

    public string ReferencedTableSchema { get; set; }

    public string ReferencedTableDatabase { get; set; }

    public IList<string> ReferencedColumns { get; } = new List<string>();
  }
}
