namespace Devart.SytaTor
{
  /// <summary>Texts of the schema tools' windows: a property per key the code uses.</summary>
  public static class UISR
  {
    public static string ExecuteScript => "Execute Script";

    public static string GenerateScripts => "Generate Scripts";
  }
}
