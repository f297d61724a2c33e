using System.Drawing;

namespace Devart.SytaTor.Resources
{
  /// <summary>Images of the schema tools looked up by name: missing art, so blank placeholders.</summary>
  public static partial class Resources
  {
    public static Icon ExecuteScriptIcon => Icon.FromHandle(new Bitmap(16, 16).GetHicon());
  }
}
