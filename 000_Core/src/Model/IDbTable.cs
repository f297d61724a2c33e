using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>A table (parts 003, 005, 006, 008, 020, 021): a database object with its columns in order.</summary>
  public partial interface IDbTable : IDbObject
  {
    IList<IDbColumn> Columns { get; }

    System.Collections.IList Constraints { get; }

    System.Collections.IList Indexes { get; }

    System.Collections.IList Triggers { get; }

    IDbColumn CreateColumn();

    void Describe(string[] groups, bool full, Devart.Shell.IAsyncOperation operation);
  }
}
