// Stand-in for the QWhale syntax editor (not served): QWhale.Editor.TextSource — the text model (lines, undo,
// bookmarks, line styles), written from the project's callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using QWhale.Common;
using QWhale.Editor;

namespace QWhale.Editor.TextSource
{
  [Flags]
  public enum NotifyState
  {
    None = 0, CountChanged = 1, Edit = 2, Modified = 4, PositionChanged = 8, BlockChanged = 16, BookMarkChanged = 32, Outline = 64,
    Undo = 128, SyntaxChanged = 256, TextParsed = 512, IncrementalSearchChanged = 1024, CommandExecutionPending = 2048, SelectBlock = 4096
  }

  public enum UpdateReason
  {
    None, Other, Navigate, Insert, Delete, Break, UnBreak, InsertChar, DeleteChar, InsertBlock, DeleteBlock, BreakLine, UnbreakLine, Undo, HScroll, Fake,
    EditInsertString, EditDeleteCharRight
  }

  public enum UndoOperation { None, InsertChar, DeleteChar, InsertBlock, DeleteBlock, BreakLine, UnbreakLine, MultilineBlock, Compound, EndCompound }

  [Flags] public enum ItemState { None = 0, SyntaxReady = 1, Selected = 2, Focus = 4, Modified = 8 }

  [Flags] public enum UndoFlag { None = 0, MainUndo = 1, FakeEdit = 2 }

  [Flags] public enum UndoOptions { None = 0, AllowUndo = 1, GroupPrint = 2, SaveInGroups = 4, CombineCaretOperation = 8, Enable = 16, Active = 32, CombinePredicate = 64 }

  /// <summary>A line of text with its parse state.</summary>
  public interface IStringItem
  {
    string String { get; set; }
    short[] TextData { get; set; }
    ItemState State { get; set; }
    int LexState { get; set; }
    int PrevLexState { get; set; }
  }

  public class StringItem : IStringItem
  {
    private string text;
    protected short[] textData;

    public StringItem() : this(string.Empty) { }
    public StringItem(string s) { text = s ?? string.Empty; }

    public virtual string String
    {
      get => text;
      set { if (text == value) return; text = value ?? string.Empty; OnStringChanged(); }
    }

    public short[] TextData { get => textData; set => textData = value; }
    public ItemState State { get; set; }
    public int LexState { get; set; }
    public int PrevLexState { get; set; }

    protected virtual void OnStringChanged() => textData = null;
    public override string ToString() => String;
  }

  /// <summary>The lines of a text source.</summary>
  public interface ITextStrings : Syntax.IStringList, IList<string>
  {
    new int Count { get; }
    new string this[int index] { get; set; }
    bool LoadFile(string fileName);
    bool LoadFile(string fileName, Encoding encoding);
    void SaveFile(string fileName);
    void SaveFile(string fileName, Encoding encoding);
    int TabPosToPos(string s, int pos);
    char[] Delimiters { get; set; }
    int[] TabStops { get; set; }
    bool UseSpaces { get; set; }
    bool IsDelimiter(char c);
  }

  /// <summary>The lines as a list of string items; changing them tells the owning text source.</summary>
  public class TextStrings : ITextStrings, Syntax.IImport, Syntax.IStringItemProvider, ITabulation
  {
    protected readonly List<IStringItem> list = new List<IStringItem>();
    private List<IStringItem> items => list;

    public TextStrings() { }
    public TextStrings(ITextSource owner) { Owner = owner; }

    public ITextSource Owner { get; set; }
    public ITextSource Source => Owner;
    private int updateCount;
    public int BeginUpdate() => Owner?.BeginUpdate() ?? ++updateCount;
    public int EndUpdate() => Owner?.EndUpdate() ?? (updateCount > 0 ? --updateCount : 0);
    public char[] Delimiters { get; set; } = EditConsts.DefaultDelimiters.ToCharArray();
    public int[] TabStops { get; set; } = { 4 };
    public bool UseSpaces { get; set; }
    public int TabSize => TabStops != null && TabStops.Length > 0 && TabStops[0] > 0 ? TabStops[0] : 4;
    public bool IsDelimiter(char c) => char.IsWhiteSpace(c) || (Delimiters != null && Array.IndexOf(Delimiters, c) >= 0);
    public bool IsReadOnly => false;
    public bool Contains(string item) => items.Any(i => i.String == item);
    public int IndexOf(string item) => items.FindIndex(i => i.String == item);
    public bool Remove(string item) { int i = IndexOf(item); if (i < 0) return false; RemoveAt(i); return true; }
    public void CopyTo(string[] array, int index) => items.Select(i => i.String).ToList().CopyTo(array, index);
    public void LoadStream(TextReader reader) => Text = reader.ReadToEnd();
    IStringItem Syntax.IStringItemProvider.GetItem(int index) => GetItem(index);
    public int Count => items.Count;

    public string this[int index]
    {
      get => items[index].String;
      set { items[index].String = value; Changed(index, index); }
    }

    public virtual string Text
    {
      get => string.Join(Environment.NewLine, items.Select(i => i.String));
      set
      {
        // Through the virtual Clear and Add, so a derived list that keeps its text elsewhere sees
        // the new lines; a line Clear leaves (an empty document's) is overwritten.
        Clear();
        string[] lines = SplitLines(value);
        for (int i = 0; i < lines.Length; i++)
        {
          if (i < items.Count) this[i] = lines[i];
          else Add(lines[i]);
        }
        Changed(0, int.MaxValue);
      }
    }

    internal static string[] SplitLines(string text) => string.IsNullOrEmpty(text) ? new string[0] : text.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');

    public virtual IStringItem CreateStringItem(string s) => new StringItem(s);

    public IStringItem GetItem(int index) => items[index];

    public virtual void Add(string item)
    {
      // Not through AddData: a derived list that keeps its text elsewhere overrides both.
      items.Add(CreateStringItem(item));
      Changed(items.Count - 1, items.Count - 1);
    }

    protected virtual int AddData(string value, short[] colorData)
    {
      IStringItem item = CreateStringItem(value);
      item.TextData = colorData;
      items.Add(item);
      Changed(items.Count - 1, items.Count - 1);
      return items.Count - 1;
    }

    public virtual void Insert(int index, string item)
    {
      items.Insert(index, CreateStringItem(item));
      Changed(index, int.MaxValue);
    }

    public virtual void RemoveAt(int index)
    {
      items.RemoveAt(index);
      Changed(index, int.MaxValue);
    }

    public virtual void Clear()
    {
      items.Clear();
      Changed(0, int.MaxValue);
    }

    public virtual void Assign(ITextStrings source) => Text = source?.Text ?? string.Empty;

    public virtual bool LoadFile(string fileName) => LoadFile(fileName, Encoding.Default);

    public virtual bool LoadFile(string fileName, Encoding encoding)
    {
      if (!File.Exists(fileName)) return false;
      Text = File.ReadAllText(fileName, encoding);
      return true;
    }

    public void SaveFile(string fileName) => SaveFile(fileName, Encoding.UTF8);
    public void SaveFile(string fileName, Encoding encoding) => File.WriteAllText(fileName, Text, encoding);

    /// <summary>Sets the text; the data string holds one colour char per text char, for lines joined by new lines.</summary>
    public virtual void SetTextAndData(string text, string data)
    {
      Text = text;
      if (data == null) return;
      int offset = 0;
      foreach (IStringItem item in items)
      {
        int length = item.String.Length;
        if (offset + length <= data.Length) item.TextData = data.Substring(offset, length).Select(c => (short)c).ToArray();
        offset += length + Environment.NewLine.Length;
      }
    }

    /// <summary>The char index shown at a tab-expanded column.</summary>
    public int TabPosToPos(string s, int pos)
    {
      int col = 0;
      for (int i = 0; i < s.Length; i++)
      {
        int next = s[i] == '\t' ? (col / TabSize + 1) * TabSize : col + 1;
        if (next > pos) return i;
        col = next;
      }
      return s.Length + Math.Max(0, pos - col);
    }

    protected void Changed(int first, int last) => (Owner as TextSource)?.OnLinesChanged(first, last);

    public IEnumerator<string> GetEnumerator() => items.Select(i => i.String).ToList().GetEnumerator();
    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
  }

  public interface IUndoData
  {
    UndoOperation Operation { get; }
    object Data { get; }
    UpdateReason Reason { get; }
  }

  /// <summary>One undoable change: the text before and after.</summary>
  public class UndoData : IUndoData
  {
    public UndoData(UndoOperation operation, object data) { Operation = operation; Data = data; }
    public UndoOperation Operation { get; set; }
    public object Data { get; set; }
    public string DataText => Data as string;
    public UpdateReason Reason { get; set; }
    public UndoFlag UndoFlag { get; set; }
    public int UpdateCount { get; set; }
    public int CompoundGroupId { get; set; }
    public string DataTextName { get; set; }
    public Point Position { get; set; }
    internal string TextBefore { get; set; }
  }

  public interface IUndoList : IList<IUndoData> { }

  public class UndoList : List<IUndoData>, IUndoList { }

  public interface IUndo
  {
    bool CanUndo { get; }
    bool CanRedo { get; }
    void Undo();
    void Redo();
    UndoOptions UndoOptions { get; set; }
    event UndoEventHandler UndoEvent;
  }

  public class UndoEventArgs : EventArgs
  {
    public UndoEventArgs(UndoData undoData) { UndoData = undoData; }
    public UndoData UndoData { get; }
    public bool Handled { get; set; }
  }

  public delegate void UndoEventHandler(object sender, UndoEventArgs e);

  public interface ITextNotify
  {
    NotifyState State { get; set; }
  }

  public interface IBookMark : Editor.ILineStyle
  {
    int Line { get; set; }
    int Pos { get; set; }
    int Index { get; set; }
    string Name { get; set; }
  }

  /// <summary>A marked place in the text.</summary>
  /// <summary>A marked place or range in the text; also how a line style is applied to a range.</summary>
  public class BookMark : IBookMark
  {
    public delegate void BookMarkChangedEventHandler(BookMark bookMark);

    private Range range;

    public BookMark() { }
    public BookMark(int line, int pos, int index) { range = new Range(pos, line, pos, line); Index = index; }
    public BookMark(Range range, int index, int styleIndex) { this.range = range; Index = index; StyleIndex = styleIndex; }

    public event BookMarkChangedEventHandler RangeChanged;
    public event BookMarkChangedEventHandler BookMarkDeleted;

    public int Line { get => Range.StartPoint.Y; set => Range = new Range(Pos, value, Range.EndPoint.X, Math.Max(value, Range.EndPoint.Y)); }
    public int Pos { get => Range.StartPoint.X; set => Range = new Range(new Point(value, Line), Range.EndPoint); }
    public int Index { get; set; }
    public int StyleIndex { get; set; }
    public string Name { get; set; }
    public string ToolTip { get; set; }
    public int ImageIndex { get; set; }

    public Range Range
    {
      get => range ?? (range = new Range());
      set { range = value; RangeChanged?.Invoke(this); }
    }

    internal void RaiseDeleted() => BookMarkDeleted?.Invoke(this);
  }

  public interface IBookMarks : IList<IBookMark>
  {
    void SetBookMark(Point position, int index);
    void ToggleBookMark(IBookMark bookMark);
    void ClearAllUnnumberedBookmarks();
    int GetBookMarks(Point start, Point end, IList<IBookMark> list);
    bool GotoNextBookMark();
    bool GotoPrevBookMark();
    void ClearAllBookMarks();
  }

  /// <summary>The bookmarks of a text source.</summary>
  public class BookMarks : List<IBookMark>, IBookMarks
  {
    private readonly TextSource owner;
    internal BookMarks(TextSource owner) { this.owner = owner; }

    public IBookMark FindBookMark(int index) => this.FirstOrDefault(b => b.Index == index);

    public void SetBookMark(Point position, int index)
    {
      ClearBookMark(index);
      Add(new BookMark(position.Y, position.X, index));
      owner?.Notify(NotifyState.BookMarkChanged, position.Y, position.Y);
    }

    public void ClearBookMark(int index)
    {
      IBookMark b = FindBookMark(index);
      if (b == null) return;
      Remove(b);
      (b as BookMark)?.RaiseDeleted();
    }

    public void ClearAllBookMarks() { foreach (IBookMark b in this.ToList()) (b as BookMark)?.RaiseDeleted(); Clear(); }

    public void ToggleBookMark(IBookMark bookMark)
    {
      IBookMark existing = this.FirstOrDefault(b => b.Line == bookMark.Line && b.Pos == bookMark.Pos);
      if (existing != null) { Remove(existing); (existing as BookMark)?.RaiseDeleted(); }
      else Add(bookMark);
      owner?.Notify(NotifyState.BookMarkChanged, bookMark.Line, bookMark.Line);
    }

    /// <summary>Removes the bookmarks that carry no number (Index below 0 or above 9).</summary>
    public void ClearAllUnnumberedBookmarks()
    {
      foreach (IBookMark b in this.Where(b => b.Index < 0 || b.Index > 9).ToList()) { Remove(b); (b as BookMark)?.RaiseDeleted(); }
    }

    /// <summary>Adds the bookmarks from start to end (inclusive) to the list; returns how many.</summary>
    public int GetBookMarks(Point start, Point end, IList<IBookMark> list)
    {
      int count = 0;
      foreach (IBookMark b in this)
      {
        bool afterStart = b.Line > start.Y || b.Line == start.Y && b.Pos >= start.X;
        bool beforeEnd = b.Line < end.Y || b.Line == end.Y && b.Pos <= end.X;
        if (afterStart && beforeEnd) { list.Add(b); count++; }
      }
      return count;
    }

    /// <summary>Moves the caret to the first bookmark after (or before) it, wrapping around.</summary>
    public bool GotoNextBookMark() => Goto(true);
    public bool GotoPrevBookMark() => Goto(false);

    private bool Goto(bool forward)
    {
      if (Count == 0 || owner == null) return false;
      Point p = owner.Position;
      List<IBookMark> sorted = this.OrderBy(b => b.Line).ThenBy(b => b.Pos).ToList();
      IBookMark target = forward
        ? sorted.FirstOrDefault(b => b.Line > p.Y || b.Line == p.Y && b.Pos > p.X) ?? sorted.First()
        : sorted.LastOrDefault(b => b.Line < p.Y || b.Line == p.Y && b.Pos < p.X) ?? sorted.Last();
      owner.MoveTo(target.Pos, target.Line);
      return true;
    }
  }

  public interface ITabulation
  {
  }

  public interface IColorizableStringItems
  {
  }

  public delegate void NotifyEventHandler(object sender, NotifyEventArgs e);

  /// <summary>
  /// The text of one document shared by its editors: lines, position, undo and redo, bookmarks and line styles.
  /// Changes are reported through Notify to every editor showing it.
  /// </summary>
  public interface ITextSource : IUndo, ITextNotify, INavigate
  {
    ITextStrings Lines { get; }
    string Text { get; set; }
    Point Position { get; set; }
    bool ReadOnly { get; set; }
    bool Modified { get; set; }
    NotifyState State { get; set; }
    int UpdateCount { get; }
    IList<ISyntaxEdit> Edits { get; }
    ISyntaxEdit ActiveEdit { get; set; }
    IBookMarks BookMarks { get; }
    Editor.ILineStyles LineStyles { get; }
    IUndoList UndoList { get; }
    bool Overwrite { get; set; }
    int BeginUpdate();
    void LinesChanged(int first, int last);
    void AddNotifier(INotifier notifier);
    void RemoveNotifier(INotifier notifier);
    void DisablePositionUpdate();
    void EnablePositionUpdate();
    void MoveTo(int x, int y);
    bool Insert(string text);
    bool InsertBlock(string text);
    bool DeleteLeft(int count);
    bool DeleteRight(int count);
    bool NewLine();
    IUndoList RedoList { get; }
    Syntax.Lexer.ILexer Lexer { get; set; }
    int BeginUpdate(UpdateReason reason);
    int EndUpdate();
    void ClearUndo();
    void ClearRedo();
    void ParseString(int index);
    Point AbsolutePositionToTextPoint(int position);
    int TextPointToAbsolutePosition(Point position);
  }

  public class TextSource : Component, ITextSource
  {
    private ITextStrings lines;
    private Point position;
    private int updateCount;
    private NotifyState pendingState;
    private int pendingFirst = int.MaxValue, pendingLast = -1;
    private bool modified;

    public TextSource() { }
    public TextSource(IContainer container) : this() { container?.Add(this); }

    public event NotifyEventHandler SourceStateChanged;
    public event UndoEventHandler UndoEvent;
    private readonly List<INotifier> notifiers = new List<INotifier>();
    private int positionUpdateLock;

    public ITextStrings Lines => lines ?? (lines = CreateTextStrings(this));
    public virtual ITextStrings CreateTextStrings(ITextSource source) => new TextStrings(source);
    public virtual bool NeedReparseText() => false;

    public string Text
    {
      get => Lines.Text;
      set
      {
        string before = Lines.Text;
        Lines.Text = value;
        AddUndo(new UndoData(UndoOperation.InsertBlock, value) { TextBefore = before, Reason = UpdateReason.Other });
      }
    }

    public Point Position
    {
      get => position;
      set { if (position == value || positionUpdateLock > 0) return; position = value; Notify(NotifyState.PositionChanged, value.Y, value.Y); }
    }

    public bool ReadOnly { get; set; }
    public bool Modified { get => modified; set { if (modified == value) return; modified = value; Notify(NotifyState.Modified, 0, 0); } }
    public NotifyState State { get; set; }
    public int UpdateCount => updateCount;
    public IList<ISyntaxEdit> Edits { get; } = new List<ISyntaxEdit>();
    public ISyntaxEdit ActiveEdit { get; set; }
    public IBookMarks BookMarks => bookMarks ?? (bookMarks = new BookMarks(this));
    private IBookMarks bookMarks;
    public Editor.ILineStyles LineStyles { get; } = new Editor.SourceLineStyles();
    public bool Overwrite { get; set; }
    public UndoOptions UndoOptions { get; set; } = UndoOptions.AllowUndo | UndoOptions.GroupPrint;
    public IUndoList UndoList { get; } = new UndoList();
    public IUndoList RedoList { get; } = new UndoList();
    public Syntax.Lexer.ILexer Lexer { get; set; }
    public bool CanUndo => UndoList.Count > 0;
    public bool CanRedo => RedoList.Count > 0;

    /// <summary>Why the current update runs (the reason given to BeginUpdate).</summary>
    protected UpdateReason reason;
    private int groupLevel;
    private UndoData group;

    public int BeginUpdate() => ++updateCount;
    public int BeginUpdate(UpdateReason reason) { this.reason = reason; return ++updateCount; }

    /// <summary>Starts recording the following edits as one undo step with the name.</summary>
    public void BeginGroupOperation(string name)
    {
      if (groupLevel++ == 0) group = new UndoData(UndoOperation.Compound, null) { TextBefore = Lines.Text, Reason = UpdateReason.Other, DataTextName = name };
    }

    /// <summary>Ends the group: its edits undo together.</summary>
    public void EndGroupOperation()
    {
      if (groupLevel == 0 || --groupLevel > 0) return;
      UndoData finished = group;
      group = null;
      if (finished.TextBefore != Lines.Text) { finished.Data = Lines.Text; AddUndo(finished); }
    }

    public void AddNotifier(INotifier notifier) { if (!notifiers.Contains(notifier)) notifiers.Add(notifier); }
    public void RemoveNotifier(INotifier notifier) => notifiers.Remove(notifier);
    public void DisablePositionUpdate() => positionUpdateLock++;
    public void EnablePositionUpdate() { if (positionUpdateLock > 0) positionUpdateLock--; }
    public void MoveTo(int x, int y) => Position = new Point(x, y);
    public void LinesChanged(int first, int last) => Notify(NotifyState.BlockChanged, first, last);

    /// <summary>Inserts text at Position (line breaks split the line) and moves Position after it.</summary>
    public bool Insert(string text)
    {
      if (ReadOnly || text == null) return false;
      Point p = position;
      while (Lines.Count <= p.Y) Lines.Add(string.Empty);
      string line = Lines[p.Y];
      int x = Math.Min(p.X, line.Length);
      if (Overwrite && !text.Contains("\n") && x < line.Length) line = line.Remove(x, Math.Min(text.Length, line.Length - x));
      string before = Lines.Text;
      string[] parts = TextStrings.SplitLines(text);
      BeginUpdate(UpdateReason.Insert);
      try
      {
        if (parts.Length <= 1) { Lines[p.Y] = line.Insert(x, text); Position = new Point(x + text.Length, p.Y); }
        else
        {
          string tail = line.Substring(x);
          Lines[p.Y] = line.Substring(0, x) + parts[0];
          for (int i = 1; i < parts.Length; i++) Lines.Insert(p.Y + i, parts[i] + (i == parts.Length - 1 ? tail : string.Empty));
          Position = new Point(parts[parts.Length - 1].Length, p.Y + parts.Length - 1);
        }
        RecordEdit(before, Lines.Text);
        NotifyNotifiers(new Editor.PositionChangedEventArgs(UpdateReason.Insert, text.Length, parts.Length - 1));
      }
      finally { EndUpdate(); }
      return true;
    }

    public bool InsertBlock(string text) => Insert(text);
    public bool NewLine() => Insert(Environment.NewLine);

    /// <summary>Deletes count chars before Position (joining lines at a line start).</summary>
    public bool DeleteLeft(int count)
    {
      if (ReadOnly) return false;
      string before = Lines.Text;
      for (int i = 0; i < count; i++)
      {
        Point p = position;
        if (p.X > 0 && p.Y < Lines.Count) { Lines[p.Y] = Lines[p.Y].Remove(Math.Min(p.X, Lines[p.Y].Length) - 1, 1); position = new Point(p.X - 1, p.Y); }
        else if (p.Y > 0 && p.Y < Lines.Count) { int x = Lines[p.Y - 1].Length; Lines[p.Y - 1] += Lines[p.Y]; Lines.RemoveAt(p.Y); position = new Point(x, p.Y - 1); }
        else return false;
      }
      RecordEdit(before, Lines.Text);
      return true;
    }

    /// <summary>Deletes count chars after Position (joining the next line at a line end).</summary>
    public bool DeleteRight(int count)
    {
      if (ReadOnly) return false;
      string before = Lines.Text;
      for (int i = 0; i < count; i++)
      {
        Point p = position;
        if (p.Y >= Lines.Count) return false;
        if (p.X < Lines[p.Y].Length) Lines[p.Y] = Lines[p.Y].Remove(p.X, 1);
        else if (p.Y + 1 < Lines.Count) { Lines[p.Y] += Lines[p.Y + 1]; Lines.RemoveAt(p.Y + 1); }
        else return false;
      }
      RecordEdit(before, Lines.Text);
      return true;
    }

    private void NotifyNotifiers(EventArgs e) { foreach (INotifier n in notifiers.ToList()) n.Notification(this, e); }

    public int EndUpdate()
    {
      if (updateCount > 0 && --updateCount == 0) reason = UpdateReason.None;
      if (updateCount == 0 && pendingState != NotifyState.None)
      {
        NotifyState state = pendingState;
        pendingState = NotifyState.None;
        Notify(state, pendingFirst, pendingLast);
      }
      return updateCount;
    }

    /// <summary>Ends a pending formatting pass; true when one was pending.</summary>
    public bool EndFmtTimer() { bool pending = fmtPending; fmtPending = false; return pending; }
    private bool fmtPending;

    /// <summary>Tells the editors of a change, or keeps it for EndUpdate while updating.</summary>
    public void Notify(NotifyState state, int first, int last)
    {
      if (updateCount > 0)
      {
        pendingState |= state;
        pendingFirst = Math.Min(pendingFirst, first);
        pendingLast = Math.Max(pendingLast, last);
        return;
      }
      pendingFirst = int.MaxValue; pendingLast = -1;
      State = state;
      SourceStateChanged?.Invoke(this, new NotifyEventArgs(state, first, last));
      foreach (ISyntaxEdit edit in Edits.ToList()) (edit as SyntaxEdit)?.SourceNotification(state, first, last);
    }

    internal void OnLinesChanged(int first, int last)
    {
      // The lines being created (by CreateTextStrings) report their first line before they are kept.
      if (lines == null) return;
      modified = true;
      fmtPending = true;
      NotifyNotifiers(EventArgs.Empty);
      Notify(NotifyState.Edit | NotifyState.CountChanged | NotifyState.Modified, first, last);
    }

    private bool undoing;

    internal void AddUndo(UndoData data)
    {
      if (undoing || (UndoOptions & UndoOptions.AllowUndo) == 0) return;
      if (group != null && data != group) return;
      data.Position = position;
      UndoEventArgs args = new UndoEventArgs(data);
      UndoEvent?.Invoke(this, args);
      if (args.Handled) return;
      UndoList.Add(data);
      RedoList.Clear();
    }

    /// <summary>Records a text change made by an editor so it can be undone.</summary>
    internal void RecordEdit(string before, string after)
    {
      AddUndo(new UndoData(UndoOperation.InsertBlock, after) { TextBefore = before, Reason = UpdateReason.Other });
    }

    /// <summary>
    /// Undo in this stub sets back the whole text saved before the last step and leaves Position
    /// where it is. QWhale's TextSource reverses the recorded operation and moves the caret back to
    /// where the change was made.
    /// </summary>
    public void Undo()
    {
      if (!CanUndo) return;
      UndoData data = (UndoData)UndoList[UndoList.Count - 1];
      UndoList.RemoveAt(UndoList.Count - 1);
      undoing = true;
      try { Lines.Text = data.TextBefore ?? string.Empty; } finally { undoing = false; }
      RedoList.Add(data);
      Notify(NotifyState.Undo, 0, int.MaxValue);
    }

    /// <summary>
    /// Redo in this stub likewise sets the whole text saved after the step and does not move
    /// Position. QWhale's TextSource replays the recorded operation.
    /// </summary>
    public void Redo()
    {
      if (!CanRedo) return;
      UndoData data = (UndoData)RedoList[RedoList.Count - 1];
      RedoList.RemoveAt(RedoList.Count - 1);
      undoing = true;
      try { Lines.Text = data.DataText ?? string.Empty; } finally { undoing = false; }
      UndoList.Add(data);
      Notify(NotifyState.Undo, 0, int.MaxValue);
    }

    public void ClearUndo() => UndoList.Clear();
    public void ClearRedo() => RedoList.Clear();
    public void ParseString(int index) => Lexer?.ParseText(index, Lines[index]);

    /// <summary>The line and column of a char offset counted over lines joined by new lines.</summary>
    public Point AbsolutePositionToTextPoint(int position)
    {
      int nl = Environment.NewLine.Length;
      for (int i = 0; i < Lines.Count; i++)
      {
        int length = Lines[i].Length;
        if (position <= length) return new Point(position, i);
        position -= length + nl;
      }
      return new Point(Lines.Count == 0 ? 0 : Lines[Lines.Count - 1].Length, Math.Max(0, Lines.Count - 1));
    }

    public int TextPointToAbsolutePosition(Point position)
    {
      int nl = Environment.NewLine.Length, offset = 0;
      for (int i = 0; i < position.Y && i < Lines.Count; i++) offset += Lines[i].Length + nl;
      return offset + position.X;
    }
  }
}
