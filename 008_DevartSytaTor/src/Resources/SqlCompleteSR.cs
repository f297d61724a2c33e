namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the CRUD engine and its option pages (parts 008, 009; missing resource data, written as plain English
  /// text): the notes put in place of an excluded or failed procedure, and the pages' names.
  /// </summary>
  public static class SqlCompleteSR
  {
    public static string CrudSelectProcedureExcluded { get { return "-- The SELECT procedure is excluded from generation."; } }
    public static string CrudInsertProcedureExcluded { get { return "-- The INSERT procedure is excluded from generation."; } }
    public static string CrudUpdateProcedureExcluded { get { return "-- The UPDATE procedure is excluded from generation."; } }
    public static string CrudDeleteProcedureExcluded { get { return "-- The DELETE procedure is excluded from generation."; } }
    public static string CrudTemplateError { get { return "-- The {0} procedure template has errors; check it in the CRUD options."; } }
    public static string CrudOptionsPage { get { return "CRUD"; } }
    public static string CrudOptionsPage_Description { get { return "Templates of the generated CRUD procedures"; } }
    public static string CrudSelectOptionsPage { get { return "Select"; } }
    public static string CrudInsertOptionsPage { get { return "Insert"; } }
    public static string CrudUpdateOptionsPage { get { return "Update"; } }
    public static string CrudDeleteOptionsPage { get { return "Delete"; } }
    public static string GenerateScriptOptionsPage { get { return "Generate Script"; } }
  }
}
