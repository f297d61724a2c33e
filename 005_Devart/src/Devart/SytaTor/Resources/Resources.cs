using System.Drawing;

namespace Devart.SytaTor.Resources
{
  /// <summary>Icons of the export and import wizards' windows (missing art: none, so the window keeps its default icon).</summary>
  internal static class Resources
  {
    public static Icon ExportDataIcon { get { return null; } }
    public static Icon ImportDataIcon { get { return null; } }
  }
}
