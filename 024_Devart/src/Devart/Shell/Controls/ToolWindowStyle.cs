namespace Devart.Shell.Controls
{
  /// <summary>
  /// How a tool window is shown, for the Style of [ToolWindow] (an int; parts 016, 023): docked as a tool window, as a
  /// document, or as a floating child of the main window.
  /// </summary>
  public static class ToolWindowStyle
  {
    public const int ToolWindow = 0;
    public const int Document = 1;
    public const int FloatingMdiChild = 2;
  }
}
