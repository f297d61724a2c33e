namespace Devart.SytaTor
{
  /// <summary>How the data editor opens the data of a table: read-only, editable, or asking the user first.</summary>
  public enum DataEditorInitialMode
  {
    ReadOnly,
    EditAll,
    Ask,
    RetrieveMetadata
  }
}
