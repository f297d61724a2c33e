namespace Devart.SytaTor
{
  /// <summary>
  /// Where an import or synchronization puts its result and what it carries (parts 005-007): the members their callers
  /// name (copies from several versions spell some of them more than one way; each spelling is kept).
  /// </summary>
  public enum SynchronizeType
  {
    None,
    ToFile,
    ToEditor,
    Data,
    Script,
    File,
    Append,
    Update,
    AppendUpdate,
    OnlyData,
    SaveToFile = ToFile,
    SaveToEditor = ToEditor
  }
}
