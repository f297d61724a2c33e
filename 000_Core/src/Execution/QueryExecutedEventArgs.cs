using System;
using System.Data;
using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// Published by the editor after a query ran (012 records it, 013 hands it to its listeners): its text,
  /// where and by whom it ran, when, how long and how it ended.
  /// </summary>
  public partial class QueryExecutedEventArgs : EventArgs
  {
    public string QueryText { get; set; }

    public string Moniker { get; set; }

    public string FileName { get; set; }

    public string Server { get; set; }

    public string Database { get; set; }

    public string User { get; set; }

    public DateTime ExecutedOn { get; set; }

    public TimeSpan Duration { get; set; }

    public ExecutionStatus Status { get; set; }

    public IDataConnectionSupport ConnectionSupport { get; set; }

    public IDbConnection Connection { get; set; }
  }

  public class QueryExecutedEvent : CompositePresentationEventWithSender<QueryExecutedEventArgs>
  {
  }

  /// <summary>
  /// How a query run ended (or where it stands).
  /// </summary>
  public enum ExecutionStatus
  {
    Connected,
    Executing,
    Success,
    Warnings,
    Errors,
    Canceled,
    Disconnected
  }
}
