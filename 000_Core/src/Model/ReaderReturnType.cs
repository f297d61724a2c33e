namespace Devart.SytaTor
{
  /// <summary>
  /// Missing enum shared by parts 005, 006, 007: the members their callers name (copies from several versions spell
  /// some of them more than one way; each spelling is kept as its callers wrote it).
  /// </summary>
  public enum ReaderReturnType
  {
    Blob,
    ProviderSpecific,
    ProviderSpecificString,
    ByteArray,
    ProviderObject,
    String,
    Default,
    Provider,
    Bytes,
    CharArray,
    SqlType,
    Variant,
    CommonType
  }
}
