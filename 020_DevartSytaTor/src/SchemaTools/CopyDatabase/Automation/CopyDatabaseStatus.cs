namespace Devart.SytaTor.SchemaTools.CopyDatabase.Automation
{
  /// <summary>
  /// Where one database copy stands; CopyDatabaseProgressInfo orders by it first, so the order is the run's order.
  /// </summary>
  internal enum CopyDatabaseStatus
  {
    NotStarted,
    InProgress,
    Completed,
    Cancelled,
    Failed
  }
}
