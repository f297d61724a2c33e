using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>A table (parts 003, 005, 006, 008, 020, 021): a database object with its columns in order.</summary>
  public partial interface IDbTable : IDbObject
  {
    IList<IDbColumn> Columns { get; }
  }
}
