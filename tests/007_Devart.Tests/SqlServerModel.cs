using Devart.SytaTor.DbObjects.SqlServer;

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

    /// <summary>Adds the column "{referenced}Id" to the table and a foreign key on it to the referenced table's Id.</summary>
    public static void Reference(SqlTable table, SqlTable referenced)
    {
      string column = referenced.Name + "Id";
      table.AddColumn(column, new SqlColumnType("int"), nullable: false);
      table.Constraints.Add(new SqlForeignKey("FK_" + table.Name + "_" + referenced.Name, table, referenced, new[] { column }, new[] { "Id" }));
    }
  }
}
