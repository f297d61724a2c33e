using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Devart.Shell;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>An object that a database principal owns (its AUTHORIZATION); null: the owner of its schema or database.</summary>
  public interface IAuthorizable
  {
    string PrincipalName { get; }
  }

  /// <summary>
  /// A SQL Server object of a database that one statement creates and one drops (CREATE/DROP keyword name ...): in a
  /// schema when it has one (its name is [schema].[name]), else in the database. Each kind writes what follows its name.
  /// </summary>
  public abstract class SqlDbObject : DbObject, IAuthorizable
  {
    protected SqlDbObject(string objectType, string name, string database, string schemaName)
      : base(objectType, name, database, schemaName)
    {
    }

    public string PrincipalName { get; set; }

    public DateTime CreateDate { get; set; }

    public DateTime ModifyDate { get; set; }

    /// <summary>The kind's keyword in CREATE and DROP (SCHEMA, SEQUENCE, MESSAGE TYPE ...).</summary>
    protected abstract string Keyword { get; }

    /// <summary>What CREATE writes after the name.</summary>
    protected abstract string CreateClauses { get; }

    public override string NameWithSchema => string.IsNullOrEmpty(SchemaName) ? Quote(Name) : SqlTable.Names.Build(Quote(SchemaName), Quote(Name));

    public override string FullName => string.IsNullOrEmpty(SchemaName) ? Quote(Name) : SqlTable.Names.Build(Quote(Owner), Quote(SchemaName), Quote(Name));

    /// <summary>" AUTHORIZATION [principal]" when the object has an owner of its own.</summary>
    protected string Authorization => string.IsNullOrEmpty(PrincipalName) ? string.Empty : " AUTHORIZATION " + Quote(PrincipalName);

    public override string GetDdlText(IOptionGroup options)
    {
      return "CREATE " + Keyword + " " + NameWithSchema + CreateClauses;
    }

    public override string GetDropText(IOptionGroup options)
    {
      return "DROP " + Keyword + " " + NameWithSchema;
    }

    /// <summary>These objects are dropped and created again; their ALTER is the schema comparison's.</summary>
    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      return existing == null ? GetDdlText(options) : GetDropText(options) + "\r\n" + GetDdlText(options);
    }

    internal static string Quote(string name) => SqlTable.Quote(name);

    /// <summary>A Unicode string literal (N'...').</summary>
    internal static string Literal(string text) => "N'" + text.Replace("'", "''") + "'";

    internal static string OnOff(bool value) => value ? "ON" : "OFF";

    /// <summary>A binary literal (0x...).</summary>
    internal static string Binary(byte[] value) => "0x" + string.Concat((value ?? new byte[0]).Select(b => b.ToString("X2", CultureInfo.InvariantCulture)));

    internal static string QuotedList(IEnumerable<string> names) => string.Join(", ", names.Select(Quote));
  }

  /// <summary>An object defined by the text the server keeps (CREATE RULE ... AS ...): its script is that text.</summary>
  public abstract class SqlDefinedObject : SqlDbObject
  {
    protected SqlDefinedObject(string objectType, string name, string database, string schemaName)
      : base(objectType, name, database, schemaName)
    {
    }

    public string Source { get; set; }

    protected override string CreateClauses => throw new NotSupportedException();

    public override string GetDdlText(IOptionGroup options) => Source;
  }

  /// <summary>A bound rule (CREATE RULE ... AS @value ...).</summary>
  public class SqlRule : SqlDefinedObject
  {
    public SqlRule(string name, string database, string schemaName = "dbo") : base("Rule", name, database, schemaName)
    {
    }

    protected override string Keyword => "RULE";
  }

  /// <summary>A bound default (CREATE DEFAULT ... AS value).</summary>
  public class SqlDefault : SqlDefinedObject
  {
    public SqlDefault(string name, string database, string schemaName = "dbo") : base("Default", name, database, schemaName)
    {
    }

    protected override string Keyword => "DEFAULT";
  }

  /// <summary>A schema and its owner.</summary>
  public class SqlSchema : SqlDbObject
  {
    public SqlSchema(string name, string database) : base("Schema", name, database, null)
    {
    }

    protected override string Keyword => "SCHEMA";

    protected override string CreateClauses => Authorization;
  }

  /// <summary>A sequence: its type, first value, step, bounds, cycling and cache.</summary>
  public class SqlSequence : SqlDbObject
  {
    public SqlSequence(string name, string database, string schemaName = "dbo") : base("Sequence", name, database, schemaName)
    {
    }

    public string DataType { get; set; } = "bigint";

    public long CurrentValue { get; set; }

    public long StartWith { get; set; } = 1;

    public long IncrementBy { get; set; } = 1;

    /// <summary>The lower bound; null: the type's (NO MINVALUE).</summary>
    public decimal? MinValue { get; set; }

    /// <summary>The upper bound; null: the type's (NO MAXVALUE).</summary>
    public decimal? MaxValue { get; set; }

    public bool IsCycle { get; set; }

    public bool IsCached { get; set; } = true;

    /// <summary>The cache size; 0: the server's default.</summary>
    public int Cache { get; set; }

    protected override string Keyword => "SEQUENCE";

    protected override string CreateClauses => string.Format(CultureInfo.InvariantCulture,
      " AS {0} START WITH {1} INCREMENT BY {2} {3} {4} {5} {6}", DataType, StartWith, IncrementBy,
      MinValue.HasValue ? "MINVALUE " + MinValue.Value.ToString(CultureInfo.InvariantCulture) : "NO MINVALUE",
      MaxValue.HasValue ? "MAXVALUE " + MaxValue.Value.ToString(CultureInfo.InvariantCulture) : "NO MAXVALUE",
      IsCycle ? "CYCLE" : "NO CYCLE", !IsCached ? "NO CACHE" : Cache > 0 ? "CACHE " + Cache.ToString(CultureInfo.InvariantCulture) : "CACHE");
  }

  /// <summary>A synonym: another name for the object it stands for, read through it.</summary>
  public interface IDbSynonym : IDbObject
  {
    /// <summary>The object's full name as the synonym names it ([server].[database].[schema].[object]).</summary>
    string FullBaseObjectName { get; }
  }

  /// <summary>A synonym of a table, view or routine.</summary>
  public class SqlSynonym : SqlDbObject, IDbSynonym
  {
    public SqlSynonym(string name, string database, string schemaName = "dbo") : base("Synonym", name, database, schemaName)
    {
    }

    /// <summary>The object type of the base object ("Table", "View" ...).</summary>
    public string BaseObjectType { get; set; }

    /// <summary>The base object's name as the synonym names it, its parts quoted.</summary>
    public string BaseObjectName { get; set; }

    public string FullBaseObjectName => BaseObjectName;

    protected override string Keyword => "SYNONYM";

    protected override string CreateClauses => " FOR " + BaseObjectName;
  }

  /// <summary>An alias type on a system type (CREATE TYPE ... FROM).</summary>
  public class SqlUserDataType : SqlDbObject
  {
    public SqlUserDataType(string name, string database, string schemaName = "dbo") : base("UserDataType", name, database, schemaName)
    {
    }

    public SqlColumnType BaseType { get; set; }

    public bool Nullable { get; set; } = true;

    protected override string Keyword => "TYPE";

    protected override string CreateClauses => " FROM " + BaseType.GetTypeString(ServerInformation) + (Nullable ? " NULL" : " NOT NULL");
  }

  /// <summary>A table type (CREATE TYPE ... AS TABLE) and its columns.</summary>
  public class SqlUserTableType : SqlDbObject
  {
    public SqlUserTableType(string name, string database, string schemaName = "dbo") : base("UserTableType", name, database, schemaName)
    {
    }

    public IList<SqlColumn> Columns { get; } = new List<SqlColumn>();

    protected override string Keyword => "TYPE";

    protected override string CreateClauses => " AS TABLE (\r\n  " + string.Join(",\r\n  ", Columns.Select(column => column.Definition)) + "\r\n)";
  }

  /// <summary>A type implemented by a class of an assembly.</summary>
  public class SqlClrType : SqlDbObject
  {
    public SqlClrType(string name, string database, string schemaName = "dbo") : base("ClrType", name, database, schemaName)
    {
    }

    public string AssemblyName { get; set; }

    public string ClassName { get; set; }

    protected override string Keyword => "TYPE";

    protected override string CreateClauses => " EXTERNAL NAME " + Quote(AssemblyName) + "." + Quote(ClassName);
  }

  /// <summary>A collection of XML schemas that typed xml columns are checked against.</summary>
  public class SqlXmlSchemaCollection : SqlDbObject
  {
    public SqlXmlSchemaCollection(string name, string database, string schemaName = "dbo") : base("XmlSchemaCollection", name, database, schemaName)
    {
    }

    /// <summary>The XML schemas of the collection.</summary>
    public string Schemas { get; set; }

    protected override string Keyword => "XML SCHEMA COLLECTION";

    protected override string CreateClauses => " AS " + Literal(Schemas ?? string.Empty);
  }

  /// <summary>An object of a type that the provider doesn't model: its name and type, and its text where the server gave it.</summary>
  public class UnknownDbObject : SqlDefinedObject
  {
    public UnknownDbObject(string objectType, string name, string database, string schemaName) : base(objectType, name, database, schemaName)
    {
    }

    protected override string Keyword => throw new NotSupportedException();

    public override string GetDropText(IOptionGroup options) => null;
  }
}

namespace Devart.SytaTor
{
  /// <summary>What the code of an assembly may reach (PERMISSION_SET).</summary>
  public enum AssemblyPermission
  {
    Safe_Access,
    External_Access,
    Unsafe_Access
  }
}
