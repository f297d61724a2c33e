using Devart.Shell.IocContainer;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// Tables built in the SQL Server model, and a container holding the SQL Server name converter that the generators
  /// resolve (the provider's container; 007's IocModuleRegistration, which registers the generators, is not built yet).
  /// </summary>
  internal static class SqlServerModel
  {
    public static Container Container()
    {
      Container container = new Container();
      container.SetDefaultNativeContainer();
      container.Register(typeof(SqlServerNameConverter), typeof(ISchemaObjectNameConverter));
      return container;
    }

    /// <summary>A table with an identity primary key "Id" and the given id.</summary>
    public static SqlTable Table(string name, long objectId)
    {
      SqlTable table = new SqlTable(name, "Shop") { ObjectId = objectId };
      table.AddColumn("Id", new SqlColumnType("int"), nullable: false).IsAutoIncrement = true;
      table.Constraints.Add(new SqlUniqueKey("PK_" + name, table, true, "Id"));
      return table;
    }

    /// <summary>Adds the column "{referenced}Id" to the table and a foreign key on it to the referenced table's Id.</summary>
    public static void Reference(SqlTable table, SqlTable referenced)
    {
      string column = referenced.Name + "Id";
      table.AddColumn(column, new SqlColumnType("int"), nullable: false);
      table.Constraints.Add(new SqlForeignKey("FK_" + table.Name + "_" + referenced.Name, table, referenced, new[] { column }, new[] { "Id" }));
    }
  }
}
