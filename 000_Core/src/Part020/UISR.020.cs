using System.Drawing;

namespace Devart.SytaTor
{
  public static partial class UISR
  {
    public static string GenerateScripts => "Generate Scripts";
  }
}

namespace Devart.SytaTor.Resources
{
  /// <summary>The Generate Script wizards' icons: missing art, so blank placeholders.</summary>
  public static partial class Resources
  {
    public static Icon BackupDataIcon => Icon.FromHandle(new Bitmap(16, 16).GetHicon());

    public static Icon RestoreDataIcon => Icon.FromHandle(new Bitmap(16, 16).GetHicon());

    public static Icon GenerateScriptIcon => Icon.FromHandle(new Bitmap(16, 16).GetHicon());
  }
}
