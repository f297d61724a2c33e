namespace Devart.SytaTor
{
  /// <summary>How much an SQL operation writes to the output (parts 003, 006, 020): the members their callers name.</summary>
  public enum OutputLevel
  {
    None,
    OutputFail,
    Normal,
    Detailed,
    Disabled = None
  }
}
