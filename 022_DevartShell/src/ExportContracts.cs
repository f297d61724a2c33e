namespace Devart.Shell
{
  /// <summary>
  /// Contract of the classes exported with <see cref="OutputPaneAttribute"/>; the attribute's
  /// metadata describes the pane, the class itself has no members.
  /// </summary>
  public interface IOutputPane
  {
  }

  /// <summary>
  /// Contract of the classes exported with <see cref="ShortcutContextAttribute"/>; the attribute's
  /// metadata describes the context, the class itself has no members.
  /// </summary>
  public interface IShortcutContextComponent
  {
  }

  /// <summary>
  /// Contract of the classes exported with <see cref="AnalyticsEventSourceAttribute"/>.
  /// </summary>
  public interface IAnalyticsEventSource
  {
  }
}
