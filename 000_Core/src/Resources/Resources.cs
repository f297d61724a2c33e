using System.Drawing;

namespace Devart.SytaTor.Resources
{
  /// <summary>Images of the schema tools looked up by name: missing art, so blank placeholders.</summary>
  public static class Resources
  {
    public static Icon ExecuteScriptIcon => Icon.FromHandle(new Bitmap(16, 16).GetHicon());

    // The Generate Script wizards' icons: missing art, so blank placeholders.
    public static Icon BackupDataIcon => Icon.FromHandle(new Bitmap(16, 16).GetHicon());

    public static Icon RestoreDataIcon => Icon.FromHandle(new Bitmap(16, 16).GetHicon());

    public static Icon GenerateScriptIcon => Icon.FromHandle(new Bitmap(16, 16).GetHicon());
  }
}
