using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Control = System.Windows.Forms.Control;

namespace Devart.Shell
{
  /// <summary>
  /// The service is also a collection of the windows it manages.
  /// </summary>
  [Guid("6B7EFDBF-4A83-47fd-BB74-46955A0A5588")]
  /// <summary>
  /// Управляет окнами в оболочке.
  /// </summary>
  public interface IWindowService : IService, ICollection
  {
    /// <summary>
    /// Получить активное окно с документом.
    /// </summary>
    IWindow ActiveDocumentWindow { get; }
    /// <summary>
    /// Получить/установить(!на плавающих с задержкой) активное окно.
    /// </summary>
    IWindow ActiveWindow { get; set; }
    /// <summary>
    /// Получить владельца плавающих окон.
    /// </summary>
    IWin32Window DialogOwner { get; }
    /// <summary>
    /// Выбрать/получить раскладку окон.
    /// </summary>
    WindowsLayout Layout { get; set; }

    /// <summary>
    /// Without the activate argument the window is shown according to the service default.
    /// </summary>
    IDocumentWindow CreateDocumentWindow(IDocument document);
    IDocumentWindow CreateDocumentWindow(IDocument document, bool aсtivate);

    /// <summary>
    /// Finds the tool window with this identifier.
    /// </summary>
    IToolWindow FindToolWindow(Guid windowId);

    /// <summary>
    /// Blocks every window except exceptWindow until LeaveModalMode is called; the two calls must
    /// be paired.
    /// </summary>
    void EnterModalMode(IntPtr exceptWindow);
    void LeaveModalMode();

    /// <summary>
    /// Создать плавающее диалоговое окно.
    /// </summary>
    /// <param name="document">Документ.</param>
    /// <returns>Окно.</returns>
    IDocumentWindow CreateDocumentDialog(IDocument document);

    /// <summary>
    /// Показать плавающее диалоговое окно.
    /// </summary>
    /// <param name="documentWindow">Диалоговое окно.</param>
    void ShowDocumentDialog(IDocumentWindow documentWindow);

    /// <summary>
    /// Создать панель в диалоговом окне.
    /// </summary>
    /// <param name="document">Документ.</param>
    /// <returns>Панель.</returns>
    IDocumentWindow CreateDocumentWindowPane(IDocument document);

    /// <summary>
    /// Получить окна с контролом.
    /// </summary>
    /// <param name="control">Контрол.</param>
    /// <returns>Окно.</returns>
    IWindow GetWindowFromControl(Control control);

    /// <summary>
    /// Показать(без активации) окно с использованием потока GUI.
    /// </summary>
    /// <param name="window">Окно, которое нужно показать.</param>
    /// <param name="activate">Активировать/не активировать.</param>
    void ShowWindowThreadSafe(IWindow window, bool activate);

    /// <summary>
    /// Регистрация окна для WindowService.
    /// </summary>
    /// <param name="window">Окно, которое регистрируется в списке всех окон.</param>
    void RegisterWindow(IStandaloneWindow window);

    /// <summary>
    /// WindowCreated comes when the window object exists and WindowReady when it can be used.
    /// </summary>
    event WindowEventHandler WindowCreated;
    event WindowEventHandler WindowReady;
    /// <summary>
    /// Raised when a document window switches to another view.
    /// </summary>
    event DocumentWindowEventHandler WindowActiveViewChanged;
    event WindowEventHandler WindowActivated;
    event WindowEventHandler WindowDeactivated;
    /// <summary>
    /// Raised after a window has closed.
    /// </summary>
    event WindowEventHandler WindowClosed;
  }

  /// <summary>
  /// A shell window that can be shown, activated and closed.
  /// </summary>
  public interface IWindow : IDisposable
  {
    /// <summary>
    /// Получить/установить заголовок окна.
    /// </summary>
    string Caption { get; set; }

    /// <summary>
    /// Показать/скрыть окно.
    /// </summary>
    bool Visible { get; set; }

    /// <summary>
    /// Установить ключевое слово для окна.
    /// </summary>
    IHelpContext HelpContext { get; set; }

    /// <summary>
    /// Сделать окно активным.
    /// </summary>
    void Activate();
    /// <summary>
    /// Закрыть окно.
    /// </summary>
    /// <returns>true, если окно закрылось, false, если закрылось по требованию.</returns>
    bool Close();

    /// <summary>
    /// Показать окно, при условии, что оно уже видимо.
    /// </summary>
    void ShowNoActivate();
  }

  /// <summary>
  /// Adds read-only strings that describe the kind, identifier, type and state of a window.
  /// </summary>
  public interface IWindowEx : IWindow
  {
    string Kind { get; }
    string Id { get; }
    string WindowType { get; }
    string WindowState { get; }
  }
}
