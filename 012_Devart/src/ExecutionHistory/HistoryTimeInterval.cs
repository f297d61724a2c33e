namespace ExecutionHistory
{
  /// <summary>
  /// How far back the history window shows queries when it opens (TimeIntervalUnit of the older copy).
  /// </summary>
  internal enum HistoryTimeInterval
  {
    Day,
    Week,
    Month,
    Quarter
  }
}
