using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Devart.Shell
{
  /// <summary>
  /// Интерфейс инкапсулирующий функционал для управления контекстами оболочки.
  /// </summary>
  [Guid("1FAE8AB5-0519-4bf8-96D8-FC5706B8827B")]
  public interface IUIContextsService : IService
  {
    /// <summary>
    /// Активные контексты.
    /// </summary>
    IReadOnlyList<IUIContext> ActiveContexts { get; }
    /// <summary>
    /// Все контексты.
    /// </summary>
    IReadOnlyList<IUIContext> Contexts { get; }

    /// <summary>
    /// Включает/выключает контекст.
    /// </summary>
    /// <param name="contextName">Имя контекста.</param>
    /// <param name="active">Включить/выключить.</param>
    void SetUIContextActive(string contextName, bool active);
    /// <summary>
    /// Приостанавливает/опустанавливает реакцию на события смены контекста.
    /// </summary>
    /// <param name="suspended">Да/нет.</param>
    bool SetUIContextChangesSuspense(bool suspended);
    /// <summary>
    /// Устанавливает окно команды таким образом, что оно видно только при активном контексте.
    /// </summary>
    /// <param name="commandBarName">Имя окна команды.</param>
    /// <param name="contextName">Имя контекста.</param>
    void SetCommandBarAutoVisibility(string commandBarName, string contextName);
    /// <summary>
    /// Устанавливает инструментальное окно таким образом, что оно видно только при активном контексте.
    /// </summary>
    /// <param name="toolWindowID">ID инструментального окна.</param>
    /// <param name="contextName">Имя контекста.</param>
    void SetToolWindowAutoVisibility(Guid toolWindowID, string contextName);
  }

  /// <summary>
  /// Интерфейс контекста оболочки.
  /// </summary>
  public interface IUIContext
  {
    /// <summary>
    /// Имя контекста.
    /// </summary>
    string Name { get; }
    /// <summary>
    /// Контекст активен.
    /// </summary>
    bool IsActive { get; set; }
    /// <summary>
    /// Окна команд, связанные с контекстом.
    /// </summary>
    IReadOnlyList<string> CommandBars { get; }
    /// <summary>
    /// Инструментальные окна, связанные с контекстом.
    /// </summary>
    IReadOnlyList<Guid> ToolWindows { get; }
  }
}
