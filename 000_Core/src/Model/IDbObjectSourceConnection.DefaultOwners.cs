using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>
  /// The owners a parsed script's unqualified names fall back to (database, schema), as 016 sets them.
  /// </summary>
  public partial interface IDbObjectSourceConnection
  {
    IDictionary<DbObjectType, string> DefaultOwners { get; }
  }
}
