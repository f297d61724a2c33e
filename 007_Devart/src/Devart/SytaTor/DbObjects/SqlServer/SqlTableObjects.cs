using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>A trigger of SQL Server: its definition (Body), the events it fires on and its state.</summary>
  public abstract class SqlTrigger : DbTrigger
  {
    protected SqlTrigger(string objectType, string name, string database, string schemaName) : base(objectType, name, database, schemaName)
    {
    }

    public DateTime ModifyDate { get; set; }

    public bool IsEncrypted { get; set; }

    public bool IsDisabled { get; set; }

    /// <summary>The events it fires on (INSERT, UPDATE ...).</summary>
    public string Event { get; set; }

    /// <summary>AFTER or INSTEAD OF.</summary>
    public string Type { get; set; }

    public override string NameWithSchema => string.IsNullOrEmpty(SchemaName) ? SqlTable.Quote(Name) : SqlTable.Names.Build(SqlTable.Quote(SchemaName), SqlTable.Quote(Name));

    public override string FullName => SqlTable.Names.Build(SqlTable.Quote(Owner), NameWithSchema);

    public override string GetDdlText(IOptionGroup options) => Body;

    public override string GetDropText(IOptionGroup options) => "DROP TRIGGER " + NameWithSchema;

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
  }

  /// <summary>A trigger on a table's or view's rows.</summary>
  public class SqlDmlTrigger : SqlTrigger
  {
    public SqlDmlTrigger(string name, string database, string schemaName = "dbo") : base("Trigger", name, database, schemaName)
    {
    }
  }

  /// <summary>A trigger on the database's DDL events; it lives in no schema.</summary>
  public class SqlDdlTrigger : SqlTrigger
  {
    public SqlDdlTrigger(string name, string database) : base("DdlTrigger", name, database, null)
    {
    }

    public List<string> TriggerEventsList { get; } = new List<string>();

    public override string GetDropText(IOptionGroup options) => base.GetDropText(options) + " ON DATABASE";
  }

  /// <summary>An index on rows (clustered or not), which may back a primary key.</summary>
  public interface IRelationalIndex
  {
    bool Clustered { get; }

    bool IsPrimary { get; }
  }

  /// <summary>An index of a SQL Server table or view on its columns (DbIndex.Columns).</summary>
  public abstract class SqlIndex : DbIndex
  {
    protected SqlIndex(string objectType, string name, DbTable table) : base(objectType, name, table.Owner, table.SchemaName)
    {
      OwnerObject = table;
    }

    /// <summary>The fill factor in percent; 0: the server's default.</summary>
    public int Fillfactor { get; set; }

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => OwnerObject.FullName + "." + SqlTable.Quote(Name);

    protected string ColumnList => string.Join(", ", Columns.Select(column => SqlTable.Quote(column.Name)));

    public override string GetDropText(IOptionGroup options) => "DROP INDEX " + NameWithSchema + " ON " + OwnerObject.NameWithSchema;

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
  }

  /// <summary>A rowstore index: unique or not, clustered or not, on a filegroup.</summary>
  public class SqlRelationalIndex : SqlIndex, IRelationalIndex
  {
    public SqlRelationalIndex(string name, DbTable table) : this("Index", name, table)
    {
    }

    protected SqlRelationalIndex(string objectType, string name, DbTable table) : base(objectType, name, table)
    {
    }

    public bool Clustered { get; set; }

    public bool IsPrimary { get; set; }

    /// <summary>The server named it (the index of a key made without a name).</summary>
    public bool IsSystemNamed { get; set; }

    public string Filegroup { get; set; }

    /// <summary>CREATE INDEX of the index; with dropExisting it replaces the index of that name (DROP_EXISTING).</summary>
    public virtual string GetIndexDdl(IOptionGroup options, IServerInformation serverInformation, bool dropExisting)
    {
      List<string> with = new List<string>();
      if (Fillfactor > 0)
        with.Add("FILLFACTOR = " + Fillfactor.ToString(CultureInfo.InvariantCulture));
      if (dropExisting)
        with.Add("DROP_EXISTING = ON");
      return string.Format(CultureInfo.InvariantCulture, "CREATE {0}{1} INDEX {2} ON {3} ({4}){5}{6}", Unique ? "UNIQUE " : string.Empty,
        Clustered ? "CLUSTERED" : "NONCLUSTERED", NameWithSchema, OwnerObject.NameWithSchema, ColumnList,
        with.Count == 0 ? string.Empty : " WITH (" + string.Join(", ", with) + ")", string.IsNullOrEmpty(Filegroup) ? string.Empty : " ON " + SqlTable.Quote(Filegroup));
    }

    public override string GetDdlText(IOptionGroup options) => GetIndexDdl(options, ServerInformation, false);
  }

  /// <summary>A hash index of a memory-optimized table, added and dropped with ALTER TABLE.</summary>
  public class SqlRelationalHashIndex : SqlRelationalIndex
  {
    public SqlRelationalHashIndex(string name, DbTable table) : base("HashIndex", name, table)
    {
    }

    public int BucketCount { get; set; }

    public override string GetIndexDdl(IOptionGroup options, IServerInformation serverInformation, bool dropExisting)
    {
      return string.Format(CultureInfo.InvariantCulture, "ALTER TABLE {0} ADD INDEX {1} NONCLUSTERED HASH ({2}) WITH (BUCKET_COUNT = {3})",
        OwnerObject.NameWithSchema, NameWithSchema, ColumnList, BucketCount);
    }

    public override string GetDropText(IOptionGroup options) => "ALTER TABLE " + OwnerObject.NameWithSchema + " DROP INDEX " + NameWithSchema;
  }

  /// <summary>A columnstore index, clustered (the whole table) or on columns.</summary>
  public class SqlColumnstoreIndex : SqlIndex
  {
    public SqlColumnstoreIndex(string name, DbTable table) : base("ColumnstoreIndex", name, table)
    {
    }

    public bool Clustered { get; set; }

    public override string GetDdlText(IOptionGroup options) => "CREATE " + (Clustered ? "CLUSTERED" : "NONCLUSTERED") + " COLUMNSTORE INDEX " +
      NameWithSchema + " ON " + OwnerObject.NameWithSchema + (Clustered ? string.Empty : " (" + ColumnList + ")");
  }

  /// <summary>An XML index on an xml column: the primary one, or a secondary one over it (FOR PATH, VALUE or PROPERTY).</summary>
  public class SqlXmlIndex : SqlIndex
  {
    public SqlXmlIndex(string name, DbTable table, string primaryIndexName = null, string secondaryType = null)
      : base(primaryIndexName == null ? "PrimaryXmlIndex" : "SecondaryXmlIndex", name, table)
    {
      PrimaryIndexName = primaryIndexName;
      SecondaryType = secondaryType;
    }

    public string PrimaryIndexName { get; }

    public string SecondaryType { get; }

    public override string GetDdlText(IOptionGroup options) => "CREATE " + (PrimaryIndexName == null ? "PRIMARY " : string.Empty) + "XML INDEX " +
      NameWithSchema + " ON " + OwnerObject.NameWithSchema + " (" + ColumnList + ")" +
      (PrimaryIndexName == null ? string.Empty : " USING XML INDEX " + SqlTable.Quote(PrimaryIndexName) + " FOR " + SecondaryType);
  }

  /// <summary>A spatial index on a geometry or geography column.</summary>
  public class SqlSpatialIndex : SqlIndex
  {
    public SqlSpatialIndex(string name, DbTable table) : base("SpatialIndex", name, table)
    {
    }

    /// <summary>The tessellation scheme (GEOMETRY_AUTO_GRID ...); null: the server's for the column's type.</summary>
    public string Tessellation { get; set; }

    public override string GetDdlText(IOptionGroup options) => "CREATE SPATIAL INDEX " + NameWithSchema + " ON " + OwnerObject.NameWithSchema +
      " (" + ColumnList + ")" + (string.IsNullOrEmpty(Tessellation) ? string.Empty : " USING " + Tessellation);
  }

  /// <summary>Statistics on columns of a table or view, kept up to date by the server unless NORECOMPUTE.</summary>
  public class SqlStatistics : DbObject
  {
    public SqlStatistics(string name, DbObject table, params string[] columns) : base("Statistics", name, table.Owner, table.SchemaName)
    {
      OwnerObject = table;
      Columns = new List<string>(columns);
    }

    public IList<string> Columns { get; }

    public bool IsNorecompute { get; set; }

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => OwnerObject.FullName + "." + SqlTable.Quote(Name);

    public override string GetDdlText(IOptionGroup options) => "CREATE STATISTICS " + NameWithSchema + " ON " + OwnerObject.NameWithSchema + " (" +
      string.Join(", ", Columns.Select(SqlTable.Quote)) + ")" + (IsNorecompute ? " WITH NORECOMPUTE" : string.Empty);

    public override string GetDropText(IOptionGroup options) => "DROP STATISTICS " + OwnerObject.NameWithSchema + "." + NameWithSchema;

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
  }

  /// <summary>A check constraint of a SQL Server table: written in CREATE TABLE, added and dropped with ALTER TABLE.</summary>
  public class SqlCheckConstraint : DbCheckConstraint, SqlConstraint
  {
    public SqlCheckConstraint(string name, SqlTable table, string expression) : base(name, table.Owner, table.SchemaName)
    {
      OwnerObject = table;
      Expression = expression;
    }

    /// <summary>The condition as the server keeps it, in its parentheses.</summary>
    public string Expression { get; set; }

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => OwnerObject.FullName + "." + SqlTable.Quote(Name);

    public string Definition => "CONSTRAINT " + SqlTable.Quote(Name) + " CHECK " + Expression;

    public override string GetDdlText(IOptionGroup options) => SqlTable.AddConstraint(this);

    public override string GetDropText(IOptionGroup options) => SqlTable.DropConstraint(this);

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
  }

  /// <summary>A named default of a column: added and dropped with ALTER TABLE (CREATE TABLE writes a column's default at the column).</summary>
  public class SqlDefaultConstraint : DbObject
  {
    public SqlDefaultConstraint(string name, SqlTable table, string columnName, string expression) : base("DefaultConstraint", name, table.Owner, table.SchemaName)
    {
      OwnerObject = table;
      ColumnName = columnName;
      Expression = expression;
    }

    public string ColumnName { get; }

    public string Expression { get; set; }

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => OwnerObject.FullName + "." + SqlTable.Quote(Name);

    public override string GetDdlText(IOptionGroup options) => "ALTER TABLE " + OwnerObject.NameWithSchema + " ADD CONSTRAINT " + NameWithSchema +
      " DEFAULT " + Expression + " FOR " + SqlTable.Quote(ColumnName);

    public override string GetDropText(IOptionGroup options) => "ALTER TABLE " + OwnerObject.NameWithSchema + " DROP CONSTRAINT " + NameWithSchema;

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
  }

  /// <summary>
  /// A parameter of a SQL Server routine: written @name type [OUTPUT] in the routine's header; as IDataParameter it
  /// holds the value last given to it.
  /// </summary>
  public class SqlParameter : DbParameter, IDataParameter
  {
    public SqlParameter(string name, DbObject routine, string dataType, ParameterDirection direction = ParameterDirection.Input)
      : base(name, routine.Owner, routine.SchemaName)
    {
      OwnerObject = routine;
      DataType = dataType;
      Direction = direction;
    }

    public SqlColumnType ParameterType => SqlColumnType.ToSqlColumnType(DataType);

    public string ParameterName
    {
      get { return Name; }
      set { Name = value; }
    }

    public object Value { get; set; }

    public DbType DbType { get; set; }

    public bool IsNullable => true;

    public string SourceColumn { get; set; }

    public DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;

    public override string NameWithSchema => Name;

    public override string FullName => OwnerObject.FullName + "." + Name;

    public override string GetDdlText(IOptionGroup options) => Name + " " + DataType +
      (Direction == ParameterDirection.Output || Direction == ParameterDirection.InputOutput ? " OUTPUT" : string.Empty);

    public override string GetDropText(IOptionGroup options) => throw new NotSupportedException();

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => throw new NotSupportedException();
  }

  /// <summary>An object that a SQL Server object uses or is used by, shown as that object: its scripts are that object's.</summary>
  public class SqlDependency : DbDependency
  {
    public SqlDependency(DbObject referencedObject) : base(referencedObject)
    {
    }

    public override string NameWithSchema => ReferencedObject.NameWithSchema;

    public override string FullName => ReferencedObject.FullName;

    public override string GetDdlText(IOptionGroup options) => ReferencedObject.GetDdlText(options);

    public override string GetDropText(IOptionGroup options) => ReferencedObject.GetDropText(options);

    public override string GetAlterText(IDbObject existing, IOptionGroup options) => ReferencedObject.GetAlterText(existing, options);
  }

  /// <summary>A dependency on or of a function.</summary>
  public class SqlFunctionDependency : SqlDependency
  {
    public SqlFunctionDependency(DbObject referencedObject) : base(referencedObject)
    {
    }
  }
}
