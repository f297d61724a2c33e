using Devart.SytaTor.DbObjects;
using Devart.SytaTor.DbObjects.SqlServer;
using Devart.SytaTor.SqlServer;

namespace Devart.SytaTor.Tests
{
  /// <summary>
  /// Tables built in the SQL Server model.
  /// </summary>
  internal static class SqlServerModel
  {
    /// <summary>A table with an identity primary key "Id" and the given id.</summary>
    public static SqlTable Table(string name, long objectId)
    {
      SqlTable table = new SqlTable(name, "Shop") { ObjectId = objectId };
      table.AddColumn("Id", new SqlColumnType("int"), nullable: false).IsAutoIncrement = true;
      table.Constraints.Add(new SqlUniqueKey("PK_" + name, table, true, "Id"));
      return table;
    }

    /// <summary>The object as read from a connection (to no server) that the host's explorer shows.</summary>
    public static T OnConnection<T>(T dbObject) where T : DbObject
    {
      var connection = new SqlDataConnection("Data Source=127.0.0.1,1;Initial Catalog=Shop;Connect Timeout=1") { DbObjectNodeFactory = new Ssms.ExplorerNodeFactory() };
      dbObject.ConnectionSupport = connection;
      dbObject.ServerInformation = connection.ServerInformation;
      return dbObject;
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
