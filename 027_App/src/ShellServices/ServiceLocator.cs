/*
 * Exposes the shell's services through one static facade. Each member forwards to the matching
 * ServiceManager property or to its generic GetService lookup and keeps no cache of its own, so
 * every call reads the current value.
 */
using System.Windows.Forms;
using Devart.Shell;

namespace ShellServices
{
  internal static class ServiceLocator
  {
    public static IVisualStyleService GetVisualStyleService() => ServiceManager.VisualStyle;

    public static IImageRepository GetImageRepository() => ServiceManager.Images;

    public static ICommandService GetCommandService() => ServiceManager.Commands;

    public static IShell GetShell() => ServiceManager.Shell;

    public static IWindowService GetWindowService() => ServiceManager.Windows;

    /// <summary>
    /// Notifications and GetEventsService resolve through GetService by type rather than through a
    /// dedicated ServiceManager property.
    /// </summary>
    public static INotificationService Notifications
    {
      get => ServiceManager.GetService<INotificationService>();
    }

    public static IWin32Window GetMainWindow() => ServiceManager.MainWindow;

    public static IDispatcher GetDispatcher() => ServiceManager.SyncInvoke;

    public static ICommandBarService GetCommandBarService() => ServiceManager.CommandBars;

    public static IEventsService GetEventsService() => ServiceManager.GetService<IEventsService>();

    public static IMessageService GetMessageService() => ServiceManager.Messages;
  }
}
