using System.Drawing;

namespace Devart.SytaTor.UI
{
  /// <summary>
  /// Images shared by the feature's screens. The animated loading image is missing art: a blank placeholder.
  /// </summary>
  public static class UiUtils
  {
    private static Image loadingCircle;

    public static Image LoadingCircle
    {
      get { return loadingCircle ?? (loadingCircle = new Bitmap(16, 16)); }
    }
  }
}
