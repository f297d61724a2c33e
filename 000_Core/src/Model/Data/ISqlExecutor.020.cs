namespace Devart.SytaTor.Data
{
  /// <summary>The executor's members that Execute Script (020's Restore) sets: it runs each statement on the script's connection.</summary>
  public partial interface ISqlExecutor
  {
    /// <summary>A connection the caller holds, run on instead of one of the executor's own.</summary>
    System.Data.IDbConnection ExternalConnection { get; set; }

    bool ShowErrorMessages { get; set; }

    /// <summary>The SQL is run statement by statement (FragmentText), not as a whole document.</summary>
    bool IsFragmentaryExecute { get; set; }

    OutputLevel OutputLevel { get; set; }
  }
}

namespace Devart.SytaTor
{
  public partial interface IAsyncSqlOperation
  {
    /// <summary>The statement of a script that FragmentText holds.</summary>
    Devart.SytaTor.Data.ISqlStatement FragmentSqlStatement { get; set; }
  }
}
