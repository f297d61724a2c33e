namespace Devart.SytaTor
{
  /// <summary>
  /// Texts of the common services shared by several parts (missing resource data, written as plain
  /// English text).
  /// </summary>
  public static class CommonServicesSR
  {
    public static string VisualStudio { get { return "Visual Studio"; } }
    public static string SSMS { get { return "SQL Server Management Studio"; } }
  }
}
