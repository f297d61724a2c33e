namespace Devart.SytaTor
{
  /// <summary>
  /// Missing enum shared by parts 005, 020, 021: the members their callers name (copies from several versions spell
  /// some of them more than one way; each spelling is kept as its callers wrote it).
  /// </summary>
  public enum ErrorHandlingMode
  {
    RejectErrors,
    IgnoreErrors,
    StopOnError,
    IgnoreAll,
    Abort,
    Prompt,
    Ignore,
    Log,
    Stop,
    Confirm,
    Silent,
    PromptUser,
    AbortAll,
    Ignore_All,
    ContinueOnErrors,
    RaiseError
  }
}
