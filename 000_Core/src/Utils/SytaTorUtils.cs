using Devart.Shell;

namespace Devart.SytaTor
{
  /// <summary>
  /// Helpers the parts share (written for 015's GetCurrentConnection; further members go in further partial files).
  /// </summary>
  public static partial class SytaTorUtils
  {
    /// <summary>
    /// The connection of the active document (its document, or its active view, holding a connection support);
    /// with <paramref name="anyWindow"/>, of the active window's hosted control too. Null when none has one.
    /// </summary>
    public static IDataConnection GetCurrentConnection(bool anyWindow)
    {
      IWindowService windows = ServiceManager.Windows;
      if (windows == null)
        return null;
      IDocumentWindow document = windows.ActiveDocumentWindow as IDocumentWindow;
      object holder = document?.Document as IDataConnectionSupport ?? (object)(document?.ActiveView as IDataConnectionSupport);
      if (holder == null && anyWindow)
        holder = (windows.ActiveWindow as IToolWindow)?.HostedControl as IDataConnectionSupport;
      return (holder as IDataConnectionSupport)?.DataConnection;
    }
  }
}
