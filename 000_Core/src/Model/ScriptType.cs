namespace Devart.SytaTor
{
  /// <summary>
  /// Missing enum shared by parts 006, 008, 017, 018: the members their callers name (copies from several versions spell
  /// some of them more than one way; each spelling is kept as its callers wrote it).
  /// </summary>
  public enum ScriptType
  {
    Insert,
    SQL,
    XML,
    Blank,
    Attach,
    SQL_Blank,
    XML_Blank,
    DMLScript,
    Initialize
  }
}
