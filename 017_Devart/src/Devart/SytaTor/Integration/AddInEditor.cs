/*
 * An abstract WinForms control that implements the shell's code-editor contract on top of a Visual
 * Studio WPF text view. AddInEditor holds a property bag and hands command calls to a
 * CommandTargetHelper, and setting its Document runs the OnDocumentChanged hook. Dev10AddInEditor
 * converts the shell's (column, line) points to and from positions in the buffer's current
 * snapshot, and re-raises buffer, caret and selection changes as shell events. A subclass supplies
 * TextView and HostControl and must call AdviseTextView once the view exists, or none of those
 * events fire. A document's editor breakpoints are swapped each time a new document is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Devart.Shell;
using Devart.Shell.Common;
using Devart.Shell.LanguageService;
using Devart.SytaTor.Integration.Editor;
using Microsoft.VisualStudio.Text;
using CaretPositionChangedEventArgs = Devart.Shell.CaretPositionChangedEventArgs;
using ITextBuffer = Microsoft.VisualStudio.Text.ITextBuffer;
using Microsoft.VisualStudio.Text.Editor;
using Microsoft.VisualStudio.Text.Formatting;

namespace Devart.SytaTor.Integration
{
  /// <summary>
  /// The add-in's editor in the host, a control as the shell's editors are: the document it shows, its properties and
  /// command handlers.
  /// </summary>
  public abstract class AddInEditor : UserControl
  {
    /// <summary>
    /// Backs GetProperty and SetProperty: any name is accepted, and an unset name reads back as
    /// null.
    /// </summary>
    private readonly Dictionary<string, object> properties = new Dictionary<string, object>();
    private readonly CommandTargetHelper commandTarget = new CommandTargetHelper();

    private IDocument document;

    public IDocument Document
    {
      get => document;
      set
      {
        // The field is assigned before the hook runs, so OnDocumentChanged sees the new document.
        document = value;
        OnDocumentChanged();
      }
    }

    protected virtual void OnDocumentChanged()
    {
    }

    public IHelpContext HelpContext => null;

    public string ShortcutContext => commandTarget.ShortcutContext;

    public void RegisterCommandHandlers(string commandName, string commandGroup, CommandHandler invoke, CommandHandler update) =>
      commandTarget.RegisterCommandHandlers(commandName, commandGroup, invoke, update);

    public CommandStatus UpdateCommand(ICommand command, object instance) => commandTarget.UpdateCommand(command, instance);

    public CommandStatus InvokeCommand(ICommand command, object instance) => commandTarget.InvokeCommand(command, instance);

    public virtual bool IsPropertySupported(string propertyName) => true;

    public virtual object GetProperty(string propertyName) => properties.TryGetValue(propertyName, out object value) ? value : null;

    public virtual void SetProperty(string propertyName, object value) => properties[propertyName] = value;
  }

  /// <summary>
  /// The add-in's code editor on the host's WPF text view (the Visual Studio 2010 editor and later): text, caret,
  /// selection and scrolling go through the view and its buffer; CaretPosition and the other points are (column, line).
  /// </summary>
  public abstract class Dev10AddInEditor : AddInEditor, ICodeEditor
  {
    /// <summary>
    /// Set by the buffer's Changed handler on any edit; cleared only by InitializeText or the
    /// Modified setter.
    /// </summary>
    private bool modified;

    public abstract IWpfTextView TextView { get; }

    /// <summary>The control that holds the host's text view.</summary>
    protected abstract Control HostControl { get; }

    public T GetTextBuffer<T>() where T : class => TextView.TextBuffer as T;

    private IEditorBreakpoints breakpoints;

    /// <summary>
    /// An add-in's document keeps its breakpoints on the editor's buffer while the editor shows it: the editor
    /// breakpoints of the document's provider (registered with the debugger).
    /// </summary>
    protected override void OnDocumentChanged()
    {
      (breakpoints as IDisposable)?.Dispose();
      // Cleared first, so a document that is not an AddInDocument, or whose provider registers no
      // IEditorBreakpoints, is left with none.
      breakpoints = null;
      // The breakpoints are resolved from the new document's provider container, with this editor
      // passed in, so they belong to this editor until the next document change or Dispose.
      if (Document is AddInDocument addInDocument && ServiceManager.GetContainer(addInDocument.Provider).IsRegistered<IEditorBreakpoints>())
        breakpoints = (IEditorBreakpoints)ServiceManager.GetContainer(addInDocument.Provider).Resolve(typeof(IEditorBreakpoints), this);
    }

    protected override void Dispose(bool disposing)
    {
      // Breakpoints are released only on an explicit Dispose, not from the finalizer path.
      if (disposing)
        (breakpoints as IDisposable)?.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Read fresh on each use, so every conversion works against the text after the latest edit.
    /// </summary>
    private ITextSnapshot Snapshot => TextView.TextBuffer.CurrentSnapshot;

    /// <summary>Joins the view's events to the editor's; called once the view is made.</summary>
    protected void AdviseTextView()
    {
      TextView.TextBuffer.Changed += (sender, e) =>
      {
        // Any edit counts, including the whole-text replace done by the Text setter; this is why
        // InitializeText resets the flag afterwards.
        modified = true;
        // The old span is measured in the snapshot before the edit and the new span in the one
        // after, because the two use different positions.
        foreach (ITextChange change in e.Changes)
          TextChanged?.Invoke(this, new TextChangedEventArgs(ToSpan(e.Before, change.OldSpan), ToSpan(e.After, change.NewSpan)));
      };
      TextView.Caret.PositionChanged += (sender, e) => CaretPositionChanged?.Invoke(this, new CaretPositionChangedEventArgs(CaretPosition, false));
      TextView.Selection.SelectionChanged += (sender, e) =>
      {
        Rectangle selection = Selection;
        SelectionChanged?.Invoke(this, new TextSelectionChangedEventArgs(selection.Location, new Point(selection.Right, selection.Bottom)));
      };
    }

    private static TextSpan ToSpan(ITextSnapshot snapshot, Span span) => new TextSpan(ToPoint(new SnapshotPoint(snapshot, span.Start)), ToPoint(new SnapshotPoint(snapshot, span.End)));

    private static Point ToPoint(SnapshotPoint point)
    {
      ITextSnapshotLine line = point.GetContainingLine();
      // X is the offset from the line start and Y is the zero-based line number. For example,
      // offset 12 on a line that starts at offset 10 gives (2, line).
      return new Point(point - line.Start, line.LineNumber);
    }

    private SnapshotPoint ToSnapshotPoint(Point position)
    {
      ITextSnapshotLine line = Snapshot.GetLineFromLineNumber(position.Y);
      // The column is clamped to the line's length, so (50, 3) on a 20-character line lands at the
      // end of that line. A line number outside the snapshot is rejected by GetLineFromLineNumber.
      return line.Start + Math.Min(position.X, line.Length);
    }

    private SnapshotSpan ToSnapshotSpan(Point start, Point end) => new SnapshotSpan(ToSnapshotPoint(start), ToSnapshotPoint(end));

    public Point CaretPosition
    {
      get => ToPoint(TextView.Caret.Position.BufferPosition);
      set => TextView.Caret.MoveTo(ToSnapshotPoint(value));
    }

    public string CurrentWord
    {
      get
      {
        SnapshotPoint caret = TextView.Caret.Position.BufferPosition;
        ITextSnapshotLine line = caret.GetContainingLine();
        string text = line.GetText();
        // Both ends start at the caret column and grow outward over letters, digits and
        // underscores. With the caret just after "my_" in "select my_col,", the result is
        // "my_col". Between two non-word characters, the result is empty.
        int start = caret - line.Start, end = start;
        while (start > 0 && IsWordChar(text[start - 1]))
          start--;
        while (end < text.Length && IsWordChar(text[end]))
          end++;
        return text.Substring(start, end - start);
      }
    }

    private static bool IsWordChar(char c) => char.IsLetterOrDigit(c) || c == '_';

    public IntPtr TextWindowHandle => HostControl.Handle;

    public bool Modified
    {
      get => modified;
      set => modified = value;
    }

    public bool ReadOnly
    {
      get => TextView.Options.GetOptionValue(DefaultTextViewOptions.ViewProhibitUserInputId);
      set => TextView.Options.SetOptionValue(DefaultTextViewOptions.ViewProhibitUserInputId, value);
    }

    public int LinesCount => Snapshot.LineCount;

    public new string Text
    {
      get => Snapshot.GetText();
      // Null becomes an empty text. The whole buffer is replaced in one edit, which raises
      // TextChanged and sets Modified.
      set => TextView.TextBuffer.Replace(new Span(0, Snapshot.Length), value ?? string.Empty);
    }

    public int TextLength => Snapshot.Length;

    public bool IsEmpty => Snapshot.Length == 0;

    public string SelectedText => TextView.Selection.StreamSelectionSpan.GetText();

    public Rectangle Selection
    {
      get
      {
        Point start = ToPoint(TextView.Selection.Start.Position), end = ToPoint(TextView.Selection.End.Position);
        // The rectangle is not geometric: Left and Top hold the start column and line, and Right
        // and Bottom hold the end column and line. The setter reads it back the same way.
        return Rectangle.FromLTRB(start.X, start.Y, end.X, end.Y);
      }
      set => TextView.Selection.Select(ToSnapshotSpan(value.Location, new Point(value.Right, value.Bottom)), false);
    }

    public bool IsBlockSelection => TextView.Selection.Mode == TextSelectionMode.Box;

    public ITextMarkerCollection Markers => null;

    public virtual object UndoManager => null;

    public ICodeSource Source { get; set; }

    public int GetLineLength(int lineIndex) => Snapshot.GetLineFromLineNumber(lineIndex).Length;

    public string GetLine(int lineIndex) => Snapshot.GetLineFromLineNumber(lineIndex).GetText();

    public string GetSpanText(TextSpan span) => ToSnapshotSpan(span.Start, span.End).GetText();

    public bool AppendText(string text)
    {
      TextView.TextBuffer.Insert(Snapshot.Length, text);
      return true;
    }

    public bool ReplaceText(Point startPos, Point endPos, string text)
    {
      TextView.TextBuffer.Replace(ToSnapshotSpan(startPos, endPos), text);
      return true;
    }

    /// <summary>
    /// A reload is handled exactly like a replace, with the same buffer edit and the same events.
    /// </summary>
    public bool ReloadText(Point startPos, Point endPos, string text) => ReplaceText(startPos, endPos, text);

    public void InitializeText(string text)
    {
      Text = text;
      // The flag is reset after the Text assignment, because that assignment has just set it
      // through the Changed handler.
      modified = false;
    }

    public virtual void StartCompoundAction(string name)
    {
    }

    public virtual void FinishCompoundAction()
    {
    }

    public Point ScreenToText(int x, int y)
    {
      Point client = HostControl.PointToClient(new Point(x, y));
      return ClientToPos(client.X, client.Y);
    }

    /// <summary>
    /// Here x is a column and y a line, so they are handed to PosToClient in (line, column) order.
    /// </summary>
    public Point TextToScreen(int x, int y) => HostControl.PointToScreen(PosToClient(y, x));

    public Point PosToClient(int line, int column)
    {
      SnapshotPoint point = ToSnapshotPoint(new Point(column, line));
      TextBounds bounds = TextView.GetTextViewLineContainingBufferPosition(point).GetCharacterBounds(point);
      // Character bounds are in view coordinates. Subtracting the viewport's left and top turns
      // them into client coordinates of the host control.
      return new Point((int)(bounds.Left - TextView.ViewportLeft), (int)(bounds.Top - TextView.ViewportTop));
    }

    public void ResetSelection() => TextView.Selection.Clear();

    public Point ClientToPos(int x, int y)
    {
      // The viewport offsets turn client coordinates into view coordinates. A y below the last
      // formatted line falls back to the last visible line, and an x past the text falls back to
      // the line's end.
      ITextViewLine line = TextView.TextViewLines.GetTextViewLineContainingYCoordinate(y + TextView.ViewportTop)
        ?? TextView.TextViewLines.LastVisibleLine;
      return ToPoint(line.GetBufferPositionFromXCoordinate(x + TextView.ViewportLeft) ?? line.End);
    }

    public Point OffsetToLineColumn(int offset) => ToPoint(new SnapshotPoint(Snapshot, offset));

    public int LineColumnToOffset(int line, int column) => ToSnapshotPoint(new Point(column, line)).Position;

    /// <summary>
    /// Uses the system's default ANSI code page when no encoding is given.
    /// </summary>
    public bool LoadFromFile(string fileName) => LoadFromFile(fileName, Encoding.Default);

    public bool LoadFromFile(string fileName, Encoding encoding)
    {
      // Loading goes through InitializeText, so a freshly loaded file is not reported as modified.
      InitializeText(File.ReadAllText(fileName, encoding));
      return true;
    }

    public void GetScrollInfo(bool vertical, out int minimum, out int maximum, out int position, out int visibleUnits)
    {
      minimum = 0;
      if (vertical)
      {
        // Vertical units are lines: the maximum is the last line index, and the position is the
        // buffer line of the first visible line. Horizontal units below are view pixels.
        maximum = Snapshot.LineCount - 1;
        position = TextView.TextViewLines.FirstVisibleLine.Start.GetContainingLine().LineNumber;
        visibleUnits = TextView.TextViewLines.Count;
      }
      else
      {
        maximum = (int)TextView.MaxTextRightCoordinate;
        position = (int)TextView.ViewportLeft;
        visibleUnits = (int)TextView.ViewportWidth;
      }
    }

    public void SetScrollPosition(bool vertical, int position)
    {
      if (vertical)
        TextView.DisplayTextLineContainingBufferPosition(Snapshot.GetLineFromLineNumber(position).Start, 0, ViewRelativePosition.Top);
      else
        TextView.ViewportLeft = position;
      // Raised for both directions, with the flag telling which one was set.
      ScrollChanged?.Invoke(this, vertical);
    }

    public DialogResult ShowWinFormsDialog(Form dialog) => dialog.ShowDialog(this);

    /// <summary>
    /// X may equal the line's length, which is the position just after its last character.
    /// </summary>
    public bool IsValidText(Point position) => position.Y >= 0 && position.Y < Snapshot.LineCount && position.X >= 0 && position.X <= GetLineLength(position.Y);

    /// <summary>The host's language service colours the text; the editor has no lexer styles of its own.</summary>
    public int GetLexerStyle(Point position) => -1;

    public abstract void CommentCode();

    public abstract void UncommentCode();

    public abstract void InsertCodeSnippet(object codeSnippet);

    public abstract void ToggleOutlining(bool currentBlockOnly);

    public void MultiReplace(IEnumerable<KeyValuePair<TextSpan, string>> refactorItems)
    {
      // All replacements go into one edit and are applied together as a single buffer change. Each
      // span is converted against the snapshot taken before any of them is applied.
      using (ITextEdit edit = TextView.TextBuffer.CreateEdit())
      {
        foreach (KeyValuePair<TextSpan, string> item in refactorItems)
          edit.Replace(ToSnapshotSpan(item.Key.Start, item.Key.End), item.Value);
        edit.Apply();
      }
    }

    public ITextSourceEventsProvider CreateEventsProvider() => new TextSourceEventsProvider(TextView.TextBuffer);

    /// <summary>Tells of the buffer's lines as they change: the changed ones, then those inserted or removed.</summary>
    private class TextSourceEventsProvider : ITextSourceEventsProvider
    {
      public TextSourceEventsProvider(ITextBuffer buffer)
      {
        buffer.Changed += (sender, e) =>
        {
          foreach (ITextChange change in e.Changes)
          {
            int line = e.After.GetLineNumberFromPosition(change.NewPosition);
            LineChanged?.Invoke(line);
            for (int i = 0; i < change.LineCountDelta; i++)
              LineInserted?.Invoke(line + 1);
            for (int i = 0; i > change.LineCountDelta; i--)
              LineRemoved?.Invoke(line + 1);
          }
        };
      }

      public event Action<int> LineInserted;
      public event Action<int> LineChanged;
      public event Action<int> LineRemoved;
      public event Action Reinitialize;
      public event Action Cleared;
    }

    public event EventHandler<TextSelectionChangedEventArgs> SelectionChanged;
    public event EventHandler<TextChangedEventArgs> TextChanged;
    public event EventHandler<CaretPositionChangedEventArgs> CaretPositionChanged;
    public event EventHandler<TextMouseEventArgs> MouseAction;
    public event EventHandler<TextPaintEventArgs> TextPainted;
    public event EventHandler KeyPressed;
    public event KeyPressEventHandler KeyPressing;
    public event EventHandler<StringEventArgs> TextCopied;
    public event EventHandler<StringEventArgs> TextCut;
    public event EventHandler<PasteEventArgs> TextPasted;
    public event ScrollChangesEventHandler ScrollChanged;
    public event DragEventHandler DragOverEditor;
    public event DragEventHandler DragDropEditor;
  }
}

namespace Devart.SytaTor.Integration.Editor
{
  /// <summary>The breakpoints of the document that an editor shows, kept while it shows it.</summary>
  public interface IEditorBreakpoints
  {
  }
}
