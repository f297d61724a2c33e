namespace Devart.SytaTor.SqlServer
{
  /// <summary>Texts of the SQL Server connection editor: a property per key the code uses.</summary>
  public static class MsSqlRes
  {
    public static string SqlDataConnectionEditor_lbDatabase_Text => "Database:";
  }
}
