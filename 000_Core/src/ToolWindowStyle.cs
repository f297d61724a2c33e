namespace Devart.Shell
{
  /// <summary>
  /// Styles of a tool window, given to <see cref="ToolWindowAttribute.Style"/> (an int carried as metadata for the
  /// host): a window docked as a document, or one floating as an MDI child. Used by 016 and 023.
  /// </summary>
  public static class ToolWindowStyle
  {
    public const int Document = 1;
    public const int FloatingMdiChild = 2;
  }
}
