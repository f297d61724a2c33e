namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of parts 006, 020, 021 (missing resource data, written as plain English text; the placeholders are
  /// the arguments their callers format in).
  /// </summary>
  public static class CompareSR
  {
    public static string ExcludeIncludeAll { get { return "Exclude include all"; } }
    public static string ScriptCreatingIndexes { get { return "Script creating indexes"; } }
    public static string ScriptDeletingTableData { get { return "Script deleting table data: {0}"; } }
    public static string ScriptDroppingIndexes { get { return "Script dropping indexes"; } }
    public static string ScriptInsertingTableData { get { return "Script inserting table data: {0}"; } }
    public static string ScriptUpdatingTableData { get { return "Script updating table data: {0}"; } }
  }
}
