using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>A table by database, schema and name.</summary>
  internal class DbTableMapInfo
  {
    public DbTableMapInfo(string database, string schema, string name)
    {
      Database = database;
      Schema = schema;
      Name = name;
    }

    public string Database { get; }
    public string Schema { get; }
    public string Name { get; }
  }

  /// <summary>A column of a foreign key and the column of the referenced table it points at.</summary>
  internal class ColumnMapInfo
  {
    public ColumnMapInfo(string columnName, string referencedColumnName)
    {
      ColumnName = columnName;
      ReferencedColumnName = referencedColumnName;
    }

    public string ColumnName { get; }
    public string ReferencedColumnName { get; }
  }

  /// <summary>A foreign key of a table: its columns and the (quoted) name of the table it references.</summary>
  internal class ForeignKeyMapInfo
  {
    public ForeignKeyMapInfo(DbTableMapInfo table, IList<ColumnMapInfo> columns, string referencedTable)
    {
      Table = table;
      Columns = columns;
      ReferencedTable = referencedTable;
    }

    public DbTableMapInfo Table { get; }
    public IList<ColumnMapInfo> Columns { get; }
    public string ReferencedTable { get; }
  }
}
