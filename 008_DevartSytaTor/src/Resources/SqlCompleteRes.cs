/*
 * Gives the CRUD option pages the texts of their controls; every property returns a fixed English
 * literal, so a read never fails and never varies by culture. In each caption the character after
 * the ampersand is the control's access key, shown underlined and reached with Alt. A key shared
 * by two controls on one page no longer picks a single control directly.
 */
namespace Devart.SytaTor.DbObjectModels.Controllers.Crud
{
  /// <summary>The captions of the CRUD option pages' controls (part 008; missing resource data, plain English text).</summary>
  internal static class SqlCompleteRes
  {
    /// <summary>
    /// The four Include captions take the keys I, S, U and D, the first letter of each statement,
    /// so they don't clash with each other.
    /// </summary>
    public static string CrudOptionsPage_cheIncludeInsertProcedure_Properties_Caption { get { return "Include &INSERT procedure"; } }
    public static string CrudOptionsPage_cheIncludeSelectProcedure_Properties_Caption { get { return "Include &SELECT procedure"; } }
    public static string CrudOptionsPage_cheIncludeUpdateProcedure_Properties_Caption { get { return "Include &UPDATE procedure"; } }
    public static string CrudOptionsPage_cheIncludeDeleteProcedure_Properties_Caption { get { return "Include &DELETE procedure"; } }
    public static string CrudOptionsPage_lbColumnsOrder_Text { get { return "Columns Order"; } }
    public static string CrudOptionsPage_lbSettings_Text { get { return "Settings"; } }
    public static string CrudOptionsPage_ceByOrdinalNumber_Properties_Caption { get { return "By &ordinal number"; } }
    public static string CrudOptionsPage_ceAlphabetically_Properties_Caption { get { return "&Alphabetically"; } }
    /// <summary>
    /// The Select, Insert, Update and Delete pages each repeat the keys N and C for name and code
    /// template, and R for the return option where there is one. Each page has its own property, so
    /// one page's caption can change without touching the others.
    /// </summary>
    public static string SelectOptionsPage_lblProcedureNameTemplate_Text { get { return "&Name:"; } }
    public static string SelectOptionsPage_lblProcedureCodeTemplate_Text { get { return "&Code template:"; } }
    public static string SelectOptionsPage_cheReturnAllData_Properties_Caption { get { return "&Return all data if input parameters are null"; } }
    public static string InsertOptionsPage_lblProcedureNameTemplate_Text { get { return "&Name:"; } }
    public static string InsertOptionsPage_lblProcedureCodeTemplate_Text { get { return "&Code template:"; } }
    public static string InsertOptionsPage_cheReturnRow_Properties_Caption { get { return "&Return inserted row"; } }
    public static string UpdateOptionsPage_lblProcedureNameTemplate_Text { get { return "&Name:"; } }
    public static string UpdateOptionsPage_lblProcedureCodeTemplate_Text { get { return "&Code template:"; } }
    public static string UpdateOptionsPage_cheReturnRow_Properties_Caption { get { return "&Return updated row"; } }
    public static string DeleteOptionsPage_lblProcedureNameTemplate_Text { get { return "&Name:"; } }
    public static string DeleteOptionsPage_lblProcedureCodeTemplate_Text { get { return "&Code template:"; } }
  }
}
