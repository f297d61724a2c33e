using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Devart.Shell;
using Devart.SytaTor.DbObjects;
using Devart.SytaTor.SqlServer;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>A table's part in system versioning (SQL Server's temporal_type of sys.tables).</summary>
  public enum VersionedTemporalTableType
  {
    NonTemporalTable = 0,
    HistoryTable = 1,
    SystemVersionedTemporalTable = 2
  }

  /// <summary>
  /// A SQL Server table: Owner is its database, SchemaName its schema. Its CREATE script lists the columns (type,
  /// identity, nullability, default) and then the primary and unique keys and foreign keys; its ALTER script against an
  /// existing copy adds and drops the columns and constraints in which the two differ.
  /// </summary>
  public class SqlTable : DbTable
  {
    internal static readonly SqlServerNameConverter Names = new SqlServerNameConverter();

    public SqlTable(string name, string database, string schemaName = "dbo")
      : base(name, database, schemaName)
    {
    }

    /// <summary>The server tracks the table's changes (ALTER TABLE ... ENABLE CHANGE_TRACKING).</summary>
    public bool ChangeTracking { get; set; }

    /// <summary>The table's owner when it is not the schema's (null: the schema's owner).</summary>
    public string PrincipalName { get; set; }

    /// <summary>The temporal kind of a table, which 021's Generate Script reads (it leaves out history tables).</summary>
    public VersionedTemporalTableType TemporalType { get; set; }

    public bool Partitioned { get; set; }

    public DateTime CreateDate { get; set; }

    public DateTime ModifyDate { get; set; }

    public string Filegroup { get; set; }

    /// <summary>LOCK_ESCALATION: TABLE, AUTO or DISABLE.</summary>
    public string LockEscalation { get; set; } = "TABLE";

    /// <summary>The statistics of the table's columns.</summary>
    public DbObjectCollection Statistics => statistics ?? (statistics = new DbObjectCollection(this, "Statistics", "Statistics"));

    /// <summary>The table's primary and unique keys, from its constraints.</summary>
    public DbObjectCollection Keys => Select("Key", GlossaryRes.Keys, true);

    /// <summary>The table's other constraints (foreign keys, checks, defaults).</summary>
    public DbObjectCollection ConstraintsWithoutKeys => Select("Constraint", GlossaryRes.Constraints, false);

    private DbObjectCollection statistics;

    private DbObjectCollection Select(string itemType, string name, bool keys)
    {
      var result = new DbObjectCollection(this, itemType, name);
      foreach (IDbObject constraint in Constraints)
        if (constraint is SqlUniqueKey == keys)
          result.Add(constraint);
      return result;
    }

    public override string NameWithSchema => Names.Build(Quote(SchemaName), Quote(Name));

    public override string FullName => Names.Build(Quote(Owner), Quote(SchemaName), Quote(Name));

    internal static string Quote(string name)
    {
      return Names.Validate(name, ValidateOptions.AlwaysQuote);
    }

    public override IDbColumn CreateColumn()
    {
      SqlColumn column = new SqlColumn(null, new SqlColumnType("int"));
      column.OwnerObject = this;
      return column;
    }

    public SqlColumn AddColumn(string name, SqlColumnType type, bool nullable = true)
    {
      SqlColumn column = new SqlColumn(name, type) { Nullable = nullable, OwnerObject = this, Owner = Owner, SchemaName = SchemaName };
      Columns.Add(column);
      return column;
    }

    public override string GetDdlText(IOptionGroup options)
    {
      List<string> lines = Columns.Cast<SqlColumn>().Select(c => c.Definition).ToList();
      lines.AddRange(Constraints.OfType<SqlConstraint>().Select(c => c.Definition));
      return string.Format(CultureInfo.InvariantCulture, "CREATE TABLE {0} (\r\n  {1}\r\n)", NameWithSchema, string.Join(",\r\n  ", lines));
    }

    public override string GetDropText(IOptionGroup options)
    {
      return "DROP TABLE " + NameWithSchema;
    }

    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      SqlTable old = existing as SqlTable;
      if (old == null)
        return GetDdlText(options);
      StringBuilder script = new StringBuilder();
      foreach (SqlConstraint constraint in old.Constraints.OfType<SqlConstraint>().Where(c => Find(Constraints, c.Name) == null))
        AppendStatement(script, constraint.GetDropText(options));
      foreach (SqlColumn column in old.Columns.Cast<SqlColumn>().Where(c => Find(Columns, c.Name) == null))
        AppendStatement(script, column.GetDropText(options));
      foreach (SqlColumn column in Columns.Cast<SqlColumn>().Where(c => Find(old.Columns, c.Name) == null))
        AppendStatement(script, column.GetDdlText(options));
      foreach (SqlConstraint constraint in Constraints.OfType<SqlConstraint>().Where(c => Find(old.Constraints, c.Name) == null))
        AppendStatement(script, constraint.GetDdlText(options));
      return script.ToString();
    }

    /// <summary>ALTER TABLE ... ADD the constraint of its table.</summary>
    internal static string AddConstraint(SqlConstraint constraint)
    {
      return string.Format(CultureInfo.InvariantCulture, "ALTER TABLE {0} ADD {1}", constraint.OwnerObject.NameWithSchema, constraint.Definition);
    }

    /// <summary>ALTER TABLE ... DROP CONSTRAINT of its table.</summary>
    internal static string DropConstraint(SqlConstraint constraint)
    {
      return string.Format(CultureInfo.InvariantCulture, "ALTER TABLE {0} DROP CONSTRAINT {1}", constraint.OwnerObject.NameWithSchema, Quote(constraint.Name));
    }

    private static IDbObject Find(System.Collections.IEnumerable objects, string name)
    {
      return objects.OfType<IDbObject>().FirstOrDefault(o => Names.Compare(o.Name, name) == 0);
    }

    private static void AppendStatement(StringBuilder script, string statement)
    {
      if (script.Length > 0)
        script.AppendLine();
      script.Append(statement);
    }
  }

  /// <summary>A column of a SQL Server table: its type, identity (seed and increment), nullability and default.</summary>
  public partial class SqlColumn : DbColumn
  {
    public SqlColumn(string name, SqlColumnType dataType)
      : base(name, dataType)
    {
      dataType.Column = this;
    }

    /// <summary>The column is the table's identity (SQL Server's name for an auto-increment column).</summary>
    public bool IsIdentity => IsAutoIncrement;

    /// <summary>The column's data is kept in FILESTREAM files.</summary>
    public bool IsFileStream { get; set; }

    // The kinds of column that 021's Generate Script leaves out of the data it scripts: a virtual column, the XML
    // column set of sparse columns, and a system-versioned table's period (row start or end) column.
    public bool IsVirtual { get; set; }

    public bool IsXmlColumnSet { get; set; }

    public bool IsTemporalDateTime { get; set; }

    public long IdentitySeed { get; set; } = 1;

    public long IdentityIncrement { get; set; } = 1;

    private SqlTable Table => (SqlTable)OwnerObject;

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => Table.FullName + "." + SqlTable.Quote(Name);

    /// <summary>The column as CREATE TABLE and ADD write it: [Id] int IDENTITY(1, 1) NOT NULL DEFAULT (0).</summary>
    public string Definition
    {
      get
      {
        StringBuilder text = new StringBuilder(SqlTable.Quote(Name)).Append(' ').Append(DataType.GetTypeString());
        if (Collation != null)
          text.Append(" COLLATE ").Append(Collation);
        if (IsAutoIncrement)
          text.AppendFormat(CultureInfo.InvariantCulture, " IDENTITY({0}, {1})", IdentitySeed, IdentityIncrement);
        text.Append(Nullable ? " NULL" : " NOT NULL");
        if (!string.IsNullOrEmpty(DefaultValue))
          text.Append(" DEFAULT ").Append(DefaultValue);
        return text.ToString();
      }
    }

    public override string GetDdlText(IOptionGroup options)
    {
      return string.Format(CultureInfo.InvariantCulture, "ALTER TABLE {0} ADD {1}", Table.NameWithSchema, Definition);
    }

    public override string GetDropText(IOptionGroup options)
    {
      return string.Format(CultureInfo.InvariantCulture, "ALTER TABLE {0} DROP COLUMN {1}", Table.NameWithSchema, SqlTable.Quote(Name));
    }

    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      return string.Format(CultureInfo.InvariantCulture, "ALTER TABLE {0} ALTER COLUMN {1}", Table.NameWithSchema, Definition);
    }
  }

  /// <summary>A named constraint of a SQL Server table, written in CREATE TABLE and added or dropped with ALTER TABLE.</summary>
  public interface SqlConstraint : IDbObject
  {
    string Definition { get; }
  }

  /// <summary>A primary key (IsPrimary) or unique key of a SQL Server table, clustered or not.</summary>
  public class SqlUniqueKey : DbUniqueKey, SqlConstraint
  {
    public SqlUniqueKey(string name, SqlTable table, bool isPrimary, params string[] columns)
      : base(isPrimary ? "PrimaryKey" : "UniqueKey", name, table.Owner, table.SchemaName)
    {
      OwnerObject = table;
      IsPrimary = isPrimary;
      IsClustered = isPrimary;
      Columns = new List<string>(columns);
    }

    public override bool IsPrimary { get; }

    public bool IsClustered { get; set; }

    public IList<string> Columns { get; }

    private SqlTable Table => (SqlTable)OwnerObject;

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => Table.FullName + "." + SqlTable.Quote(Name);

    public string Definition => string.Format(CultureInfo.InvariantCulture, "CONSTRAINT {0} {1} {2} ({3})", SqlTable.Quote(Name),
      IsPrimary ? "PRIMARY KEY" : "UNIQUE", IsClustered ? "CLUSTERED" : "NONCLUSTERED", string.Join(", ", Columns.Select(SqlTable.Quote)));

    public override string GetDdlText(IOptionGroup options)
    {
      return SqlTable.AddConstraint(this);
    }

    public override string GetDropText(IOptionGroup options)
    {
      return SqlTable.DropConstraint(this);
    }

    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      return existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
    }
  }

  /// <summary>A foreign key of a SQL Server table.</summary>
  public class SqlForeignKey : DbForeignKey, SqlConstraint
  {
    public SqlForeignKey(string name, SqlTable table, SqlTable referencedTable, string[] columns, string[] referencedColumns)
      : base(name, table)
    {
      ReferencedTableName = referencedTable.Name;
      ReferencedTableSchema = referencedTable.SchemaName;
      ReferencedTableDatabase = referencedTable.Owner;
      foreach (string column in columns)
        Columns.Add(table.Columns.First(c => SqlTable.Names.Compare(c.Name, column) == 0));
      foreach (string column in referencedColumns)
        ReferencedColumns.Add(column);
    }

    private SqlTable Table => (SqlTable)OwnerObject;

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => Table.FullName + "." + SqlTable.Quote(Name);

    public string Definition => string.Format(CultureInfo.InvariantCulture, "CONSTRAINT {0} FOREIGN KEY ({1}) REFERENCES {2} ({3})", SqlTable.Quote(Name),
      string.Join(", ", Columns.Select(c => SqlTable.Quote(c.Name))), SqlTable.Names.Build(SqlTable.Quote(ReferencedTableSchema), SqlTable.Quote(ReferencedTableName)),
      string.Join(", ", ReferencedColumns.Select(SqlTable.Quote)));

    public override string GetDdlText(IOptionGroup options)
    {
      return SqlTable.AddConstraint(this);
    }

    public override string GetDropText(IOptionGroup options)
    {
      return SqlTable.DropConstraint(this);
    }

    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      return existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
    }
  }
}
