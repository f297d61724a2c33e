using System;
using System.Data;

namespace Devart.SytaTor
{
  /// <summary>
  /// A query of a document has run (parts 012, 013): its text, document (moniker, file), connection, server, database
  /// and user, when it ran, how long it took and how it ended.
  /// </summary>
  public partial class QueryExecutedEventArgs : EventArgs
  {
    public string QueryText { get; set; }

    public string Moniker { get; set; }

    public string FileName { get; set; }

    public IDataConnectionSupport ConnectionSupport { get; set; }

    public IDbConnection Connection { get; set; }

    public string Server { get; set; }

    public string Database { get; set; }

    public string User { get; set; }

    public DateTime ExecutedOn { get; set; }

    public TimeSpan Duration { get; set; }

    public ExecutionStatus Status { get; set; }
  }
}
