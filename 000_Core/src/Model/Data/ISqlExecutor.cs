namespace Devart.SytaTor.Data
{
  /// <summary>The data import's direct strategy runs its statements through the executor as an SQL operation.</summary>
  public interface ISqlExecutor : IAsyncSqlOperation
  {
    /// <summary>Whether the command's parameters are checked (asked for) before it runs.</summary>
    bool ParameterCheck { get; set; }

    // The executor's members that Execute Script (Restore) sets: it runs each statement on the script's connection.
    /// <summary>A connection the caller holds, run on instead of one of the executor's own.</summary>
    System.Data.IDbConnection ExternalConnection { get; set; }

    bool ShowErrorMessages { get; set; }

    /// <summary>The SQL is run statement by statement (FragmentText), not as a whole document.</summary>
    bool IsFragmentaryExecute { get; set; }

    OutputLevel OutputLevel { get; set; }
  }
}
