namespace Devart.SytaTor
{
  /// <summary>
  /// How a query run ended (parts 012, 013, 020; 012 stores the number, so the values stay fixed): the members their
  /// callers name, other spellings of the same status as aliases.
  /// </summary>
  public enum ExecutionStatus
  {
    NotStarted = 0,
    Executing = 1,
    Succeeded = 2,
    Warnings = 3,
    Errors = 4,
    Canceled = 5,
    Failed = 6,
    Connected = 7,
    Disconnected = 8,
    Running = Executing,
    Success = Succeeded,
    Successed = Succeeded,
    Complete = Succeeded,
    WithWarning = Warnings,
    Cancelled = Canceled
  }
}
