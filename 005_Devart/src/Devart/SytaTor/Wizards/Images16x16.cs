namespace Devart.SytaTor.Wizards
{
  /// <summary>
  /// The ids of the 16x16 images that the import's source list shows beside a table and a view (missing art: the image
  /// repository gives a blank placeholder).
  /// </summary>
  internal static class Images16x16
  {
    public const int Table = 1012;
    public const int View = 1013;
  }
}
