using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>A foreign key among a table's constraints: its columns and the table and columns it references.</summary>
  public partial interface IDbForeignKey
  {
    IList<IDbColumn> Columns { get; }

    IList<string> ReferencedColumns { get; }

    string ReferencedTableDatabase { get; }

    string ReferencedTableSchema { get; }

    string ReferencedTableName { get; }
  }
}
