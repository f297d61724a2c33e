namespace Devart.SytaTor.SqlServer
{
  /// <summary>
  /// Texts of SQL Server's object summaries (007; missing resource data, written as plain English text).
  /// </summary>
  public static class DbObjectSqlSR
  {
    public static string PlanGuideIsDiabled { get { return "Disabled"; } }
    public static string PlanGuideScopeType { get { return "Scope type"; } }
    public static string PlanGuideScopeType_None { get { return "None"; } }
    public static string PlanGuideScopeType_OBJECT { get { return "Object"; } }
    public static string PlanGuideScopeType_SQL { get { return "SQL"; } }
    public static string PlanGuideScopeType_TEMPLATE { get { return "Template"; } }
  }
}
