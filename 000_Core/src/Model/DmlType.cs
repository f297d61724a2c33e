namespace Devart.SytaTor
{
  /// <summary>
  /// Missing enum shared by parts 005, 006, 007, 008: the members their callers name (copies from several versions spell
  /// some of them more than one way; each spelling is kept as its callers wrote it).
  /// </summary>
  public enum DmlType
  {
    Insert,
    Update,
    UpsertOnDuplicateKeyUpdate,
    Delete,
    Repopulate,
    Truncate,
    InsertOrUpdate,
    RecreateAndInsert,
    Append,
    AppendUpdate,
    ClearAndInsert,
    Merge,
    InsertUpdate,
    UpdateInsert,
    None,
    Upsert,
    AutoDetect,
    UpdateInsteadOf,
    Replace,
    DeleteInsert,
    MergeInsert,
    Unknown
  }
}
