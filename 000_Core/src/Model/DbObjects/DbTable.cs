using System.Collections;
using System.Collections.Generic;

namespace Devart.SytaTor.DbObjects
{
  /// <summary>
  /// A table (parts 005, 006, 007, 020): its columns in order, its constraints (primary, unique and foreign keys, checks),
  /// indexes and triggers. A copy holds its own lists, so a key removed from the copy stays in the original (the
  /// dependency sorter scripts a table of a cycle without its foreign keys that way). The server's table writes the scripts.
  /// </summary>
  public abstract partial class DbTable : DbObject, IDbTable, IDbColumnsContainer
  {
    protected DbTable(string name, string owner, string schemaName)
      : base("Table", name, owner, schemaName)
    {
      Columns = new DbColumnCollection(this, Devart.Shell.GlossaryRes.Columns);
      Constraints = new DbObjectCollection(this, "Constraint", Devart.Shell.GlossaryRes.Constraints);
      Indexes = new DbIndexCollection(this, Devart.Shell.GlossaryRes.Indexes);
      Triggers = new DbObjectCollection(this, "Trigger", Devart.Shell.GlossaryRes.Triggers);
    }

    public DbColumnCollection Columns { get; private set; }

    public DbObjectCollection Constraints { get; private set; }

    public DbIndexCollection Indexes { get; private set; }

    public DbObjectCollection Triggers { get; private set; }

    IList<IDbColumn> IDbTable.Columns => Columns;

    IDbColumnCollection IDbColumnsContainer.Columns => Columns;

    IList IDbTable.Constraints => Constraints;

    IList IDbTable.Indexes => Indexes;

    IList IDbTable.Triggers => Triggers;

    public abstract IDbColumn CreateColumn();

    public void Describe(string[] groups, bool full, Devart.Shell.IAsyncOperation operation)
    {
      PartialDescribe(full, groups);
    }

    public override object Clone()
    {
      DbTable copy = (DbTable)base.Clone();
      copy.Columns = (DbColumnCollection)Columns.CloneFor(copy);
      copy.Constraints = Constraints.CloneFor(copy);
      copy.Indexes = (DbIndexCollection)Indexes.CloneFor(copy);
      copy.Triggers = Triggers.CloneFor(copy);
      return copy;
    }
  }

  /// <summary>A foreign key of a table: its columns and the table (name, schema, database) and columns they reference.</summary>
  public abstract partial class DbForeignKey : DbObject, IDbForeignKey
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
