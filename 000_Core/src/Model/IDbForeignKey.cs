using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>A table's foreign key (parts 003, 006): its columns and the table and columns they reference.</summary>
  public partial interface IDbForeignKey : IDbObject
  {
    IList<string> Columns { get; }

    string ReferencedTableName { get; }

    string ReferencedTableSchema { get; }

    string ReferencedTableDatabase { get; }

    IList<string> ReferencedColumns { get; }
  }
}
