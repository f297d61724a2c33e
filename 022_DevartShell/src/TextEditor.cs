using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Devart.Shell
{
  /// <summary>
  /// Интерфейс буфера редактора кода.
  /// </summary>
  public interface ITextSourceEventsProvider
  {
    /// <summary>
    /// Each event passes the index of the line that was inserted, changed or removed.
    /// </summary>
    event Action<int> LineInserted;
    event Action<int> LineChanged;
    event Action<int> LineRemoved;
    /// <summary>
    /// Raised when the whole text is reloaded, so line-based state must be rebuilt.
    /// </summary>
    event Action Reinitialize;
    event Action Cleared;
  }

  /// <summary>
  /// Line list whose Version changes on every edit, so cached results can be recognised as stale.
  /// </summary>
  public interface IStringListEx : IList<string>, IVersionable
  {
    bool IsEmpty { get; }
    /// <summary>
    /// Длинна всех строк (без учета разделителей) с разделителями одной строки
    /// </summary>
    int TextLength { get; }
    /// <summary>
    /// Line breaks are stored per line, so mixed line endings are kept.
    /// </summary>
    string GetLineBreak(int line);
    int GetOffset(Point textPos);
    /// <summary>
    /// Вырезает из общего текста, фрагмент, находящийся между точками start и end
    /// </summary>
    /// <param name="start">Точка начала фрагмента</param>
    /// <param name="end">Точка конца фрагмента</param>
    string GetTextFragment(Point start, Point end);
    /// <summary>
    /// Reads a line without taking the read lock; the caller must already hold it.
    /// </summary>
    string GetLineWithNoLock(int index);
    /// <summary>
    /// Захватывает поток реализуя концепцию идиомы 'RAII', стек таких захватов
    /// нужно использовать для предотвращения утечек из-за неправильного вызова /// ReleaseReaderLock для потоков с захватом поллучением 2-х и более блокировок
    /// </summary>
    /// <returns></returns>
    ReadLockToken ReadLock();
    /// <summary>
    /// Disposing the returned token releases the write lock, so use it in a using block.
    /// </summary>
    WriteLockToken WriteLock();
  }

  /// <summary>
  /// Объект с поддержкой кодировки.
  /// </summary>
  public interface ISupportEncoding
  {
    Encoding Encoding { get; set; }
  }

  /// <summary>
  /// Объект, предоставляющий редактор кода.
  /// </summary>
  public interface ITextEditSupport
  {
    /// <summary>
    /// Editor owned by this object.
    /// </summary>
    ITextEditor Editor { get; }
  }

  /// <summary>
  /// Объект, предоставляющий менеджер действий.
  /// </summary>
  public interface IUndoManagerProvider
  {
    /// <summary>
    /// Typed as object, so callers must cast it to the undo manager type they expect.
    /// </summary>
    object UndoManager { get; }
  }

  /// <summary>
  /// Интерфейс редактора кода.
  /// </summary>
  [Guid("61185873-56EE-4063-AD1B-B13C03BEDD89")]
  public interface ITextEditor : IComponent, IWin32Window, IPropertyProvider, ICommandTarget, IHelpContextProvider
  {
    /// <summary>
    /// Point in text coordinates, not screen pixels.
    /// </summary>
    global::System.Drawing.Point CaretPosition { get; set; }
    string CurrentWord { get; }
    IDocument Document { get; set; }
    /// <summary>
    /// Handle of the window that shows the text, which may differ from the component handle.
    /// </summary>
    IntPtr TextWindowHandle { get; }

    /// <summary>
    /// Flag for unsaved changes; it can be cleared after a save.
    /// </summary>
    bool Modified { get; set; }
    bool ReadOnly { get; set; }
    int LinesCount { get; }
    string Text { get; set; }
    int TextLength { get; }
    bool IsEmpty { get; }

    /// <summary>
    /// Выделенный текст.
    /// </summary>
    string SelectedText { get; }
    /// <summary>
    /// Выделенный регион.
    /// </summary>
    Rectangle Selection { get; set; }

    /// <summary>
    /// Выделен ли блок текста.
    /// </summary>
    bool IsBlockSelection { get; }
    /// <summary>
    /// Коллекция маркеров.
    /// </summary>
    ITextMarkerCollection Markers { get; }
    /// <summary>
    /// Менеджер действий редактора.
    /// </summary>
    object UndoManager { get; }

    /// <summary>
    /// Line indexes here are zero-based indexes into the text lines.
    /// </summary>
    int GetLineLength(int lineIndex);
    string GetLine(int lineIndex);
    string GetSpanText(TextSpan span);
    /// <summary>
    /// The bool result reports whether the text was changed.
    /// </summary>
    bool AppendText(string text);
    bool ReplaceText(Point startPos, Point endPos, string text);
    /// <summary>
    /// Replaces the range like ReplaceText; kept as a separate member for reloading text.
    /// </summary>
    bool ReloadText(Point startPos, Point endPos, string text);
    /// <summary>
    /// Sets the starting text of the editor.
    /// </summary>
    void InitializeText(string text);
    /// <summary>
    /// Edits made until FinishCompoundAction are grouped under this name; the two calls must always
    /// be paired.
    /// </summary>
    void StartCompoundAction(string name);
    void FinishCompoundAction();
    /// <summary>
    /// Converts between screen pixels and text coordinates.
    /// </summary>
    Point ScreenToText(int x, int y);
    Point TextToScreen(int x, int y);
    Point PosToClient(int line, int column);
    void ResetSelection();
    Point ClientToPos(int x, int y);
    /// <summary>
    /// OffsetToLineColumn and LineColumnToOffset convert in opposite directions.
    /// </summary>
    Point OffsetToLineColumn(int offset);
    int LineColumnToOffset(int line, int column);
    bool LoadFromFile(String fileName);
    bool LoadFromFile(String fileName, Encoding encoding);
    /// <summary>
    /// Reads the scroll range through out parameters; vertical picks the scroll bar.
    /// </summary>
    void GetScrollInfo(bool vertical, out int minimum, out int maximum, out int position, out int visibleUnits);
    void SetScrollPosition(bool vertical, int position);
    /// <summary>
    /// Shows the dialog from the editor so that the editor owns it.
    /// </summary>
    DialogResult ShowWinFormsDialog(Form dialog);
    bool IsValidText(Point position);
    /// <summary>
    /// Returns the lexer style number at the given text position.
    /// </summary>
    int GetLexerStyle(Point position);

    event EventHandler<TextSelectionChangedEventArgs> SelectionChanged;
    event EventHandler<TextChangedEventArgs> TextChanged;
    event EventHandler<CaretPositionChangedEventArgs> CaretPositionChanged;
    event EventHandler<TextMouseEventArgs> MouseAction;
    event KeyEventHandler KeyUp;
    event KeyEventHandler KeyDown;
    event EventHandler<TextPaintEventArgs> TextPainted;
    event EventHandler KeyPressed;
    event KeyPressEventHandler KeyPressing;
    event EventHandler<StringEventArgs> TextCopied;
    event EventHandler<StringEventArgs> TextCut;
    event EventHandler<PasteEventArgs> TextPasted;
    event ScrollChangesEventHandler ScrollChanged;
    event DragEventHandler DragOverEditor;
    event DragEventHandler DragDropEditor;
  }

  /// <summary>
  /// Adds line access, painting control, coordinate mapping and screenshots.
  /// </summary>
  public interface ITextEditorEx : ITextEditor
  {
    IList<String> Lines { get; }
    void Activate();
    double GetLineHeight();
    void Redraw(bool immediately);
    Point ClientToScreen(Point p);
    Point ScreenToClient(Point p);
    /// <summary>
    /// Maps a displayed position to its position in the real text.
    /// </summary>
    Point DisplayPointToRealPoint(Point p);
    Bitmap GetScreenshot();

    event EventHandler Activated;
  }
}
