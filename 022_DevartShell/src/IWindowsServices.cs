using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.Shell
{
  // IDocumentWindow: the copy callers use (with Dispose, OnDocumentStateChanged, ...) is in Interfaces.cs.

  /// <summary>
  /// Dockable tool window with a fixed Guid identifier.
  /// </summary>
  public interface IToolWindow : IWindow, ISelectedObjectsContainer
  {
    /// <summary>
    /// Получить/установить автоскрытие окна.
    /// </summary>
    bool AutoHides { get; set; }
    /// <summary>
    /// Получить/установить заголовок окна.
    /// </summary>
    string FullCaption { get; set; }
    /// <summary>Get Guid</summary>
    Guid Id { get; }
    /// <summary>
    /// Получить флаг создания окна.
    /// </summary>
    bool IsControlCreated { get; }
    /// <summary>
    /// Получить/установить отстыкованность окна.
    /// </summary>
    bool IsFloating { get; set; }
    /// <summary>
    /// Контрол окна.
    /// </summary>
    Control HostedControl { get; }
    /// <summary>
    /// Получить/установить присоединяемость окна.
    /// </summary>
    bool Tabbed { get; set; }
    /// <summary>
    /// Видимость окна.
    /// </summary>
    WindowVisibility Visibility { get; set; }
  }

  /// <summary>
  /// Window that lives outside the docking layout and can be shown as a modal dialog.
  /// </summary>
  public interface IStandaloneWindow : IWindow, IDisposable
  {
    bool Modified { get; }
    IWin32Window Window { get; }

    DialogResult ShowDialog();

    event EventHandler Closed;
  }

  #region Interfaces
  /// <summary>
  /// Control hosted in a tool window; it gets activation and close notifications.
  /// </summary>
  public interface IToolWindowControl
  {
    /// <summary>
    /// UI context the control belongs to.
    /// </summary>
    string UIContext { get; }
    IToolWindow Window { get; set; }
    Size FloatingSize { get; }
    void OnToolWindowActivated();
    void OnToolWindowClosed();
    /// <summary>
    /// Returning false stops the tool window from closing.
    /// </summary>
    bool OnToolWindowClosing();

    event EventHandler Activated;
    event EventHandler FloatingSizeChanged;
  }
  #endregion Interfaces
}
