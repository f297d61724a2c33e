using System;
using System.Collections.Generic;

namespace Devart.SytaTor
{
  /// <summary>
  /// The members of a document's connection that the execution history (012) and the listeners (013) read.
  /// </summary>
  public partial interface IDataConnectionSupport
  {
    Guid Provider { get; }

    string ConnectionString { get; }

    /// <summary>
    /// The connection-string keys that carry secrets (password ...), with their values.
    /// </summary>
    Dictionary<string, string> GetSecurityInfo();
  }
}
