using System;

namespace Devart.SytaTor
{
  /// <summary>
  /// IAsyncSqlOperation.StatementExecuting (parts 003, 010): the statement about to run, where it stands in the script
  /// (offset and length, line and position), and which result set of how many it fills.
  /// </summary>
  public partial class StatementExecutingEventArgs : EventArgs
  {
    public string Text { get; set; }

    public int Offset { get; set; }

    public int Length { get; set; }

    public int LineNumber { get; set; }

    public int LinePosition { get; set; }

    public int ResultsetIndex { get; set; }

    public int ResultsCount { get; set; }
  }
}
