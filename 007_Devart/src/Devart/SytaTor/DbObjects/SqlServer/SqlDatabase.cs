using System;
using System.Collections.Generic;
using Devart.Shell;
using Devart.SytaTor.Security.Sql;

namespace Devart.SytaTor.DbObjects.SqlServer
{
  /// <summary>
  /// A SQL Server database of the model: its folders of objects by type and its security (users and roles), which
  /// 021's Generate Script fills while it describes the database.
  /// </summary>
  public partial class SqlDatabase : DbDatabase
  {
    private readonly Dictionary<string, DbObjectCollection> collections = new Dictionary<string, DbObjectCollection>();

    public SqlDatabase(string name)
      : base(name)
    {
    }

    /// <summary>The users and roles of the database (null until they are described).</summary>
    public SqlSecurity Security { get; set; }

    public override string NameWithSchema => SqlTable.Quote(Name);

    public override string FullName => SqlTable.Quote(Name);

    public override DbObjectCollection GetObjectCollection(string itemType)
    {
      DbObjectCollection collection;
      if (!collections.TryGetValue(itemType, out collection))
        collections.Add(itemType, collection = new DbObjectCollection(this, itemType, itemType));
      return collection;
    }

    public override string GetDdlText(IOptionGroup options)
    {
      return "CREATE DATABASE " + FullName;
    }

    public override string GetDropText(IOptionGroup options)
    {
      return "DROP DATABASE " + FullName;
    }

    public override string GetAlterText(IDbObject existing, IOptionGroup options)
    {
      throw new NotSupportedException();
    }
  }

  /// <summary>Object types of SQL Server: which ones live in a schema (their names are schema.name).</summary>
  public static class SqlDbObjectUtils
  {
    private static readonly HashSet<string> SchemaObjectTypes = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
    {
      "Table", "View", "Procedure", "Function", "Synonym", "Sequence", "Type", "UserDefinedType", "TableType",
      "Rule", "Default", "Aggregate", "XmlSchemaCollection", "Queue", "Constraint", "Trigger"
    };

    public static bool IsSchemaObject(string objectType)
    {
      return objectType != null && SchemaObjectTypes.Contains(objectType);
    }
  }
}
