using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
  /// <summary>
  /// Интерфейс строки состояния.
  /// </summary>
  [Guid("867B6589-40EC-42a0-9FA3-B3E5873D7025")]
  public interface IStatusBarService
  {
    /// <summary>
    /// Устанавливает текст в первой области строки состояния.
    /// </summary>
    /// <param name="text">Новый текст.</param>
    void SetText(string text);

    /// <summary>
    /// Устанавливает текст в первой области строки состояния и выделяет его.
    /// </summary>
    /// <param name="text">Новый текст.</param>
    /// <param name="highLight">Выделить/снять выделение этого текста.</param>
    void SetText(string text, bool highLight);

    /// <summary>
    /// Устанавливает текст в области отвечающий за позицию курсора.
    /// </summary>
    /// <param name="line">Номер строки.</param>
    /// <param name="column">Номер колонки.</param>
    /// <param name="character">Номер позиции.</param>
    void SetLineColumnChar(int line, int column, int character);

    /// <summary>
    /// Shows progress complete out of total, next to label; inProgress false ends the progress
    /// display.
    /// </summary>
    void Progress(bool inProgress, string label, int complete, int total);

    /// <summary>
    /// Empties the status bar areas.
    /// </summary>
    void Clear();

    /// <summary>
    /// Image animated in the status bar while work is running.
    /// </summary>
    Bitmap Animation { get; set; }
  }

  /// <summary>
  /// A component that writes its own information to the status bar when UseStatusBar is true.
  /// </summary>
  public interface IStatusBarUser
  {
    bool UseStatusBar { get; set; }

    void SetInfo();
  }

  /// <summary>
  /// Lets a component add its own items to the bar object passed in.
  /// </summary>
  public interface ISupportStatusBar
  {
    void SetCustomBarItems(object bar);
  }
}
