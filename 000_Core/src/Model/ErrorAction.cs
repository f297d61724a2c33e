namespace Devart.SytaTor
{
  /// <summary>
  /// Missing enum shared by parts 005, 006, 007, 020: the members their callers name (copies from several versions spell
  /// some of them more than one way; each spelling is kept as its callers wrote it).
  /// </summary>
  public enum ErrorAction
  {
    RollbackTransaction,
    Ignore,
    Cancel,
    Continue,
    Retry,
    Abort,
    IgnoreAll,
    AbortTransaction,
    IgnoreAndProceed,
    Idle,
    ThrowException,
    Log,
    Stop,
    Repeat,
    Skip,
    Throw,
    Fail,
    AbortWithRollback,
    Default,
    SkipError,
    None
  }
}
